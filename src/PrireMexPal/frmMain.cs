/*
 * Main window that joins a PrireMexCore link to three controls: quick send, the send data list and
 * the log window. The constructor subscribes to the core's events. Load reads a .cop config and
 * gives the same CopFile to all three controls, and Shown then opens the connection dialog. Core
 * events write to the log window and refresh the status bar, using Invoke when they arrive off the
 * UI thread. Menu handlers change the view format or the auto send state, and RefreshMenu then
 * brings check marks and enabled states back in line.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Threading;
using System.Web;
using PrireMex;
using PrireMex.Controls;
using PrireMex.Data;

namespace PrireMexPal
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Link engine created in the constructor; its events drive every log and status update,
        /// and it is closed when the form closes.
        /// </summary>
        PrireMexCore mCore = null;
        string mCurrentFile = string.Empty;
        /// <summary>
        /// The one CopFile shared by reference with all three controls; LoadCopFile calls Load on
        /// this same instance, so the controls never need a new reference.
        /// </summary>
        CopFile mConfig = new CopFile();

        /// <summary>
        /// Lets the parameterless refresh methods be passed to Invoke so they run on the UI thread.
        /// </summary>
        private delegate void _SafeRefreshToolBar();

        #region Form event handler

        public frmMain()
        {
            // Controls must exist before the core is created, because its events call straight
            // into them.
            InitializeComponent();
            mCore = new PrireMexCore();
            mCore.LinkStatusChanged += new LinkStatusChangedHandler(OnLinkStatusChanged);
            mCore.DataReceived += new DataReceivedEventHandler(OnCommDataReceived);
            mCore.DataSent += new DataSentEventHandler(OnDataSent);
            mCore.LineStatusChanged += new LineStatusChangeHandler(OnLineStatusChanged);
            mCore.SendingStatusChanged += new SendingStatusChangedHandler(OnSendingStatusChanged);
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // The splash screen stays up for two fixed pauses of 500 ms and 1000 ms, 1.5 s in all,
            // blocking the UI thread before the config is read.
            helpProvider1.HelpNamespace = HelpFunction.GetHelpPath();
            Splasher.Show(typeof(SplashScreen));
            Splasher.Status = "Initializing Main Form ...";
            Thread.Sleep(500);
            Splasher.Status = "Reading Config Information ...";
            Thread.Sleep(1000);
            Splasher.Close();

            // The config is loaded first so the controls below are given and initialised with the
            // loaded CopFile.
            LoadConfigInfo();

            ctlQuickSend1.Config = mConfig;
            
            ctlQuickSend1.Init(null);
            ctlSendDataList1.Config = mConfig;
            ctlSendDataList1.Init(null);
            ctlSendDataList1.QuickSendCtl = ctlQuickSend1;
            ctlLogWindow1.Config = mConfig;
            SafeRefreshStatusBar();

            // Sets the format check marks and the log format from the loaded ViewStatus.
            RefreshMenu();
        }

        /// <summary>
        /// args[0] is the program itself, so a length above 1 means a file was passed; only the
        /// first extra argument is used, otherwise the default config is loaded, and the result of
        /// Load is returned.
        /// </summary>
        private bool LoadConfigInfo()
        {
            bool _ret = false;
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length > 1)
            {
                _ret = LoadCopFile(args[1]);
            }
            else
            {
                _ret = LoadDefaultCfg();
            }
            return _ret;
        }
        /// <summary>
        /// Send buttons are enabled only while the core reports a connection; this runs on every
        /// status bar refresh.
        /// </summary>
        private void RefreshControls()
        {
            ctlQuickSend1.IsSendEnable = mCore.IsConnected;
            ctlSendDataList1.IsSendEnable = mCore.IsConnected;
        }

        public void OnLinkStatusChanged(object sender, LinkStatusChangeEventArgs e)
        {
            // Link status can change off the UI thread, so the marshalling variant is used.
            SafeRefreshStatusBar();
        }
        #region StatusBar Functions

        //Update StatusBar status
        private void RefreshStatusBar()
        {
            RefreshControls();
            string _status = string.Empty;
            // Without a core the label is set to an empty string.
            if (mCore != null)
            {
                _status = mCore.GetStatusString();
            }
            statusBarLabel.Text = _status;
        }
        private void SafeRefreshStatusBar()
        {
            // Invoke is synchronous, so the calling thread waits until the UI thread has finished
            // the refresh.
            if (statusBar.InvokeRequired == true)
            {
                _SafeRefreshToolBar ste = new _SafeRefreshToolBar(RefreshStatusBar);
                this.Invoke(ste, new object[] { });
            }
            else
            {
                RefreshStatusBar();
            }
        }
        #endregion

        /// <summary>
        /// Setting this replaces the list on the shared config, which is the list the controls read
        /// through their Config.
        /// </summary>
        public BaseList SendDataList
        {
            get
            {
                return mConfig.SendDataList;
            }
            set
            {
                mConfig.SendDataList = value;
            }
        }

        #endregion

        #region Send GUI Event handler

        private void btnSave_Click(object sender, EventArgs e)
        {
            string _path = HelpFunction.GetCurrentPath();
            SaveTextToLogFile(_path);
        }

        /// <summary>
        /// Writes the log window text as ASCII, so any non-ASCII character is saved as '?';
        /// File.Create overwrites an existing file, and cancelling the dialog writes nothing.
        /// </summary>
        private void SaveTextToLogFile(string locationPath)
        {
            SaveFileDialog _saveFileDialog = new SaveFileDialog();
            _saveFileDialog.InitialDirectory = locationPath;
            _saveFileDialog.Filter = "Log files (*.log)|*.log|All files (*.*)|*.*";
            _saveFileDialog.FilterIndex = 0;

            if (_saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                using (FileStream fs = File.Create(_saveFileDialog.FileName))
                {
                    Encoding mEncoding = Encoding.ASCII;
                    string _str = ctlLogWindow1.GetText();
                    // For ASCII the byte count equals the string length, so the whole text is
                    // written.
                    fs.Write(mEncoding.GetBytes(_str), 0, mEncoding.GetByteCount(_str));
                }
            }
        }

  
        #endregion

        #region Made in Link Object interface function

        public void OnDataSent(object sender, DataSentEventArgs e)
        {
            // Sent data is echoed to the log before the status bar is refreshed.
            ctlLogWindow1.OnDataSent(e.Data);
            SafeRefreshStatusBar();
        }

        /// <summary>
        /// On the UI thread RefreshStatusBar also calls RefreshControls, so the controls are
        /// refreshed twice on either path.
        /// </summary>
        private void SafeRefreshToolBar()
        {
            if (ctlLogWindow1.InvokeRequired == true)
            {
                _SafeRefreshToolBar ste = new _SafeRefreshToolBar(RefreshControls);
                this.Invoke(ste);
                ste = new _SafeRefreshToolBar(RefreshStatusBar);
                this.Invoke(ste);
            }
            else
            {
                RefreshControls();
                RefreshStatusBar();
            }
        }

        public void OnSendingStatusChanged(object sender, EventArgs e)
        {
            SafeRefreshToolBar();
        }


        public void OnLineStatusChanged(object sender, LineStatusChangeEventArgs e)
        {
            // Passed on without marshalling, with the form as the sender.
            ctlLogWindow1.OnLineStatusChanged(this, e );
        }

        public void OnCommDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Received data goes to the log first, then the status bar is refreshed.
            ctlLogWindow1.OnDataReceived(e);

            SafeRefreshStatusBar();
        }

        #endregion

        /// <summary>
        /// Opens only when data is given, then copies the link state into ViewStatus; QuickLink is
        /// replaced only when the link ends up not Disconnected, so a failed open keeps the
        /// previous link.
        /// </summary>
        private void OpenPortByData(LinkData data)
        {
            if (data != null)
            {
                mCore.Open(data);
            }
            mConfig.ViewStatus.IsConnected = !(mCore.LinkStatus == LinkStatus.Disconnected);
            if (mCore.LinkStatus != LinkStatus.Disconnected)
                mConfig.QuickLink = data;
            SafeRefreshStatusBar();
        }

        #region Menu Command Handler

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutDialog about = new AboutDialog();
            about.ShowDialog();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The link and auto send run on threads of their own, which would keep the program alive
        /// after its window is gone, so they end with the window.
        /// </summary>
        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            mCore.Close(true);
        }

        #endregion

       
        private void ctlQuickSend1_SendClicked(object sender, SendDataEventArgs e)
        {
            SendData(e.Data);
        }

        private void ctlSendDataList1_SendClicked(object sender, SendDataEventArgs e)
        {
            SendData(e.Data);
        }

        /// <summary>
        /// Both send controls route here, and the core does the actual sending.
        /// </summary>
        public void SendData(CommonData data)
        {
            mCore.SendData(data);
        }

        private void openCOPFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog _openFileDialog = new OpenFileDialog();

            _openFileDialog.InitialDirectory = HelpFunction.GetCurrentPath();
            _openFileDialog.Filter = "PrireMex Pal Files(*.cop)|*.cop";
            _openFileDialog.FilterIndex = 0;
            _openFileDialog.RestoreDirectory = true;

            if (_openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The connection dialog follows whether or not the file loaded.
                LoadCopFile(_openFileDialog.FileName);
                OpenConnectionDlg();
            }
        }

        /// <summary>
        /// The result of Load is only returned; the rule list is still pushed into the core, the
        /// controls are re-initialised and the title is updated. The title takes the text after the
        /// last backslash, so "C:\cfg\a.cop" gives "Comm Operator Pal  - a.cop"; with no backslash,
        /// LastIndexOf returns -1, so +1 gives 0 and the whole name is kept.
        /// </summary>
        private bool LoadCopFile(string filename)
        {
            bool _ret = mConfig.Load(filename);
            mCore.RuleDataList = mConfig.RuleDataList;

            ctlQuickSend1.Init(null);
            ctlSendDataList1.Init(null);
            SafeRefreshStatusBar();
            RefreshMenu();

            string _s = filename.Substring(filename.LastIndexOf("\\") + 1);
            this.Text = string.Format("Comm Operator Pal  - {0}", _s);
            return _ret;
        }
        private bool LoadDefaultCfg()
        {
            string _path = PrireMex.HelpFunction.GetDefaultConfigFilePath();
            return LoadCopFile(_path);
        }

        private void clearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ctlLogWindow1.Clear();
        }

        private void openConnectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenConnectionDlg();
        }
        /// <summary>
        /// The dialog is prefilled with the last QuickLink when there is one. On OK the current
        /// link is closed before the new one opens, and the choice is stored even if opening fails;
        /// Cancel leaves the link unchanged.
        /// </summary>
        private void OpenConnectionDlg()
        {
            frmSelectLinkType frm = new frmSelectLinkType();
            if (mConfig.QuickLink != null)
            {
                // The default-constructed dialog is disposed before it is replaced by the
                // prefilled one.
                frm.Dispose();
                frm = new frmSelectLinkType(mConfig.QuickLink);
            }
            frm.Text = "Open Connection";
            if (frm.ShowDialog() == DialogResult.OK)
            {
                mCore.Close(false);
                mConfig.QuickLink = frm.Data;
                mCore.Open(frm.Data);
            }
            frm.Dispose();
            SafeRefreshStatusBar();
        }

        private void saveLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string _path = HelpFunction.GetCurrentPath();
            SaveTextToLogFile(_path);
        }

        #region Make menu_item to be list_item

        /// <summary>
        /// Exactly one format item is checked. Pause is enabled only while running, Stop under any
        /// status but stop, and all of them need a connection; Start is never disabled, only
        /// checked.
        /// </summary>
        private void RefreshMenu()
        {
            emViewFormat _ft = mConfig.ViewStatus.ViewFormat;
            menuHex.Checked = _ft == emViewFormat.Hex;
            menuDecimal.Checked = _ft == emViewFormat.Dec;
            menuText.Checked = _ft == emViewFormat.Text;
            ctlLogWindow1.Format = _ft;

            menuPauseAutoSend.Enabled = mCore.IsConnected && mCore.AutoSendStatus.Equals(emPlayStatus.running);
            menuStopAutoSend.Enabled = mCore.IsConnected && !mCore.AutoSendStatus.Equals(emPlayStatus.stop);
            menuStartAutoSend.Checked = mCore.IsConnected && mCore.AutoSendStatus.Equals(emPlayStatus.running);
            menuPauseAutoSend.Checked = mCore.IsConnected && mCore.AutoSendStatus.Equals(emPlayStatus.pause);

        }

        private void menuHex_Click(object sender, EventArgs e)
        {
            // The choice is stored in the shared config's ViewStatus, which RefreshMenu reads
            // back.
            mConfig.ViewStatus.ViewFormat = emViewFormat.Hex;
            ctlLogWindow1.Format = emViewFormat.Hex;
            RefreshMenu();
        }

        private void menuDecimal_Click(object sender, EventArgs e)
        {
            mConfig.ViewStatus.ViewFormat = emViewFormat.Dec;
            ctlLogWindow1.Format = emViewFormat.Dec;
            RefreshMenu();
        }

        private void menuText_Click(object sender, EventArgs e)
        {
            mConfig.ViewStatus.ViewFormat = emViewFormat.Text;
            ctlLogWindow1.Format = emViewFormat.Text;
            RefreshMenu();
        }
        #endregion


        private void frmMain_Shown(object sender, EventArgs e)
        {
            // Shown fires after Load, so the dialog opens with the config already loaded and the
            // window visible.
            Activate();
            OpenConnectionDlg();
        }

        private void menuHelpContent_Click(object sender, EventArgs e)
        {
            string _path = HelpFunction.GetHelpPath();
            Help.ShowHelp(this, _path);

        }

        private void menuStartAutoSend_Click(object sender, EventArgs e)
        {
            // SendingStatusChanged refreshes only the controls and the status bar, so the menu is
            // refreshed here after each auto send command.
            mCore.StartAutoSend();
            RefreshMenu();

        }

        private void menuStopAutoSend_Click(object sender, EventArgs e)
        {
            mCore.StopAutoSend();
            RefreshMenu();
        }

        private void menuPauseAutoSend_Click(object sender, EventArgs e)
        {
            mCore.PauseAutoSend();
            RefreshMenu();
        }
    }
}
