/*
 * Defines the shared base for communication links: a timing record and an abstract layer whose
 * subclasses implement opening, writing and closing. A static factory turns a LinkType into a
 * concrete layer and gives it ISO-8859 encoding before returning it. Subclasses report state
 * through ChangeLinkStatus, which stores the status and raises LinkStatusChanged, and hand
 * incoming bytes to MyDataReceived, which counts them before raising DataReceived. The sent and
 * received counters are created in the constructor and read by GetStatusString.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

using PrireMex.Data;

namespace PrireMex
{
	#region define class TimeInfo

	/// <summary>
	/// Each timestamp is paired with a Valid flag, so readers must check the flag before trusting
	/// the DateTime beside it.
	/// </summary>
	public struct TimeInfo
	{
		public DateTime StartTime;
		public DateTime LastSendBegin;
		public bool LastSendBeginValid;
		public DateTime LastSendEnd;
		public bool LastSendEndValid;
		public DateTime LastRecBegin;
		public bool LastRecBeginValid;
		public DateTime LastRecEnd;
		public bool LastRecEndValid;

		/// <summary>
		/// 开始计时
		/// </summary>
		public void Start()
		{
			// Only the start time is set; the four flags are cleared so that earlier send and
			// receive times count as unset.
			StartTime = DateTime.Now;
			LastSendBeginValid = false;
			LastSendEndValid = false;
			LastRecBeginValid = false;
			LastRecEndValid = false;
		}
	}

	#endregion

	/// <summary>
	/// 提供抽象的communicate layer基类实现
	/// </summary>
	abstract class CommLayerBase : ICommunicateLayer
	{
		// 连接参数
		protected LinkData mLinkData;

		// 记录有关链接发送的数据的信息
		protected DataTransfered mDataSentInfo;
		// 记录有关链接接受的数据的信息
		protected DataTransfered mDataRecInfo;

		#region define properties

		/// <summary>
		/// ConsoleLayer's screen-buffer reader stores here the bytes of the last snapshot it
		/// raised.
		/// </summary>
		public byte[] mData;
		public Encoding mEncoding;

		/// <summary>
		/// 定义关闭操作
		/// </summary>
		public abstract void Close();

		/// <summary>
		/// 发送数据
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="offset"></param>
		/// <param name="count"></param>
		public abstract void Write(byte[] buffer, int offset, int count);

		/// <summary>
		/// 打开链接
		/// </summary>
		public abstract void Open();

		/// <summary>
		/// 打开链接，带参数
		/// </summary>
		/// <param name="data">参数</param>
		public abstract void OpenWithPara(LinkData data);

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

		#endregion
		#region define public methods

		// 根据参数创建一个合适的CommunicateLayer
		public static ICommunicateLayer CreateCommunicateObject(LinkType type)
		{
			ICommunicateLayer out_com_layer = null;
			switch (type)
			{
				case LinkType.ComPort:
					out_com_layer = new CommLayer_SerialPort();
					break;
				case LinkType.TCPClient:
					out_com_layer = new CommLayer_TCPClient();
					break;
				case LinkType.TCPServer:
					out_com_layer = new CommLayer_TCPServer();
					break;
				case LinkType.UDP:
					//新增UDP连接
					out_com_layer = new CommLayer_UDP();
					break;
				case LinkType.Http:
					 out_com_layer = new CommLayer_Http(); 
					break;
				case LinkType.Console:
					out_com_layer = new ConsoleLayer();
					break;
				case LinkType.FTDI:
					out_com_layer = new FTDILayer();
					break;
			}
			// Set after the switch, so every layer the factory builds starts with the same
			// encoding; callers can replace it through the Encoding property.
			out_com_layer.Encoding = HelpFunction.GetISO8859Encoding();
			return out_com_layer;
		}

		#endregion

		/// <summary>
		/// Starts as Disconnected and changes only through ChangeLinkStatus.
		/// </summary>
		private LinkStatus mLinkStatus = LinkStatus.Disconnected;
		/// <summary>
		/// 构造函数
		/// </summary>
		protected CommLayerBase()
		{
			// Created here, so DataSentInfo and DataRecInfo are never null once a subclass
			// constructor has run.
			mDataRecInfo = new DataTransfered();
			mDataSentInfo = new DataTransfered();
		}

		/// <summary>
		/// 查看当前是否已连接
		/// </summary>
		public virtual bool IsConnected
		{
			get
			{
				// Reads the virtual LinkStatus property, so a subclass that overrides LinkStatus
				// changes this result as well.
				return (LinkStatus == LinkStatus.Connected);
			}
		}

		#region default work done by CommLayerBase

		protected bool mHasPacingBetweenBytes = false;

		// 链接状态
		public virtual LinkStatus LinkStatus
		{
			get
			{
				return mLinkStatus;
			}
		}

		// 改变链接状态
		public void ChangeLinkStatus(LinkStatus newStatus)
		{
			// The new status is stored before the event is raised, so handlers that read
			// LinkStatus see it; the event also fires when the status is unchanged.
			mLinkStatus = newStatus;
			if (LinkStatusChanged != null)
			{
				LinkStatusChanged(this, new LinkStatusChangeEventArgs(newStatus));
			}
		}

		// 响应线路状态变化事件
		public void OnLineStatusChanged(object sender, LineStatusChangeEventArgs e)
		{
			// The sender is passed on unchanged, so handlers see the original source and not this
			// layer.
			if (LineStatusChanged != null)
			{
				LineStatusChanged(sender, e);
			}
		}

		/// <summary>
		/// 响应收到数据事件，触发相应的事件，触发其他lsitener
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void MyDataReceived(Object sender, DataReceivedEventArgs e)
		{
			// Bytes are counted before dispatch. BeginInvoke runs each handler on a thread-pool
			// thread, so the reader does not wait for them, and two chunks may be handled in
			// either order. With no handler the data is only counted.
			mDataRecInfo.AddData(e.Data.Length);
			// Copied to a local so the null check and the loop work on the same handler list.
			DataReceivedEventHandler handlers = DataReceived;
			if (handlers != null)
				foreach (DataReceivedEventHandler handler in handlers.GetInvocationList())
					handler.BeginInvoke(sender, e, null, null);
		}

		#endregion


		public virtual Encoding Encoding
		{
			get { return mEncoding; }
			set { mEncoding = value; }
		}

		public virtual string GetStatusString()
		{
			string result = string.Empty;

			// For example, "Connected | ... | Recv:120/3 | Send: 40/2" shows received TotalBytes
			// 120 and TotalTimes 3.
			result = string.Format("{0} | {1} | Recv:{2}/{3} | Send: {4}/{5}"
				, LinkStatus
				, mLinkData.GetStatusString()
				, DataRecInfo.TotalBytes
				, DataRecInfo.TotalTimes
				, DataSentInfo.TotalBytes
				, DataSentInfo.TotalTimes);

			return result;
		}

		/// <summary>
		/// This and the next two setters do nothing here; a layer with those control lines must
		/// override them.
		/// </summary>
		public virtual void SetDtr(bool dtr)
		{
		}

		public virtual void SetRts(bool rts)
		{
		}

		public virtual void SetBreakStatus(bool breakStatus)
		{
			
		}

		// 数据接收事件
		public event DataReceivedEventHandler DataReceived;
		// 链接状态变化事件
		public event LinkStatusChangedHandler LinkStatusChanged;
		// 串口Line Status变化事件
		public event LineStatusChangeHandler LineStatusChanged;

		public bool HasPacingBetweenBytes { 
			get { return mHasPacingBetweenBytes; } 
			set { mHasPacingBetweenBytes = value; } 
		}

		/// <summary>
		/// Both pacing values are only stored by this class; pacing starts off, with a default
		/// value of 1.
		/// </summary>
		protected int mPacingBetweenBytes = 1;
		public int PacingBetweenBytes
		{
			get { return mPacingBetweenBytes; }
			set { mPacingBetweenBytes = value; }
		}

	}
}
