using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using PrireMex.Data;

namespace PrireMex
{
	/// <summary>
	/// Drives one communication link at a time. It opens the link through a layer object, sends on
	/// the calling thread or a worker, and runs the rule-based auto-send loops. Link events are
	/// re-raised with this object as sender.
	/// </summary>
	public class PrireMexCore 
	{
		/// <summary>
		/// Set by SendData before it starts a threaded send and cleared by SendDataThread(object)
		/// when that send ends. While it is true, SendData refuses new data and the auto-send
		/// sender waits.
		/// </summary>
		bool mIsSending = false;
		bool mIsWaiting = false;
		/// <summary>
		/// The event is raised on the thread that changes the flag: the caller of SendData when it
		/// is set, the send worker when it is cleared.
		/// </summary>
		private void SetSendingStatus(bool sending)
		{
			mIsSending = sending;
			if (SendingStatusChanged != null)
			{
				SendingStatusChanged(this, new EventArgs());
			}
		}
		
		private void SetWaitingStatus(bool waiting)
		{
			mIsWaiting = waiting;
		}

		public bool IsSending
		{
			get
			{
				return mIsSending;
			}
		}
		public bool IsWaiting
		{
			get
			{
				return mIsWaiting;
			}
		}

		/// <summary>
		/// AutoSendProc casts every item to BaseRule, so only BaseRule items may be added.
		/// </summary>
		public PrireMex.Data.BaseList RuleDataList = new PrireMex.Data.BaseList();		
		/// <summary>
		/// Data is written in chunks of at most this size, and SendData sends directly only below
		/// it. For example, 1300 bytes go out as 512, 512 and 276.
		/// </summary>
		public const int BLOCK_SIZE = 512;
		#region AutoSend
		public PrireMex.Data.emPlayStatus AutoSendStatus
		{
			get
			{
				return mAutoSendStatus;
			}
			set
			{
				mAutoSendStatus = value;
			}
		}
		
		/// <summary>
		/// Moved between stop, running and pause by StartAutoSend, PauseAutoSend and StopAutoSend.
		/// Both auto-send loops exit once it is stop.
		/// </summary>
		private PrireMex.Data.emPlayStatus mAutoSendStatus = PrireMex.Data.emPlayStatus.stop;
		
		/// <summary>
		/// Send items produced by matching rules and consumed by the send loop.
		/// </summary>
		private Queue mAutoSendDataQueue = new Queue();
		/// <summary>
		/// Received buffers queued while running; PrepareMessage takes one per pass.
		/// </summary>
		private Queue mAutoSendRecvQueue = new Queue();
		/// <summary>
		/// Begin, pause, resume and stop events; each loop pass hands one to the rules.
		/// </summary>
		private Queue mActionQueue = new Queue();

        #endregion

        #region Events

        public event SendingStatusChangedHandler SendingStatusChanged;
        public event DataReceivedEventHandler DataReceived;
        public event DataSentEventHandler DataSent;
        public event LinkStatusChangedHandler LinkStatusChanged;
        public event LineStatusChangeHandler LineStatusChanged;
        #endregion

        ICommunicateLayer mCommLayer = null;
		/// <summary>
		/// Is the Comminication link (such as Serial Port) is Closed
        /// 链路类型是否是关闭状态
		/// </summary>
		public bool IsClosed
		{
            get
            {
                // With no link object yet, the link counts as closed; IsConnected and LinkStatus
                // likewise report not connected.
                bool bRet = true;
                if (mCommLayer != null)
                {
                    bRet = (mCommLayer.LinkStatus == LinkStatus.Disconnected);
                }
                return bRet;
            }
		}
		/// <summary>
		/// Is the Comminication link (such as Serial Port) is Connected
        /// 链路类型是否是打开状态
		/// </summary>
		public bool IsConnected
		{
            get
            {
                bool bRet = false;
                if (mCommLayer != null)
                {
                    bRet = mCommLayer.IsConnected;
                }
                return bRet;
            }
		}

		Thread mAutoSendThread = null;
		Thread mSendDataThread = null;
		/// <summary>
		/// Send and receive timestamps, restarted by StartAutoSend and passed to the rules as
		/// TimeInfo.
		/// </summary>
		TimeInfo mTimeInfo;
		
		/// <summary>
		/// Return the Comminication Link(eg:Serial Port) 's Link Status
        /// 返回链路连接状态
		/// </summary>
		public LinkStatus LinkStatus
		{
            get
            {
                LinkStatus lkStatus = LinkStatus.Disconnected;
                if (mCommLayer != null)
                {
                    lkStatus = mCommLayer.LinkStatus;
                }
                return lkStatus;
            }
		}

		/// <summary>
		/// Constructor
 		/// 构造函数
		/// </summary>
		public PrireMexCore()
		{
			mCommLayer = null;
		}
		
		/// <summary>
		/// Open the Comminication Link, according to LinkData
		/// </summary>
		/// <param name="data">Communication Link Information. The Type of this Link should be in consist with the type of Ctor's paramter </param>
		public void Open(LinkData data)
		{
			// Stops the worker threads and the previous link before a new link object replaces it.
			Close();
			
			mCommLayer = PrireMex.CommLayerBase.CreateCommunicateObject(data.Type);
			// Handlers are attached before opening so status changes raised during OpenWithPara
			// reach this object.
			mCommLayer.DataReceived += new DataReceivedEventHandler(this.OnDataReceived);
			mCommLayer.LinkStatusChanged += new LinkStatusChangedHandler(this.OnLinkStatusChanged);
			mCommLayer.LineStatusChanged += new LineStatusChangeHandler(this.OnLineStatusChanged);
			
			// A failed open is only written to the console; the new link object stays assigned.
			try
			{
				if (mCommLayer != null)
				{
					mCommLayer.OpenWithPara(data);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("Open Port Error "+ex.Message);
			}
		}
		/// <summary>
		/// Close the Communications Link
		/// </summary>
		public void Close()
		{	
			// Workers are aborted and joined before the link closes, so none writes to a closed
			// link.
			if (mSendDataThread != null)
			{
				mSendDataThread.Abort();
				mSendDataThread.Join();
			}			
			if (mAutoSendThread != null)
			{
				mAutoSendThread.Abort();
				mAutoSendThread.Join();			
				AutoSendStatus = emPlayStatus.stop;
			}			
			if (mCommLayer != null)
			{
				mCommLayer.Close();
			}
		}
		#region IO Related Functions
		/// <summary>
		/// Event handle when the data from outside is received.
		/// </summary>
		/// <param name="sender">Object that sent the event</param>
		/// <param name="e">Data Received</param>
		/// <returns>No Return Value</returns>
		public void OnDataReceived(object sender, DataReceivedEventArgs e)
		{
			// Begin and end are both stamped now for the same chunk. Data is queued only while
			// running, so buffers arriving while stopped or paused never reach the rules.
			if (this.AutoSendStatus == emPlayStatus.running)
			{
				this.mTimeInfo.LastRecBegin = DateTime.Now;
				this.mTimeInfo.LastRecBeginValid = true;
			}
			if (this.AutoSendStatus == emPlayStatus.running)
			{
				this.mTimeInfo.LastRecEnd = DateTime.Now;
				this.mTimeInfo.LastRecEndValid = true;
			}
			if (AutoSendStatus == emPlayStatus.running)
			{
				lock (mAutoSendRecvQueue) mAutoSendRecvQueue.Enqueue(e.Data);
			}
			
			// Forwarded to subscribers whatever the auto-send state.
			if (DataReceived != null)
			{
				DataReceived(this, e);
			}
		}
		
		/// <summary>
		/// Handle LinkStatusChanged Event
		/// </summary>
		public void OnLinkStatusChanged(object sender, LinkStatusChangeEventArgs e)
		{
			if (LinkStatusChanged != null)
			{
				LinkStatusChanged(this, e);
			}
		}
		/// <summary>
		/// Handle LineStatusChanged Event
		/// Event for DTR , RTS, Break Signal
		/// </summary>
		public void OnLineStatusChanged(object sender, LineStatusChangeEventArgs e)
		{
			if (LineStatusChanged != null)
			{
				LineStatusChanged(this, e);
			}
		}
		#endregion
		#region Send Data
		/// <summary>
		/// Send Time Delay... 
        /// 延时
		/// </summary>
		/// <param name="data"></param>
		public void SendTimeSync(CommonData data)
		{	
			try
			{
				if (data.Format == emViewFormat.WaitPeriod)
				{
					// Spins on the clock's milliseconds; Sleep(0) only yields, so a core stays
					// busy. For example, starting at 10:00:00.000 with a period of 1500, it
					// returns at the first check after 10:00:01.500.
					bool end = true;
					DateTime start = DateTime.Now;
					double period = data.WaitInfo.WaitPeriodInMilliSeconds;
					while (end)
					{
						DateTime now = DateTime.Now;
						if ((now - start).TotalMilliseconds > period)
						{
							end = false;
						}
						Thread.Sleep(0);
					}
				}
				else if (data.Format == emViewFormat.WaitTime)
				{
					// Polls every 100 ms until the clock passes the time of day of WaitToTime; the
					// date part is ignored. If that time has already passed today, it returns
					// after one sleep.
					bool end = true;
					while (end)
					{
						if (DateTime.Now.TimeOfDay > data.WaitInfo.WaitToTime.TimeOfDay)
						{
							end = false;
						}
						Thread.Sleep(100);
					}
				}
				
			}
			catch(Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}
		
		/// <summary>
		/// Send DTR , RTS, Break Signal
        /// 发送DTR RTS BREAK 
		/// </summary>
		/// <param name="data"></param>
		public void SendDtrRtsSync(CommonData data)
		{
			try
			{
				if (data.Format == emViewFormat.ComStatus)
				{
					StringBuilder sb = new StringBuilder();
					// Indeterminate means leave that signal unchanged. Only changed signals appear
					// in the text, and no event is raised when none changed.
					if (data.DTREnable != CheckState.Indeterminate)
					{	
						mCommLayer.SetDtr(data.DTREnable == CheckState.Checked);
						sb.AppendFormat("DTR Enabled = {0}  ", data.DTREnable == CheckState.Checked);
					}
					if (data.RTSEnable != CheckState.Indeterminate)
					{	
						mCommLayer.SetRts(data.RTSEnable == CheckState.Checked);
						sb.AppendFormat("RTS Enabled = {0}  ", data.RTSEnable == CheckState.Checked);
					}
					if (data.BreakStatus != CheckState.Indeterminate)
					{
						mCommLayer.SetBreakStatus(data.BreakStatus == CheckState.Checked);
						sb.AppendFormat("Break Status = {0}", data.BreakStatus == CheckState.Checked);
					}
					
					string linestatus = sb.ToString();
					if (LineStatusChanged != null && linestatus != string.Empty)
					{
						LineStatusChanged(this, new LineStatusChangeEventArgs(linestatus));
					}
				}
			}
			catch(Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}		
		/// <summary>
		/// Send File Synchronously
        /// 同步发送文件
		/// </summary>
		/// <param name="data"></param>
		public void SendFileSync(CommonData data)
		{
			FileStream fs = null;
			try
			{
				// The file is streamed in BLOCK_SIZE chunks. For 1100 bytes that is 512, 512 and
				// 76; the next pass computes 0 and ends the loop. An empty file writes nothing.
				// Errors are only logged, and the end time is then not set.
				fs = new FileStream(data.Filename, FileMode.Open, FileAccess.Read, FileShare.Read);
				int totalLength = (int)fs.Length;
				DateTime curTime = DateTime.Now;
				mTimeInfo.LastSendBegin = curTime;
				mTimeInfo.LastSendBeginValid = true;
				
				byte[] buff = new byte[BLOCK_SIZE];
				int curPos = 0;
				int sendLength = BLOCK_SIZE;
				while (sendLength>0)
				{	
					if (curPos + sendLength > totalLength)
					{
						sendLength = totalLength - curPos;
					}
					
					if (sendLength > 0)
					{
						fs.Read(buff, 0, sendLength);
						mCommLayer.Write(buff, 0, sendLength);
						
						if (DataSent != null)
						{
							// The block buffer is reused for the next read, so subscribers get
							// their own copy.
							byte[] data_sent_in = new byte[sendLength];
							Array.Copy(buff,data_sent_in,sendLength);
							DataSent(this, new DataSentEventArgs(data_sent_in));
						}
						curPos += sendLength;
					}
					
					Debug.WriteLine("Send File Block" + curPos.ToString());
				}
				fs.Close();
				
				curTime = DateTime.Now;
				mTimeInfo.LastSendEnd = curTime;
				mTimeInfo.LastSendEndValid = true;
			}
			catch(Exception e)
			{
				Console.WriteLine(e.Message);
			}
			finally
			{
				if (fs != null) fs.Close();
			}
		}
		public void SendDataSync(CommonData data)
		{
			byte[] buff = data.Content;
            DateTime curTime = DateTime.Now;         
			try
			{
				mTimeInfo.LastSendBegin = curTime;
				mTimeInfo.LastSendBeginValid = true;
				
				int curPos = 0;
				int sendLength = BLOCK_SIZE;

				while (sendLength > 0)
				{
                    // The last chunk shrinks to the remaining bytes; once curPos reaches the end,
                    // sendLength becomes 0 and the loop stops. For example, 600 bytes go out as
                    // 512 and 88.
                    if (curPos + sendLength > buff.Length)
                    {
                        sendLength = buff.Length - curPos;
                    }

                    if (sendLength > 0)
                    {
                        mCommLayer.Write(buff, curPos, sendLength);

                        if (DataSent != null)
                        {
                            byte[] data_sent_in = new byte[sendLength];
                            // Copied from the current offset so each DataSent event holds only the
                            // bytes just written.
                            Array.Copy(buff, curPos, data_sent_in, 0, sendLength);
                            DataSent(this, new DataSentEventArgs(data_sent_in));
                        }
                        curPos += sendLength;
                    }
				}
					
				curTime = DateTime.Now;

				mTimeInfo.LastSendEnd = curTime;
				mTimeInfo.LastSendEndValid = true;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}
		#region ThreadFunc SendDataSync		
		/// <summary>
		/// Send Data Synchronously with Data From CommonData
		/// The CommonData class variable 'Format' control the format of the data string.
		/// </summary>
		/// <param name="data">data to be sent</param>
		public void SendData(CommonData data)
		{
			if (IsSending)
			{
				throw new Exception("Can not send data when there are data transfering");
			}
			// Line-signal changes are always applied on the calling thread.
			if (data.Format == emViewFormat.ComStatus)
			{
				SendDtrRtsSync(data);
			}
			else
			{
				// Data, hex, text and file items of 1 to 511 bytes are sent on the calling thread.
				// Empty items, items of 512 bytes or more, and wait items go to a new thread that
				// sets IsSending.
				if (data.Length > 0 && data.Length < BLOCK_SIZE)
				{
					if (data.Format == emViewFormat.Dec || data.Format == emViewFormat.Hex ||data.Format == emViewFormat.Text)
					{	
						SendDataSync(data);
						return;
					}
					else if (data.Format == emViewFormat.File)
					{
						SendFileSync(data);
						return;
					}
				}
                //In other condition , create a thread to run SendDataThread
				this.SetSendingStatus(true);
				Thread t = new Thread(new ParameterizedThreadStart(SendDataThread));
				t.Start(data);
			}
		}
		
		private void SendDataThread(object obj)
		{
			// Each called method catches its own exceptions, so the flag SendData set is cleared
			// after a failed send too. Formats not listed are skipped.
			CommonData data = (CommonData)obj;
			
			switch (data.Format)
			{
				case emViewFormat.Text:
				case emViewFormat.Hex: 
				case emViewFormat.Dec: 
					
					SendDataSync(data);
					break;
				case emViewFormat.File: 
					
					SendFileSync(data);
					break;
				case emViewFormat.WaitPeriod: 
				case emViewFormat.WaitTime: 
					
					SendTimeSync(data);
					break;
				case emViewFormat.ComStatus: 
					
					SendDtrRtsSync(data);
					break;
			}
			this.SetSendingStatus(false);
		}
		#endregion
		
		#endregion

		#region AutoSend Function
		public void StartAutoSend()
		{
			// Running is a no-op, and pause only queues a resume. From stop, the status is set to
			// running before the thread starts, so the loop condition holds immediately.
			if (this.AutoSendStatus == emPlayStatus.running)
			{
			}
			else if (this.AutoSendStatus == emPlayStatus.pause)
			{
				lock (mActionQueue) mActionQueue.Enqueue(emActionEventType.ActionResume);
				AutoSendStatus = emPlayStatus.running;
			}
			else
			{
				lock (mActionQueue) mActionQueue.Clear();
				AutoSendStatus = emPlayStatus.running;
				lock (mActionQueue) mActionQueue.Enqueue(emActionEventType.ActionBegin);
				mTimeInfo.Start();
				mAutoSendThread = new Thread(new ThreadStart(AutoSendProc));
				mAutoSendThread.Start();
			}
		}
		
		/// <summary>
		/// The sender thread is a background thread so it cannot keep the process alive. The rule
		/// count is read once, so rules added while running are not checked. Each pass lasts about
		/// 10 ms.
		/// </summary>
		public void AutoSendProc()
		{
			lock (mAutoSendDataQueue) mAutoSendDataQueue.Clear();
			mSendDataThread = new Thread(new ThreadStart(SendDataThread));
			mSendDataThread.IsBackground = true;
			mSendDataThread.Start();
			
			PrireMex.Data.BaseList ruleList = RuleDataList;
			int cnt = ruleList.GetItemCount();
			int i = 0;
			BaseRule item;
			for (; i < cnt; i++)
			{
				item = (BaseRule)(ruleList.GetItem(i));
				item.Reset();
			}
			
			while (AutoSendStatus != emPlayStatus.stop)
			{
				AutoSendMessage msg = new AutoSendMessage();
				PrepareMessage(ref msg);
				for (i = 0; i < cnt; i++)
				{
					item = (BaseRule)ruleList.GetItem(i);
					if (!item.IsRuleValid) continue;
					if (item.Match(msg))
					{
						ST_SendData data = item.GetSendData();
						lock (mAutoSendDataQueue) mAutoSendDataQueue.Enqueue(data);
						
						StringBuilder sb = new StringBuilder();
						sb.Append(msg.TimeInfo.StartTime.ToShortTimeString()).Append(" ").Append(item.GetShowString());
					}
				}
				Thread.Sleep(10);
			}
			if (mSendDataThread != null)
			{
				mSendDataThread.Abort();
				mSendDataThread.Join();
			}
		}
		
		private void PrepareMessage(ref AutoSendMessage msg)
		{
			// Takes at most one action and one received buffer per call, so a burst drains one per
			// pass. While paused, buffers are still dequeued but flagged as not received, so they
			// are dropped.
			lock (mActionQueue)
			{
				if (mActionQueue.Count == 0)
				{
					msg.Action = emActionEventType.ActionNone;
				}
				else
				{
					msg.Action = (emActionEventType)mActionQueue.Dequeue();
				}
			}
			
			msg.IsPaused = AutoSendStatus == emPlayStatus.pause;
			lock (mAutoSendRecvQueue)
			{
				if (mAutoSendRecvQueue.Count == 0)
				{
					msg.HasReceiveData = false;
				}
				else
				{
					msg.HasReceiveData = !msg.IsPaused;
					msg.data = new CommonData();
					msg.data.Content = (byte[])mAutoSendRecvQueue.Dequeue();
				}
			}
			msg.Current = DateTime.Now;
			msg.TimeInfo = mTimeInfo;
		}
		
		/// <summary>
		/// Each pass moves at most one queued item to the pending list. It sends every item whose
		/// time has passed, waiting while a threaded SendData is busy.
		/// </summary>
		private void SendDataThread()
		{
			ArrayList aList = new ArrayList();
			while (AutoSendStatus != emPlayStatus.stop)
			{
				Thread.Sleep(10);
				lock (mAutoSendDataQueue)
				{
					if (mAutoSendDataQueue.Count != 0)
					{
						ST_SendData tmpData = (ST_SendData)mAutoSendDataQueue.Dequeue();
						aList.Add(tmpData);
					}
				}
					
				// Taken once so the send pass and the removal pass agree on which items are due.
				DateTime curTime = DateTime.Now;
				int size = aList.Count;
				for (int i = 0; i < size; i++)
				{
					if (((ST_SendData)aList[i]).time < curTime)
					{
						while (this.IsSending)
						{
							Thread.Sleep(0);
						}
						SendDataSync(((ST_SendData)aList[i]).data);
					}
				}
				// Walking from the end, each item that was due is removed; items not yet due stay
				// pending, whatever their order.
				for (int i = 0; i < size; i++)
				{
					int iToDel = size - 1 - i;
					if (aList.Count - 1 < iToDel)
					{
						break;
					}
					if (((ST_SendData)aList[iToDel]).time < curTime)
					{
						aList.RemoveAt(iToDel);
					}
				}
			}
		}
		
		/// <summary>
		/// Stop Auto-Send ..
		/// </summary>
		public void StopAutoSend()
		{
			// Stop is set first so both loops can end on their own before the aborts.
			// StartAutoSend must have run once, since mAutoSendThread is used without a null
			// check.
			AutoSendStatus = emPlayStatus.stop;
			lock (mActionQueue) mActionQueue.Enqueue(emActionEventType.ActionStop);
			
			if (mSendDataThread != null)
			{
				mSendDataThread.Abort();
				mSendDataThread.Join();
			}
			
			mAutoSendThread.Abort();
			mAutoSendThread.Join();
		}
		/// <summary>
		/// Pause Auto-Send
		/// </summary>
		public void PauseAutoSend()
		{
			// Only a running session can pause; the queued action lets rules react.
			if (AutoSendStatus == emPlayStatus.running)
			{
				AutoSendStatus = emPlayStatus.pause;
				lock (mActionQueue) mActionQueue.Enqueue(emActionEventType.ActionPause);
			}
		}

        /// <summary>
        /// 获取链路层的连接状态
        /// </summary>
        /// <returns>状态字符串</returns>       
        public string GetStatusString()
        {
            // Empty until a link has been opened.
            string ret = string.Empty;
            if (mCommLayer !=null)
            {
                ret = mCommLayer.GetStatusString();
            }
            return ret;
        }
		#endregion	
	}
}
