/*
 * Abstract base for the link-specific communication layers behind ICommunicateLayer.
 * CreateCommunicateObject maps a LinkType to a concrete subclass and gives it an encoding;
 * subclasses then supply Open, OpenWithPara, Write and Close. The base holds the shared state:
 * link status, sent and received byte counters, encoding and byte-pacing settings. Subclasses
 * report through ChangeLinkStatus, OnLineStatusChanged and MyDataReceived, which update that state
 * and raise this object's events.
 */
using System.Text;
using PrireMex.Data;

namespace PrireMex
{
	abstract class CommLayerBase : ICommunicateLayer
	{
		/// <summary>
		/// Not assigned in this class; GetStatusString reads it, so a subclass must set it before a
		/// status string is requested.
		/// </summary>
		protected LinkData mLinkData;
		
		/// <summary>
		/// Data that need to be sent info..
        /// 需要发送的数据信息
		/// </summary>
		protected DataTransfered mDataSentInfo;
		/// <summary>
		/// Data that has just been received info.
        /// 已经接收的数据信息
		/// </summary>
		protected DataTransfered mDataRecInfo;
		
		public DataTransfered DataSentInfo
		{
			get
			{
				return mDataSentInfo;
			}
		}
		public DataTransfered DataRecInfo
		{
			get
			{
				return mDataRecInfo;
			}
		}
		
		/// <summary>
		/// Both counters are created here, so DataSentInfo, DataRecInfo and MyDataReceived can use
		/// them from construction on.
		/// </summary>
		protected CommLayerBase()
		{
			mDataRecInfo = new DataTransfered();
			mDataSentInfo = new DataTransfered();
		}
		
		public static ICommunicateLayer CreateCommunicateObject(LinkType type)
		{
			ICommunicateLayer mCommLayer = null;
			switch (type)
			{
				case LinkType.ComPort:
					mCommLayer = new CommLayer_SerialPort();
					break;
				case LinkType.TCPClient:
					mCommLayer = new CommLayer_TCPClient();
					break;
				case LinkType.TCPServer:
					mCommLayer = new CommLayer_TCPServer();
					break;
                case LinkType.UDP:
                    mCommLayer = new CommLayer_UDP();
                    break;
                case LinkType.Http:
                    mCommLayer = new CommLayer_Http();
                    break;
			}
            // Every created layer starts with the encoding HelpFunction.GetISO8859Encoding
            // returns; callers can replace it later through Encoding.
            mCommLayer.Encoding = HelpFunction.GetISO8859Encoding();
			return mCommLayer;
		}
		
		#region Implement ICommunicateLayer
		#region Event
		public event DataReceivedEventHandler DataReceived;
		public event LinkStatusChangedHandler LinkStatusChanged;
		public event LineStatusChangeHandler LineStatusChanged;
		#endregion
		public abstract void Close();
		public abstract void Write(byte[] buffer, int offset, int count);
		public abstract void Open();
		public abstract void OpenWithPara(LinkData data);
		
		private LinkStatus mLinkStatus = LinkStatus.Disconnected;
		/// <summary>
		/// Only Connected counts as connected; any other status, such as Disconnected, gives false.
		/// </summary>
		public virtual bool IsConnected
		{
			get
			{
				return LinkStatus == LinkStatus.Connected;
			}
		}
		public virtual LinkStatus LinkStatus
		{
			get
			{
				return mLinkStatus;
			}
		}
		/// <summary>
		/// The status is stored before the event is raised, so handlers that read LinkStatus or
		/// IsConnected already see the new value.
		/// </summary>
		public void ChangeLinkStatus(LinkStatus newStatus)
		{
			this.mLinkStatus = newStatus;
            if (LinkStatusChanged != null)
            {
                LinkStatusChanged(this, new LinkStatusChangeEventArgs(newStatus));
            }
		}
		
		/// <summary>
		/// The caller's sender is passed on unchanged, unlike ChangeLinkStatus, which always passes
		/// this object.
		/// </summary>
		public void OnLineStatusChanged(object sender, LineStatusChangeEventArgs e)
		{
            if (LineStatusChanged != null)
            {
                LineStatusChanged(sender, e);
		    }
        }

		/// <summary>
		/// Bytes are counted before forwarding. DataReceived is invoked without a null check, so a
		/// handler must be attached; PrireMexCore.Open attaches one before opening.
		/// </summary>
		public void MyDataReceived(object sender, DataReceivedEventArgs e)
		{
			mDataRecInfo.AddData(e.Data.Length);
			DataReceived(sender, e);
		}
		
		/// <summary>
		/// 数据缓存
		/// </summary>
		public byte[] mData;
		/// <summary>
		/// 编码
		/// </summary>
        public Encoding mEncoding;
		
		public virtual Encoding Encoding
		{
			get
			{
				return mEncoding;
			}
			set
			{
				mEncoding = value;
			}
		}
		
		/// <summary>
		/// Each pair is total then count, read from the DataTransfered counters, e.g. "Connected |
		/// ... | Recv:120/3 | Send: 40/1".
		/// </summary>
		public virtual string GetStatusString()
		{
			string ret = string.Empty;
			ret = string.Format("{0} | {1} | Recv:{2}/{3} | Send: {4}/{5}",
				                    this.LinkStatus, mLinkData.GetStatusString(), 
				                    this.DataRecInfo.TotalBytes, this.DataRecInfo.TotalTimes,
				                    this.DataSentInfo.TotalBytes, this.DataSentInfo.TotalTimes);
			return ret;
		}
		
		/// <summary>
		/// 设置DTR
		/// </summary>
		/// <param name="dtr"></param>
		public virtual void SetDtr(bool dtr)
		{
			
		}
		
		/// <summary>
		/// 设置RTS
		/// </summary>
		/// <param name="rts"></param>
		public virtual void SetRts(bool rts)
		{
			
		}
		
		/// <summary>
		/// 设置 break
		/// </summary>
		/// <param name="breakStatus"></param>
		public virtual void SetBreakStatus(bool breakStatus)
		{
			
		}
		
		/// <summary>
		/// This class only stores the pacing flag and the interval, which defaults to 1; it never
		/// reads them itself.
		/// </summary>
		protected bool mHasPacingBetweenBytes = false;
		public bool HasPacingBetweenBytes
		{
			get
			{
				return mHasPacingBetweenBytes;
			}
			set
			{
				mHasPacingBetweenBytes = value;
			}
		}
		
		protected int mPacingBetweenBytes = 1;
		public int PacingBetweenBytes
		{
			get
			{
				return mPacingBetweenBytes;
			}
			set
			{
				mPacingBetweenBytes = value;
			}
		}
		#endregion
	}
}
