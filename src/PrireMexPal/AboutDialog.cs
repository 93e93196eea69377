/*
 * The label is filled once in the constructor, after InitializeComponent has created it, from
 * ProductInfo and this assembly's version. OK closes the dialog through its DialogResult.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using PrireMex;

namespace PrireMexPal
{
    /// <summary>
    /// Product name, version and publisher.
    /// </summary>
    public class AboutDialog : Form
    {
        private Label lblInfo;
        private Button btnOK;

        public AboutDialog()
        {
            InitializeComponent();
            // Shows three lines: the name, the executing assembly's version and the publisher.
            lblInfo.Text = string.Format("{0}\r\nVersion {1}\r\n{2}", ProductInfo.ApplicationName,
                Assembly.GetExecutingAssembly().GetName().Version, ProductInfo.Publisher);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.lblInfo = new Label();
            this.btnOK = new Button();
            this.SuspendLayout();
            this.lblInfo.Location = new Point(12, 12);
            this.lblInfo.Size = new Size(260, 60);
            this.lblInfo.Name = "lblInfo";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(197, 80);
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "OK";
            this.AcceptButton = this.btnOK;
            this.ClientSize = new Size(284, 115);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About " + ProductInfo.ApplicationName;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
