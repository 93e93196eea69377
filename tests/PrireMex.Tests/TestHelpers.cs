using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PrireMex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrireMex.Tests
{
    static class TestHelpers
    {
        public static readonly Encoding Latin1 = Encoding.GetEncoding("iso-8859-1");

        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static bool WaitFor(Func<bool> condition, int timeoutMs = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Thread.Sleep(10);
            }
            return true;
        }
    }

    /// <summary>
    /// Gathers what a core receives, as ISO-8859-1 text.
    /// </summary>
    class Received
    {
        private readonly StringBuilder mText = new StringBuilder();

        public Received(PrireMexCore core)
        {
            core.DataReceived += (s, e) => { lock (mText) mText.Append(TestHelpers.Latin1.GetString(e.Data)); };
        }

        public string Text { get { lock (mText) return mText.ToString(); } }

        public bool WaitFor(string part, int timeoutMs = 5000)
        {
            return TestHelpers.WaitFor(() => Text.Contains(part), timeoutMs);
        }
    }
}
