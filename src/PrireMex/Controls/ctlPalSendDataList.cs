/*
 * Init rebuilds the columns and the rows from mConfig.SendDataList in list order, so row indexes
 * match item indexes. Add writes to the config first and then calls Init(null) to redraw, which
 * keeps the two in step. Config has to be set before Init, and QuickSendCtl before Add.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PrireMex.Data;

namespace PrireMex.Controls
{
    /// <summary>
    /// The config's send list: Send raises SendClicked with each selected item in list order, Add
    /// appends a copy of the quick send panel's item.
    /// </summary>
    public class ctlPalSendDataList : ctlBase
    {
        private GroupBox groupBox1;
        private ListView lstData;
        private Button btnSend;
        private Button btnAdd;
        /// <summary>
        /// Widths of the four columns in header order. Init indexes this array once per header, so
        /// it needs at least four entries.
        /// </summary>
        private int[] mColumnSize = new int[] { 90, 120, 297, 337 };

        /// <summary>
        /// The panel that Add copies its item from; the owner sets it.
        /// </summary>
        public ctlBase QuickSendCtl;

        public ctlPalSendDataList()
        {
            InitializeComponent();
        }

        public int[] ColumnSize
        {
            get { return mColumnSize; }
            set { mColumnSize = value; }
        }

        /// <summary>
        /// The flag is the Send button's own Enabled state, so enabling sending is the same as
        /// enabling the button.
        /// </summary>
        public override bool IsSendEnable
        {
            get { return btnSend.Enabled; }
            set { btnSend.Enabled = value; }
        }

        public override void Init(BaseData data)
        {
            base.Init(data);
            lstData.Columns.Clear();
            string[] headers = { "Name", "Format", "Content", "Comments" };
            for (int i = 0; i < headers.Length; i++)
                lstData.Columns.Add(headers[i], mColumnSize[i]);
            lstData.Items.Clear();
            for (int i = 0; i < mConfig.SendDataList.GetItemCount(); i++)
                lstData.Items.Add(new ListViewItem(mConfig.SendDataList.GetItem(i).GetItemStrings()));
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < lstData.Items.Count; i++)
                if (lstData.Items[i].Selected)
                    Send(this, new SendDataEventArgs((CommonData)mConfig.SendDataList.GetItem(i)));
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // A copy is stored so that later edits in the quick send panel don't change the listed
            // item.
            mConfig.SendDataList.AppendItem(QuickSendCtl.Data.Copy());
            Init(null);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.lstData = new ListView();
            this.btnSend = new Button();
            this.btnAdd = new Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            this.lstData.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lstData.FullRowSelect = true;
            this.lstData.HideSelection = false;
            this.lstData.Location = new Point(6, 19);
            this.lstData.Name = "lstData";
            this.lstData.Size = new Size(400, 130);
            this.lstData.View = View.Details;
            this.btnSend.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnSend.Location = new Point(412, 19);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new Size(75, 23);
            this.btnSend.Text = "Send";
            this.btnSend.Click += new EventHandler(this.btnSend_Click);
            this.btnAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnAdd.Location = new Point(412, 48);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(75, 23);
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.groupBox1.Size = new Size(500, 160);
            this.groupBox1.Controls.Add(this.lstData);
            this.groupBox1.Controls.Add(this.btnSend);
            this.groupBox1.Controls.Add(this.btnAdd);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Text = "Send Data List";
            this.Size = new Size(500, 160);
            this.Controls.Add(this.groupBox1);
            this.Name = "ctlPalSendDataList";
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
