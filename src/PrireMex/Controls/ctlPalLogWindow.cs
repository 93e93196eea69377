/*
 * Shows a data log in a read-only RichTextBox inside a group box. Received bytes, sent bytes and
 * line status messages are turned into display text, appended at the end in their own colours, and
 * the box is then scrolled to the bottom through Win32 calls. Events that may arrive off the UI
 * thread are marshalled with BeginInvoke or Invoke before the box is touched. Outside raw mode,
 * received text gets a header with a prompt and optional time and source after a quiet gap longer
 * than a configured timeout. It can also be split on a configured CR string, with an unterminated
 * line carried between chunks in CRBuffer. The fields mLastRecTime, mIsNewLine and mIsSendUpdate
 * are shared by the send, receive and status paths, so each path knows whether the previous output
 * left a line open.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using PrireMex.Data;

namespace PrireMex.Controls
{
    /// <summary>
    /// A ctlBase whose overrides OnDataReceived, OnDataSent and OnLineStatusChanged feed the log;
    /// each append path ends with ScrollToEndOfTextBox.
    /// </summary>
    public class ctlPalLogWindow : ctlBase
    {
        public ctlPalLogWindow()
        {
            InitializeComponent();
        }
        #region Import API

        /// <summary>
        /// A class rather than a struct, with sequential layout, so passing it to SendMessage
        /// marshals a pointer to two 32-bit ints, which is the shape EM_SETSCROLLPOS expects in
        /// lParam.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class POINT
        {
            public int x;
            public int y;

            public POINT()
            {
            }

            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }

        }
        #endregion


        /// <summary>
        /// SB_VERT selects the vertical bar for GetScrollRange, and EM_SETSCROLLPOS is the rich
        /// edit message WM_USER + 222, which sets the scroll position from a POINT.
        /// </summary>
        private const int SB_VERT = 0x1;
        private const int EM_SETSCROLLPOS = (0x0400 + 222);
        #region API
        /// <summary>
        /// Reads a window's scroll bar range; only the maximum is used, by ScrollToEndOfTextBox.
        /// </summary>
        [DllImport("user32", EntryPoint = "GetScrollRange",
            CharSet = CharSet.Auto)]
        public static extern bool GetScrollRange(IntPtr hWnd, int nBar,
            out int lpMinPos, out int lpMaxPos);
        [DllImport("user32", EntryPoint = "SendMessage",
            CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg,
            int wParam, POINT lParam);
        #endregion
        /// <summary>
        /// Backing field for Format; in this class it only drives the group box caption, while
        /// rendering reads the view format from mConfig.ViewStatus.
        /// </summary>
        protected emViewFormat mFormat;

        /// <summary>
        /// Delegate types used to re-enter the matching methods on the UI thread.
        /// </summary>
        private delegate void _SafeSetRecTextCall(DataReceivedEventArgs e);
        private delegate void _SafeSetStatusText(string info);
        private delegate void _SafeSetTextCall(byte[] data, bool isSendData);
        private delegate void _SetContentText(string txt);

        public emViewFormat Format
        {
            get
            {
                return mFormat;
            }
            set
            {
                mFormat = value;
                // For emViewFormat.Text the caption becomes "Data Log (Text)".
                this.groupBoxDatalog.Text = string.Format("Data Log ({0})", mFormat.ToString());
            }
        }
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return base.ContextMenuStrip;
            }
            set
            {
                // The text box fills the whole control, so right-clicks land on it; it is given
                // the same menu.
                base.ContextMenuStrip = value;
                this.txtDisplay.ContextMenuStrip = value;
            }
        }
        System.Windows.Forms.GroupBox groupBoxDatalog;
        System.Windows.Forms.RichTextBox txtDisplay;
        #region Operation Method
        public void Clear()
        {
            this.txtDisplay.Clear();

            // After clearing, the bar setting is cycled through None and left at Both, which
            // replaces the ForcedVertical value set by the designer.
            this.txtDisplay.ScrollBars = RichTextBoxScrollBars.None;
            this.txtDisplay.ScrollBars = RichTextBoxScrollBars.Both;
        }



        public string GetText()
        {
            return txtDisplay.Text;
        }

        /// <summary>
        /// May be called from a receiving thread; BeginInvoke queues the work on the UI thread and
        /// returns without waiting for it.
        /// </summary>
        public override void OnDataReceived(DataReceivedEventArgs e)
        {
            if (txtDisplay.InvokeRequired)
            {
                _SafeSetRecTextCall d = new _SafeSetRecTextCall(SafeSetRecText);
                this.BeginInvoke(d, new object[] { e });
            }
            else
            {
                SafeSetRecText(e);
            }
        }

        private void SafeSetRecText(DataReceivedEventArgs e)
        {

            // For a console link the chunk is decoded as ASCII, with bytes above 0x7F becoming
            // '?', and handed to SetContentText. This skips prompts, colours and line-end
            // handling.
            if (mConfig.QuickLink is ConsoleLinkData)
            {

                string str = System.Text.Encoding.ASCII.GetString(e.Data);
                SetContentText(str);
            }
            else
            {

                // Filtering happens only in Text view. Afterwards a chunk may be empty, e.g. one
                // holding only 0x00 and 0x09 bytes, and is then dropped by the length check.
                if (mConfig.ViewStatus.ViewFormat == emViewFormat.Text)
                {
					if (mConfig.LogWindowOptions.ShowVisibleAscIICodeOnly)
					{
						e.Data = RemoveInvisibleAscIICode(e.Data);
					}
				}

                if (e.Data.Length == 0)
                    return;

                string text = string.Empty;
                Color color = mConfig.LogWindowOptions.ColorForSentText;

                text = GetShowRecvString(e);
                color = mConfig.LogWindowOptions.ColorForRecText;



                // The three replaces turn every CRLF, lone LF and lone CR into CRLF, so
                // "a\nb\r\nc\r" becomes "a\r\nb\r\nc\r\n". The first step stops existing CRLF
                // pairs from being doubled. NUL characters are then removed.
                text = text.Replace("\r\n", "\r");
                text = text.Replace("\n", "\r");
                text = text.Replace("\r", "\r\n");
                text = text.Replace("\0", "");

                // An empty selection at the end makes SelectionColor set the colour of the
                // insertion point, so the appended text takes that colour and existing text keeps
                // its own.
                txtDisplay.SelectionLength = 0;
                txtDisplay.SelectionStart = txtDisplay.TextLength;
                txtDisplay.SelectionColor = color;
                txtDisplay.AppendText(text);
                ScrollToEndOfTextBox(txtDisplay);
            }
        }

        public void SetContentText(string txt)
        {
            if (this.InvokeRequired)
            {
                _SetContentText d = new _SetContentText(SetContentText);
                this.Invoke(d, new object[] { txt });
            }
            else
            {
                // RichTextBox.Text stores line ends as "\n", so the incoming text is normalised
                // first to compare it with what is shown. When the new text starts with the shown
                // text, only the remainder after that length is appended. Otherwise the box is
                // replaced. An empty box matches anything, so all of the text is appended.
                string tmp = txt.Replace("\r\n", "\n");
                if (tmp.StartsWith(this.txtDisplay.Text))
                {
                    string add = tmp.Remove(0, this.txtDisplay.Text.Length);
                    this.txtDisplay.AppendText(add);
                }
                else
                {
                    // Reached when the shown text is not a prefix; assigning Text replaces
                    // everything, including the colours of earlier appends.
                    if (this.txtDisplay.Text != txt)
                    {
                        this.txtDisplay.Text = txt;
                    }
                }
                ScrollToEndOfTextBox(txtDisplay);



            }

        }
        /// <summary>
        /// Turns one received chunk into display text with a line break after each occurrence of
        /// the configured CR string, whose bytes stay in the shown data. Bytes after the last CR
        /// are shown at once and kept in CRBuffer, so a CR split across two chunks is still found.
        /// CRBuffer never holds a complete CR string.
        /// </summary>
        private string BreakLine(byte[] data)
        {
            byte[] crString = Encoding.ASCII.GetBytes(mConfig.Options.GetCRString());


            byte[] temp = new byte[data.Length];
            Array.Copy(data, temp, data.Length);

            StringBuilder sb = new StringBuilder();
            byte[] combine = null;

            // Example with CR "\r\n": CRBuffer holds "AB\r" and data is "\nCD", so combine is
            // "AB\r\nCD". The match ends at crIndex 3, giving dataCount = 3 - 3 + 1 = 1. Only the
            // new "\n" is shown before the break, because "AB\r" was shown by the previous call;
            // "CD" goes on to the loop below.
            if (CRBuffer != null)
            {
                combine = new byte[CRBuffer.Length + data.Length];
                Array.Copy(CRBuffer, combine, CRBuffer.Length);
                Array.Copy(data, 0, combine, CRBuffer.Length, data.Length);

                for (int i = 0; i < combine.Length; i++)
                {
                    if (combine[i] == crString[0])
                    {
                        int crIndex = -1;
                        // Checks the full CR string from i. Running past the end of the bytes
                        // counts as no match, so a partial CR at the end is buffered rather than
                        // broken on.
                        for (int j = 0; j < crString.Length; j++)
                        {
                            if (i + j < combine.Length)
                            {
                                if (combine[i + j] == crString[j])
                                {
                                    crIndex = i + j;
                                }
                                else
                                {
                                    crIndex = -1;
                                    break;
                                }

                            }
                            else
                            {
                                crIndex = -1;
                                break;
                            }
                        }
                        if (crIndex != -1)
                        {
                            int dataCount = crIndex - CRBuffer.Length + 1;
                            byte[] t = new byte[dataCount];
                            Array.Copy(data, t, dataCount);
                            string show = CommonData.GetViewString(t, mConfig.ViewStatus.ViewFormat);

                            sb.AppendLine(show);
                            CRBuffer = null;
                            // The rest of the chunk after the completed CR is scanned by the loop
                            // below, now with CRBuffer cleared.
                            temp = new byte[data.Length - dataCount];
                            Array.Copy(data, dataCount, temp, 0, data.Length - dataCount);
                            break;
                        }
                    }
                }

            }
            // CRBuffer is still set only when no CR was found in combine. The whole chunk then
            // continues the open line, and CRBuffer grows to that line.
            if (CRBuffer != null)
            {
                string show2 = CommonData.GetViewString(data, mConfig.ViewStatus.ViewFormat);
                sb.Append(show2);
                CRBuffer = combine;
                return sb.ToString();
            }
            // preIndex is the index of the last byte of the latest CR found, or -1 before any;
            // each line runs from preIndex + 1 to crIndex inclusive.
            int preIndex = -1;
            for (int i = 0; i < temp.Length; i++)
            {
                if (temp[i] == crString[0])
                {
                    int crIndex = -1;
                    for (int j = 0; j < crString.Length; j++)
                    {
                        if (i + j < temp.Length)
                        {
                            if (temp[i + j] == crString[j])
                            {
                                crIndex = i + j;
                            }
                            else
                            {
                                crIndex = -1;
                                break;
                            }

                        }
                        else
                        {
                            crIndex = -1;
                            break;
                        }
                    }
                    if (crIndex != -1)
                    {
                        // Example with CR "\r\n" and temp "A\r\nB": the match at i = 1 ends at
                        // crIndex 2, so dataCount = 2 - (-1) = 3, and "A\r\n" is shown followed by
                        // a line break.
                        int dataCount = crIndex - preIndex;
                        byte[] t = new byte[dataCount];
                        Array.Copy(temp, preIndex + 1, t, 0, dataCount);
                        string show = CommonData.GetViewString(t, mConfig.ViewStatus.ViewFormat);
                        sb.AppendLine(show);
                        preIndex = crIndex;
                        // Skips the rest of the matched CR so its bytes cannot start another
                        // match.
                        i = i + crString.Length - 1;
                    }
                }
            }
            // Bytes after the last CR, "B" in the example, are shown now and kept as the open
            // line. When the chunk ends exactly on a CR, CRBuffer stays null, because this point
            // is only reached with it null.
            if (preIndex < temp.Length - 1)
            {
                CRBuffer = new byte[temp.Length - 1 - preIndex];
                Array.Copy(temp, preIndex + 1, CRBuffer, 0, CRBuffer.Length);
                string show = CommonData.GetViewString(CRBuffer, mConfig.ViewStatus.ViewFormat);
                sb.Append(show);
            }
            return sb.ToString();

        }
        /// <summary>
        /// Builds the text for one received chunk. Raw mode returns only the formatted bytes and
        /// leaves the timing and line state alone.
        /// </summary>
        protected string GetShowRecvString(DataReceivedEventArgs e)
        {

            LogWindowOptions opt = mConfig.LogWindowOptions;

            if (opt.ViewMode == LogWindowOptions.emViewMode.RawMode)
            {
                return CommonData.GetViewString(e.Data, mConfig.ViewStatus.ViewFormat);
            }



            DateTime now = DateTime.Now;
            TimeSpan interval = now - mLastRecTime;
            mLastRecTime = now;
            string timeString;
            StringBuilder sb = new StringBuilder();

            // mLastRecTime starts at DateTime.MinValue and each send resets it there, so the first
            // chunk after start or after a send always passes this test. With a 100 ms timeout,
            // chunks 20 ms apart stay on one line, while a 150 ms gap writes a new prompt header.
            if (interval.TotalMilliseconds > mConfig.LogWindowOptions.TimeOutForLineBreak && mConfig.LogWindowOptions.LineBreakOnTimeout)
            {
                System.Diagnostics.Debug.WriteLine(interval.TotalMilliseconds.ToString() + "  " + mConfig.LogWindowOptions.TimeOutForLineBreak.ToString());
                sb.AppendLine();
                sb.Append(opt.RecPrompt);
                if (mConfig.ViewStatus.IsShowTime)
                {
                    timeString = now.ToString(mConfig.Options.TimeFormat);
                    sb.AppendFormat("({0})", timeString);
                }
                if (mConfig.ViewStatus.IsShowDataSource)
                {
                    if (e.DataSourceDescription != string.Empty && e.DataSourceDescription != null)
                    {
                        sb.AppendFormat("({0})", e.DataSourceDescription);
                    }
                }
            }

            // With CR splitting on, line breaks come from BreakLine and CRBuffer carries the open
            // line; otherwise the chunk is shown as it is.
            if (mConfig.LogWindowOptions.LineBreakOnCarriageReturn)
            {

                sb.Append(BreakLine(e.Data));
            }
            else
            {
                timeString = CommonData.GetViewString(e.Data, mConfig.ViewStatus.ViewFormat);
                sb.Append(timeString);
            }
            // The output now ends mid-line, so the next status or sent text starts a new line, and
            // the byte[] overload stops writing its prompt.
            mIsSendUpdate = false;
            mIsNewLine = false;

            return sb.ToString();
        }
        /// <summary>
        /// Time of the last received chunk; MinValue stands for none since start or since the last
        /// send.
        /// </summary>
        DateTime mLastRecTime = DateTime.MinValue;
        /// <summary>
        /// True when the last output ended with a line break written by a status or send line.
        /// </summary>
        bool mIsNewLine = true;
        /// <summary>
        /// True after a send; it makes the byte[] receive overload write its prompt without a
        /// leading line break.
        /// </summary>
        bool mIsSendUpdate = true;
        /// <summary>
        /// Bytes of the open, unterminated line between BreakLine calls, or null when there is
        /// none.
        /// </summary>
        byte[] CRBuffer = null;

        /// <summary>
        /// Sent bytes are logged only when IsShowSendData is on.
        /// </summary>
        public override void OnDataSent(byte[] data)
        {
            if (mConfig.ViewStatus.IsShowSendData)
            {
                SafeSetText(data, true);
            }
        }
        public override void OnLineStatusChanged(object sender, LineStatusChangeEventArgs e)
        {
            SafeSetStatusText(e.Info);
        }
        /// <summary>
        /// Writes a status line: a line break if the last output left a line open, then the status
        /// prompt, an optional "(time)" and the info, followed by a line break. Nothing is written
        /// in raw mode or when status display is off; those checks run on the UI thread after
        /// marshalling.
        /// </summary>
        private void SafeSetStatusText(string info)
        {
            if (txtDisplay.InvokeRequired)
            {
                _SafeSetStatusText d = new _SafeSetStatusText(SafeSetStatusText);
                this.BeginInvoke(d, new object[] { info });
            }
            else
            {
                if (mConfig.LogWindowOptions.ViewMode == LogWindowOptions.emViewMode.RawMode)
                    return;
                if (!mConfig.LogWindowOptions.ShowStatusInformation)
                    return;

                StringBuilder sb = new StringBuilder();
                if (!mIsNewLine)
                {
                    sb.AppendLine();
                }
                sb.Append(mConfig.LogWindowOptions.StatusPrompt);
                if (mConfig.ViewStatus.IsShowTime)
                {
                    string timeString = System.DateTime.Now.ToString(mConfig.Options.TimeFormat);
                    sb.AppendFormat("({0})", timeString);
                }

                sb.AppendLine(info);

                Color color = mConfig.LogWindowOptions.ColorForStatusText;
                string text = sb.ToString();

                text = text.Replace("\r\n", "\r");
                text = text.Replace("\n", "\r");
                text = text.Replace("\r", "\r\n");
                text = text.Replace("\0", "");

                txtDisplay.SelectionLength = 0;
                txtDisplay.SelectionStart = txtDisplay.TextLength;
                txtDisplay.SelectionColor = color;
                txtDisplay.AppendText(text);
                ScrollToEndOfTextBox(txtDisplay);

                // The status line ended with its own line break, so the next sent text does not
                // add another.
                mIsNewLine = true;
            }
        }
        private void SafeSetText(byte[] data, bool isSendData)
        {
            if (txtDisplay.InvokeRequired)
            {
                _SafeSetTextCall d = new _SafeSetTextCall(SetText);
                this.BeginInvoke(d, new object[] { data, isSendData });

            }
            else
            {
                SetText(data, isSendData);
            }
        }
        /// <summary>
        /// Appends send or receive text in its colour. Unlike the received-data and status paths,
        /// this text is appended without line-end normalisation or NUL removal.
        /// </summary>
        private void SetText(byte[] data, bool isSendData)
        {
            string text = string.Empty;
            Color color = mConfig.LogWindowOptions.ColorForSentText;

            if (isSendData)
            {
                text = GetShowSendString(data);
                color = mConfig.LogWindowOptions.ColorForSentText;
            }
            else
            {
                text = GetShowRecvString(data);
                color = mConfig.LogWindowOptions.ColorForRecText;
            }

            txtDisplay.SelectionLength = 0;
            txtDisplay.SelectionStart = txtDisplay.TextLength;
            txtDisplay.SelectionColor = color;
            txtDisplay.AppendText(text);
            ScrollToEndOfTextBox(txtDisplay);
        }
        /// <summary>
        /// Receive text for the SetText path. After a send, the prompt and time are written without
        /// a leading line break, because the sent text already ended its line. Otherwise the same
        /// timeout header as the other overload is used, without the data source.
        /// </summary>
        private string GetShowRecvString(byte[] data)
        {
            LogWindowOptions opt = mConfig.LogWindowOptions;
            if (opt.ViewMode == LogWindowOptions.emViewMode.RawMode)
            {
                return CommonData.GetViewString(data, mConfig.ViewStatus.ViewFormat);
            }



            DateTime now = DateTime.Now;
            TimeSpan interval = now - mLastRecTime;
            mLastRecTime = now;
            string timeString;
            StringBuilder sb = new StringBuilder();
            if (mIsSendUpdate)
            {
                System.Diagnostics.Debug.WriteLine("mIsSendUpdatdatat");
                sb.Append(opt.RecPrompt);

                if (mConfig.ViewStatus.IsShowTime)
                {
                    timeString = now.ToString(mConfig.Options.TimeFormat);
                    sb.AppendFormat("({0})", timeString);
                }

                timeString = CommonData.GetViewString(data, mConfig.ViewStatus.ViewFormat);
                sb.Append(timeString);
            }
            else
            {
                if (interval.TotalMilliseconds > mConfig.LogWindowOptions.TimeOutForLineBreak && mConfig.LogWindowOptions.LineBreakOnTimeout)
                {
                    System.Diagnostics.Debug.WriteLine(interval.TotalMilliseconds.ToString() + "  " + mConfig.LogWindowOptions.TimeOutForLineBreak.ToString());
                    sb.AppendLine();
                    sb.Append(opt.RecPrompt);
                    if (mConfig.ViewStatus.IsShowTime)
                    {
                        timeString = now.ToString(mConfig.Options.TimeFormat);
                        sb.AppendFormat("({0})", timeString);
                    }
                }
                timeString = CommonData.GetViewString(data, mConfig.ViewStatus.ViewFormat);
                sb.Append(timeString);
            }

            mIsSendUpdate = false;
            mIsNewLine = false;

            return sb.ToString();
        }
        /// <summary>
        /// Builds one complete sent line: a line break if needed, the sent prompt, an optional
        /// "(time) " with a trailing space, the data, and a line break. mLastRecTime is reset
        /// before the raw-mode check, so in every mode the next received chunk passes the timeout
        /// test.
        /// </summary>
        protected string GetShowSendString(byte[] data)
        {
            string timeString = string.Empty;
            mLastRecTime = DateTime.MinValue;
            LogWindowOptions opt = mConfig.LogWindowOptions;

            if (opt.ViewMode == LogWindowOptions.emViewMode.RawMode)
            {
                return CommonData.GetViewString(data, mConfig.ViewStatus.ViewFormat);
            }
            StringBuilder sb = new StringBuilder();
            if (!mIsNewLine)
            {
                sb.AppendLine();
            }
            sb.Append(opt.SentPrompt);
            if (mConfig.ViewStatus.IsShowTime)
            {
                timeString = System.DateTime.Now.ToString(mConfig.Options.TimeFormat);
                sb.Append("(" + timeString + ") ");
            }
            timeString = CommonData.GetViewString(data, mConfig.ViewStatus.ViewFormat);
            sb.AppendLine(timeString);

            mIsNewLine = true;
            mIsSendUpdate = true;

            return sb.ToString();
        }

        /// <summary>
        /// Keeps CR, LF and bytes 0x20 to 0x7F in their order, dropping other control bytes such as
        /// tab and every byte from 0x80 up. For example, 41 09 0D 0A 80 gives 41 0D 0A, and an
        /// input with nothing kept returns an empty array.
        /// </summary>
        protected byte[] RemoveInvisibleAscIICode(byte[] data)
        {
            System.Collections.ArrayList al = new System.Collections.ArrayList();
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == 0x0A || data[i] == 0x0D)
                {
                    al.Add(data[i]);
                }
                else if ((data[i] >= 0x20) && (data[i] <= 0x7F))
                {
                    al.Add(data[i]);
                }
            }
            return (byte[])al.ToArray(typeof(byte));

        }

        #endregion

        /// <summary>
        /// Wired to the group box's Enter event in InitializeComponent; its body is empty.
        /// </summary>
        private void groupBoxDatalog_Enter(object sender, EventArgs e)
        {

        }
        #region ScrollToEndOfTextBox
        /// <summary>
        /// without this if target richtextbox is ScrollBars=Both , horizonal scrollbar
        /// will move to left size
        /// </summary>
        protected void ScrollToEndOfTextBox(RichTextBox box)
        {
            int min, max;
            GetScrollRange(box.Handle, SB_VERT, out min, out max);
            // The vertical maximum minus the box height, plus 5, is sent as the new top position.
            // With max 1000 and a height of 200, y = 1000 - 200 + 5 = 805.
            SendMessage(box.Handle, EM_SETSCROLLPOS, 0, new POINT(0, max - box.Height + 5));

        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// components is disposed only when set; base.Dispose also disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary>
        /// Designer layout: the group box fills the control inside a 3-pixel padding on the left,
        /// right and bottom. The read-only text box fills the group box, and the control cannot
        /// shrink below 400 by 70.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxDatalog = new System.Windows.Forms.GroupBox();
            this.txtDisplay = new System.Windows.Forms.RichTextBox();
            this.groupBoxDatalog.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxDatalog
            // 
            this.groupBoxDatalog.Controls.Add(this.txtDisplay);
            this.groupBoxDatalog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxDatalog.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBoxDatalog.Location = new System.Drawing.Point(3, 0);
            this.groupBoxDatalog.Name = "groupBoxDatalog";
            this.groupBoxDatalog.Size = new System.Drawing.Size(403, 67);
            this.groupBoxDatalog.TabIndex = 1;
            this.groupBoxDatalog.TabStop = false;
            this.groupBoxDatalog.Text = "Data Log";
            this.groupBoxDatalog.Enter += new System.EventHandler(this.groupBoxDatalog_Enter);
            // 
            // txtDisplay
            // 
            this.txtDisplay.BackColor = System.Drawing.SystemColors.Window;
            this.txtDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDisplay.Location = new System.Drawing.Point(3, 16);
            this.txtDisplay.Name = "txtDisplay";
            this.txtDisplay.ReadOnly = true;
            this.txtDisplay.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
            this.txtDisplay.Size = new System.Drawing.Size(397, 48);
            this.txtDisplay.TabIndex = 2;
            this.txtDisplay.Text = "";
            // 
            // ctlPalLogWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxDatalog);
            this.MinimumSize = new System.Drawing.Size(400, 70);
            this.Name = "ctlPalLogWindow";
            this.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.Size = new System.Drawing.Size(409, 70);
            this.groupBoxDatalog.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion


    }



}
