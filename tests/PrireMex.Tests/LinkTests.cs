/*
 * Tests that open a PrireMexCore on each kind of link (TCP client and server, UDP, HTTP, a console
 * program, an FTDI device, a serial pseudo-terminal, and TCP switched to TLS), push data through
 * it, and check what the far end gets along with the link state and status text. A Received is
 * built before Open, so anything that arrives as soon as the link is up is gathered. Data and
 * status changes come in on other threads, so checks poll through TestHelpers.WaitFor or
 * Received.WaitFor. TlsExchange and MakeCertificate use the openssl command line and a socket on
 * the test's side to drive the TLS test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using PrireMex;
using PrireMex.Data;
using Xunit;

namespace PrireMex.Tests
{
    public class LinkTests
    {
        /// <summary>
        /// Latin1 maps each char below 256 to one byte, so "hello" becomes 5 bytes; the send and
        /// receive counters checked below count these bytes.
        /// </summary>
        static CommonData Text(string text)
        {
            return new CommonData() { Format = emViewFormat.Text, Content = TestHelpers.Latin1.GetBytes(text) };
        }

        [Fact]
        public void TcpServerAndClientExchangeTextAndClose()
        {
            // Nothing listens on this port yet, so the first client connect is refused.
            int port = TestHelpers.FreePort();
            PrireMexCore server = new PrireMexCore();
            PrireMexCore client = new PrireMexCore();
            Received serverRecv = new Received(server);
            Received clientRecv = new Received(client);

            // A refused connect is reported as Disconnected.
            client.Open(new TcpClientData() { Ip = "127.0.0.1", Port = port });
            // A refused connect does not throw from Open; the status is polled because it may
            // settle only after Open returns.
            Assert.True(TestHelpers.WaitFor(() => client.LinkStatus == LinkStatus.Disconnected));
            server.Open(new TcpServerData() { Port = port });
            // Listening is checked with no wait, so the server has that status as soon as Open
            // returns.
            Assert.Equal(LinkStatus.Listening, server.LinkStatus);
            client.Open(new TcpClientData() { Ip = "127.0.0.1", Port = port });
            // Both ends are checked: the client's status and the server having accepted it.
            Assert.True(TestHelpers.WaitFor(() => client.LinkStatus == LinkStatus.Connected && server.IsConnected));

            client.SendData(Text("hello"));
            Assert.True(serverRecv.WaitFor("hello"));
            server.SendData(Text("world"));
            Assert.True(clientRecv.WaitFor("world"));
            // Counters read as bytes/items: one 5-byte item each way gives "Recv:5/1 | Send: 5/1";
            // the server's line is polled because its receive count may lag the delivery.
            Assert.True(TestHelpers.WaitFor(() => server.GetStatusString().Contains("Recv:5/1 | Send: 5/1")));
            Assert.Contains("Send: 5/1", client.GetStatusString());

            // Close(true) sets the client to Disconnected at once; the server sees the drop and
            // returns to Listening, which lets the second client below connect on the same port.
            client.Close(true);
            Assert.Equal(LinkStatus.Disconnected, client.LinkStatus);
            Assert.True(TestHelpers.WaitFor(() => server.LinkStatus == LinkStatus.Listening));
            // The client sees the server close.
            client.Open(new TcpClientData() { Ip = "127.0.0.1", Port = port });
            Assert.True(TestHelpers.WaitFor(() => server.IsConnected));
            // This time the server closes while a client is attached, and the client must notice
            // and go to Disconnected.
            server.Close(true);
            Assert.Equal(LinkStatus.Disconnected, server.LinkStatus);
            Assert.True(TestHelpers.WaitFor(() => client.LinkStatus == LinkStatus.Disconnected));
        }

        [Fact]
        public void UdpLinksWithCrossedPortsExchangeData()
        {
            // The ports are crossed: a listens on portA and sends to portB, and b does the
            // reverse.
            int portA = TestHelpers.FreePort(), portB = TestHelpers.FreePort();
            PrireMexCore a = new PrireMexCore();
            PrireMexCore b = new PrireMexCore();
            Received aRecv = new Received(a), bRecv = new Received(b);
            a.Open(new UdpData() { Ip = "127.0.0.1", InPort = portA, OutPort = portB });
            b.Open(new UdpData() { Ip = "127.0.0.1", InPort = portB, OutPort = portA });
            // UDP has no handshake, so both cores report connected right after Open with no wait.
            Assert.True(a.IsConnected && b.IsConnected);

            a.SendData(Text("ping"));
            Assert.True(bRecv.WaitFor("ping"));
            b.SendData(Text("pong"));
            Assert.True(aRecv.WaitFor("pong"));
            a.Close(true);
            b.Close(true);
            Assert.True(a.IsClosed && b.IsClosed);
        }

        [Fact]
        public void HttpLinkSendsTheBuiltRequestToAHostNameAndReceivesTheAnswer()
        {
            // Port 0 lets the system choose; the thread reads one request up to the blank line,
            // keeps it, and replies with a fixed 200 answer of 2 body bytes.
            TcpListener responder = new TcpListener(IPAddress.Loopback, 0);
            responder.Start();
            int port = ((IPEndPoint)responder.LocalEndpoint).Port;
            string request = null;
            Thread serverThread = new Thread(() =>
            {
                using (TcpClient c = responder.AcceptTcpClient())
                {
                    NetworkStream s = c.GetStream();
                    StringBuilder sb = new StringBuilder();
                    byte[] buffer = new byte[1024];
                    // A GET has no body, so the request ends with the CRLF CRLF after its last
                    // header.
                    while (!sb.ToString().EndsWith("\r\n\r\n"))
                        sb.Append(Encoding.ASCII.GetString(buffer, 0, s.Read(buffer, 0, buffer.Length)));
                    request = sb.ToString();
                    byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\n\r\nok");
                    s.Write(answer, 0, answer.Length);
                    // The connection stays open for half a second after the answer before it is
                    // disposed.
                    Thread.Sleep(500);
                }
            });
            serverThread.Start();

            PrireMexCore core = new PrireMexCore();
            Received recv = new Received(core);
            // A host name is given, not an address, so the link has to resolve it.
            core.Open(new HttpLinkData() { ServerAddress = "localhost", Port = port });
            Assert.True(TestHelpers.WaitFor(() => core.IsConnected));
            // The request is built from method, URL and header; the asserted text below shows the
            // result: request line, the header, then an empty line.
            core.SendData(new HttpControlData() { Method = "GET", Url = "/index.html", Header = "Host: localhost" }.Data);

            Assert.True(recv.WaitFor("200 OK"));
            // Join first: the request variable is written on the server thread.
            serverThread.Join();
            responder.Stop();
            Assert.Equal("GET /index.html HTTP/1.1\r\nHost: localhost\r\n\r\n", request);
            core.Close(true);
        }

        [Fact]
        public void ConsoleLinkRunsAProgramAndReceivesItsOutput()
        {
            PrireMexCore core = new PrireMexCore();
            Received recv = new Received(core);
            // cat writes back what it reads on its input, so text sent to the program returns as
            // received data.
            core.Open(new ConsoleLinkData() { ExePath = "/bin/cat", Args = "" });
            Assert.True(core.IsConnected);

            core.SendData(Text("echo me\n"));
            Assert.True(recv.WaitFor("echo me\n"));
            core.Close(true);
            Assert.False(core.IsConnected);
        }

        [Fact]
        public void FtdiLinkOpensTheDeviceBySerialNumberAndReadsBackWhatIsSent()
        {
            PrireMexCore core = new PrireMexCore();
            Received recv = new Received(core);
            // The device opened by this serial number returns what is written to it, as the check
            // on recv below requires.
            core.Open(new FTDILinkData() { SerialNo = FTD2XX_NET.FTDI.LoopbackSerialNumber });
            Assert.Equal(LinkStatus.Connected, core.LinkStatus);
            Assert.NotNull(core.GetFTDIDevice());

            core.SendData(Text("loop"));
            Assert.True(recv.WaitFor("loop"));
            core.Close(true);
            Assert.Equal(LinkStatus.Disconnected, core.LinkStatus);
        }

        [Fact]
        public void SerialLinkOnAPseudoTerminalSendsSetsItsLinesShowsItsSettingsAndReleasesThePort()
        {
            // A new folder of its own holds the two pseudo-terminal links and is removed in the
            // finally block.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string port = Path.Combine(folder, "ttyA"), other = Path.Combine(folder, "ttyB");
            // socat joins two raw pseudo-terminals with echo off, linked as ttyA and ttyB; bytes
            // written on one are read on the other.
            Process socat = Process.Start(new ProcessStartInfo("socat", string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", port, other)) { UseShellExecute = false });
            // A port that does not open is reported in a message box; it is closed and noted.
            string refused = null;
            // A failed open shows a modal box; the timer checks every 50 ms, keeps its text in
            // refused and closes it, so the test cannot block in that dialog.
            System.Windows.Forms.Timer watch = Gui.OnDialog(f => f.GetType().Name == "MessageBoxForm", f => { refused = f.Text; f.Close(); });
            try
            {
                // socat makes the links some time after it starts, so their presence is polled.
                Assert.True(TestHelpers.WaitFor(() => File.Exists(port) && File.Exists(other)));
                StringBuilder arrived = new StringBuilder();
                TestHelpers.ReadInBackground(new FileStream(other, FileMode.Open, FileAccess.Read), arrived);
                PrireMexCore core = new PrireMexCore();
                string info = null;
                core.LineStatusChanged += (s, e) => info = e.Info;

                // A serial link reports Linked rather than Connected.
                core.Open(new PortData(port) { Baudrate = "115200" });
                Assert.Null(refused);
                Assert.Equal(LinkStatus.Linked, core.LinkStatus);
                core.SendData(Text("serial "));
                // Hex "41 42" gives bytes 0x41 0x42, so with the text item the other end reads
                // "serial " + "AB".
                core.SendData(new CommonData() { Format = emViewFormat.Hex, Content = CommonData.GetBytes("41 42", emViewFormat.Hex) });
                Assert.True(TestHelpers.WaitFor(() => { lock (arrived) return arrived.ToString() == "serial AB"; }));
                // A ComStatus item sets the DTR, RTS and break lines rather than sending bytes;
                // LineStatusChanged reports the result.
                core.SendData(new CommonData() { Format = emViewFormat.ComStatus, DTREnable = System.Windows.Forms.CheckState.Checked, RTSEnable = System.Windows.Forms.CheckState.Unchecked, BreakStatus = System.Windows.Forms.CheckState.Checked });
                Assert.Equal("DTR Enabled = True  RTS Enabled = False  Break Status = True", info);
                Assert.True(core.IsConnected);
                // Send 9/2 is 7 bytes of "serial " plus 2 of "AB" in 2 items, so the ComStatus
                // item adds nothing; Recv stays 0/0 because nothing is written on ttyB.
                Assert.StartsWith("Linked | Port: " + port + " | Baud Rate: 115200 | Data Bits: 8 | Parity: None | DTC: None | Recv:0/0 | Send: 9/2", core.GetStatusString());

                core.Close(true);
                Assert.Equal(LinkStatus.Disconnected, core.LinkStatus);
                // A second core opening the same port after Close shows that the first released
                // it; refused still null means no error box appeared.
                PrireMexCore again = new PrireMexCore();
                again.Open(new PortData(port));
                Assert.True(again.IsConnected);
                again.Close(true);
                Assert.Null(refused);
            }
            finally
            {
                // The timer is stopped, socat ends, and the folder with its links is deleted even
                // when an assertion fails.
                watch.Dispose();
                socat.Kill();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Runs openssl and returns its standard output trimmed, so a printed hash comes back
        /// without its newline.
        /// </summary>
        static string OpenSsl(string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("openssl", arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process p = Process.Start(start))
            {
                string output = p.StandardOutput.ReadToEnd();
                // The wait comes after ReadToEnd, once the output has been read to its end.
                p.WaitForExit();
                return output.Trim();
            }
        }

        /// <summary>
        /// A self-signed certificate for localhost with its key; Mono reads PKCS#12 with the older
        /// ciphers only.
        /// </summary>
        static X509Certificate2 MakeCertificate(string folder, string name)
        {
            string key = Path.Combine(folder, name + ".key"), pem = Path.Combine(folder, name + ".pem"), pfx = Path.Combine(folder, name + ".pfx");
            // The key is written unencrypted (-nodes); the subject and alternative name are
            // localhost, which matches the name passed to SwitchToTls.
            OpenSsl(string.Format("req -x509 -newkey rsa:2048 -nodes -keyout {0} -out {1} -subj /CN=localhost -addext subjectAltName=DNS:localhost -days 2", key, pem));
            OpenSsl(string.Format("pkcs12 -export -out {0} -inkey {1} -in {2} -passout pass:x -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1", pfx, key, pem));
            // The password matches the pass:x given to the export above.
            return new X509Certificate2(pfx, "x");
        }

        /// <summary>
        /// Runs a server that waits for the client's TLS handshake with the given certificate,
        /// answers through TLS or, when the handshake fails, plainly, and returns what it read.
        /// </summary>
        static string TlsExchange(X509Certificate2 certificate, Action<PrireMexCore, Received> client)
        {
            // Port 0 lets the system choose; the core connects to whatever port it picks.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string serverRead = string.Empty;
            Thread server = new Thread(() =>
            {
                using (TcpClient c = listener.AcceptTcpClient())
                {
                    NetworkStream plain = c.GetStream();
                    // True leaves the NetworkStream open when the SslStream is dropped, so the
                    // plain fallback can still use it.
                    Stream stream = new SslStream(plain, true);
                    // A client that refuses the certificate may leave the handshake waiting.
                    c.ReceiveTimeout = 1000;
                    try
                    {
                        ((SslStream)stream).AuthenticateAsServer(certificate);
                    }
                    catch (Exception)
                    {
                        // If the handshake fails, the answer and the reads go over the bare
                        // socket.
                        stream = plain;
                    }
                    // Zero removes the timeout, so the read loop below waits for data and relies
                    // on its own 5-second limit.
                    c.ReceiveTimeout = 0;
                    // The answer's text tells the client side which path the server took.
                    byte[] answer = Encoding.ASCII.GetBytes(stream == plain ? "plain answer" : "tls answer");
                    stream.Write(answer, 0, answer.Length);
                    byte[] buffer = new byte[1024];
                    // The server reads until "hello" shows up or 5 seconds pass.
                    DateTime end = DateTime.Now.AddSeconds(5);
                    while (!serverRead.Contains("hello") && DateTime.Now < end)
                        serverRead += TestHelpers.Latin1.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
                }
            });
            server.Start();

            PrireMexCore core = new PrireMexCore();
            Received recv = new Received(core);
            // The link starts as plain TCP, and SwitchToTls then runs the handshake over it,
            // checking the certificate against "localhost".
            core.Open(new TcpClientData() { Ip = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port });
            Assert.True(TestHelpers.WaitFor(() => core.IsConnected));
            core.SwitchToTls("localhost");
            // The callback waits for the server's answer before "hello" is sent, so the test first
            // sees which path was taken.
            client(core, recv);
            core.SendData(Text("hello"));
            // Join before returning serverRead, since the server thread writes it.
            server.Join();
            listener.Stop();
            core.Close(true);
            return serverRead;
        }

        [Fact]
        public void SwitchToTlsCarriesDataBothWaysOnlyWithATrustedServer()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            X509Certificate2 trusted = MakeCertificate(folder, "trusted");
            X509Certificate2 untrusted = MakeCertificate(folder, "untrusted");
            // Mono's own store of trusted roots, one PEM file per certificate named by its hash.
            string trustFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "new-certs", "Trust");
            // openssl x509 -hash prints the subject hash; the file is named by that hash with ".0"
            // added.
            string trustFile = Path.Combine(trustFolder, OpenSsl("x509 -hash -noout -in " + Path.Combine(folder, "trusted.pem")) + ".0");
            Directory.CreateDirectory(trustFolder);
            // True overwrites a file left with the same name.
            File.Copy(Path.Combine(folder, "trusted.pem"), trustFile, true);
            try
            {
                // With the trusted certificate the handshake succeeds, and the server reads
                // exactly "hello" through TLS.
                string read = TlsExchange(trusted, (core, recv) => Assert.True(recv.WaitFor("tls answer")));
                Assert.Equal("hello", read);

                // With the untrusted one the server falls back to plain; EndsWith is used because
                // bytes sent before "hello" may be read along with it.
                read = TlsExchange(untrusted, (core, recv) => Assert.True(recv.WaitFor("plain answer")));
                Assert.EndsWith("hello", read);
            }
            finally
            {
                // The trust file is removed so the certificate is not left trusted for later runs.
                File.Delete(trustFile);
                Directory.Delete(folder, true);
            }
        }
    }
}
