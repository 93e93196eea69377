/*
 * Works as a modal dialog. The Data setter stores a copy of the item and fills the text box from
 * it. OK checks the text against the item's format; if it passes, the text is parsed back into the
 * copy's Content and the dialog closes with DialogResult.OK, and the caller then reads the edited
 * item from Data.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PrireMex.Data;

namespace PrireMex.Controls
{
    /// <summary>
    /// Edits one item's content, written in the item's format.
    /// </summary>
    public class DataEditor : Form
    {
        private TextBox txtContent;
        private Button btnOK;
        private Button btnCancel;
        private CommonData mData;
        private CopFile mConfig;

        public DataEditor(CommonData data, CopFile config)
        {
            InitializeComponent();
            mConfig = config;
            Data = data;
        }

        public CommonData Data
        {
            get { return mData; }
            set
            {
                // Because only this copy is edited, the object the caller passed in stays
                // unchanged, whether the user presses OK or Cancel.
                mData = (CommonData)value.Copy();
                txtContent.Text = mData.GetViewString();
                Text = "Edit Data (" + mData.Format + ")";
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            HelpFunction.ValidateResult result = HelpFunction.CheckInput(txtContent.Text, mData.Format);
            if (!result.IsValid)
            {
                MessageBox.Show(ConstDef.WrongInputMessage);
                // The first bad piece is selected and the dialog stays open. For example, "12 G1"
                // in Hex selects "G1" at index 3, length 2.
                txtContent.Select(result.StartPosition, result.Length);
                return;
            }
            // Line breaks become the config's CR string only for text; Hex and Dec parsing ignore
            // it.
            mData.Content = CommonData.GetBytes(txtContent.Text, mData.Format, mConfig.Options.GetCRString());
            DialogResult = DialogResult.OK;
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.txtContent = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.txtContent.Multiline = true;
            this.txtContent.ScrollBars = ScrollBars.Vertical;
            this.txtContent.Location = new Point(12, 12);
            this.txtContent.Size = new Size(360, 150);
            this.txtContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtContent.Name = "txtContent";
            this.btnOK.Location = new Point(216, 172);
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(297, 172);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(384, 207);
            this.Controls.Add(this.txtContent);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Name = "DataEditor";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
