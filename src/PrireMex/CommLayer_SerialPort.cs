/*
 * Wraps a System.IO.Ports.SerialPort as a CommLayerBase link. Port settings come from a PortData,
 * either at construction or through OpenWithPara, which also raises DTR and RTS, opens the port
 * and reports the resulting status. Received bytes are forwarded through MyDataReceived, and pin
 * changes are turned into messages raised through OnLineStatusChanged. Close detaches the
 * handlers, disposes the port and reports Disconnected.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Threading;
using PrireMex.Data;

namespace PrireMex
{
    class CommLayer_SerialPort : CommLayerBase
    {
        private System.IO.Ports.SerialPort mCom;

        /// <summary>
        /// Uses the SerialPort defaults; settings are expected to arrive later through
        /// OpenWithPara.
        /// </summary>
        public CommLayer_SerialPort()
        {
            mCom = new SerialPort();
            mCom.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(mCom_DataReceived);
            mCom.PinChanged += new SerialPinChangedEventHandler(Com_StatusChanged);
        }


		/// <summary>
		/// Applies every PortData setting except handshake, which only OpenWithPara sets. linkData
		/// must be a PortData or the cast throws. Baudrate and the buffer sizes are strings, so
		/// non-integer text makes Convert.ToInt32 throw.
		/// </summary>
		public CommLayer_SerialPort(LinkData linkData)
        {
			mCom = new SerialPort();
			PortData pd = (PortData)linkData;
			mCom.PortName = pd.PortName;
			mCom.BaudRate = Convert.ToInt32(pd.Baudrate);
			mCom.Parity = pd.Parity;
            mCom.DataBits = pd.ByteSize;
			mCom.StopBits = pd.StopBits;
			mCom.ReadBufferSize = Convert.ToInt32(pd.InputBuf);
			mCom.WriteBufferSize = Convert.ToInt32(pd.OutputBuf);
			mCom.DataReceived += new SerialDataReceivedEventHandler(mCom_DataReceived);
			mCom.PinChanged += new SerialPinChangedEventHandler(Com_StatusChanged);
		}

        /// <summary>
        /// ISO-8859-1 maps each byte to one char and back, so the Encoding property, which now
        /// returns that encoding, restores the exact bytes; 0xFF is read as 'ÿ' and becomes 0xFF
        /// again.
        /// </summary>
        void mCom_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            mCom.Encoding = Encoding.GetEncoding("iso-8859-1");
            string temp = mCom.ReadExisting();
            mData = Encoding.GetBytes(temp);
            this.MyDataReceived(this, new DataReceivedEventArgs(mData));
        }

        /// <summary>
        /// The message includes the state read back from the port. A change type not listed leaves
        /// it empty, and the SerialPort rather than this layer is passed on as sender.
        /// </summary>
        private void Com_StatusChanged(object sender, SerialPinChangedEventArgs e)
        {
            string str = string.Empty;
            switch (e.EventType)
            {
                case SerialPinChange.Break:
                    str = string.Format("Break detected. BreakState = {0}", mCom.BreakState);
                    break;
                case SerialPinChange.CDChanged:
                    str = string.Format("Carrier Detect (CD) signal changed state. CD State = {0}", mCom.CDHolding);
                    break;
                case SerialPinChange.CtsChanged:
                    str = string.Format("Clear to Send (CTS) signal changed state. CTS State = {0}", mCom.CtsHolding);
                    break;
                case SerialPinChange.DsrChanged:
                    str = string.Format("Data Set Ready (DSR) signal changed state. DSR State = {0}", mCom.DsrHolding);
                    break;
                case SerialPinChange.Ring:
                    str = "Ring detected";
                    break;
            }
            LineStatusChangeEventArgs se = new LineStatusChangeEventArgs(str);
            OnLineStatusChanged(sender, se);
        }


        /// <summary>
        /// Neither handler is subscribed here, so received data and pin changes are not forwarded
        /// for a port wrapped this way.
        /// </summary>
        public CommLayer_SerialPort(System.IO.Ports.SerialPort com)
        {
            mCom = com;
        }

        /// <summary>
        /// Does nothing if the port is already open. Both buffers are emptied right after opening
        /// so that bytes already waiting there are dropped.
        /// </summary>
        public override void Open()
        {
            if (!mCom.IsOpen)
            {
                mCom.Open();
                mCom.DiscardInBuffer();
                mCom.DiscardOutBuffer();
            }
            
        }

		/// <summary>
		/// data becomes mLinkData and must be a PortData. The reported status is read from the
		/// port, so it is Linked once Open has succeeded.
		/// </summary>
		public override void OpenWithPara(LinkData data)
		{
			mLinkData = data;
			PortData pd = (PortData)mLinkData;
			mCom.PortName = pd.PortName;
			mCom.BaudRate = Convert.ToInt32(pd.Baudrate);
			mCom.Parity = pd.Parity;
			mCom.DataBits = pd.ByteSize;
			mCom.StopBits = pd.StopBits;
			mCom.Handshake = pd.DataFlowCtrl;
			mCom.WriteBufferSize = Convert.ToInt32(pd.OutputBuf);
            mCom.ReadBufferSize = Convert.ToInt32(pd.InputBuf);
            mCom.DtrEnable = true;
            mCom.RtsEnable = true;
			this.Open();
			this.ChangeLinkStatus(this.LinkStatus);
		}

        /// <summary>
        /// Handlers are removed first so no events reach this layer during teardown. Exceptions are
        /// only written to the console, and Disconnected is reported even if closing failed or the
        /// port was never open.
        /// </summary>
        public override void Close()
        {
            try
            {
                if (mCom.IsOpen)
                {
                    mCom.DataReceived -= mCom_DataReceived;
                    mCom.PinChanged -= Com_StatusChanged;
                    mCom.DiscardInBuffer();
                    mCom.DiscardOutBuffer();
                   
                    mCom.Close();


                    Thread.Sleep(200);
                    mCom.DtrEnable = false;
                    mCom.RtsEnable = false;
                    mCom.Dispose();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            this.ChangeLinkStatus(LinkStatus.Disconnected);
        }

        public override bool IsConnected
        {
            get { return mCom.IsOpen; }
        }

        /// <summary>
        /// With pacing on, each of the count bytes is written on its own followed by a sleep, so 4
        /// bytes take four writes and four sleeps. The sent counter grows by count in both paths.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
			if (this.HasPacingBetweenBytes)
			{
				for (int idx = 0; idx < count; idx++)
				{
					mCom.Write(buffer, offset + idx, 1);
					Thread.Sleep(this.PacingBetweenBytes);
				}
			}
			else
			{
				mCom.Write(buffer, offset, count);
			}

            mDataSentInfo.AddData(count);
        }

        /// <summary>
        /// The receive handler resets this to ISO-8859-1 on every DataReceived event.
        /// </summary>
        public override Encoding Encoding
        {
            get
            {
                return mCom.Encoding;
            }
            set
            {
                mCom.Encoding = value;
            }
        }

        public override LinkStatus LinkStatus
        {
            get { return (mCom.IsOpen) ? LinkStatus.Linked : LinkStatus.Disconnected; }
        }

        public override void SetDtr(bool dtr)
        {
            mCom.DtrEnable = dtr;
        }

        public override void SetRts(bool rts)
        {
            mCom.RtsEnable = rts;
        }

        public override void SetBreakStatus(bool breakStatus)
        {
            mCom.BreakState = breakStatus;
        }
    }
}
