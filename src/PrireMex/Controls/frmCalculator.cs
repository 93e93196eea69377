/*
 * Setting Data and changing the method both run Calculate, which redraws both labels from the
 * current item and the selected method. The combo lists the enum's names in declaration order, and
 * SelectedIndex is cast straight back to the enum, so this relies on the enum values running 0, 1,
 * 2 in that order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PrireMex.Data;

namespace PrireMex.Controls
{
    /// <summary>
    /// Shows an item's length and its checksum by the method picked here, which starts at the
    /// config's checksum method.
    /// </summary>
    public class frmCalculator : Form
    {
        private Label lblLength;
        private Label lblCheckSum;
        private ComboBox cmbMethod;
        private Button btnOK;
        private CommonData mData = new CommonData();

        public frmCalculator(CopFile config)
        {
            InitializeComponent();
            cmbMethod.Items.AddRange(Enum.GetNames(typeof(ByteLib.emCheckSumMethod)));
            // Setting SelectedIndex fires SelectedIndexChanged, so Calculate runs once on the
            // empty default item before Data is set.
            cmbMethod.SelectedIndex = (int)config.Options.CheckSumMethod;
        }

        public CommonData Data
        {
            get { return mData; }
            set
            {
                mData = value;
                Calculate();
            }
        }

        private void Calculate()
        {
            // For example, 300 bytes shows "Length: 300 (0x12C)".
            lblLength.Text = string.Format("Length: {0} (0x{0:X})", mData.Length);
            byte[] checkSum = ByteLib.CheckSum(mData.Content, (ByteLib.emCheckSumMethod)cmbMethod.SelectedIndex);
            lblCheckSum.Text = "Check Sum: " + CommonData.GetViewString(checkSum, emViewFormat.Hex);
        }

        private void cmbMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            Calculate();
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.lblLength = new Label();
            this.lblCheckSum = new Label();
            this.cmbMethod = new ComboBox();
            this.btnOK = new Button();
            this.SuspendLayout();
            this.lblLength.Location = new Point(12, 12);
            this.lblLength.Size = new Size(260, 20);
            this.lblLength.Name = "lblLength";
            this.cmbMethod.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbMethod.Location = new Point(12, 38);
            this.cmbMethod.Size = new Size(260, 21);
            this.cmbMethod.Name = "cmbMethod";
            this.cmbMethod.SelectedIndexChanged += new EventHandler(this.cmbMethod_SelectedIndexChanged);
            this.lblCheckSum.Location = new Point(12, 66);
            this.lblCheckSum.Size = new Size(260, 20);
            this.lblCheckSum.Name = "lblCheckSum";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(197, 95);
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "OK";
            this.AcceptButton = this.btnOK;
            this.ClientSize = new Size(284, 130);
            this.Controls.Add(this.lblLength);
            this.Controls.Add(this.cmbMethod);
            this.Controls.Add(this.lblCheckSum);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "frmCalculator";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Calculator";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
