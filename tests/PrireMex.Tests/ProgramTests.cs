/*
 * Tests the solution's built programs and the README's example files: programs run under mono
 * through TestHelpers.Run, which captures their output and exit code. Example copies an example
 * .cop file into the test's own folder from FolderTests with its port rewritten to a local one.
 * The RunCopFile tests read what a socket on the test's side receives and how the program reports
 * bad input, the EchoPlugin test loads its example into a core in this process, and the
 * ConsoleTest test expects that program to fail and mention openssl.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PrireMex;
using PrireMex.Data;
using Xunit;

namespace PrireMex.Tests
{
    /// <summary>
    /// RunCopFile, the EchoPlugin plug-in and ConsoleTest, with the README's example files.
    /// </summary>
    public class ProgramTests : FolderTests
    {
        /// <summary>
        /// The path comes from the configuration and framework folder the tests run from.
        /// </summary>
        private readonly string mRunCopFile = TestHelpers.BuiltProgram("src/RunCopFile", "RunCopFile.exe");

        /// <summary>
        /// An example file with its link pointed at the given port of this machine.
        /// </summary>
        private string Example(string name, int port)
        {
            string text = File.ReadAllText(Path.Combine(TestHelpers.RepoRoot, "examples", name));
            string path = Path.Combine(mFolder, name);
            // Only the exact text "<Port>13000</Port>" is replaced; a file with another port keeps
            // it.
            File.WriteAllText(path, text.Replace("<Port>13000</Port>", "<Port>" + port + "</Port>"));
            return path;
        }

        [Fact]
        public void RunCopFilePlaysTheExampleSendListInOrderWithItsWaitsAndCloses()
        {
            // The listener takes the place of the example's peer; its chosen port is written into
            // the copied file.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string cop = Example("runcopfile.cop", ((IPEndPoint)listener.LocalEndpoint).Port);
            StringBuilder received = new StringBuilder();
            Stopwatch clock = new Stopwatch();
            long helloAt = 0, commaAt = 0, worldAt = 0;
            Thread peer = new Thread(() =>
            {
                using (TcpClient c = listener.AcceptTcpClient())
                {
                    NetworkStream s = c.GetStream();
                    byte[] buffer = new byte[100];
                    int n;
                    while ((n = s.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        received.Append(Encoding.ASCII.GetString(buffer, 0, n));
                        // The clock starts at the first bytes read; helloAt works only as a flag
                        // that the clock has started.
                        if (helloAt == 0) { clock.Start(); helloAt = 1; }
                        // Times are taken when "," and "world" are first seen, counted from the
                        // first arrival.
                        if (commaAt == 0 && received.ToString().Contains(",")) commaAt = clock.ElapsedMilliseconds;
                        if (worldAt == 0 && received.ToString().Contains("world")) worldAt = clock.ElapsedMilliseconds;
                    }
                }
            });
            peer.Start();

            int exitCode;
            string output = TestHelpers.Run(mRunCopFile, "\"" + cop + "\"", out exitCode);
            // The thread ends when RunCopFile closes the link and Read returns 0; the join waits
            // up to 5 seconds.
            peer.Join(5000);
            listener.Stop();

            Assert.Equal(0, exitCode);
            Assert.Equal("Hello, world!", received.ToString());
            // These ranges check the waits between the example's send items: "," within 150–900 ms
            // of the first bytes, "world" 950–2000 ms after ",".
            Assert.InRange(commaAt, 150, 900);
            Assert.InRange(worldAt - commaAt, 950, 2000);
            Assert.Contains("Load file success", output);
            // The program prints each item's bytes in decimal, one item per line: "Hello" is 72
            // 101 108 108 111, ", " is 44 32, "!" is 33; carriage returns are removed before
            // matching.
            Assert.Contains("72 101 108 108 111\n44 32\n119 111 114 108 100\n33\n", output.Replace("\r", ""));
        }

        [Fact]
        public void RunCopFileReportsUsageAMissingFileAndAFileWithoutLink()
        {
            int exitCode;
            // With no argument the program prints its usage line.
            Assert.Contains("RunCopFile.exe  copfilename", TestHelpers.Run(mRunCopFile, "", out exitCode));
            // The message text must match what the program prints exactly.
            Assert.Contains("Fial to open", TestHelpers.Run(mRunCopFile, "\"" + Path.Combine(mFolder, "missing.cop") + "\"", out exitCode));
            string noLink = Path.Combine(mFolder, "nolink.cop");
            // A new CopFile saved as it is holds no link, which the program must report.
            Assert.True(new CopFile().Save(noLink));
            Assert.Contains("No link information in cop file", TestHelpers.Run(mRunCopFile, "\"" + noLink + "\"", out exitCode));
        }

        [Fact]
        public void EchoPluginOfTheExampleFileAnswersWhatThePeerSends()
        {
            int port = TestHelpers.FreePort();
            CopFile cop = new CopFile();
            Assert.True(cop.Load(Example("echoplugin.cop", port)));
            // The example names the plug-in by its path from the repository's root.
            string saved = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(TestHelpers.RepoRoot);
            PrireMexCore core = new PrireMexCore();
            try
            {
                // The file's rules are given to the core, and Open uses the file's quick link,
                // which listens on the port the test then connects to.
                core.RuleDataList = cop.RuleDataList;
                core.Open(cop.QuickLink);
                using (TcpClient peer = new TcpClient("127.0.0.1", port))
                {
                    Assert.True(TestHelpers.WaitFor(() => core.IsConnected));
                    // StartAutoSend starts matching incoming data against the rules.
                    core.StartAutoSend();
                    NetworkStream s = peer.GetStream();
                    s.Write(Encoding.ASCII.GetBytes("marco"), 0, 5);
                    s.ReadTimeout = 5000;
                    byte[] buffer = new byte[100];
                    // The rule sends back what arrived, so the same 5 bytes return; the 5-second
                    // read timeout keeps a missing echo from blocking.
                    Assert.Equal("marco", Encoding.ASCII.GetString(buffer, 0, s.Read(buffer, 0, buffer.Length)));
                    // Stop aborts the send thread, and an abort inside a send drops the link, so the
                    // echo's send is let finish first.
                    Thread.Sleep(200);
                    core.StopAutoSend();
                }
                // Once the peer disconnects, the server link goes back to Listening.
                Assert.True(TestHelpers.WaitFor(() => core.LinkStatus == LinkStatus.Listening));
                core.Close(true);
                // A copy of the rule answers as the rule does.
                BaseRule copy = (BaseRule)cop.RuleDataList.GetItem(0).Copy();
                // A message with no action and received data "polo" must match the copied rule
                // just as it would the original.
                Assert.True(copy.IsRuleValid && copy.Match(new AutoSendMessage() { Action = emActionEventType.ActionNone, HasReceiveData = true, data = new CommonData() { Content = Encoding.ASCII.GetBytes("polo") } }));
                // The copy's first send item carries the received bytes back.
                Assert.Equal("polo", Encoding.ASCII.GetString(copy.GetSendData()[0].data.Content));
            }
            finally
            {
                Directory.SetCurrentDirectory(saved);
            }
        }

        [Fact]
        public void ConsoleTestStartsAndEndsWhereItsOpenSslClientIsMissing()
        {
            int exitCode;
            // The program runs with no arguments and must fail with a non-zero exit code and
            // mention openssl in its output.
            string output = TestHelpers.Run(TestHelpers.BuiltProgram("src/ConsoleTest", "ConsoleTest.exe"), "", out exitCode);

            Assert.NotEqual(0, exitCode);
            Assert.Contains("openssl", output);
        }
    }
}
