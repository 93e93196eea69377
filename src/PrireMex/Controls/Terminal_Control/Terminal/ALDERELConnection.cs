/*
 * Adapts a PrireMexCore device link to the terminal connection base class, which is built on
 * TCPTerminalParam.Fake. Writes copy the requested byte range into a CommonData object and send it
 * only while the core reports connected. Reads begin with RepeatAsyncRead, which stores the
 * receiver and subscribes to the core's DataReceived event. Each event then hands its byte array
 * to that receiver. The connection reports itself as not Available and cannot be reproduced.
 */
using PrireMex.Data;
using System.Diagnostics;
using ALDEREL.Terminal.ConnectionParam;
using ALDEREL.Terminal.Communication;
using ALDEREL.Terminal.Connection;

namespace PrireMex.Controls.Terminal_Control.Terminal
{
    internal class ALDERELConnection : ALDEREL.Terminal.Communication.TerminalConnection
    {
        /// <summary>
        /// シリアルポートを制御するオブジェクトを取得または設定する
        /// </summary>
        public PrireMexCore PrireMexCore
        {
            set { mCore = value; }
            get { return mCore; }
        }

        /// <summary>シリアルポートを制御するオブジェクト</summary>
        private PrireMexCore mCore = null;

        private TelnetNegotiator mNegotiator;

        public ALDERELConnection(PrireMexCore c, int width, int height)
            : base(TCPTerminalParam.Fake, width, height)
        {
            mCore = c;
            System.Diagnostics.Debug.WriteLine("Create connection");
        }

        public override void Write(byte[] data)
        {
            System.Diagnostics.Debug.WriteLine("Write(byte[] data)");
            // Delegates to the ranged overload with the whole array, so a null array throws here
            // before anything is sent.
            Write(data, 0, data.Length);
        }

        public override void Write(byte[] data, int offset, int length)
        {
            System.Diagnostics.Debug.WriteLine("Write(byte[] data, int offset, int length)");
            // A fresh array of exactly length bytes is filled; for example, offset 2 and length 3
            // of a 10-byte buffer give a 3-byte Content, and a range past the end makes Array.Copy
            // throw.
            CommonData cd = new CommonData();
            cd.Content = new byte[length];
            System.Array.Copy(data, offset, cd.Content, 0, length);

            // With no core, or a core that is not connected, the copied data is discarded without
            // any error.
            if (mCore != null)
            {
                if (mCore.IsConnected == true)
                {
                    mCore.SendData(cd);
                }
            }
        }

        IDataReceiver _callback;
        internal override void RepeatAsyncRead(IDataReceiver cb)
        {
            System.Diagnostics.Debug.WriteLine("RepeatAsyncRead(IDataReceiver r)");
            _callback = cb;

            if (mCore != null)
            {
                mNegotiator = new TelnetNegotiator(TCPTerminalParam.Fake, 80, 25);
                // Each call adds one more handler, so every extra call forwards each received
                // chunk one more time.
                mCore.DataReceived += new PrireMex.DataReceivedEventHandler(this.OnDataReceived);
            }
        }

        private void OnDataReceived(object sender, PrireMex.DataReceivedEventArgs e)
        {
            if (_callback != null)
            {
                // The whole event array is passed from offset 0, with no negotiation or filtering
                // in between.
                _callback.DataArrived(e.Data, 0, e.Data.Length);
            }
        }

        public override string[] ConnectionParameter
        {
            get
            {
                System.Diagnostics.Debug.WriteLine("ConnectionParameter");
                return new string[] { "fake connection" };
            }
        }

        public override bool Available
        {
            get
            {
                System.Diagnostics.Debug.WriteLine("Available");
                return false;
            }
        }

        public override string ProtocolDescription
        {
            get
            {
                System.Diagnostics.Debug.WriteLine("ProtocolDescription");

                return "";
            }
        }

        public override ConnectionTag Reproduce()
        {
            System.Diagnostics.Debug.WriteLine("Reproduce()");
            // Throws on every call, so callers cannot duplicate this connection.
            throw new System.NotSupportedException();
        }
    }
}
