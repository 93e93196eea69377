namespace PrireMexPal
{
    partial class frmMain
    {
        private PrireMex.Controls.ctlPalQuickSend ctlQuickSend1;
        private PrireMex.Controls.ctlPalSendDataList ctlSendDataList1;
        private PrireMex.Controls.ctlPalLogWindow ctlLogWindow1;

        private System.Windows.Forms.ToolStripMenuItem menuFile;
        private System.Windows.Forms.ToolStripMenuItem openCOPFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openConnectionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveLogToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuView;
        private System.Windows.Forms.ToolStripMenuItem clearToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuHelp;
        private System.Windows.Forms.ToolStripMenuItem menuAbout;

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.StatusStrip statusBar;
        private System.Windows.Forms.ToolStripStatusLabel statusBarLabel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuHex;
        private System.Windows.Forms.ToolStripMenuItem menuDecimal;
        private System.Windows.Forms.ToolStripMenuItem menuText;
        private System.Windows.Forms.ToolStripMenuItem menuHelpContent;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.ToolStripMenuItem menuOperate;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem menuStartAutoSend;
        private System.Windows.Forms.ToolStripMenuItem menuPauseAutoSend;
        private System.Windows.Forms.ToolStripMenuItem menuStopAutoSend;
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            PrireMex.Data.CopFile copFile1 = new PrireMex.Data.CopFile();
            PrireMex.Data.CommonData commonData15 = new PrireMex.Data.CommonData();
            PrireMex.Data.LogWindowOptions logWindowOptions3 = new PrireMex.Data.LogWindowOptions();
            PrireMex.Data.Options options1 = new PrireMex.Data.Options();
            PrireMex.Data.BaseList baseList1 = new PrireMex.Data.BaseList();
            PrireMex.Data.BaseList baseList2 = new PrireMex.Data.BaseList();
            PrireMex.Data.ViewStatus viewStatus1 = new PrireMex.Data.ViewStatus();
            PrireMex.Data.CopFile copFile2 = new PrireMex.Data.CopFile();
            PrireMex.Data.CommonData commonData16 = new PrireMex.Data.CommonData();
            PrireMex.Data.LogWindowOptions logWindowOptions4 = new PrireMex.Data.LogWindowOptions();
            PrireMex.Data.Options options2 = new PrireMex.Data.Options();
            PrireMex.Data.BaseList baseList3 = new PrireMex.Data.BaseList();
            PrireMex.Data.BaseList baseList4 = new PrireMex.Data.BaseList();
            PrireMex.Data.ViewStatus viewStatus2 = new PrireMex.Data.ViewStatus();
            PrireMex.Data.CommonData commonData17 = new PrireMex.Data.CommonData();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.menuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.openCOPFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openConnectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuView = new System.Windows.Forms.ToolStripMenuItem();
            this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuHex = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDecimal = new System.Windows.Forms.ToolStripMenuItem();
            this.menuText = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelpContent = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.menuOperate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.menuStartAutoSend = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPauseAutoSend = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStopAutoSend = new System.Windows.Forms.ToolStripMenuItem();
            this.statusBar = new System.Windows.Forms.StatusStrip();
            this.statusBarLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.ctlLogWindow1 = new PrireMex.Controls.ctlPalLogWindow();
            this.ctlSendDataList1 = new PrireMex.Controls.ctlPalSendDataList();
            this.ctlQuickSend1 = new PrireMex.Controls.ctlPalQuickSend();
            this.menuStrip1.SuspendLayout();
            this.statusBar.SuspendLayout();
            this.SuspendLayout();
            //
            // menuFile
            //
            this.menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openCOPFileToolStripMenuItem,
            this.openConnectionToolStripMenuItem,
            this.saveLogToolStripMenuItem,
            this.toolStripMenuItem1,
            this.exitToolStripMenuItem});
            this.menuFile.Name = "menuFile";
            this.menuFile.Size = new System.Drawing.Size(37, 20);
            this.menuFile.Text = "&File";
            //
            // openCOPFileToolStripMenuItem
            //
            this.openCOPFileToolStripMenuItem.Name = "openCOPFileToolStripMenuItem";
            this.openCOPFileToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.openCOPFileToolStripMenuItem.Text = "&Open COP File";
            this.openCOPFileToolStripMenuItem.Click += new System.EventHandler(this.openCOPFileToolStripMenuItem_Click);
            //
            // openConnectionToolStripMenuItem
            //
            this.openConnectionToolStripMenuItem.Name = "openConnectionToolStripMenuItem";
            this.openConnectionToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.openConnectionToolStripMenuItem.Text = "Open &Connection";
            this.openConnectionToolStripMenuItem.Click += new System.EventHandler(this.openConnectionToolStripMenuItem_Click);
            //
            // saveLogToolStripMenuItem
            //
            this.saveLogToolStripMenuItem.Name = "saveLogToolStripMenuItem";
            this.saveLogToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.saveLogToolStripMenuItem.Text = "&Save Log";
            this.saveLogToolStripMenuItem.Click += new System.EventHandler(this.saveLogToolStripMenuItem_Click);
            //
            // toolStripMenuItem1
            //
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(165, 6);
            //
            // exitToolStripMenuItem
            //
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            //
            // menuView
            //
            this.menuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearToolStripMenuItem,
            this.toolStripSeparator1,
            this.menuHex,
            this.menuDecimal,
            this.menuText});
            this.menuView.Name = "menuView";
            this.menuView.Size = new System.Drawing.Size(44, 20);
            this.menuView.Text = "&View";
            //
            // clearToolStripMenuItem
            //
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
            this.clearToolStripMenuItem.Text = "Clear";
            this.clearToolStripMenuItem.Click += new System.EventHandler(this.clearToolStripMenuItem_Click);
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(114, 6);
            //
            // menuHex
            //
            this.menuHex.Checked = true;
            this.menuHex.CheckState = System.Windows.Forms.CheckState.Checked;
            this.menuHex.Name = "menuHex";
            this.menuHex.Size = new System.Drawing.Size(117, 22);
            this.menuHex.Text = "&Hex";
            this.menuHex.Click += new System.EventHandler(this.menuHex_Click);
            //
            // menuDecimal
            //
            this.menuDecimal.Name = "menuDecimal";
            this.menuDecimal.Size = new System.Drawing.Size(117, 22);
            this.menuDecimal.Text = "&Decimal";
            this.menuDecimal.Click += new System.EventHandler(this.menuDecimal_Click);
            //
            // menuText
            //
            this.menuText.Name = "menuText";
            this.menuText.Size = new System.Drawing.Size(117, 22);
            this.menuText.Text = "&Text";
            this.menuText.Click += new System.EventHandler(this.menuText_Click);
            //
            // menuHelp
            //
            this.menuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuAbout,
            this.menuHelpContent});
            this.menuHelp.Name = "menuHelp";
            this.menuHelp.Size = new System.Drawing.Size(44, 20);
            this.menuHelp.Text = "&Help";
            //
            // menuHelpContent
            //
            this.menuHelpContent.Name = "menuHelpContent";
            this.menuHelpContent.Size = new System.Drawing.Size(152, 22);
            this.menuHelpContent.Text = "&Content (F1)";
            this.menuHelpContent.Click += new System.EventHandler(this.menuHelpContent_Click);
            //
            // menuAbout
            //
            this.menuAbout.Name = "menuAbout";
            this.menuAbout.Size = new System.Drawing.Size(152, 22);
            this.menuAbout.Text = "&About";
            this.menuAbout.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            //
            // menuStrip1
            //
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFile,
            this.menuView,
            this.menuOperate,
            this.menuHelp});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(512, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            //
            // menuOperate
            //
            this.menuOperate.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator3,
            this.menuStartAutoSend,
            this.menuPauseAutoSend,
            this.menuStopAutoSend});
            this.menuOperate.Name = "menuOperate";
            this.menuOperate.Size = new System.Drawing.Size(61, 20);
            this.menuOperate.Text = "&Operate";
            //
            // toolStripSeparator3
            //
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(185, 6);
            this.toolStripSeparator3.Visible = false;
            //
            // menuStartAutoSend
            //
            this.menuStartAutoSend.Name = "menuStartAutoSend";
            this.menuStartAutoSend.ShortcutKeyDisplayString = "F9";
            this.menuStartAutoSend.ShortcutKeys = System.Windows.Forms.Keys.F9;
            this.menuStartAutoSend.Size = new System.Drawing.Size(188, 22);
            this.menuStartAutoSend.Text = "Start Auto Send";
            this.menuStartAutoSend.Click += new System.EventHandler(this.menuStartAutoSend_Click);
            //
            // menuPauseAutoSend
            //
            this.menuPauseAutoSend.Name = "menuPauseAutoSend";
            this.menuPauseAutoSend.ShortcutKeyDisplayString = "F10";
            this.menuPauseAutoSend.ShortcutKeys = System.Windows.Forms.Keys.F10;
            this.menuPauseAutoSend.Size = new System.Drawing.Size(188, 22);
            this.menuPauseAutoSend.Text = "Pause Auto Send";
            this.menuPauseAutoSend.Click += new System.EventHandler(this.menuPauseAutoSend_Click);
            //
            // menuStopAutoSend
            //
            this.menuStopAutoSend.Name = "menuStopAutoSend";
            this.menuStopAutoSend.ShortcutKeyDisplayString = "F11";
            this.menuStopAutoSend.ShortcutKeys = System.Windows.Forms.Keys.F11;
            this.menuStopAutoSend.Size = new System.Drawing.Size(188, 22);
            this.menuStopAutoSend.Text = "Stop Auto Send";
            this.menuStopAutoSend.Click += new System.EventHandler(this.menuStopAutoSend_Click);
            //
            // statusBar
            //
            this.statusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusBarLabel});
            this.statusBar.Location = new System.Drawing.Point(0, 371);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(512, 22);
            this.statusBar.TabIndex = 7;
            this.statusBar.Text = "statusStrip1";
            //
            // statusBarLabel
            //
            this.statusBarLabel.Name = "statusBarLabel";
            this.statusBarLabel.Size = new System.Drawing.Size(497, 17);
            this.statusBarLabel.Spring = true;
            this.statusBarLabel.Text = "toolStripStatusLabel1";
            this.statusBarLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            //
            //     ctlLogWindow1
            //
            this.ctlLogWindow1.Config = null;
            this.ctlLogWindow1.Data = null;
            this.ctlLogWindow1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlLogWindow1.Format = PrireMex.Data.emViewFormat.Text;
            this.ctlLogWindow1.IsSendEnable = false;
            this.ctlLogWindow1.Location = new System.Drawing.Point(0, 99);
            this.ctlLogWindow1.Margin = new System.Windows.Forms.Padding(5);
            this.ctlLogWindow1.MinimumSize = new System.Drawing.Size(400, 70);
            this.ctlLogWindow1.Name = "ctlLogWindow1";
            this.ctlLogWindow1.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.ctlLogWindow1.Size = new System.Drawing.Size(512, 92);
            this.ctlLogWindow1.TabIndex = 9;
            //
            // ctlSendDataList1
            //
            this.ctlSendDataList1.ColumnSize = new int[] { 90, 120, 297, 337 };
            copFile1.InstanceData = commonData15;
            logWindowOptions3.RecColorStr = "Blue";
            logWindowOptions3.SendColorStr = "Red";
            logWindowOptions3.StatusColorStr = "Black";
            copFile1.LogWindowOptions = logWindowOptions3;
            options1.AutoSendInterval = 10;
            options1.PerlInterperterPath = "";
            options1.PythonInterperterPath = "";
            options1.RubyInterperterPath = "";
            copFile1.Options = options1;
            copFile1.QuickLink = null;
            copFile1.RuleDataList = baseList1;
            copFile1.SendDataList = baseList2;
            copFile1.ViewStatus = viewStatus1;
            this.ctlSendDataList1.Config = copFile1;
            this.ctlSendDataList1.Data = null;
            this.ctlSendDataList1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ctlSendDataList1.IsSendEnable = false;
            this.ctlSendDataList1.Location = new System.Drawing.Point(0, 191);
            this.ctlSendDataList1.Margin = new System.Windows.Forms.Padding(4);
            this.ctlSendDataList1.MinimumSize = new System.Drawing.Size(430, 180);
            this.ctlSendDataList1.Name = "ctlSendDataList1";
            this.ctlSendDataList1.Padding = new System.Windows.Forms.Padding(3);
            this.ctlSendDataList1.Size = new System.Drawing.Size(512, 180);
            this.ctlSendDataList1.TabIndex = 8;
            this.ctlSendDataList1.SendClicked += new PrireMex.Controls.SendClickHandler(this.ctlSendDataList1_SendClicked);
            //
            // ctlQuickSend1
            //
            this.ctlQuickSend1.AddToSendDataList = false;
            copFile2.InstanceData = commonData16;
            logWindowOptions4.RecColorStr = "Blue";
            logWindowOptions4.SendColorStr = "Red";
            logWindowOptions4.StatusColorStr = "Black";
            copFile2.LogWindowOptions = logWindowOptions4;
            options2.AutoSendInterval = 10;
            options2.PerlInterperterPath = "";
            options2.PythonInterperterPath = "";
            options2.RubyInterperterPath = "";
            copFile2.Options = options2;
            copFile2.QuickLink = null;
            copFile2.RuleDataList = baseList3;
            copFile2.SendDataList = baseList4;
            copFile2.ViewStatus = viewStatus2;
            this.ctlQuickSend1.Config = copFile2;
            this.ctlQuickSend1.Data = commonData17;
            this.ctlQuickSend1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ctlQuickSend1.IsSendEnable = true;
            this.ctlQuickSend1.Location = new System.Drawing.Point(0, 24);
            this.ctlQuickSend1.Margin = new System.Windows.Forms.Padding(5);
            this.ctlQuickSend1.MinimumSize = new System.Drawing.Size(500, 75);
            this.ctlQuickSend1.Name = "ctlQuickSend1";
            this.ctlQuickSend1.Padding = new System.Windows.Forms.Padding(3);
            this.ctlQuickSend1.Size = new System.Drawing.Size(512, 75);
            this.ctlQuickSend1.TabIndex = 4;
            this.ctlQuickSend1.SendClicked += new PrireMex.Controls.SendClickHandler(this.ctlQuickSend1_SendClicked);
            //
            // frmMain
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(512, 393);
            this.Controls.Add(this.ctlLogWindow1);
            this.Controls.Add(this.ctlSendDataList1);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.ctlQuickSend1);
            this.Controls.Add(this.menuStrip1);
            this.helpProvider1.SetHelpKeyword(this, "MainGUI.htm");
            this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MinimumSize = new System.Drawing.Size(520, 420);
            this.Name = "frmMain";
            this.helpProvider1.SetShowHelp(this, true);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Comm Operator Pal";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Shown += new System.EventHandler(this.frmMain_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmMain_FormClosed);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusBar.ResumeLayout(false);
            this.statusBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        
    }
}
