/*
 * A borderless form centred on the screen, with no taskbar entry. The product name is set when the
 * form is built, and Status rewrites the lower label, so each start-up step can be shown as it
 * happens.
 */
using System.Drawing;
using System.Windows.Forms;
using PrireMex;

namespace PrireMexPal
{
    /// <summary>
    /// The start-up splash: the product name and what is being done.
    /// </summary>
    public class SplashScreen : Form
    {
        private Label lblProduct;
        private Label lblStatus;

        public SplashScreen()
        {
            InitializeComponent();
        }

        public string Status
        {
            get { return lblStatus.Text; }
            set { lblStatus.Text = value; }
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.lblProduct = new Label();
            this.lblStatus = new Label();
            this.SuspendLayout();
            this.lblProduct.Font = new Font(FontFamily.GenericSansSerif, 16F, FontStyle.Bold);
            this.lblProduct.Location = new Point(20, 30);
            this.lblProduct.Size = new Size(360, 40);
            this.lblProduct.Text = ProductInfo.ApplicationName;
            this.lblStatus.Location = new Point(20, 100);
            this.lblStatus.Size = new Size(360, 20);
            this.ClientSize = new Size(400, 150);
            this.Controls.Add(this.lblProduct);
            this.Controls.Add(this.lblStatus);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SplashScreen";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = ProductInfo.ApplicationName;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
