/*
 * Defines the auto-send rules that look at each incoming AutoSendMessage and, when one fires,
 * supply the data to send back together with a delay in milliseconds. A caller is expected to call
 * Match with the message and, only when it returns true, call GetSendData. Match is where the
 * rules update their own state: the matched count, the current group item, or the bytes produced
 * by the last plugin, script or echo match. Reset rearms a rule so one-shot rules can fire again.
 * Plugin and script rules map the message's action to an event type and let an external assembly
 * or process produce the reply bytes, while GetItemStrings and GetShowString feed a four-column
 * list view.
 */
using System;
using System.Xml.Serialization;
using System.Diagnostics;
using System.IO;

using PrireMex.AutoSendPlugin;

namespace PrireMex.Data
{
    /// <summary>
    /// 规则项
    /// </summary>
    public abstract class BaseRule : BaseData
    {
        /// <summary>
        /// Every rule class in this file throws NotSupportedException from Edit, so callers cannot
        /// use it to change a rule.
        /// </summary>
        public abstract BaseRule Edit();
        /// <summary>
        /// 触发判断
        /// </summary>
        /// <param name="msg">收到的消息</param>
        public abstract bool Match(AutoSendMessage msg);
        /// <summary>
        /// 获取要发送的数据
        /// </summary>
        public abstract ST_SendData[] GetSendData();

        /// <summary>
        /// Item名称
        /// </summary>
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }
        protected string mName;
        /// <summary>
        /// 规则是否有效
        /// </summary>
        public bool IsRuleValid
        {
            get { return IsValid; }
            set { IsValid = value; }
        }
        /// <summary>
        /// IsRuleValid reads and writes this same field. Each GetItemStrings puts a single space in
        /// the Valid column when it is true and an empty string when it is false.
        /// </summary>
        public bool IsValid = false;

        /// <summary>
        /// clear some informations
        /// </summary>
        public virtual void Reset() { }

        /// <summary>
        /// The four headers line up with the four strings each GetItemStrings returns: the valid
        /// marker, Name, the rule kind and the GetShowString text. GetDefaultColumnWidths gives
        /// their widths in the same order: 70, 100, 100 and 400.
        /// </summary>
        public static string[] GetHeaderStrings()
        { return new string[] { "Valid", "Name", "Type", "Comment" }; }

        public static int[] GetDefaultColumnWidths()
        { return new int[] { 70, 100, 100, 400 }; }

        /// <summary>
        /// 获取显示内容的字符串
        /// </summary>
        public abstract string GetShowString();
    }

    /// <summary>
    /// 单条规则
    /// </summary>
    public class SingleRule : BaseRule
    {
        /// <summary>
        /// With a null TriggerEvent, Match never returns true and GetShowString returns an empty
        /// string.
        /// </summary>
        public Event TriggerEvent;       //当什么事件发生时
        public CommonData theSendData;    //发送什么数据
        /// <summary>
        /// Copy copies this only when it is non-null, and no other member in this class reads it.
        /// </summary>
        public CommonData theSpecData;   //要设置的参数
        /// <summary>
        /// When false, Match returns true only once, until Reset sets mMatchedTimes back to zero.
        /// </summary>
        public bool IsAlways = true;     //是否总是触发

        //发送前的延时
        public bool IsDelay = false;     //是否延时
        /// <summary>
        /// Passed unchanged into every ST_SendData that GetSendData builds, whether it sends
        /// theSendData or each item of the list file.
        /// </summary>
        public int DelayTime = 0;      //延时时间(ms)

        /// <summary>
        /// Both constructors create an empty CommonData for theSendData, so GetSendData and
        /// GetShowString have an object to use when no list file is chosen. TriggerEvent and
        /// theSpecData stay null until they are set.
        /// </summary>
        public SingleRule()
        {
            mName = "";
            IsAlways = true;
            theSendData = new CommonData();
            IsDelay = false;
            DelayTime = 0;
        }

        public SingleRule(string name)
        {
            mName = name;
            IsAlways = true;
            theSendData = new CommonData();
            IsDelay = false;
            DelayTime = 0;
        }

        /// <summary>
        /// Builds an independent rule: the send data, the optional spec data and the optional
        /// trigger are duplicated through their own Copy, while strings, flags and the delay are
        /// assigned. mMatchedTimes is not carried over, so the copy starts as if freshly Reset.
        /// </summary>
        public override BaseData Copy()
        {
            SingleRule p = new SingleRule();
            p.Name = this.Name;
            p.IsValid = this.IsValid;
            if (this.theSpecData != null) p.theSpecData = (CommonData)this.theSpecData.Copy();
            p.IsAlways = this.IsAlways;
            p.theSendData = (CommonData)this.theSendData.Copy();
            p.IsDelay = this.IsDelay;
            p.DelayTime = this.DelayTime;
            p.SendDataListPath = this.SendDataListPath;
            p.UsingSendDataList = this.UsingSendDataList;
            if (this.TriggerEvent != null) p.TriggerEvent = (Event)this.TriggerEvent.Copy();
            return p;
        }
        public override BaseRule Edit()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Counts successful matches since the last Reset. Only whether it is zero matters, and
        /// only for rules whose IsAlways is false.
        /// </summary>
        int mMatchedTimes = 0;
        public override void Reset()
        {
            // Resetting the trigger clears whatever partial progress the event made on earlier
            // messages, along with the one-shot counter.
            if (TriggerEvent != null)
                TriggerEvent.Reset();
            mMatchedTimes = 0;
        }
        public override bool Match(AutoSendMessage msg)
        {
            bool isMatched = false;
            // A one-shot rule that has already fired is skipped before the trigger sees the
            // message, so the event's state is left untouched.
            if (!IsAlways && mMatchedTimes != 0) return isMatched;
            if (TriggerEvent != null)
            {
                isMatched = TriggerEvent.Match(msg);
                // Rearming the trigger right after it fires lets its next occurrence be detected
                // from scratch instead of staying matched.
                if (isMatched) TriggerEvent.Reset();
            }
            if (isMatched)
                mMatchedTimes++;
            return isMatched;
        }
        /// <summary>
        /// 发送的数据
        /// </summary>
        public bool UsingSendDataList = false;
        /// <summary>
        /// 发送的数据
        /// </summary>
        public string SendDataListPath;

        /// <summary>
        /// With UsingSendDataList set, the list file at SendDataListPath is read again on every
        /// call, so changes to the file take effect on the next send. Each stored item is cast to
        /// CommonData and given the same DelayTime: a file with three items and DelayTime 50 yields
        /// three entries, each delayed 50. An empty file yields an empty array; otherwise the
        /// result is one entry holding theSendData.
        /// </summary>
        public override ST_SendData[] GetSendData()
        {
            ST_SendData[] dataList = new ST_SendData[0];
            if (UsingSendDataList)
            {
                BaseList list = new BaseList();
                list.LoadFromFile(SendDataListPath);
                dataList = new ST_SendData[list.DataList.Count];
                for (int i = 0; i < dataList.Length; i++)
                {
                    dataList[i] = new ST_SendData((CommonData)list.DataList[i], DelayTime);
                }
            }
            else
            {
                dataList = new ST_SendData[]{new ST_SendData(theSendData, DelayTime)};
            }
            
            return dataList;
        }
        public override string GetShowString()
        {
            if (null == TriggerEvent)
                return "";
            // The result is the trigger's own text, a bar, then the send data's format and its
            // view string in double quotes.
            string strTrigger = TriggerEvent.GetShowString()+" | ";
            string strSend = theSendData.Format+" \""+theSendData.GetViewString()+"\"";
            return strTrigger + strSend;
        }

        public override string[] GetItemStrings()
        {
            return new string[] { IsValid ? " " : "", Name, "Single", GetShowString() };
        }
    }

    /// <summary>
    /// 规则组
    /// </summary>
    public class GroupRule : BaseRule
    {
        /// <summary>
        /// When StartEvent is null, the group counts as running from the first message, and every
        /// StepEvent match moves it through the list.
        /// </summary>
        public Event StartEvent;        //当什么事件发生时(ControlString可为null)
        public Event StepEvent;         //触发事件
        /// <summary>
        /// Checked on every message once the group is running. A match ends the run on that message
        /// without sending anything.
        /// </summary>
        public Event StopEvent;         //停止事件

        //发送前的延时
        public int StartDelayTime = 0;      //延时时间(ms)
        /// <summary>
        /// GetSendData pairs StartDelayTime with item 0 and StepDelayTime with every later item.
        /// StopDelayTime is only stored and copied in this class.
        /// </summary>
        public int StepDelayTime = 0;       //延时时间(ms)
        public int StopDelayTime = 0;       //延时时间(ms)

        public BaseList SendDataList = new BaseList(); //要发送的数据
        /// <summary>
        /// Slots 0, 1 and 2 back isStartDelay, isStepDelay and isStopDelay respectively. Each
        /// instance gets its own array, so copies do not share the flags.
        /// </summary>
        bool[] mIsDelay = new bool[] { false, false, false };    //是否延时

        /// <summary>
        /// When false, the run stops on the message that follows the choice of the last item. When
        /// true, stepping past the last item wraps back to item 0.
        /// </summary>
        public bool IsLoop = false;             //是否循环
        public bool IsSetStopEvent = false;     //是否设置了停止条件
   
        public GroupRule() { }

        public GroupRule(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Copies configuration only: mCurrent and mIsBegin keep their initial values in the new
        /// group, so the copy starts idle. The events and the data list are duplicated through
        /// their own Copy methods.
        /// </summary>
        public override BaseData Copy()
        {
            GroupRule p = new GroupRule();
            p.IsLoop = this.IsLoop;
            p.IsSetStopEvent = this.IsSetStopEvent;
            p.IsValid = this.IsValid;
            p.isStartDelay = this.isStartDelay;
            p.isStepDelay = this.isStepDelay;
            p.isStopDelay = this.isStopDelay;
            p.mName = this.mName;
            p.SendDataList = this.SendDataList.Copy();
            p.StartDelayTime = this.StartDelayTime;
            p.StepDelayTime = this.StepDelayTime;
            p.StopDelayTime = this.StopDelayTime;

            if (this.StartEvent != null) p.StartEvent = (Event)this.StartEvent.Copy();
            if (this.StepEvent != null) p.StepEvent = (Event)this.StepEvent.Copy();
            if (this.StopEvent != null) p.StopEvent = (Event)this.StopEvent.Copy();

            return p;
        }

        public override string[] GetItemStrings()
        {
            return new string[] { IsValid ? " " : "", Name, "Group", GetShowString() };
        }

        public override BaseRule Edit()
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// With three items, a StartEvent and IsLoop false: the start message sets mCurrent to 0
        /// and returns true, so item 0 is sent. Two step matches then move mCurrent to 1 and 2. On
        /// the next message mCurrent equals the count minus one, so the run stops, mCurrent becomes
        /// -1 and nothing is sent. An empty list never matches.
        /// </summary>
        public override bool Match(AutoSendMessage msg)
        {
            bool isMatched = false;
            if (SendDataList.IsEmpty()) return isMatched;

            // When StartEvent is null this branch is never taken, so every message goes to the
            // running branch below.
            if (!mIsBegin && StartEvent != null)    //没有开启
            {
                isMatched = StartEvent.Match(msg);
                mIsBegin = isMatched;
                // Item 0 is chosen on the start message itself, so the start event's match both
                // begins the run and sends the first item.
                if (mIsBegin) mCurrent = 0;
            }
            else         //已经开启
            {
                bool isStop = false;
                if (StopEvent != null)
                    isStop = StopEvent.Match(msg);

                // A non-looping run ends on the message after the last item was chosen, and that
                // message sends nothing even if the step event would match.
                if (mCurrent == SendDataList.GetItemCount() - 1 && !IsLoop)
                    isStop = true;

                if (isStop)
                {
                    mIsBegin = false;      //停止，重新判断
                    // With no StartEvent, -1 makes the next step match choose item 0, so the list
                    // replays from its start.
                    mCurrent = -1;
                }

                if (!isStop)       //没有控制停止，那么就判断是否要发送
                {
                    // A stop decided on this message takes precedence over a step match on the
                    // same message.
                    isMatched = MatchStep(msg);
                }
            }
            return isMatched;
        }

        /// <summary>
        /// Moves mCurrent forward by one on each step match and wraps it to 0 once it passes the
        /// last index. With three items and IsLoop true, 2 becomes 3, which equals the count, so it
        /// wraps to 0 and item 0 is sent again. A null StepEvent means the group never advances
        /// past the start.
        /// </summary>
        private bool MatchStep(AutoSendMessage msg)
        {
            bool isMatched = false;
            if (StepEvent != null)
            {
                isMatched = StepEvent.Match(msg);
                if (isMatched)
                {
                    // Rearming the step event lets the same condition trigger the next item later,
                    // instead of staying matched.
                    StepEvent.Reset();
                    mCurrent++;
                    if (mCurrent == SendDataList.GetItemCount())
                    {
                        mCurrent = 0;
                    }
                }
            }
            return isMatched;
        }

        /// <summary>
        /// Relies on the mCurrent value set by the preceding Match, so call it only after Match
        /// returned true. The delay is StartDelayTime whenever item 0 is sent, including after a
        /// loop wraps, and StepDelayTime otherwise.
        /// </summary>
        public override ST_SendData[] GetSendData()
        {
            int time = 0;
            if (mCurrent == 0)
                time = StartDelayTime;
            else
                time = StepDelayTime;
            CommonData data = (CommonData)SendDataList.GetItem(mCurrent);
            ST_SendData st = new ST_SendData(data, time);
            return new ST_SendData[] { st };
        }

        /// <summary>
        /// Another name for SendDataList; setting it replaces the list the group steps through.
        /// </summary>
        public BaseList DataList
        {
            get { return SendDataList; }
            set { SendDataList = value; }
        }

        public bool isStartDelay
        {
            get { return mIsDelay[0]; }
            set { mIsDelay[0] = value; }
        }

        public bool isStepDelay
        {
            get { return mIsDelay[1]; }
            set { mIsDelay[1] = value; }
        }

        public bool isStopDelay
        {
            get { return mIsDelay[2]; }
            set { mIsDelay[2] = value; }
        }

        // -1 until an item is chosen, so the first step of a group without StartEvent sends item 0.
        private int mCurrent = -1;
        private bool mIsBegin = false;

 
        public override string GetShowString()
        {
            string str = "Items Count:" + SendDataList.GetItemCount().ToString();
            return str;
        }


        /// <summary>
        /// Clears the started flag and rearms all three events, so the next message is judged by
        /// StartEvent again when one is set.
        /// </summary>
        public override void Reset()
        {
            mIsBegin = false;
            if (StartEvent != null) StartEvent.Reset();
            if (StopEvent != null) StopEvent.Reset();
            if (StepEvent != null) StepEvent.Reset();
        }
    }


    

    /// <summary>
    /// 插件规则
    /// </summary>
    public class PlugInRule : BaseRule
    {
        public string PluginPath;       //插件的路径
        public bool IsAlways;           //是否总是进行判断
        public string PluginTypeName;   //实例化插件的类型名
        /// <summary>
        /// Holds the plugin instance once it has been loaded. Copy does not carry it over, so each
        /// copy loads its own instance from PluginPath.
        /// </summary>
        IAutoSendPlugin mPlugInObj = null;    //实现插件类型接口的对象

        /// <summary>
        /// IsDelay and DelayTime set here are fields declared further down in this class.
        /// </summary>
        public PlugInRule()
        {
            mName = "";
            IsAlways = true;
            IsDelay = false;
            DelayTime = 0;
            PluginPath = string.Empty;
        }

        public PlugInRule(string name)
        {
            mName = name;
            IsAlways = true;
            IsDelay = false;
            DelayTime = 0;
            PluginPath = string.Empty;
        }

        /// <summary>
        /// theSendData and the loaded plugin are not copied, so the copy produces its own reply on
        /// its next successful Match.
        /// </summary>
        public override BaseData Copy()
        {
            PlugInRule p = new PlugInRule();
            p.PluginPath = this.PluginPath;
            p.PluginTypeName = this.PluginTypeName;
            p.IsValid = this.IsValid;
            p.IsAlways = this.IsAlways;
            p.IsDelay = this.IsDelay;
            p.DelayTime = this.DelayTime;
            p.Name = this.Name;
            return p;
        }
        public override BaseRule Edit()
        {
            throw new NotSupportedException();
        }

        int mMatchedTimes = 0;
        public override void Reset()
        {

            mMatchedTimes = 0;
        }

        /// <summary>
        /// Loads the assembly at PluginPath, looks up PluginTypeName in it, creates an instance
        /// through its parameterless constructor and casts it to IAutoSendPlugin. Any failure along
        /// the way, such as a missing file, an unknown type or a type that lacks the interface, is
        /// swallowed and gives null.
        /// </summary>
        private IAutoSendPlugin GetPlugin()
        {
            IAutoSendPlugin plug = null;
            try
            {
                System.Reflection.Assembly asm = System.Reflection.Assembly.LoadFrom(this.PluginPath);
                object mObj = Activator.CreateInstance(asm.GetType(PluginTypeName));  //装载实现插件的类型
                plug = (IAutoSendPlugin)mObj;
            }
            catch
            {
            }
            return plug;
        }
        public override bool Match(AutoSendMessage msg)
        {
            bool isMatch = false;
            if (!IsAlways && mMatchedTimes != 0) return isMatch;

            //装载插件
            if (null == mPlugInObj)
                mPlugInObj = GetPlugin();

            // Loading happens lazily on the first Match. While loading keeps failing, every call
            // tries again and returns false.
            if (null == mPlugInObj) return isMatch; //没有插件 返回

            //对插件进行操作
            byte[] pluginData = null;
            // Each action maps to one plugin event: ActionBegin to Start, ActionStop to Stop,
            // ActionPause to Pause and ActionResume to Resume. A null or empty reply leaves
            // theSendData as it was and the rule unmatched.
            if (emActionEventType.ActionBegin == msg.Action)
            {
                pluginData = mPlugInObj.ProcessEvent(EventType.Start, null);
                if (pluginData != null)
                {
                    if (pluginData.Length > 0)
                    {
                        // A fresh CommonData is made for each reply, so GetSendData sends the
                        // bytes from the latest match.
                        theSendData = new CommonData();
                        theSendData.Content = pluginData;
                        isMatch = true;
                    }
                }
            }

            if (emActionEventType.ActionStop == msg.Action)
            {
                pluginData = mPlugInObj.ProcessEvent(EventType.Stop, null);
                if (pluginData != null)
                {
                    if (pluginData.Length > 0)
                    {
                        theSendData = new CommonData();
                        theSendData.Content = pluginData;
                        isMatch = true;
                    }
                }
            }

            if (emActionEventType.ActionPause == msg.Action)
            {
                pluginData = mPlugInObj.ProcessEvent(EventType.Pause, null);
                if (pluginData != null)
                {
                    if (pluginData.Length > 0)
                    {
                        theSendData = new CommonData();
                        theSendData.Content = pluginData;
                        isMatch = true;
                    }
                }
            }

            if (emActionEventType.ActionResume == msg.Action)
            {
                pluginData = mPlugInObj.ProcessEvent(EventType.Resume, null);
                if (pluginData != null)
                {
                    if (pluginData.Length > 0)
                    {
                        theSendData = new CommonData();
                        theSendData.Content = pluginData;
                        isMatch = true;
                    }
                }
            }

            // With no action, received bytes are handed to the plugin as DataReceived. A message
            // without data that is not paused becomes a Loop tick, which lets the plugin send on
            // its own between receptions.
            if (emActionEventType.ActionNone == msg.Action)
            {
                if (msg.HasReceiveData)
                {
                    pluginData = mPlugInObj.ProcessEvent(EventType.DataReceived, msg.data.Content);
                    if (pluginData != null)
                    {
                        if (pluginData.Length > 0)
                        {
                            theSendData = new CommonData();
                            theSendData.Content = pluginData;
                            isMatch = true;
                        }
                    }
                }

                if (!msg.HasReceiveData && !msg.IsPaused)
                {
                    pluginData = mPlugInObj.ProcessEvent(EventType.Loop, null);
                    if (pluginData != null)
                    {
                        if (pluginData.Length > 0)
                        {
                            theSendData = new CommonData();
                            theSendData.Content = pluginData;
                            isMatch = true;
                        }
                    }
                }
            }            

            // Counting only real matches keeps a one-shot rule armed through messages the plugin
            // ignored.
            if (isMatch)
                mMatchedTimes++;
            return isMatch;
        }
        /// <summary>
        /// 发送前的延时
        /// </summary>
        public bool IsDelay = false;     //是否延时
        public int DelayTime = 0;      //延时时间(ms)
        /// <summary>
        /// Not serialized, because it only holds the bytes the last successful Match produced.
        /// </summary>
        [XmlIgnoreAttribute]
        public CommonData theSendData;    //发送什么数据

        /// <summary>
        /// Wraps whatever the last successful Match stored. Before any match, theSendData is still
        /// null.
        /// </summary>
        public override ST_SendData[] GetSendData()
        {
            ST_SendData st = new ST_SendData(theSendData, DelayTime);
            return new ST_SendData[] { st };
        }
        public override string GetShowString()
        {
            return this.PluginPath;
        }
        public override string[] GetItemStrings()
        {
            return new string[] { IsValid ? " " : "", Name, "Plugin", GetShowString() };
        }
    }

    /// <summary>
    /// 脚本规则
    /// </summary>
    public abstract class ScriptRule : BaseRule
    {
        public string ScriptPath;       //路径

        protected ScriptRule()
        {
            mName = "";
            IsAlways = false;
            IsDelay = false;
            DelayTime = 0;
            ScriptPath = string.Empty;
        }

        public ScriptRule(string name)
        {
            mName = name;
            IsAlways = true;
            IsDelay = false;
            DelayTime = 0;
            ScriptPath = string.Empty;
        }

        /// <summary>
        /// Returns the program to start, with the script path as its argument. The
        /// language-specific classes return a quoted static path that every rule of that language
        /// shares.
        /// </summary>
        protected abstract string GetInterpreterPath();

        public override BaseRule Edit()
        {
            throw new NotSupportedException();
        }

        int mMatchedTimes = 0;
        public override void Reset()
        {

            mMatchedTimes = 0;
        }
        /// <summary>
        /// A blank or whitespace-only path, or one that names no existing file, makes Match return
        /// false before any process is started.
        /// </summary>
        private bool ValidScript()
        {
            if (ScriptPath.Trim() == string.Empty)
            {
                return false;
            }
            else if (File.Exists(ScriptPath))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts the interpreter hidden, with the quoted script path as its only argument. It
        /// writes one line to the script's standard input: the event name, a comma and the data in
        /// hex view form. It then reads standard output until it ends and parses that text as hex
        /// into the reply. No output, output that parses to no bytes, or any exception gives null.
        /// </summary>
        protected virtual byte[] RunScript(EventType type, byte[] data)
        {
            byte[] result = null;
            Process p = null;
            try
            {
                p = new Process();
                string interpreter = GetInterpreterPath();
                ProcessStartInfo pInfo = new ProcessStartInfo(interpreter);
                pInfo.Arguments = string.Format("\"{0}\"", ScriptPath);
                // UseShellExecute must be false for the standard streams to be redirected.
                pInfo.UseShellExecute = false;
                pInfo.RedirectStandardOutput = true;
                pInfo.RedirectStandardInput = true;
                pInfo.WindowStyle = ProcessWindowStyle.Hidden;
                pInfo.CreateNoWindow = true;
                p.StartInfo = pInfo;
                p.Start();

                StreamWriter writer = p.StandardInput;
                // The enum name is written as text, so a received-data event begins the line with
                // "DataReceived," followed by the hex of the bytes.
                writer.Write(type.ToString() + ",");
                writer.Write(CommonData.GetViewString(data, emViewFormat.Hex));
                writer.WriteLine();
                // Closed so a script that reads its input to the end gets it.
                writer.Close();

                StreamReader reader = p.StandardOutput;
                // ReadToEnd blocks until the script closes its output, normally by exiting, so a
                // script that keeps running holds up Match.
                string output = reader.ReadToEnd();
                if (output.Length > 0)
                {
                    result = CommonData.GetBytesFromHexString(output);
                    //没有脚本输出
                    if (result.Length == 0)
                        result = null;
                }
                
                // Closing releases the process resources held by this object on the normal path;
                // the catch does the same on failure.
                p.Close();
            }
            catch
            {
                if (p != null) p.Close();
            }
            return result;
        }
        /// <summary>
        /// Same action-to-event dispatch as the plugin rule, but each event starts a new process
        /// through RunScript, so every message that reaches a branch costs one script run.
        /// </summary>
        public override bool Match(AutoSendMessage msg)
        {
            bool isMatched = false;
            if (!IsAlways && mMatchedTimes != 0) return isMatched;

            if (!ValidScript())
            {
                return false;
            }

            byte[] pluginData = null;
            if (emActionEventType.ActionBegin == msg.Action)
            {
                pluginData = RunScript(EventType.Start, null);
                if (pluginData != null)
                {
                    if (pluginData.Length > 0)
                    {
                        theSendData = new CommonData();
                        theSendData.Content = pluginData;
                        isMatched = true;
                    }
                }
            }

            if (emActionEventType.ActionStop == msg.Action)
            {
                pluginData = RunScript(EventType.Stop, null);
                if (pluginData != null)
                {
                    if (pluginData.Length > 0)
                    {
                        theSendData = new CommonData();
                        theSendData.Content = pluginData;
                        isMatched = true;
                    }
                }
            }

            if (emActionEventType.ActionPause == msg.Action)
            {
                pluginData = RunScript(EventType.Pause, null);
                if (pluginData != null)
                {
                    if (pluginData.Length > 0)
                    {
                        theSendData = new CommonData();
                        theSendData.Content = pluginData;
                        isMatched = true;
                    }
                }
            }

            if (emActionEventType.ActionResume == msg.Action)
            {
                pluginData = RunScript(EventType.Resume, null);
                if (pluginData != null)
                {
                    if (pluginData.Length > 0)
                    {
                        theSendData = new CommonData();
                        theSendData.Content = pluginData;
                        isMatched = true;
                    }
                }
            }

            // Received data is passed to the script as DataReceived; without data and while not
            // paused, the script gets a Loop event instead.
            if (emActionEventType.ActionNone == msg.Action)
            {
                if (msg.HasReceiveData)
                {
                    pluginData = RunScript(EventType.DataReceived, msg.data.Content);
                    if (pluginData != null)
                    {
                        if (pluginData.Length > 0)
                        {
                            theSendData = new CommonData();
                            theSendData.Content = pluginData;
                            isMatched = true;
                        }
                    }
                }

                if (!msg.HasReceiveData && !msg.IsPaused)
                {
                    pluginData = RunScript(EventType.Loop, null);
                    if (pluginData != null)
                    {
                        if (pluginData.Length > 0)
                        {
                            theSendData = new CommonData();
                            theSendData.Content = pluginData;
                            isMatched = true;
                        }
                    }
                }
            }

            // Only real matches count, so a one-shot rule stays armed while the script produces no
            // output.
            if (isMatched)
                mMatchedTimes++;
            return isMatched;
        }
        /// <summary>
        /// 发送前的延时
        /// </summary>
        public bool IsDelay = false;     //是否延时
        public int DelayTime = 0;      //延时时间(ms)
        /// <summary>
        /// Read by the one-shot check in Match: when false, only the first successful match counts
        /// until Reset.
        /// </summary>
        public bool IsAlways = true; //是否总是进行判断
        /// <summary>
        /// Not serialized, because it only holds the bytes produced by the last successful Match.
        /// </summary>
        [XmlIgnoreAttribute]
        public CommonData theSendData;    //发送什么数据

        /// <summary>
        /// Sends the last script reply with DelayTime. It must follow a Match that returned true,
        /// or theSendData may be null or stale.
        /// </summary>
        public override ST_SendData[] GetSendData()
        {
            ST_SendData st = new ST_SendData(theSendData, DelayTime);
            return new ST_SendData[] { st };
        }
        public override string GetShowString()
        {
            return this.ScriptPath;
        }
        public override string[] GetItemStrings()
        {
            return new string[] { IsValid ? " " : "", Name, "Script", GetShowString() };
        }
    }

    public class PerlScriptRule : ScriptRule
    {
        [XmlIgnoreAttribute]
        public static string PerlInterpreterPath = string.Empty;
        public PerlScriptRule() { }
        public PerlScriptRule(string name)
            : base(name) { }
        /// <summary>
        /// Copies path, flags, delay and name. The produced send data and the match count start
        /// fresh in the copy.
        /// </summary>
        public override BaseData Copy()
        {
            PerlScriptRule p = new PerlScriptRule();
            p.ScriptPath = this.ScriptPath;
            p.IsAlways = this.IsAlways;
            p.IsDelay = this.IsDelay;
            p.DelayTime = this.DelayTime;
            p.Name = this.Name;
            return p;
        }
        public override string[] GetItemStrings()
        {
            return new string[] { IsValid ? " " : "", Name, "Perl Script", GetShowString() };
        }

        /// <summary>
        /// Quotes the path so that one containing spaces reaches the process start as a single file
        /// name.
        /// </summary>
        protected override string GetInterpreterPath()
        {
            return string.Format("\"{0}\"", PerlScriptRule.PerlInterpreterPath);
        }
    }
    public class RubyScriptRule : ScriptRule
    {
        [XmlIgnoreAttribute]
        public static string RubyInterpreterPath = string.Empty;
        public RubyScriptRule() { }
        public RubyScriptRule(string name)
            : base(name) { }
        public override BaseData Copy()
        {
            RubyScriptRule p = new RubyScriptRule();
            p.ScriptPath = this.ScriptPath;
            p.IsAlways = this.IsAlways;
            p.IsDelay = this.IsDelay;
            p.DelayTime = this.DelayTime;
            p.Name = this.Name;
            return p;
        }
        public override string[] GetItemStrings()
        {
            return new string[] { IsValid ? " " : "", Name, "Ruby Script", GetShowString() };
        }

        /// <summary>
        /// Quotes the path so that one containing spaces is treated as a single file name.
        /// </summary>
        protected override string GetInterpreterPath()
        {
            return string.Format("\"{0}\"", RubyScriptRule.RubyInterpreterPath);
        }
    }
    public class PythonScriptRule : ScriptRule
    {
        [XmlIgnoreAttribute]
        public static string PythonInterpreterPath = string.Empty;
        public PythonScriptRule() { }
        public PythonScriptRule(string name)
            : base(name) { }
        public override BaseData Copy()
        {
            PythonScriptRule p = new PythonScriptRule();
            p.ScriptPath = this.ScriptPath;
            p.IsAlways = this.IsAlways;
            p.IsDelay = this.IsDelay;
            p.DelayTime = this.DelayTime;
            p.Name = this.Name;
            return p;
        }
        public override string[] GetItemStrings()
        {
            return new string[] { IsValid ? " " : "", Name, "Python Script", GetShowString() };
        }
        /// <summary>
        /// Quotes the path so that one containing spaces is treated as a single file name.
        /// </summary>
        protected override string GetInterpreterPath()
        {
            return string.Format("\"{0}\"", PythonScriptRule.PythonInterpreterPath);
        }
    }

    public class UserExeRule : ScriptRule
    {
        public UserExeRule() { }
        public UserExeRule(string name)
            : base(name) { }
        public override BaseData Copy()
        {
            UserExeRule p = new UserExeRule();
            p.ScriptPath = this.ScriptPath;
            p.IsAlways = this.IsAlways;
            p.IsDelay = this.IsDelay;
            p.DelayTime = this.DelayTime;
            p.Name = this.Name;
            return p;
        }

        /// <summary>
        /// Starts ScriptPath itself as the program, with no arguments, and otherwise exchanges data
        /// as the base does: one line of event name, comma and hex data goes in, and hex text comes
        /// out. No output or any exception gives null.
        /// </summary>
        protected override byte[] RunScript(EventType type, byte[] data)
        {
            byte[] result = null;
            Process p = null;
            try
            {
                p = new Process();
                string interpreter = string.Format("\"{0}\"", ScriptPath);
                ProcessStartInfo pInfo = new ProcessStartInfo(interpreter);
                pInfo.UseShellExecute = false;
                pInfo.RedirectStandardOutput = true;
                pInfo.RedirectStandardInput = true;
                pInfo.WindowStyle = ProcessWindowStyle.Hidden;
                pInfo.CreateNoWindow = true;
                p.StartInfo = pInfo;
                p.Start();

                StreamWriter writer = p.StandardInput;
                writer.Write(type.ToString() + ",");
                writer.Write(CommonData.GetViewString(data, emViewFormat.Hex));
                writer.WriteLine();
                writer.Close();

                StreamReader reader = p.StandardOutput;
                string output = reader.ReadToEnd();
                if (output.Length > 0)
                {
                    result = CommonData.GetBytesFromHexString(output);
                    //没有脚本输出
                    if (result.Length == 0)
                        result = null;
                }

                p.Close();
            }
            catch
            {
                if (p != null) p.Close();
            }
            return result;
        }

        public override string[] GetItemStrings()
        {
            return new string[] { IsValid ? " " : "", Name, "User Exe", GetShowString() };
        }

        /// <summary>
        /// Not called by this class's RunScript, which starts ScriptPath directly.
        /// </summary>
        protected override string GetInterpreterPath()
        {
            return string.Empty;
        }
    }
    


    

    /// <summary>
    /// Echo规则，直接回复收到的数据
    /// </summary>
    public class EchoRule : BaseRule
    {
        public string PluginPath;       //路径

        /// <summary>
        /// Starts with the name Echo and, with IsAlways true, fires on every message that carries
        /// received bytes.
        /// </summary>
        public EchoRule()
        {
            mName = "Echo";
            IsAlways = true;
            IsDelay = false;
            DelayTime = 0;
        }

        public EchoRule(string name)
        {
            mName = name;
            IsAlways = true;
            IsDelay = false;
            DelayTime = 0;
        }

        public override BaseData Copy()
        {
            EchoRule p = new EchoRule();
            
            p.IsAlways = this.IsAlways;
            p.IsDelay = this.IsDelay;
            p.DelayTime = this.DelayTime;
            p.Name = this.Name;
            return p;
        }
        public override BaseRule Edit()
        {
            throw new NotSupportedException();
        }

        int mMatchedTimes = 0;
        public override void Reset()
        {

            mMatchedTimes = 0;
        }

        /// <summary>
        /// Only an ActionNone message with non-empty received bytes matches. The reply is the
        /// received CommonData object itself, not a copy, so GetSendData sends back exactly what
        /// arrived, with DelayTime added.
        /// </summary>
        public override bool Match(AutoSendMessage msg)
        {
            bool isMatch = false;
            if (!IsAlways && mMatchedTimes != 0) return isMatch;

            byte[] pluginData = null;

            if (emActionEventType.ActionNone == msg.Action)
            {
                if (msg.HasReceiveData)
                {
                    pluginData = msg.data.Content;
                    if (pluginData != null)
                    {
                        if (pluginData.Length > 0)
                        {
                            theSendData = msg.data;
                            isMatch = true;
                        }
                    }
                }
            }

            if (isMatch)
                mMatchedTimes++;
            return isMatch;
        }
        /// <summary>
        /// 发送前的延时
        /// </summary>
        public bool IsDelay = false;     //是否延时
        public int DelayTime = 0;      //延时时间(ms)
        public bool IsAlways = true;     //是否总是进行判断
        [XmlIgnoreAttribute]
        public CommonData theSendData;    //发送什么数据

        /// <summary>
        /// Wraps the message data stored by the last successful Match; before any match,
        /// theSendData is null.
        /// </summary>
        public override ST_SendData[] GetSendData()
        {
            ST_SendData st = new ST_SendData(theSendData, DelayTime);
            return new ST_SendData[] { st };
        }
        public override string GetShowString()
        {
            return "Echo";
        }
        public override string[] GetItemStrings()
        {
            return new string[] { IsValid ? " " : "", Name, "Echo", GetShowString() };
        }
    }
}
