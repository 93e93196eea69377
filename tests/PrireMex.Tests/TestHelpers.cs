using System;
using System.Diagnostics;
using System.IO;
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

        /// <summary>
        /// The tests run from tests/PrireMex.Tests/bin/(configuration)/net48.
        /// </summary>
        public static readonly string RepoRoot = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));

        /// <summary>
        /// A program of the solution as its own project built it, in the tests' configuration.
        /// </summary>
        public static string BuiltProgram(string projectFolder, string fileName)
        {
            DirectoryInfo bin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            return Path.Combine(RepoRoot, projectFolder, "bin", bin.Parent.Name, bin.Name, fileName);
        }

        /// <summary>
        /// Runs a program of the solution on Mono and returns what it printed; it must end within
        /// the timeout.
        /// </summary>
        public static string Run(string program, string arguments, out int exitCode)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + program + "\" " + arguments)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = RepoRoot
            };
            using (Process p = Process.Start(start))
            {
                System.Threading.Tasks.Task<string> error = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(20000));
                exitCode = p.ExitCode;
                return output + error.Result;
            }
        }

        /// <summary>
        /// Appends what arrives on the stream to text, on a background thread, until it ends.
        /// </summary>
        public static void ReadInBackground(Stream stream, StringBuilder text)
        {
            Thread reader = new Thread(() =>
            {
                byte[] buffer = new byte[1024];
                int n;
                try
                {
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                        lock (text) text.Append(Encoding.ASCII.GetString(buffer, 0, n));
                }
                catch (IOException) { }
            }) { IsBackground = true };
            reader.Start();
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
    /// Tests that write files get a folder of their own, removed afterwards.
    /// </summary>
    public abstract class FolderTests : IDisposable
    {
        protected readonly string mFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        protected FolderTests()
        {
            Directory.CreateDirectory(mFolder);
        }

        public void Dispose()
        {
            Directory.Delete(mFolder, true);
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
