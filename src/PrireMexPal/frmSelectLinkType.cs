/*
 * Builds a connection dialog by reflection: the type chosen in the combo box gets a two-column
 * table with a label and an editor for each public field of its link data, and OK writes the
 * editors back into that same object. A DefaultLinkData holds one settings object per type, so
 * switching types keeps each type's edits. The LinkData constructor overrides the matching object
 * and selects its type.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using PrireMex;
using PrireMex.Data;

namespace PrireMexPal
{
    /// <summary>
    /// The connection dialog: a link type and that type's settings, one row for each setting
    /// field of its link data. Each type keeps its own settings, starting from the last link used.
    /// </summary>
    public class frmSelectLinkType : Form
    {
        private ComboBox cmbLinkType;
        private TableLayoutPanel tblSettings;
        private Button btnOK;
        private Button btnCancel;
        private DefaultLinkData mLinks = new DefaultLinkData();

        public frmSelectLinkType()
        {
            InitializeComponent();
            // Data's array must list the link objects in this same order, one for each entry added
            // here.
            for (LinkType type = LinkType.ComPort; type < LinkType.Close; type++)
                cmbLinkType.Items.Add(type.ToString());
            cmbLinkType.SelectedIndex = 0;
        }

        public frmSelectLinkType(LinkData data) : this()
        {
            mLinks.OverrideData(data);
            // The type doubles as the combo index, which holds only while ComPort is zero and the
            // values run without gaps.
            cmbLinkType.SelectedIndex = (int)data.Type;
            // If the index was already that type, no change event fires, so the table is rebuilt
            // here to show the overridden values.
            ShowSettings();
        }

        /// <summary>
        /// The link of the selected type, with the settings of the dialog.
        /// </summary>
        public LinkData Data
        {
            get
            {
                LinkData[] links = { mLinks.PortData, mLinks.TcpClientData, mLinks.TcpServerData, mLinks.UdpData,
                    mLinks.HttpLinkData, mLinks.ConsoleLinkData, mLinks.FtdiLinkData };
                return links[cmbLinkType.SelectedIndex];
            }
        }

        /// <summary>
        /// The link data's own fields and its name; the comments of BaseData are not a setting.
        /// </summary>
        private FieldInfo[] GetSettingFields()
        {
            // Drops only the fields declared by BaseData; inherited fields from any other class
            // stay.
            return Array.FindAll(Data.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance),
                f => f.DeclaringType != typeof(BaseData));
        }

        private void ShowSettings()
        {
            tblSettings.Controls.Clear();
            foreach (FieldInfo field in GetSettingFields())
            {
                object value = field.GetValue(Data);
                Control editor;
                if (field.FieldType == typeof(bool))
                {
                    editor = new CheckBox() { Checked = (bool)value };
                }
                else if (field.FieldType == typeof(int))
                {
                    editor = new NumericUpDown() { Maximum = int.MaxValue, Value = (int)value };
                }
                else if (field.FieldType.IsEnum)
                {
                    ComboBox combo = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
                    combo.Items.AddRange(Enum.GetNames(field.FieldType));
                    combo.SelectedItem = value.ToString();
                    editor = combo;
                }
                else
                {
                    editor = new TextBox() { Text = (string)value, Width = 250 };
                }
                // btnOK_Click finds each editor again in the table by this name.
                editor.Name = field.Name;
                tblSettings.Controls.Add(new Label() { Text = field.Name, AutoSize = true, Anchor = AnchorStyles.Left });
                tblSettings.Controls.Add(editor);
            }
            // There are two controls per row, so five fields give ten controls and six rows.
            tblSettings.RowCount = tblSettings.Controls.Count / 2 + 1;
        }

        private void cmbLinkType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowSettings();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            foreach (FieldInfo field in GetSettingFields())
            {
                // The field list is read again from the current Data, so it matches the editors
                // that ShowSettings built for this type.
                Control editor = tblSettings.Controls[field.Name];
                if (editor is CheckBox)
                    field.SetValue(Data, ((CheckBox)editor).Checked);
                else if (editor is NumericUpDown)
                    field.SetValue(Data, (int)((NumericUpDown)editor).Value);
                else if (editor is ComboBox)
                    field.SetValue(Data, Enum.Parse(field.FieldType, (string)((ComboBox)editor).SelectedItem));
                else
                    field.SetValue(Data, editor.Text);
            }
            // Closes the modal dialog with OK; Cancel closes it without writing any editor back.
            DialogResult = DialogResult.OK;
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.cmbLinkType = new ComboBox();
            this.tblSettings = new TableLayoutPanel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.cmbLinkType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbLinkType.Location = new Point(12, 12);
            this.cmbLinkType.Size = new Size(200, 21);
            this.cmbLinkType.Name = "cmbLinkType";
            this.cmbLinkType.SelectedIndexChanged += new EventHandler(this.cmbLinkType_SelectedIndexChanged);
            this.tblSettings.ColumnCount = 2;
            this.tblSettings.Location = new Point(12, 45);
            this.tblSettings.Size = new Size(400, 250);
            this.tblSettings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tblSettings.AutoScroll = true;
            this.tblSettings.Name = "tblSettings";
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new Point(256, 305);
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(337, 305);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(424, 340);
            this.Controls.Add(this.cmbLinkType);
            this.Controls.Add(this.tblSettings);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Name = "frmSelectLinkType";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Select Link Type";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
