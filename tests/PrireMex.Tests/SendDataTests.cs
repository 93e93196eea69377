/*
 * Each test opens a fresh UDP pair in the constructor and closes it in Dispose, since xUnit builds
 * a new instance for each test. Items are sent from mSender, and what mPeer receives is read as
 * Latin1 text through mPeerRecv, one char per byte. The items cover hex and decimal bytes, a
 * block-sized item, a file, line states and a wait period.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PrireMex;
using PrireMex.Data;
using Xunit;

namespace PrireMex.Tests
{
    /// <summary>
    /// SendData on one end of a UDP pair, what arrives read on the other.
    /// </summary>
    public class SendDataTests : IDisposable
    {
        private readonly PrireMexCore mSender = new PrireMexCore();
        private readonly PrireMexCore mPeer = new PrireMexCore();
        private readonly Received mPeerRecv;

        public SendDataTests()
        {
            // Crossed ports: the sender listens on portA and sends to portB, and the peer does the
            // reverse.
            int portA = TestHelpers.FreePort(), portB = TestHelpers.FreePort();
            mPeerRecv = new Received(mPeer);
            mSender.Open(new UdpData() { Ip = "127.0.0.1", InPort = portA, OutPort = portB });
            mPeer.Open(new UdpData() { Ip = "127.0.0.1", InPort = portB, OutPort = portA });
        }

        public void Dispose()
        {
            mSender.Close(true);
            mPeer.Close(true);
        }

        [Fact]
        public void HexAndDecItemsSendTheirBytes()
        {
            // Comma and space both separate bytes: 0x48 0x69 0x21 is "Hi!".
            mSender.SendData(new CommonData() { Format = emViewFormat.Hex, Content = CommonData.GetBytes("48 69,21", emViewFormat.Hex) });
            Assert.True(mPeerRecv.WaitFor("Hi!"));
            // Decimal 79 and 75 are "O" and "K".
            mSender.SendData(new CommonData() { Format = emViewFormat.Dec, Content = CommonData.GetBytes("79 75", emViewFormat.Dec) });
            Assert.True(mPeerRecv.WaitFor("OK"));
        }

        [Fact]
        public void ItemOfABlockOrMoreGoesThroughTheWorkerThread()
        {
            List<bool> states = new List<bool>();
            mSender.SendingStatusChanged += (s, e) => { lock (states) states.Add(mSender.IsSending); };
            // The item is two blocks plus 100 bytes long, filled with a–z repeating, so it is at
            // least one block and goes through the worker thread.
            byte[] content = new byte[PrireMexCore.BLOCK_SIZE * 2 + 100];
            for (int i = 0; i < content.Length; i++) content[i] = (byte)('a' + i % 26);

            mSender.SendData(new CommonData() { Format = emViewFormat.Hex, Content = content });

            // SendingStatusChanged fires twice, with IsSending true when the send starts and false
            // when it ends.
            Assert.True(TestHelpers.WaitFor(() => { lock (states) return states.Count == 2; }));
            Assert.Equal(new[] { true, false }, states);
            // Latin1 gives one char per byte, so the text length equals the number of bytes
            // received.
            Assert.True(TestHelpers.WaitFor(() => mPeerRecv.Text.Length == content.Length));
        }

        [Fact]
        public void FileItemSendsTheFile()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "content of the file");
            try
            {
                // The item carries only the file name; the file's bytes are what arrive at the
                // peer.
                mSender.SendData(new CommonData() { Format = emViewFormat.File, Filename = path });
                Assert.True(mPeerRecv.WaitFor("content of the file"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ComStatusItemSetsTheChosenLinesOnly()
        {
            string info = null;
            mSender.LineStatusChanged += (s, e) => info = e.Info;

            // Indeterminate leaves the break line alone and out of Info, which keeps the two
            // spaces after the RTS part.
            mSender.SendData(new CommonData() { Format = emViewFormat.ComStatus, DTREnable = CheckState.Checked, RTSEnable = CheckState.Unchecked, BreakStatus = CheckState.Indeterminate });

            Assert.Equal("DTR Enabled = True  RTS Enabled = False  ", info);
        }

        [Fact]
        public void WaitItemWaitsItsPeriod()
        {
            DateTime done = DateTime.MinValue;
            mSender.SendingStatusChanged += (s, e) => { if (!mSender.IsSending) done = DateTime.Now; };
            DateTime start = DateTime.Now;

            // The wait item sends nothing; done is stamped when IsSending turns false, at least
            // 300 ms after start.
            mSender.SendData(new CommonData() { Format = emViewFormat.WaitPeriod, WaitInfo = new WaitInfo() { WaitPeriodInMilliSeconds = 300 } });

            Assert.True(TestHelpers.WaitFor(() => done != DateTime.MinValue));
            Assert.True((done - start).TotalMilliseconds >= 300);
        }
    }
}
