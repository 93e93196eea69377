/*
 * Filename reads and writes the text box directly, so a typed name and a browsed one end up as the
 * same value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PrireMex.Controls
{
    /// <summary>
    /// A file name typed or picked with the browse button.
    /// </summary>
    public class ctlFilename : UserControl
    {
        private TextBox txtFilename;
        private Button btnBrowse;

        public ctlFilename()
        {
            InitializeComponent();
        }

        public string Filename
        {
            get { return txtFilename.Text; }
            set { txtFilename.Text = value; }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // The dialog starts at the current name, and on Cancel the typed name is kept.
            dialog.FileName = Filename;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Filename = dialog.FileName;
            }
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.txtFilename = new TextBox();
            this.btnBrowse = new Button();
            this.SuspendLayout();
            this.txtFilename.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtFilename.Location = new Point(3, 4);
            this.txtFilename.Name = "txtFilename";
            this.txtFilename.Size = new Size(400, 20);
            this.btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnBrowse.Location = new Point(407, 3);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new Size(30, 22);
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            this.Controls.Add(this.txtFilename);
            this.Controls.Add(this.btnBrowse);
            this.Name = "ctlFilename";
            this.Size = new Size(440, 50);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
