/*
 * A Windows Forms panel that builds one outgoing payload as text, hex, decimal, a file name or
 * serial line states, and raises the Send event with it. The working entry lives in mData:
 * UpdateData copies the controls into it, and the Data setter copies it back out to them. A send
 * validates the text against mData.Format, turns it into bytes with GetInstanceData, may append a
 * checksum, records the entry in a ten-slot history, and then raises Send with a new CommonData.
 * The history buttons and Ctrl+Up/Down move a cursor over those slots and reload the text box from
 * it. The option check boxes and the rate box write straight into mConfig.Options, and a timer
 * started on mouse down repeats the send until mouse up.
 */
namespace PrireMex.Controls
{
    using PrireMex;
    using PrireMex.Data;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public class ctlPalQuickSend : ctlBase
    {
        /// <summary>
        /// The field is static, so the name counter keeps counting across every instance of this
        /// panel.
        /// </summary>
        private static int SendDataCount = 0;
        /// <summary>
        /// Size of the history ring. TraceContent shifts entries across it, and GoToPrev clamps the
        /// cursor to TraceCount - 1.
        /// </summary>
        private const int TraceCount = 10;

        private System.Windows.Forms.GroupBox groupBox1;
        private SplitContainer splitContainer1;
        private System.Windows.Forms.ComboBox cmbShowFormat;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.RichTextBox txtQuickSend;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnPrev;
        private System.Windows.Forms.CheckBox chkClear;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.CheckBox chkAddToList;
        private System.Windows.Forms.CheckBox chkAddReturn;
        private System.Windows.Forms.CheckBox chkCheckSum;
        private System.Windows.Forms.Button btnSendRepeatly;
        private System.Windows.Forms.NumericUpDown numRate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Timer timerRepeat;
        private System.Windows.Forms.Button btnCalc;
        private System.Windows.Forms.Label lbInfo;
        /// <summary>
        /// Editor for the FILE format. The file name it shows is read on every send.
        /// </summary>
        private ctlFilename ctlFilename1;
        /// <summary>
        /// Editor for the COM Status format. Its DTR, RTS and break states are copied into each
        /// sent entry.
        /// </summary>
        private ctlComStatus ctlDtrRts1;
        /// <summary>
        /// This holds the last ten sent entries, with slot 0 the newest. Unused slots are null.
        /// </summary>
        private CommonData[] mInstanceDataList = new CommonData[TraceCount];
        /// <summary>
        /// History cursor, where 0 is the newest slot. TraceContent resets it to 0 on every send,
        /// and GoToPrev and GotoNext move it.
        /// </summary>
        private int mInstancePt = 0;
        /// <summary>
        /// Working entry for the panel. Its Format decides how the text is validated and is
        /// replaced whenever the Data setter accepts a value.
        /// </summary>
        private CommonData mData = new CommonData();
        /// <summary>
        /// Owns the repeat timer, so Dispose releases it together with the panel.
        /// </summary>
        private IContainer components = null;

        public ctlPalQuickSend()
        {
            // The controls must exist before Init or the Data setter touch them.
            this.InitializeComponent();
        }

        /// <summary>
        /// The data argument is ignored, and the base class receives null. The panel takes its
        /// content from mConfig.InstanceData instead.
        /// </summary>
        public override void Init(BaseData data)
        {
            base.Init(null);
            if (this.mConfig != null)
            {
                // Assigning through Data runs the setter, which fills the text box, the file name,
                // the line states and the combo box.
                this.Data = this.mConfig.InstanceData;
            }
            // Assigning Checked raises CheckedChanged when the value differs. Those handlers write
            // the same value back into the options.
            this.chkAddReturn.Checked = this.mConfig.Options.IsAddCR;
            this.chkClear.Checked = this.mConfig.Options.IsClearContent;
            this.chkAddToList.Checked = this.mConfig.Options.IsAddToList;
            this.chkCheckSum.Checked = this.mConfig.Options.IsCheckSum;
            // The stored rate must lie within the control's Minimum and Maximum, which keep their
            // defaults here; NumericUpDown throws otherwise.
            this.numRate.Value = this.mConfig.Options.QuickSendRepeatRate;
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            this.SendData();
        }

        /// <summary>
        /// Returns false and leaves mData untouched when the text fails validation. Otherwise it
        /// copies every editor's value into mData and returns true.
        /// </summary>
        private bool UpdateData()
        {
            // Validation uses the format last stored in mData, while the format stored next comes
            // from the combo box.
            if (HelpFunction.CheckInput(this.txtQuickSend.Text, this.mData.Format).IsValid)
            {
                this.mData.Content = this.GetInstanceData();
                this.mData.Format = (emViewFormat) this.cmbShowFormat.SelectedIndex;
                this.mData.Filename = this.ctlFilename1.Filename;
                this.mData.DTREnable = this.ctlDtrRts1.DtrEnable;
                this.mData.RTSEnable = this.ctlDtrRts1.RtsEnable;
                return true;
            }
            return false;
        }

        private void SendData()
        {
            // On invalid input the returned range is used to highlight the offending characters,
            // so the user can see what to correct.
            HelpFunction.ValidateResult result = HelpFunction.CheckInput(this.txtQuickSend.Text, this.mData.Format);
            if (!result.IsValid)
            {
                MessageBox.Show(ConstDef.WrongInputMessage);
                this.txtQuickSend.SelectionStart = result.StartPosition;
                this.txtQuickSend.SelectionLength = result.Length;
                this.txtQuickSend.Select(result.StartPosition, result.Length);
            }
            else
            {
                // The result is not checked, because the same text and format passed validation
                // just above.
                this.UpdateData();
                if (this.mData != null)
                {
                    this.SendData(this.mData);
                    // Clearing applies only to text-editable formats, so a file name or line
                    // status is kept.
                    if (this.chkClear.Checked && this.IsTxtEditMode(this.mData.Format))
                    {
                        this.txtQuickSend.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Builds a separate CommonData for the event, so the raised object is not mData itself.
        /// Every caller passes mData.
        /// </summary>
        private void SendData(CommonData senddata)
        {
            // History records the content before any checksum is appended.
            this.TraceContent(senddata);
            byte[] data = this.ProcessDataByOptions(senddata.Content);
            CommonData cda = new CommonData();
            cda.Content = data;
            // The format is taken from mData, not from the argument.
            cda.Format = this.mData.Format;
            cda.Comments = DateTime.Now.ToLongTimeString();
            cda.Filename = this.ctlFilename1.Filename;
            // D5 pads the counter to five digits, so 42 gives "Send00042". The counter is static,
            // so all panels share one sequence.
            cda.Name = string.Format("Send{0:D5}", SendDataCount);
            cda.DTREnable = this.ctlDtrRts1.DtrEnable;
            cda.RTSEnable = this.ctlDtrRts1.RtsEnable;
            cda.BreakStatus = this.ctlDtrRts1.BreakStatus;
            // The counter is incremented after the name is built, so the first send is named
            // "Send00000".
            SendDataCount++;
            this.Send(this, new SendDataEventArgs(cda));
        }

        /// <summary>
        /// Copies the payload into an ArrayList, so a new array is returned even when no checksum
        /// is added. With the checksum enabled, the result is the payload length plus the length
        /// returned by ByteLib.CheckSum.
        /// </summary>
        private byte[] ProcessDataByOptions(byte[] data)
        {
            ArrayList listData = new ArrayList(data);
            if (this.chkCheckSum.Checked)
            {
                // The checksum covers only the payload and is appended after it. Its method comes
                // from the shared options.
                byte[] chkSum = ByteLib.CheckSum((byte[]) listData.ToArray(typeof(byte)), this.mConfig.Options.CheckSumMethod);
                listData.AddRange(chkSum);
            }
            return (byte[]) listData.ToArray(typeof(byte));
        }

        /// <summary>
        /// Performs the same sync as UpdateData, but invalid input also focuses the text box. The
        /// editor's result comes back through the Data setter. The panel is refreshed whether or
        /// not the edit was accepted.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (this.CheckInstanceInputValid())
            {
                this.mData.Content = this.GetInstanceData();
                this.mData.Format = (emViewFormat) this.cmbShowFormat.SelectedIndex;
                this.mData.Filename = this.ctlFilename1.Filename;
                this.mData.DTREnable = this.ctlDtrRts1.DtrEnable;
                this.mData.RTSEnable = this.ctlDtrRts1.RtsEnable;
                // The editor receives mData itself together with the shared configuration.
                DataEditor editor = new DataEditor(this.mData, this.mConfig);
                if (editor.ShowDialog() == DialogResult.OK)
                {
                    this.Data = editor.Data;
                }
            }
            this.Refresh();
        }

        /// <summary>
        /// Converts the current text to bytes according to the combo box's selection, not
        /// mData.Format. TextChanged and the send path both rely on this method.
        /// </summary>
        private byte[] GetInstanceData()
        {
            emViewFormat format = (emViewFormat) this.cmbShowFormat.SelectedIndex;
            if (!this.IsTxtEditMode(format))
            {
                // FILE and COM Status keep their content in mData, because the text box does not
                // hold it.
                return this.mData.Content;
            }
            string str = this.txtQuickSend.Text;
            byte[] buffer = new byte[0];
            switch (format)
            {
                case emViewFormat.Text:
                    // The CR is appended to the text before conversion, so it becomes part of the
                    // sent bytes.
                    if (this.chkAddReturn.Checked)
                    {
                        str = str + "\r";
                    }
                    // The option's CR string is passed on to the conversion along with the text.
                    buffer = CommonData.GetBytesFromTextString(str, this.mConfig.Options.GetCRString());
                    break;

                case emViewFormat.Dec:
                    buffer = CommonData.GetBytesFromDecString(str);
                    break;

                case emViewFormat.Hex:
                    buffer = CommonData.GetBytesFromHexString(str);
                    break;

                // Any format that is not text-editable yields an empty array.
                default:
                    buffer = new byte[0];
                    break;
            }
            return buffer;
        }

        /// <summary>
        /// Uses the enum value directly as the combo index. This relies on the items TEXT, HEX,
        /// DEC, FILE and COM Status lining up with emViewFormat. Setting SelectedIndex can raise
        /// SelectedIndexChanged.
        /// </summary>
        private void RefreshComboBox()
        {
            int index = (int) this.mData.Format;
            this.cmbShowFormat.SelectedIndex = index;
        }

        /// <summary>
        /// Re-renders the same bytes in the newly chosen format. For example, text "AB" in Text
        /// becomes the bytes 0x41 0x42, which show as hex when HEX is picked.
        /// </summary>
        private void cmbShowFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Leaving Dec or Hex is blocked while the text is invalid, except when switching to
            // FILE or COM Status, which do not use the text box.
            if ((this.cmbShowFormat.SelectedIndex != (int) emViewFormat.File) && (this.cmbShowFormat.SelectedIndex != (int) emViewFormat.ComStatus) && ((this.mData.Format == emViewFormat.Dec) || (this.mData.Format == emViewFormat.Hex)) && !this.CheckInstanceInputValid())
            {
                // The handler is detached while the selection is put back, so the reset does not
                // run this check again.
                this.cmbShowFormat.SelectedIndexChanged -= new EventHandler(this.cmbShowFormat_SelectedIndexChanged);
                this.cmbShowFormat.SelectedIndex = (int) this.mData.Format;
                this.cmbShowFormat.SelectedIndexChanged += new EventHandler(this.cmbShowFormat_SelectedIndexChanged);
            }
            else
            {
                if (this.mConfig != null)
                {
                    if (this.IsTxtEditMode(this.mData.Format))
                    {
                        // The text is parsed with the old format before the format changes. The
                        // line after then renders the same bytes in the new format.
                        this.mData.Content = CommonData.GetBytes(this.txtQuickSend.Text, this.mData.Format, this.mConfig.Options.GetCRString());
                    }
                    this.mData.Format = (emViewFormat) this.cmbShowFormat.SelectedIndex;
                    // The text box now shows the bytes in the new format, which also raises
                    // TextChanged and refreshes the length label.
                    this.txtQuickSend.Text = this.mData.GetViewString();
                    this.txtQuickSend.Visible = this.mData.Format != emViewFormat.File;
                }
                this.Refresh();
            }
        }

        /// <summary>
        /// Same check as the send path, but it also moves focus to the text box. Callers use the
        /// result to abort their action.
        /// </summary>
        private bool CheckInstanceInputValid()
        {
            HelpFunction.ValidateResult result = HelpFunction.CheckInput(this.txtQuickSend.Text, this.mData.Format);
            if (!result.IsValid)
            {
                MessageBox.Show(ConstDef.WrongInputMessage);
                this.txtQuickSend.Select(result.StartPosition, result.Length);
                this.txtQuickSend.Focus();
            }
            return result.IsValid;
        }

        /// <summary>
        /// Loads the slot under the cursor into the editor. An empty slot leaves both the format
        /// and the text as they are.
        /// </summary>
        private void ProcessList()
        {
            CommonData data = this.mInstanceDataList[this.mInstancePt];
            this.cmbShowFormat.Text = (data == null) ? this.cmbShowFormat.Text : data.Format.ToString();
            this.txtQuickSend.Text = (data == null) ? this.txtQuickSend.Text : data.GetViewString();
            this.txtQuickSend.SelectionStart = 0;
            // Selecting the whole recalled entry lets typing replace it at once.
            this.txtQuickSend.SelectAll();
            this.Refresh();
        }

        private void txtQuickSend_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Up walks to older entries and Ctrl+Down to newer ones.
            if (e.Control && (e.KeyCode == Keys.Up))
            {
                this.GoToPrev();
            }
            if (e.Control && (e.KeyCode == Keys.Down))
            {
                this.GotoNext();
            }
        }

        private void txtQuickSend_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                string text = this.txtQuickSend.Text;
                int selectionStart = this.txtQuickSend.SelectionStart;
                // Enter sends instead of editing. The character just before the caret is removed
                // and the caret moves to the end.
                this.txtQuickSend.Text = text.Remove(selectionStart - 1, 1);
                // Reassigning Text moves the caret, so it is placed back at the end.
                this.txtQuickSend.SelectionStart = this.txtQuickSend.Text.Length;
                this.SendData();
            }
        }

        /// <summary>
        /// Keeps the history newest-first. An existing entry is moved to the front, and a new one
        /// is inserted there with the oldest dropped.
        /// </summary>
        private void TraceContent(CommonData data)
        {
            // Any send puts the history cursor back on the newest entry.
            this.mInstancePt = 0;
            for (int i = 0; i < TraceCount; i++)
            {
                // Duplicates are matched by their displayed string, not by bytes. A match moves to
                // slot 0 and slots 0..i-1 each move one place older, so the list never holds the
                // same entry twice.
                if ((this.mInstanceDataList[i] != null) && (this.mInstanceDataList[i].GetViewString() == data.GetViewString()))
                {
                    // Example: with [A, B, C] and B sent again, i is 1. Slot 1 takes A and slot 0
                    // takes B, which gives [B, A, C].
                    CommonData save = (CommonData) this.mInstanceDataList[i].Copy();
                    for (int m = i; m > 0; m--)
                    {
                        this.mInstanceDataList[m] = (CommonData) this.mInstanceDataList[m - 1].Copy();
                    }
                    this.mInstanceDataList[0] = (CommonData) save.Copy();
                    return;
                }
            }
            for (int j = 0; j < TraceCount; j++)
            {
                // Shifts every entry one slot older, walking from slot 9 down so no slot is
                // overwritten before it is copied. With j = 0 slot 9 takes slot 8 and the old slot
                // 9 is dropped; with j = 8 slot 1 takes slot 0.
                int iPrevPosition = TraceCount - j - 2;
                // At j = 9 the index would be -1, so it is clamped. Slot 0 then copies itself and
                // is overwritten just below.
                if (iPrevPosition <= 0)
                {
                    iPrevPosition = 0;
                }
                this.mInstanceDataList[TraceCount - j - 1] = (this.mInstanceDataList[iPrevPosition] == null) ? null : ((CommonData) this.mInstanceDataList[iPrevPosition].Copy());
            }
            // The slot holds the result of Copy, not the passed object.
            this.mInstanceDataList[0] = (CommonData) data.Copy();
            // Refresh re-evaluates the Prev and Next buttons for the new count and cursor.
            this.Refresh();
        }

        /// <summary>
        /// The keyboard path can move past the last filled slot. ProcessList then leaves the text
        /// unchanged, while the Prev button is disabled there by Refresh.
        /// </summary>
        private void GoToPrev()
        {
            this.mInstancePt++;
            // The cursor stays within 0..9. Higher indexes are older entries.
            this.mInstancePt = (this.mInstancePt > (TraceCount - 1)) ? (TraceCount - 1) : this.mInstancePt;
            this.ProcessList();
        }

        private void GotoNext()
        {
            this.mInstancePt--;
            this.mInstancePt = (this.mInstancePt < 0) ? 0 : this.mInstancePt;
            this.ProcessList();
        }

        private void btnPrev_Click(object sender, EventArgs e)
        {
            this.GoToPrev();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            this.GotoNext();
        }

        /// <summary>
        /// Example: with three filled slots, count is 3. At cursor 2, Prev is disabled and Next is
        /// enabled; at cursor 0 the reverse holds.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            int count = this.mInstanceDataList.Length;
            // Slots fill from index 0, so the first null marks how many entries exist.
            for (int i = 0; i < this.mInstanceDataList.Length; i++)
            {
                if (this.mInstanceDataList[i] == null)
                {
                    count = i;
                    break;
                }
            }
            // Prev is enabled only while an older filled slot exists, and Next only when away from
            // the newest.
            this.btnPrev.Enabled = this.mInstancePt < (count - 1);
            this.btnNext.Enabled = this.mInstancePt > 0;
            // Add CR only affects Text conversion, so it is enabled only for that format.
            this.chkAddReturn.Enabled = this.mData.Format == emViewFormat.Text;
            // Only one editor is visible at a time: the text box for Text, Hex and Dec, the file
            // picker for FILE, and the line-status control for COM Status.
            this.txtQuickSend.Visible = this.IsTxtEditMode(this.mData.Format);
            this.ctlFilename1.Visible = this.mData.Format == emViewFormat.File;
            this.ctlDtrRts1.Visible = this.mData.Format == emViewFormat.ComStatus;
        }

        /// <summary>
        /// These three formats are edited in the text box. FILE and COM Status keep their content
        /// outside it.
        /// </summary>
        private bool IsTxtEditMode(emViewFormat format)
        {
            return (format == emViewFormat.Dec) || (format == emViewFormat.Hex) || (format == emViewFormat.Text);
        }

        /// <summary>
        /// Each option check box writes straight into the shared options, so the change applies
        /// without any save step.
        /// </summary>
        private void chkClear_CheckedChanged(object sender, EventArgs e)
        {
            this.mConfig.Options.IsClearContent = this.chkClear.Checked;
        }

        private void chkAddReturn_CheckedChanged(object sender, EventArgs e)
        {
            this.mConfig.Options.IsAddCR = this.chkAddReturn.Checked;
        }

        private void chkCheckSum_CheckedChanged(object sender, EventArgs e)
        {
            this.mConfig.Options.IsCheckSum = this.chkCheckSum.Checked;
        }

        private void chkAddToList_CheckedChanged(object sender, EventArgs e)
        {
            this.mConfig.Options.IsAddToList = this.chkAddToList.Checked;
        }

        /// <summary>
        /// Does nothing while sending is disabled. Invalid text shows the message and highlights
        /// the error without starting the timer.
        /// </summary>
        private void btnSendRepeatly_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.IsSendEnable)
            {
                HelpFunction.ValidateResult result = HelpFunction.CheckInput(this.txtQuickSend.Text, this.mData.Format);
                if (!result.IsValid)
                {
                    MessageBox.Show(ConstDef.WrongInputMessage);
                    this.txtQuickSend.SelectionStart = result.StartPosition;
                    this.txtQuickSend.SelectionLength = result.Length;
                    this.txtQuickSend.Select(result.StartPosition, result.Length);
                }
                else
                {
                    // The result is not checked, because the same validation passed just above.
                    this.UpdateData();
                    // Empty content sends nothing and does not start the timer.
                    if (this.mData.Content.Length != 0)
                    {
                        // One send happens at once on press. The timer repeats it until MouseUp
                        // stops it.
                        this.SendData(this.mData);
                        // The default value of 1 on numRate gives 1000 ms, that is one send per
                        // second.
                        int ms = 1;
                        if (this.numRate.Value != 0M)
                        {
                            // The rate is sends per second, so the interval is 1000 / rate ms with
                            // integer division. For example, 4 gives 250 ms and 3 gives 333 ms. A
                            // rate of 0 leaves the interval at 1 ms.
                            ms = 1000 / ((int) this.numRate.Value);
                        }
                        this.timerRepeat.Interval = ms;
                        this.timerRepeat.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Re-syncs mData from the controls after repeating. Here clearing does not depend on the
        /// format, unlike the single send.
        /// </summary>
        private void btnSendRepeatly_MouseUp(object sender, MouseEventArgs e)
        {
            // The timer is stopped before any check, so releasing the button always ends
            // repeating.
            this.timerRepeat.Enabled = false;
            if (this.IsSendEnable && this.UpdateData())
            {
                if (this.chkClear.Checked)
                {
                    this.txtQuickSend.Clear();
                }
            }
        }

        /// <summary>
        /// Each tick resends mData as it stands, without calling UpdateData.
        /// </summary>
        private void timerRepeat_Tick(object sender, EventArgs e)
        {
            // While sending is disabled, ticks are skipped but the timer keeps running until the
            // button is released.
            if (this.IsSendEnable)
            {
                this.SendData(this.mData);
            }
        }

        /// <summary>
        /// The rate is stored at once in the shared options, and Init reads it back from there.
        /// </summary>
        private void numRate_ValueChanged(object sender, EventArgs e)
        {
            this.mConfig.Options.QuickSendRepeatRate = (int) this.numRate.Value;
        }

        /// <summary>
        /// Invalid input shows the message and opens no calculator.
        /// </summary>
        private void btnCalc_Click(object sender, EventArgs e)
        {
            if (this.CheckInstanceInputValid())
            {
                this.mData.Content = this.GetInstanceData();
                this.mData.Format = (emViewFormat) this.cmbShowFormat.SelectedIndex;
                // Reading Data runs UpdateData, so the calculator receives the current control
                // values.
                new frmCalculator(this.mConfig) { Data = this.Data }.ShowDialog();
            }
        }

        /// <summary>
        /// Reading reflects only the Send button, while setting enables or disables both send
        /// buttons together.
        /// </summary>
        public override bool IsSendEnable
        {
            get
            {
                return this.btnSend.Enabled;
            }
            set
            {
                this.btnSend.Enabled = value;
                this.btnSendRepeatly.Enabled = value;
            }
        }

        /// <summary>
        /// Mirrors the Add To List check box. Setting it also fires that box's handler, which
        /// updates the options.
        /// </summary>
        public bool AddToSendDataList
        {
            get
            {
                return this.chkAddToList.Checked;
            }
            set
            {
                this.chkAddToList.Checked = value;
            }
        }

        /// <summary>
        /// The getter syncs mData from the controls first, and the setter pushes an entry out to
        /// every editor.
        /// </summary>
        public override CommonData Data
        {
            get
            {
                // Reading syncs mData from the controls first. If the input is invalid, the
                // previously stored data is returned unchanged.
                this.UpdateData();
                return this.mData;
            }
            set
            {
                // Wait time and wait period data are ignored, and the panel keeps its current
                // content.
                if ((value.Format == emViewFormat.WaitTime) || (value.Format == emViewFormat.WaitPeriod))
                {
                    return;
                }
                this.mData = value;
                if (this.mData != null)
                {
                    // Setting the text raises TextChanged, which updates the length label.
                    this.txtQuickSend.Text = this.mData.GetViewString();
                    this.ctlFilename1.Filename = this.mData.Filename;
                    this.ctlDtrRts1.RtsEnable = this.mData.RTSEnable;
                    this.ctlDtrRts1.DtrEnable = this.mData.DTREnable;
                    // The combo box is updated last, after the text already shows the new entry.
                    this.RefreshComboBox();
                }
            }
        }

        /// <summary>
        /// Shows the converted length in hex. For example, 25 typed characters in Text with Add CR
        /// checked give 26 bytes, shown as "L:0x1A". Validation uses mData.Format, while the
        /// conversion uses the combo selection.
        /// </summary>
        private void txtQuickSend_TextChanged(object sender, EventArgs e)
        {
            HelpFunction.ValidateResult value = HelpFunction.CheckInput(this.txtQuickSend.Text, this.mData.Format);
            if (value.IsValid)
            {
                this.lbInfo.Text = string.Format("L:0x{0:X}", this.GetInstanceData().Length);
                this.lbInfo.ForeColor = Color.Black;
            }
            else
            {
                this.lbInfo.Text = "Wrong Data";
                this.lbInfo.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// Disposes the component container, which holds the repeat timer, and then lets the base
        /// class dispose the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and wires their events. Layout is suspended while
        /// properties are set and resumed at the end. Several controls start hidden, including the
        /// history buttons, the option check boxes, the rate box and the length label.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.splitContainer1 = new SplitContainer();
            this.btnEdit = new System.Windows.Forms.Button();
            this.lbInfo = new System.Windows.Forms.Label();
            this.chkCheckSum = new System.Windows.Forms.CheckBox();
            this.chkClear = new System.Windows.Forms.CheckBox();
            this.chkAddReturn = new System.Windows.Forms.CheckBox();
            this.btnNext = new System.Windows.Forms.Button();
            this.chkAddToList = new System.Windows.Forms.CheckBox();
            this.txtQuickSend = new System.Windows.Forms.RichTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ctlDtrRts1 = new ctlComStatus();
            this.ctlFilename1 = new ctlFilename();
            this.numRate = new System.Windows.Forms.NumericUpDown();
            this.btnPrev = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnCalc = new System.Windows.Forms.Button();
            this.btnSendRepeatly = new System.Windows.Forms.Button();
            this.cmbShowFormat = new System.Windows.Forms.ComboBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.timerRepeat = new System.Windows.Forms.Timer(this.components);
            this.groupBox1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((ISupportInitialize) this.numRate).BeginInit();
            base.SuspendLayout();

            this.groupBox1.Controls.Add(this.splitContainer1);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.ForeColor = SystemColors.ControlText;
            this.groupBox1.Location = new Point(3, 3);
            this.groupBox1.Margin = new Padding(4, 3, 5, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(616, 69);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Quick Send";

            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel2;
            this.splitContainer1.Location = new Point(3, 16);
            this.splitContainer1.Margin = new Padding(0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.btnEdit);
            this.splitContainer1.Panel1.Controls.Add(this.lbInfo);
            this.splitContainer1.Panel1.Controls.Add(this.chkCheckSum);
            this.splitContainer1.Panel1.Controls.Add(this.chkClear);
            this.splitContainer1.Panel1.Controls.Add(this.chkAddReturn);
            this.splitContainer1.Panel1.Controls.Add(this.btnNext);
            this.splitContainer1.Panel1.Controls.Add(this.chkAddToList);
            this.splitContainer1.Panel1.Controls.Add(this.txtQuickSend);
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            this.splitContainer1.Panel1.Margin = new Padding(3);
            this.splitContainer1.Panel2.Controls.Add(this.btnCalc);
            this.splitContainer1.Panel2.Controls.Add(this.btnSendRepeatly);
            this.splitContainer1.Panel2.Controls.Add(this.cmbShowFormat);
            this.splitContainer1.Panel2.Controls.Add(this.btnSend);
            this.splitContainer1.Size = new Size(610, 50);
            this.splitContainer1.SplitterDistance = 440;
            this.splitContainer1.TabIndex = 1;

            this.btnEdit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnEdit.Location = new Point(279, 16);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new Size(49, 23);
            this.btnEdit.TabIndex = 7;
            this.btnEdit.Text = "&Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Visible = false;
            this.btnEdit.Click += new EventHandler(this.btnEdit_Click);

            this.lbInfo.AutoSize = true;
            this.lbInfo.Location = new Point(360, 9);
            this.lbInfo.Name = "lbInfo";
            this.lbInfo.Size = new Size(24, 13);
            this.lbInfo.TabIndex = 11;
            this.lbInfo.Text = "info";
            this.lbInfo.Visible = false;

            this.chkCheckSum.AutoSize = true;
            this.chkCheckSum.Location = new Point(273, 8);
            this.chkCheckSum.Name = "chkCheckSum";
            this.chkCheckSum.Size = new Size(81, 17);
            this.chkCheckSum.TabIndex = 9;
            this.chkCheckSum.Text = "Check Sum";
            this.chkCheckSum.UseVisualStyleBackColor = true;
            this.chkCheckSum.Visible = false;
            this.chkCheckSum.CheckedChanged += new EventHandler(this.chkCheckSum_CheckedChanged);

            this.chkClear.AutoSize = true;
            this.chkClear.Location = new Point(65, 8);
            this.chkClear.Name = "chkClear";
            this.chkClear.Size = new Size(50, 17);
            this.chkClear.TabIndex = 9;
            this.chkClear.Text = "Clear";
            this.chkClear.UseVisualStyleBackColor = true;
            this.chkClear.Visible = false;
            this.chkClear.CheckedChanged += new EventHandler(this.chkClear_CheckedChanged);

            this.chkAddReturn.AutoSize = true;
            this.chkAddReturn.Location = new Point(205, 8);
            this.chkAddReturn.Name = "chkAddReturn";
            this.chkAddReturn.Size = new Size(63, 17);
            this.chkAddReturn.TabIndex = 9;
            this.chkAddReturn.Text = "Add CR";
            this.chkAddReturn.UseVisualStyleBackColor = true;
            this.chkAddReturn.Visible = false;
            this.chkAddReturn.CheckedChanged += new EventHandler(this.chkAddReturn_CheckedChanged);

            this.btnNext.Location = new Point(30, 6);
            this.btnNext.Margin = new Padding(0);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new Size(25, 21);
            this.btnNext.TabIndex = 10;
            this.btnNext.Text = ">";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Visible = false;
            this.btnNext.Click += new EventHandler(this.btnNext_Click);

            this.chkAddToList.AutoSize = true;
            this.chkAddToList.Location = new Point(119, 8);
            this.chkAddToList.Name = "chkAddToList";
            this.chkAddToList.Size = new Size(80, 17);
            this.chkAddToList.TabIndex = 9;
            this.chkAddToList.Text = "Add To List";
            this.chkAddToList.UseVisualStyleBackColor = true;
            this.chkAddToList.Visible = false;
            this.chkAddToList.CheckedChanged += new EventHandler(this.chkAddToList_CheckedChanged);

            this.txtQuickSend.Dock = DockStyle.Fill;
            this.txtQuickSend.Location = new Point(0, 0);
            this.txtQuickSend.Name = "txtQuickSend";
            this.txtQuickSend.Size = new Size(440, 50);
            this.txtQuickSend.TabIndex = 13;
            this.txtQuickSend.Text = "";
            this.txtQuickSend.KeyDown += new KeyEventHandler(this.txtQuickSend_KeyDown);
            this.txtQuickSend.KeyPress += new KeyPressEventHandler(this.txtQuickSend_KeyPress);
            this.txtQuickSend.TextChanged += new EventHandler(this.txtQuickSend_TextChanged);

            this.panel1.Controls.Add(this.ctlDtrRts1);
            this.panel1.Controls.Add(this.ctlFilename1);
            this.panel1.Controls.Add(this.numRate);
            this.panel1.Controls.Add(this.btnPrev);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(440, 50);
            this.panel1.TabIndex = 12;

            this.ctlDtrRts1.BreakStatus = CheckState.Unchecked;
            this.ctlDtrRts1.Dock = DockStyle.Fill;
            this.ctlDtrRts1.DtrEnable = CheckState.Unchecked;
            this.ctlDtrRts1.Location = new Point(0, 0);
            this.ctlDtrRts1.Name = "ctlDtrRts1";
            this.ctlDtrRts1.RtsEnable = CheckState.Unchecked;
            this.ctlDtrRts1.Size = new Size(440, 50);
            this.ctlDtrRts1.TabIndex = 13;

            this.ctlFilename1.Dock = DockStyle.Fill;
            this.ctlFilename1.Filename = "";
            this.ctlFilename1.Location = new Point(0, 0);
            this.ctlFilename1.Name = "ctlFilename1";
            this.ctlFilename1.Size = new Size(440, 50);
            this.ctlFilename1.TabIndex = 12;

            this.numRate.Location = new Point(383, -22);
            this.numRate.Name = "numRate";
            this.numRate.Size = new Size(54, 20);
            this.numRate.TabIndex = 11;
            this.numRate.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numRate.Visible = false;
            this.numRate.ValueChanged += new EventHandler(this.numRate_ValueChanged);

            this.btnPrev.Location = new Point(5, 4);
            this.btnPrev.Margin = new Padding(0);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new Size(25, 21);
            this.btnPrev.TabIndex = 10;
            this.btnPrev.Text = "<";
            this.btnPrev.UseVisualStyleBackColor = true;
            this.btnPrev.Visible = false;
            this.btnPrev.Click += new EventHandler(this.btnPrev_Click);

            this.label1.AutoSize = true;
            this.label1.Location = new Point(384, -42);
            this.label1.Name = "label1";
            this.label1.Size = new Size(30, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Rate";
            this.label1.Visible = false;

            this.btnCalc.Location = new Point(1, 0);
            this.btnCalc.Name = "btnCalc";
            this.btnCalc.Size = new Size(54, 23);
            this.btnCalc.TabIndex = 12;
            this.btnCalc.Text = "Calc";
            this.btnCalc.UseVisualStyleBackColor = true;
            this.btnCalc.Click += new EventHandler(this.btnCalc_Click);

            this.btnSendRepeatly.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnSendRepeatly.Location = new Point(57, 25);
            this.btnSendRepeatly.Name = "btnSendRepeatly";
            this.btnSendRepeatly.Size = new Size(105, 23);
            this.btnSendRepeatly.TabIndex = 9;
            this.btnSendRepeatly.Text = "Send Repeatedly";
            this.btnSendRepeatly.UseVisualStyleBackColor = true;
            this.btnSendRepeatly.MouseDown += new MouseEventHandler(this.btnSendRepeatly_MouseDown);
            this.btnSendRepeatly.MouseUp += new MouseEventHandler(this.btnSendRepeatly_MouseUp);

            this.cmbShowFormat.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmbShowFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbShowFormat.FormattingEnabled = true;
            this.cmbShowFormat.Items.AddRange(new object[] { "TEXT", "HEX", "DEC", "FILE", "COM Status" });
            this.cmbShowFormat.Location = new Point(1, 26);
            this.cmbShowFormat.Name = "cmbShowFormat";
            this.cmbShowFormat.Size = new Size(54, 21);
            this.cmbShowFormat.TabIndex = 8;
            this.cmbShowFormat.SelectedIndexChanged += new EventHandler(this.cmbShowFormat_SelectedIndexChanged);

            this.btnSend.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnSend.Location = new Point(57, 0);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new Size(105, 23);
            this.btnSend.TabIndex = 6;
            this.btnSend.Text = "&Send";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new EventHandler(this.btnSend_Click);

            this.timerRepeat.Tick += new EventHandler(this.timerRepeat_Tick);

            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.groupBox1);
            this.MinimumSize = new Size(500, 75);
            base.Name = "ctlPalQuickSend";
            base.Padding = new Padding(3);
            base.Size = new Size(622, 75);
            this.groupBox1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((ISupportInitialize) this.numRate).EndInit();
            base.ResumeLayout(false);
        }
    }
}
