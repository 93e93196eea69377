/*
 * Holds one three-state checkbox per serial line. Each property reads and writes its box's
 * CheckState directly, so the panel keeps no state of its own, and its values take the same
 * CheckState form as the DTR, RTS and break fields of CommonData.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PrireMex.Controls
{
    /// <summary>
    /// The DTR, RTS and break lines a COM Status item sets; Indeterminate leaves a line as it is.
    /// </summary>
    public class ctlComStatus : UserControl
    {
        private CheckBox chkDtr;
        private CheckBox chkRts;
        private CheckBox chkBreak;

        public ctlComStatus()
        {
            InitializeComponent();
        }

        public CheckState DtrEnable
        {
            get { return chkDtr.CheckState; }
            set { chkDtr.CheckState = value; }
        }

        public CheckState RtsEnable
        {
            get { return chkRts.CheckState; }
            set { chkRts.CheckState = value; }
        }

        public CheckState BreakStatus
        {
            get { return chkBreak.CheckState; }
            set { chkBreak.CheckState = value; }
        }

        #region Component Designer generated code
        /// <summary>
        /// Builds one three-state box at the given x in a shared row at y 4, 80 pixels wide, and
        /// adds it to this control. With x at 5, 90 and 175 the boxes sit 85 pixels apart and never
        /// overlap.
        /// </summary>
        private CheckBox NewLineBox(string name, string text, int x)
        {
            CheckBox box = new CheckBox();
            box.Name = name;
            box.Text = text;
            // Without ThreeState a box could not reach Indeterminate, which is the value that
            // leaves a line as it is.
            box.ThreeState = true;
            box.Location = new Point(x, 4);
            box.Size = new Size(80, 20);
            this.Controls.Add(box);
            return box;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.chkDtr = NewLineBox("chkDtr", "DTR", 5);
            this.chkRts = NewLineBox("chkRts", "RTS", 90);
            this.chkBreak = NewLineBox("chkBreak", "Break", 175);
            this.Name = "ctlComStatus";
            this.Size = new Size(440, 50);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
