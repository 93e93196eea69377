/*
 * Runs one end-to-end check of the auto-send rules. A rule list is saved to a cop file and loaded
 * back, and the core opens that file's TCP client link to a loopback listener. The test then plays
 * the peer, sending trigger text and waiting for the answers. Peer gathers all received bytes in
 * the background, so the checks poll its text. The steps must stay in order, since rule state,
 * such as a group's position and the counts of answers, carries over between them.
 */
using System;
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
    public class AutoSendTests
    {
        /// <summary>
        /// Latin-1 text in Text format, used both for the triggers the rules match and for the
        /// answers they send.
        /// </summary>
        static CommonData Text(string text)
        {
            return new CommonData() { Format = emViewFormat.Text, Content = TestHelpers.Latin1.GetBytes(text) };
        }

        static SingleRule Single(IEvent trigger, string answer)
        {
            return new SingleRule() { IsValid = true, TriggerEvent = new Event(trigger), theSendData = Text(answer) };
        }

        /// <summary>
        /// The test is the peer: a listener the core's TCP client link connects to.
        /// </summary>
        class Peer
        {
            private readonly StringBuilder mText = new StringBuilder();
            private readonly NetworkStream mStream;

            public Peer(TcpListener listener)
            {
                // Blocks until the core's link connects, so each Peer is built only after
                // core.Open.
                mStream = listener.AcceptTcpClient().GetStream();
                TestHelpers.ReadInBackground(mStream, mText);
            }

            public string Text { get { lock (mText) return mText.ToString(); } }

            public int Count(string part)
            {
                string text = Text;
                int count = 0;
                // Restarts one character after each hit, so overlapping matches count: 'aaa' holds
                // 'aa' twice.
                for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1)) count++;
                return count;
            }

            public void Send(string text)
            {
                byte[] data = Encoding.ASCII.GetBytes(text);
                mStream.Write(data, 0, data.Length);
            }

            public bool WaitFor(string part, int times = 1)
            {
                return TestHelpers.WaitFor(() => Count(part) >= times);
            }
        }

        [Fact]
        public void RulesOfASavedCopFileAnswerThroughStartPauseAndStop()
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint for
            // the saved link.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            CopFile saved = new CopFile();
            saved.QuickLink = new TcpClientData() { Ip = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port };
            saved.RuleDataList.AppendItem(Single(new OnActionEvent(emActionEventType.ActionBegin), "started"));
            // The asserts expect no 'timer' right after 'started', one later, and still only one
            // by the end.
            saved.RuleDataList.AppendItem(Single(new OnTimeEvent(emTimeEventType.TimeStart, new DateTime(2000, 1, 1, 0, 0, 1)), "timer"));
            saved.RuleDataList.AppendItem(Single(new OnRecvSpecData(Text("ping")), "pong"));
            // The echo rule is why the peer's own 'ping' comes back to it.
            saved.RuleDataList.AppendItem(new EchoRule() { IsValid = true });
            GroupRule group = new GroupRule("group") { IsValid = true };
            group.StartEvent = new Event(new OnRecvSpecData(Text("go")));
            group.StepEvent = new Event(new OnRecvSpecData(Text("step")));
            group.SendDataList.AppendItem(Text("g1"));
            group.SendDataList.AppendItem(Text("g2"));
            group.SendDataList.AppendItem(Text("g3"));
            saved.RuleDataList.AppendItem(group);
            GroupRule steps = new GroupRule("steps") { IsValid = true, StepEvent = new Event(new OnRecvSpecData(Text("next"))) };
            steps.SendDataList.AppendItem(Text("s1"));
            steps.SendDataList.AppendItem(Text("s2"));
            saved.RuleDataList.AppendItem(steps);
            SingleRule slow = Single(new OnRecvSpecData(Text("both")), "slow");
            slow.DelayTime = 300;
            saved.RuleDataList.AppendItem(slow);
            saved.RuleDataList.AppendItem(Single(new OnRecvSpecData(Text("both")), "fast"));
            string path = Path.GetTempFileName();
            Assert.True(saved.Save(path));
            CopFile file = new CopFile();
            Assert.True(file.Load(path));
            File.Delete(path);
            // Five single rules, the echo rule and the two groups all come back from the file.
            Assert.Equal(8, file.RuleDataList.GetItemCount());

            PrireMexCore core = new PrireMexCore();
            core.RuleDataList = file.RuleDataList;
            core.Open(file.QuickLink);
            Peer peer = new Peer(listener);
            // Auto-send starts only once the link is connected, so the begin event's 'started'
            // goes out on a live link.
            Assert.True(TestHelpers.WaitFor(() => core.IsConnected));

            core.StartAutoSend();
            Assert.True(peer.WaitFor("started"));
            Assert.DoesNotContain("timer", peer.Text);
            peer.Send("ping");
            Assert.True(peer.WaitFor("pong"));
            Assert.True(peer.WaitFor("ping"));
            Assert.True(peer.WaitFor("timer"));
            peer.Send("go");
            Assert.True(peer.WaitFor("g1"));
            peer.Send("step");
            Assert.True(peer.WaitFor("g2"));
            peer.Send("step");
            Assert.True(peer.WaitFor("g3"));
            // A group without a start event steps from its first item.
            peer.Send("next");
            Assert.True(peer.WaitFor("s1"));
            // A delayed answer queued before one that is due at once is sent too.
            peer.Send("both");
            Assert.True(peer.WaitFor("fast"));
            Assert.True(peer.WaitFor("slow"));

            core.PauseAutoSend();
            Assert.Equal(emPlayStatus.pause, core.AutoSendStatus);
            peer.Send("ping");
            // The sleep gives a stray answer time to arrive before the count shows that a paused
            // core sent nothing.
            Thread.Sleep(500);
            Assert.Equal(1, peer.Count("pong"));
            core.StartAutoSend();
            peer.Send("ping");
            // Resuming makes the core answer again, giving two pongs in all.
            Assert.True(peer.WaitFor("pong", 2));

            core.StopAutoSend();
            Assert.Equal(emPlayStatus.stop, core.AutoSendStatus);
            peer.Send("ping");
            Thread.Sleep(500);
            // After stop the count stays at two, and the timer has fired once across start, pause,
            // resume and stop.
            Assert.Equal(2, peer.Count("pong"));
            Assert.Equal(1, peer.Count("timer"));

            // Closed while running, the link is opened again and the rules start again.
            core.StartAutoSend();
            core.Close(true);
            core.Open(file.QuickLink);
            // The reopened link is a new TCP connection, so the listener must accept it again.
            Peer again = new Peer(listener);
            Assert.True(TestHelpers.WaitFor(() => core.IsConnected));
            core.StartAutoSend();
            Assert.True(again.WaitFor("started"));
            core.Close(true);
            listener.Stop();
        }
    }
}
