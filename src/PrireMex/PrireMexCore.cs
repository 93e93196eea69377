/*
 * Runs a single communication link and sends data over it, either directly or through a
 * rule-driven auto-send loop. Open builds a layer through the factory and forwards its
 * received-data, link and line events. Sends go out in BLOCK_SIZE chunks, raise DataSent for each
 * chunk and stamp start and end times in mTimeInfo. Auto send uses two threads: AutoSendProc turns
 * pending actions and received packets into a message, offers it to each valid rule and queues the
 * rules' send items, while AutoSendDataThread sends each queued item once its time has passed. The
 * shared queues are guarded by locks on the queue objects, and a communication error drops the
 * layer until Open is called again.
 */
using System;
using System.Net.Sockets;
using System.Diagnostics;
using System.Collections;
using System.Threading;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;
using System.Text;

using PrireMex.Data;

namespace PrireMex
{
	/// <summary>
	/// Summary description for PrireMexCore.
	/// </summary>
	public class PrireMexCore
	{
		/// <summary>
		/// Chunk size for Write calls and DataSent events, and also the size limit below which
		/// SendData sends on the calling thread.
		/// </summary>
		public const int BLOCK_SIZE = 1024;
		private bool mIsSending = false;
    private bool mIsWaiting = false;
    private ICommunicateLayer mCommLayer = null;
    
    public PrireMex.Data.BaseList RuleDataList = new PrireMex.Data.BaseList();
    private PrireMex.Data.emPlayStatus mAutoSendStatus = PrireMex.Data.emPlayStatus.stop;
    
    private Thread mAutoSendProcThread;
    private Thread mAutoSendDataThread;
    private TimeInfo mTimeInfo;
    /// <summary>
    /// Send items queued by AutoSendProc and drained by AutoSendDataThread, one item per pass.
    /// </summary>
    private Queue mAutoSendDataQueue = new Queue();
    /// <summary>
    /// Packets received while auto send is running, handed from OnDataReceived to PrepareMessage.
    /// </summary>
    private Queue mAutoSendRecvQueue = new Queue();
    /// <summary>
    /// Pending control actions such as begin, pause, resume, stop and connected; PrepareMessage
    /// takes one per loop pass.
    /// </summary>
    private Queue mActionQueue = new Queue();
    /// <summary>
    /// Milliseconds AutoSendProc sleeps between rule passes; it is replaced by
    /// SetCommunicationOptions.
    /// </summary>
    private int mAutoSendInterval = 10;
		
    #region Properties
    /// <summary>
    /// Returns true when the link has been closed.
    /// </summary>
    public bool IsClosed
    {
      get
      {
        bool ret = true;
        if (mCommLayer != null) ret = (mCommLayer.LinkStatus == LinkStatus.Disconnected);
        return ret;
      }
    }
    public LinkStatus LinkStatus
    {
      get
      {
        LinkStatus ret = LinkStatus.Disconnected;
        if (mCommLayer != null) ret = mCommLayer.LinkStatus;

        return ret;
      }
    }
    public event SendingStatusChangedHandler SendingStatusChanged;
    public event DataReceivedEventHandler DataReceived;
    public event DataSentEventHandler DataSent;
    public event LinkStatusChangedHandler LinkStatusChanged;
    public event LineStatusChangeHandler LineStatusChanged;
    public event ExecptionHandler ExceptionRaised;
    public bool IsConnected
    {
      get
      {
        bool ret = false;
        if (mCommLayer != null) ret = mCommLayer.IsConnected;
        return ret;
      }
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
    private void SetSendingStatus(bool sending)
    {
      mIsSending = sending;
      if (SendingStatusChanged != null) SendingStatusChanged(this, new EventArgs());
    }
    private void SetWaitingStatus(bool waiting)
    {
      mIsWaiting = waiting;
    }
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
    #endregion

    public PrireMexCore()
    {
      mCommLayer = null;
    }
    /// <summary>
    /// The previous link is closed without stopping auto send, so running auto-send threads go on
    /// with the new layer. Event handlers are attached before opening, so events raised during
    /// opening are forwarded. If opening throws, the error is shown in a message box and the layer
    /// stays assigned.
    /// </summary>
    public void Open(PrireMex.Data.LinkData data)
    {
      Close(false);

      mCommLayer = CommLayerBase.CreateCommunicateObject(data.Type);
      mCommLayer.DataReceived += new DataReceivedEventHandler(OnDataReceived);
      mCommLayer.LinkStatusChanged += new LinkStatusChangedHandler(OnLinkStatusChanged);
      mCommLayer.LineStatusChanged += new LineStatusChangeHandler(OnLineStatusChanged);
      
      try
      {
        if (mCommLayer != null) mCommLayer.OpenWithPara(data);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message + ". Open Connection Error!", "Comm Operator", MessageBoxButtons.OK);
      }
    }
    /// <summary>
    /// Pacing is written only to the layer that exists now, while the interval is kept on this
    /// object and applies to later auto-send passes.
    /// </summary>
    public void SetCommunicationOptions(PrireMex.Data.Options options)
    {
      if (mCommLayer != null)
      {
        mCommLayer.HasPacingBetweenBytes = options.HasPacingBetweenBytes;
        mCommLayer.PacingBetweenBytes  = options.PacingBetweenBytes;
      }
      mAutoSendInterval = options.AutoSendInterval;
    }
    /// <summary>
    /// Threads are aborted only when asked, and auto send is then stopped. The data thread goes
    /// first because the proc thread's last step is joining it.
    /// </summary>
    public void Close(bool shutdownAutosend)
    {
      if (mAutoSendDataThread != null && shutdownAutosend)
      {
        mAutoSendDataThread.Abort();
        mAutoSendDataThread.Join();
      }

      if (mAutoSendProcThread != null && shutdownAutosend)
      {
        mAutoSendProcThread.Abort();
        mAutoSendProcThread.Join();
        mAutoSendStatus = emPlayStatus.stop;
      }

      if (mCommLayer != null) mCommLayer.Close();
    }
    #region Event Hanlders
    public void OnDataReceived(object sender, DataReceivedEventArgs e)
    {
      // Receive timestamps and queueing happen only while auto send is running; outside that state
      // the packet is only forwarded to DataReceived subscribers.
      if (mAutoSendStatus == emPlayStatus.running)
      {
        mTimeInfo.LastRecBegin = DateTime.Now;
        mTimeInfo.LastRecBeginValid = true;
      }
      if (mAutoSendStatus == emPlayStatus.running)
      {
        mTimeInfo.LastRecEnd = DateTime.Now;
        mTimeInfo.LastRecEndValid = true;
      }

      if (AutoSendStatus == emPlayStatus.running)
      {
        lock (mAutoSendRecvQueue) mAutoSendRecvQueue.Enqueue(e.Data);
      }

      if (DataReceived != null)
      {
        DataReceived(this, e);
      }
    }
    public void OnLinkStatusChanged(object sender, LinkStatusChangeEventArgs e)
    {
      if (LinkStatusChanged != null)
      {
        LinkStatusChanged(this, e);
        // The connected action is queued inside the subscriber check, so it reaches the auto-send
        // rules only when a LinkStatusChanged handler is attached.
        if (e.Status == PrireMex.LinkStatus.Connected)
        {
          lock (mActionQueue)
          {
            mActionQueue.Enqueue(emActionEventType.ActionConnected);
          }
        }
      }
    }
    public void OnLineStatusChanged(object sender, LineStatusChangeEventArgs e)
    {
      if (LineStatusChanged != null)
      {
        LineStatusChanged(this, e);
      }
    }
    #endregion
    #region Sends
    /// <summary>
    /// WaitPeriod busy-polls the clock, date included, so a wait may cross midnight. WaitTime
    /// returns once the current time of day passes the target time of day, and the date part is
    /// ignored.
    /// </summary>
    public void SendTimeSync(PrireMex.Data.CommonData data)
    {
      try
      {
        if (data.Format == emViewFormat.WaitPeriod)
        {
          bool waiting = true;
          DateTime start = DateTime.Now;
          double timeout = data.WaitInfo.WaitPeriodInMilliSeconds;
          DateTime current;
          while (waiting)
          {

            current = DateTime.Now;
            if ((current - start).TotalMilliseconds > timeout) waiting = false;
            // Sleep(0) yields the thread without pausing, so this loop keeps polling the clock
            // until the period has elapsed.
            System.Threading.Thread.Sleep(0);
          }
        }
        else if (data.Format == emViewFormat.WaitTime)
        {
          bool waiting = true;
          while (waiting)
          {
            // The comparison is strict and runs before each 100 ms sleep; when the target time of
            // day has already passed, the loop ends after one check and one sleep.
            if (DateTime.Now.TimeOfDay > data.WaitInfo.WaitToTime.TimeOfDay) waiting = false;
          	System.Threading.Thread.Sleep(100);
          }
        }
      }
      catch (Exception ex)
      {
        OnCommunicationError(ex);
      }
      finally
      {
      }
    }
    public void SendDtrRtsSync(PrireMex.Data.CommonData data)
    {
      try
      {
        if (data.Format == emViewFormat.ComStatus)
        {
          StringBuilder statusChanged = new StringBuilder();
          // Indeterminate means leave that line as it is, and only the lines that change are added
          // to the status text. With DTR checked, RTS indeterminate and break unchecked, the text
          // reads "DTR Enabled = True  Break Status = False".
          if (data.DTREnable != CheckState.Indeterminate)
          {
            mCommLayer.SetDtr(data.DTREnable == CheckState.Checked);
            statusChanged.AppendFormat("DTR Enabled = {0}  ", data.DTREnable == CheckState.Checked);
          }
          if (data.RTSEnable != CheckState.Indeterminate)
          {
            mCommLayer.SetRts(data.RTSEnable == CheckState.Checked);
            statusChanged.AppendFormat("RTS Enabled = {0}  ", data.RTSEnable == CheckState.Checked);
          }
          if (data.BreakStatus != CheckState.Indeterminate)
          {
            mCommLayer.SetBreakStatus (data.BreakStatus == CheckState.Checked);
            statusChanged.AppendFormat("Break Status = {0}", data.BreakStatus == CheckState.Checked);
          }
          string info = statusChanged.ToString();
          // The event is raised only when at least one line was changed.
          if (LineStatusChanged != null && info != String.Empty)
          {
            LineStatusChanged(this, new LineStatusChangeEventArgs(info)); 
          }
        }
      }
      catch (Exception ex)
      {
        OnCommunicationError(ex);
      }
      finally
      {
      }
    }
    public void SendFileSync(PrireMex.Data.CommonData data)
    {
      FileStream fileStream = null;
      try
      {
        fileStream = new FileStream(data.Filename, FileMode.Open, FileAccess.Read, FileShare.Read);
        int length = (int)fileStream.Length;

        DateTime begintime = DateTime.Now;
        mTimeInfo.LastSendBegin = begintime;
        mTimeInfo.LastSendBeginValid = true;

        byte[] blockData = new byte[PrireMexCore.BLOCK_SIZE];
        int byteSent = 0;
        int sendBytes = PrireMexCore.BLOCK_SIZE;
        while (sendBytes > 0)
        {
          // The last block is cut to the bytes that remain: a 2500-byte file goes out as 1024,
          // 1024 and 452 bytes, after which sendBytes becomes 0 and the loop ends. An empty file
          // writes nothing.
          if (byteSent + sendBytes > length) sendBytes = length - byteSent;
          if (sendBytes > 0)
          {
            fileStream.Read(blockData, 0, sendBytes);
            mCommLayer.Write(blockData, 0, sendBytes);
            if (DataSent != null)
            {
              // Each DataSent event gets its own copy of the block, because blockData is reused
              // for the next read.
              byte[] data1 = new byte[sendBytes];
              Array.Copy(blockData, data1, sendBytes);
              DataSent(this, new DataSentEventArgs(data1));
            }
            byteSent = byteSent + sendBytes;
          }

          Debug.WriteLine("Send File Block" + byteSent.ToString());
        }
        fileStream.Close();
        begintime = DateTime.Now;
        mTimeInfo.LastSendEnd = begintime;
        mTimeInfo.LastSendEndValid = true;
      }
      catch (Exception ex)
      {
        OnCommunicationError(ex);
      }
      finally
      {
        // Closes the stream again on the error path; on success it has already been closed inside
        // the try.
        if (fileStream != null) fileStream.Close();
      }
    }
    public void SendDataSync(PrireMex.Data.CommonData data)
    {
      byte[] buffer = data.Content;
      DateTime time = DateTime.Now;
      try
      {
        mTimeInfo.LastSendBegin = time;
        mTimeInfo.LastSendBeginValid = true;
        int sentBytes = 0;
        int sendBytes = PrireMexCore.BLOCK_SIZE;
        while (sendBytes > 0)
        {
          // Same chunking as the file path, but it writes from an offset into the content: 2500
          // bytes go out as [0,1024), [1024,2048) and [2048,2500). Empty content writes nothing,
          // but both timestamps are still recorded.
          if (sentBytes + sendBytes > buffer.Length) sendBytes = buffer.Length - sentBytes;
          if (sendBytes > 0)
          {
            mCommLayer.Write(buffer, sentBytes, sendBytes);
            if (DataSent != null)
            {
              byte[] data1 = new byte[sendBytes];
              Array.Copy(buffer, sentBytes, data1, 0, sendBytes);
              DataSent(this, new DataSentEventArgs(data1));
            }
            sentBytes = sentBytes + sendBytes;
          }
        }
        time = DateTime.Now;
        mTimeInfo.LastSendEnd = time;
        mTimeInfo.LastSendEndValid = true;
      }
      catch (Exception ex)
      {
        OnCommunicationError(ex);
      }
      finally
      {
      }
    }
    /// <summary>
    /// Close errors are ignored, and the layer is then dropped, so IsConnected is false and
    /// LinkStatus reports Disconnected until Open runs again. Subscribers get the original
    /// exception.
    /// </summary>
    private void OnCommunicationError(Exception ex)
    {
      try 
      {
        mCommLayer.Close();
      }
      catch
      {
      }
      mCommLayer = null;
      if (ExceptionRaised != null) 
      {
        ExceptionRaised(this, new ExceptionEventArgs(ex));
      }
      System.Diagnostics.Debug.Print(ex.Message);
    }
    #endregion
    #region Contents sending
    /// <summary>
    /// Throws while a worker-thread send is in progress. The flag is set here, before the worker
    /// starts; the synchronous paths do not set it.
    /// </summary>
    public void SendData(PrireMex.Data.CommonData data)
    {
      if (IsSending == true) throw new Exception("Can not send data when there are data transfering");
      
      if (data.Format == emViewFormat.ComStatus) 
      {
        //Operate at main thread. Only controlline can operate DTR/RTS, can't be operated by other
        //thread
        SendDtrRtsSync(data);
      }
      else
      {
        // Only text, hex or decimal data, or a file, whose Length is between 1 and BLOCK_SIZE - 1
        // is sent on the calling thread. Anything else, including waits and empty data, goes
        // through the worker thread.
        if (data.Length > 0 && data.Length < BLOCK_SIZE)
        {
          //For small amount of data, just use sync sending to boost performance..
          if (data.Format == emViewFormat.Dec || data.Format == emViewFormat.Hex ||
            data.Format == emViewFormat.Text)
          {
            SendDataSync(data);
            return;
          }
          if (data.Format == emViewFormat.File)
          {
            SendFileSync(data);
            return;
          }
        }
        //For big amount of data, we would like to use another thread to operate sending...
        SetSendingStatus(true);
        Thread thread = new Thread(new ParameterizedThreadStart(SendDataThread));
        thread.Start(data);
      }
    }
    /// <summary>
    /// The sending flag, set by SendData, brackets the whole item, and AutoSendDataThread waits on
    /// it before starting the next send.
    /// </summary>
    private void SendDataThread(object obj)
    {
      // Formats not listed here send nothing, but the sending flag is still cleared.
      PrireMex.Data.CommonData data = (PrireMex.Data.CommonData)obj;
      switch (data.Format)
      {
        case emViewFormat.Text:
        case emViewFormat.Hex:
        case emViewFormat.Dec:
          {
            SendDataSync(data);
          }
          break;
        case emViewFormat.File:
          {
            SendFileSync(data);
          }
          break;
        case emViewFormat.WaitPeriod:
        case emViewFormat.WaitTime:
          {
            SendTimeSync(data);
          }
          break;
        case emViewFormat.ComStatus:
          {
            SendDtrRtsSync(data);
          }
          break;
      }
      SetSendingStatus(false);
    }
    #endregion
    #region AutoSend
    public void StartAutoSend()
    {
      // Running: nothing to do. Paused: queue a resume action. Stopped: start a new session.
      if (AutoSendStatus == emPlayStatus.running)
      {
      }
      else if (AutoSendStatus == emPlayStatus.pause)
      {
        lock (mActionQueue) mActionQueue.Enqueue(emActionEventType.ActionResume);
        AutoSendStatus = emPlayStatus.running;
      }
      else
      {
        // The status is set to running before the proc thread starts; otherwise its loop condition
        // could see stop and end at once.
        lock (mActionQueue) mActionQueue.Clear();
        AutoSendStatus = emPlayStatus.running;
        lock (mActionQueue) mActionQueue.Enqueue(emActionEventType.ActionBegin);

        mTimeInfo.Start();

        mAutoSendProcThread = new Thread(new ThreadStart(AutoSendProc));
        mAutoSendProcThread.Start();
      }
    }
    public void AutoSendProc()
    {
      // Items left from an earlier session are dropped before the data thread starts.
      lock (mAutoSendDataQueue) mAutoSendDataQueue.Clear();
      
      mAutoSendDataThread = new Thread(new ThreadStart(AutoSendDataThread));
      // As a background thread it does not keep the process alive.
      mAutoSendDataThread.IsBackground = true;
      mAutoSendDataThread.Start();
	

      BaseList ruleList = RuleDataList;
      int maxCount = ruleList.GetItemCount();
      int i = 0;
      BaseRule rule;
      for (; i < maxCount; i++)
      {
        // Every rule is reset once at the start of a session, before the first message is built.
        rule = (BaseRule)ruleList.GetItem(i);
        rule.Reset();
      }

      while (AutoSendStatus != emPlayStatus.stop)
			{
        // While the link is down, no messages are built and no rules are matched, so queued
        // actions and received packets wait.
        if (!IsConnected)
        {
          Thread.Sleep(50);
          continue;
        }

        AutoSendMessage msg;
        msg = new AutoSendMessage();
        PrepareMessage(ref msg);

        for (i = 0; i < maxCount; i++)
        {

          rule = (BaseRule)ruleList.GetItem(i);
          // Every valid rule sees the same message, so more than one rule can match and queue
          // items in a single pass.
          if (rule.IsRuleValid == false) continue;
          //Only valid is existing..
          if (rule.Match(msg))
          {
            ST_SendData[] sendData = rule.GetSendData();
            int index;
            // All items of a matched rule are queued under a single lock, so the data thread sees
            // them in the rule's order.
            lock (mAutoSendDataQueue)
            {
              for (index = 0; index < sendData.Length; index++)
              {
                mAutoSendDataQueue.Enqueue(sendData[index]);
              }
            }

            StringBuilder infoString = new StringBuilder();
            infoString.Append(msg.TimeInfo.StartTime.ToShortTimeString()).Append(" ").Append(rule.GetShowString());
            Trace.WriteLine(infoString.ToString());
          }
        }
        
        Thread.Sleep(mAutoSendInterval);
      }

			// The proc thread ends only after the data thread has finished.
			if (mAutoSendDataThread != null) mAutoSendDataThread.Join();
    }

    private void PrepareMessage(ref AutoSendMessage msg)
    {
      msg.Current = DateTime.Now;
      msg.TimeInfo = mTimeInfo;
      msg.Action = emActionEventType.ActionNone;

      // A disconnected link yields a message with no action and no receive data.
      if (!this.IsConnected) return;

      lock (mActionQueue)
      {
        // A pending action takes priority: the message carries only that action, and no received
        // packet is taken in that pass.
        if (mActionQueue.Count > 0)
        {
          msg.Action = (emActionEventType)mActionQueue.Dequeue();
          return;
        }
      }
      msg.Action = emActionEventType.ActionNone;
      msg.IsPaused = (mAutoSendStatus == emPlayStatus.pause);

      lock (mAutoSendRecvQueue)
      {
        if (mAutoSendRecvQueue.Count == 0)
        {
          msg.HasReceiveData = false;
        }
        else
        {
          // While paused, a received packet is still dequeued, but the message reports no receive
          // data, so that packet is not offered to the rules.
          msg.HasReceiveData = !msg.IsPaused;
          msg.data = new CommonData();
          msg.data.Content = (byte[])mAutoSendRecvQueue.Dequeue();
        }
      }
    }
    private void AutoSendDataThread()
    {

      ArrayList sendList = new ArrayList();
      // Each pass sleeps 10 ms and then moves at most one item from the shared queue into the
      // local list, so a burst of queued items arrives one per pass.
      while( mAutoSendStatus != emPlayStatus.stop)
      {
	Debug.WriteLine("Auto Send Data Thread live");
	Thread.Sleep(10);
	
        lock (mAutoSendDataQueue)
        {
          if (mAutoSendDataQueue.Count != 0)
          {
            PrireMex.Data.ST_SendData data = (PrireMex.Data.ST_SendData)mAutoSendDataQueue.Dequeue();
            sendList.Add(data);
          }
		}
        // A single time snapshot decides which items are due in this pass and which are removed
        // afterwards, so both loops agree.
        DateTime time = DateTime.Now;
        int length = sendList.Count;
        for (int i = 0; i < length; i++)
        {
          
          if (((PrireMex.Data.ST_SendData)sendList[i]).time < time)
          {
            // Waits for a worker-thread send started earlier to finish, so only one such send runs
            // at a time.
            while (IsSending == true)
            {
              Thread.Sleep(0);
            }
            
            PrireMex.Data.CommonData data = ((PrireMex.Data.ST_SendData)sendList[i]).data;
            //It is raw wait, not context wait data.
            if (data.Format == emViewFormat.WaitPeriod)
              Thread.Sleep((int)data.WaitInfo.WaitPeriodInMilliSeconds);
            else
              SendData(data);
          }
        }

        // Scans backwards and removes each item that was due, so items not yet due stay queued
        // whatever their order.
        for (int i = 0; i < length; i++)
        {
          int index = length - 1 - i;
          // Guard that stops the scan if the index is past the end of the list.
          if (sendList.Count - 1 < index) break;

          if (((PrireMex.Data.ST_SendData)sendList[index]).time < time)
          {
            sendList.RemoveAt(index);
          }
        }
      }
    }
    public void StopAutoSend()
    {
      // The status is set before the threads are aborted, so loops that are still running see stop
      // as their exit condition.
      AutoSendStatus = emPlayStatus.stop;
      lock (mActionQueue) mActionQueue.Enqueue(emActionEventType.ActionStop);
      if (mAutoSendDataThread != null)
      {
        mAutoSendDataThread.Abort();
        mAutoSendDataThread.Join();
      }
      mAutoSendProcThread.Abort();
      mAutoSendProcThread.Join();
    }
    public void PauseAutoSend()
    {
      if (AutoSendStatus == emPlayStatus.running)
      {
        AutoSendStatus = emPlayStatus.pause;
        lock (mActionQueue) mActionQueue.Enqueue(emActionEventType.ActionPause);
      }
    }
    #endregion

    #region Status
    public string GetStatusString()
    {
      string ret = string.Empty;
      if (mCommLayer != null) ret = mCommLayer.GetStatusString();
      return ret;
    }
    #endregion

    #region TLS
    public void SwitchToTls(string targetHost)
    {
      if (mCommLayer is CommLayer_TCPClient)
      {
        ((CommLayer_TCPClient)mCommLayer).SwitchToTLS(targetHost);
      }
    } 
    /// <summary>
    /// True only when connected through the TCP client layer; other link types report false.
    /// </summary>
    public bool IsTLSEnable()
    {
      if (IsConnected && mCommLayer is CommLayer_TCPClient)
      {
        return true;
      }

      return false;
    }
    #endregion

    #region FTDI
    public FTD2XX_NET.FTDI GetFTDIDevice()
    {
      // Returns null for any other link type or when no link is open.
      if (mCommLayer is FTDILayer) return ((FTDILayer)mCommLayer).Device;
      return null;
    }
    #endregion

  }

  #region Event agrs
  public class DataSentEventArgs : EventArgs
  {
    public byte[] Data;
    public DataSentEventArgs(byte[] data) { this.Data = data; }
  }
  public class DataReceivedEventArgs : EventArgs
  {
    public byte[] Data;
    public String DataSourceDescription;
    /// <summary>
    /// False unless the two-argument constructor sets it.
    /// </summary>
    public bool NewData = false;

    public DataReceivedEventArgs(byte[] data) { this.Data = data; NewData = false; }
    public DataReceivedEventArgs(byte[] data, bool newData) { this.Data = data; this.NewData = newData; }
  }
  public class LinkStatusChangeEventArgs : EventArgs
  {
    public LinkStatus Status;
    public LinkStatusChangeEventArgs(LinkStatus status) { Status = status; }
  }
  
  public class LineStatusChangeEventArgs : EventArgs
  {
    public String Info;
    public LineStatusChangeEventArgs(String info) { Info = info; }
  }
  public class ExceptionEventArgs : EventArgs
  {
    public Exception Ex;
    public ExceptionEventArgs(Exception ex) { Ex = ex; }
  }
  /// <summary>
  /// Counts how many times data was added and the total number of bytes added; Reset sets both
  /// counts back to zero.
  /// </summary>
  public class DataTransfered
  {
    private int mTotalTimes;
    private int mTotalBytes;
    public DataTransfered()
    {
      Reset();
    }

    public void Reset()
    {
      mTotalBytes = 0;
      mTotalTimes = 0;
    }

    public void AddData(int length)
    {
      mTotalTimes++;
      mTotalBytes += length;
    }

    public int TotalTimes { get { return mTotalTimes; } }
    public int TotalBytes { get { return mTotalBytes; } }
  }
  #endregion
}
