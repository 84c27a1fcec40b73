/*
 * Collects the choices for writing INSERT statements: file encoding, column names, trimming,
 * identity handling, sort column and a row limit. Each public getter reads its control live, so
 * the results are read after the dialog closes. PublicInstance reuses one form until it is
 * disposed, so the controls keep their last state between exports. SetupSortForTable refills the
 * sort list for the table at hand before the form is shown.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace myOleDbExpress
{
    /// <summary>
    /// What an INSERT script does with identity columns.
    /// </summary>
    public enum IdentityHandling
    {
        /// <summary> Identity values are written like any other value. </summary>
        AsOtherColumns,
        /// <summary> SET IDENTITY_INSERT ON/OFF wraps the script, so the values are kept. </summary>
        GenerateIdentityInsert,
        /// <summary> Identity columns are left out, so the server numbers the rows anew. </summary>
        SkipIdentityColumns
    }

    /// <summary>
    /// Options of an INSERT script export. One instance is shared, so the choices stay from one
    /// export to the next.
    /// </summary>
    public class FormInsertScriptOptions : Form
    {
        private static FormInsertScriptOptions publicInstance;
        public static FormInsertScriptOptions PublicInstance
        {
            get
            {
                // A disposed form cannot be shown again, so a new one is made, and its choices
                // start again from the designer defaults.
                if (publicInstance == null || publicInstance.IsDisposed)
                    publicInstance = new FormInsertScriptOptions();
                return publicInstance;
            }
        }

        /// <summary>
        /// Order must match the combo box items added in InitializeComponent: 0 is Unicode, 1 is
        /// UTF-8, 2 is the system default. SelectedEncoding indexes this array with SelectedIndex.
        /// </summary>
        private static readonly Encoding[] encodings = { Encoding.Unicode, Encoding.UTF8, Encoding.Default };

        private Label labelEncoding;
        private ComboBox comboBoxEncoding;
        private CheckBox chbColDef;
        public CheckBox chbTrim;
        private GroupBox groupBoxIdentity;
        private RadioButton rbIdentityAsIs;
        private RadioButton rbIdentityInsert;
        private RadioButton rbIdentitySkip;
        private Label labelSort;
        private ComboBox comboBoxSort;
        private CheckBox chbTopX;
        private NumericUpDown numericTopX;
        private Button butOK;
        private Button butCancel;

        public FormInsertScriptOptions()
        {
            InitializeComponent();
            // Selecting the first item up front keeps SelectedIndex at 0 or above. The
            // DropDownList style then lets no empty selection reach SelectedEncoding.
            comboBoxEncoding.SelectedIndex = 0;
        }

        /// <summary>
        /// Offers the given Columns schema rows as sort columns; null (several tables) offers none.
        /// A column chosen before stays chosen when the new table has it too.
        /// </summary>
        public void SetupSortForTable(DataRow[] columns)
        {
            // Read before Items.Clear, which drops the current selection.
            string previous = OrderByClausule;
            comboBoxSort.Items.Clear();
            // The empty first item means no ORDER BY column and is the fallback selection.
            comboBoxSort.Items.Add("");
            if (columns != null)
            {
                // Sorts the passed array in place by ORDINAL_POSITION; Convert.ToInt64 accepts
                // whichever integer type the row holds. For example, positions 3, 1, 2 are listed
                // as 1, 2, 3.
                Array.Sort(columns, (a, b) => Convert.ToInt64(a["ORDINAL_POSITION"]).CompareTo(Convert.ToInt64(b["ORDINAL_POSITION"])));
                foreach (DataRow dr in columns)
                    comboBoxSort.Items.Add(dr["COLUMN_NAME"].ToString());
            }
            int i = comboBoxSort.Items.IndexOf(previous);
            // For example, if "Id" was chosen and the new table has it, it stays selected. If the
            // table lacks it, IndexOf gives -1 and the empty item is picked. An empty previous
            // value matches index 0.
            comboBoxSort.SelectedIndex = i < 0 ? 0 : i;
            comboBoxSort.Enabled = columns != null;
        }

        /// <summary> The sort column's name, or empty for the table's own order. </summary>
        public string OrderByClausule
        {
            // SelectedItem is null when nothing is selected, and ?? turns that into an empty
            // string.
            get { return comboBoxSort.SelectedItem as string ?? ""; }
        }

        public Encoding SelectedEncoding
        {
            get { return encodings[comboBoxEncoding.SelectedIndex]; }
        }

        public bool TopXDefined
        {
            get { return chbTopX.Checked; }
        }

        public int TopXItems
        {
            // The NumericUpDown range of 1 to int.MaxValue keeps the decimal-to-int cast in range.
            get { return (int)numericTopX.Value; }
        }

        public IdentityHandling SelectedIdentityHandling
        {
            get
            {
                // The three radio buttons share one group, so at most one is checked; when neither
                // of these two is, the first, designer-checked option is the answer.
                if (rbIdentityInsert.Checked)
                    return IdentityHandling.GenerateIdentityInsert;
                if (rbIdentitySkip.Checked)
                    return IdentityHandling.SkipIdentityColumns;
                return IdentityHandling.AsOtherColumns;
            }
        }

        /// <summary> Whether each INSERT names its columns. </summary>
        public bool SelectedColDef
        {
            get { return chbColDef.Checked; }
        }

        private void chbTopX_CheckedChanged(object sender, EventArgs e)
        {
            // numericTopX starts disabled and follows the check box. TopXItems still returns its
            // number while the box is unchecked.
            numericTopX.Enabled = chbTopX.Checked;
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.labelEncoding = new System.Windows.Forms.Label();
            this.comboBoxEncoding = new System.Windows.Forms.ComboBox();
            this.chbColDef = new System.Windows.Forms.CheckBox();
            this.chbTrim = new System.Windows.Forms.CheckBox();
            this.groupBoxIdentity = new System.Windows.Forms.GroupBox();
            this.rbIdentityAsIs = new System.Windows.Forms.RadioButton();
            this.rbIdentityInsert = new System.Windows.Forms.RadioButton();
            this.rbIdentitySkip = new System.Windows.Forms.RadioButton();
            this.labelSort = new System.Windows.Forms.Label();
            this.comboBoxSort = new System.Windows.Forms.ComboBox();
            this.chbTopX = new System.Windows.Forms.CheckBox();
            this.numericTopX = new System.Windows.Forms.NumericUpDown();
            this.butOK = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.groupBoxIdentity.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericTopX)).BeginInit();
            this.SuspendLayout();
            //
            // labelEncoding
            //
            this.labelEncoding.Location = new System.Drawing.Point(12, 15);
            this.labelEncoding.Name = "labelEncoding";
            this.labelEncoding.Size = new System.Drawing.Size(100, 20);
            this.labelEncoding.Text = "File encoding:";
            //
            // comboBoxEncoding
            //
            this.comboBoxEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEncoding.Items.AddRange(new object[] { "Unicode (UTF-16)", "UTF-8", "System default" });
            this.comboBoxEncoding.Location = new System.Drawing.Point(118, 12);
            this.comboBoxEncoding.Name = "comboBoxEncoding";
            this.comboBoxEncoding.Size = new System.Drawing.Size(200, 21);
            this.comboBoxEncoding.TabIndex = 0;
            //
            // chbColDef
            //
            this.chbColDef.Location = new System.Drawing.Point(12, 42);
            this.chbColDef.Name = "chbColDef";
            this.chbColDef.Size = new System.Drawing.Size(306, 20);
            this.chbColDef.TabIndex = 1;
            this.chbColDef.Text = "Write column names";
            //
            // chbTrim
            //
            this.chbTrim.Location = new System.Drawing.Point(12, 66);
            this.chbTrim.Name = "chbTrim";
            this.chbTrim.Size = new System.Drawing.Size(306, 20);
            this.chbTrim.TabIndex = 2;
            this.chbTrim.Text = "Trim trailing spaces of text values";
            //
            // groupBoxIdentity
            //
            this.groupBoxIdentity.Controls.Add(this.rbIdentityAsIs);
            this.groupBoxIdentity.Controls.Add(this.rbIdentityInsert);
            this.groupBoxIdentity.Controls.Add(this.rbIdentitySkip);
            this.groupBoxIdentity.Location = new System.Drawing.Point(12, 92);
            this.groupBoxIdentity.Name = "groupBoxIdentity";
            this.groupBoxIdentity.Size = new System.Drawing.Size(306, 92);
            this.groupBoxIdentity.TabIndex = 3;
            this.groupBoxIdentity.TabStop = false;
            this.groupBoxIdentity.Text = "Identity columns";
            //
            // rbIdentityAsIs
            //
            this.rbIdentityAsIs.Checked = true;
            this.rbIdentityAsIs.Location = new System.Drawing.Point(10, 18);
            this.rbIdentityAsIs.Name = "rbIdentityAsIs";
            this.rbIdentityAsIs.Size = new System.Drawing.Size(290, 20);
            this.rbIdentityAsIs.TabIndex = 0;
            this.rbIdentityAsIs.TabStop = true;
            this.rbIdentityAsIs.Text = "Write them as other columns";
            //
            // rbIdentityInsert
            //
            this.rbIdentityInsert.Location = new System.Drawing.Point(10, 42);
            this.rbIdentityInsert.Name = "rbIdentityInsert";
            this.rbIdentityInsert.Size = new System.Drawing.Size(290, 20);
            this.rbIdentityInsert.TabIndex = 1;
            this.rbIdentityInsert.Text = "Keep their values (SET IDENTITY_INSERT)";
            //
            // rbIdentitySkip
            //
            this.rbIdentitySkip.Location = new System.Drawing.Point(10, 66);
            this.rbIdentitySkip.Name = "rbIdentitySkip";
            this.rbIdentitySkip.Size = new System.Drawing.Size(290, 20);
            this.rbIdentitySkip.TabIndex = 2;
            this.rbIdentitySkip.Text = "Skip them";
            //
            // labelSort
            //
            this.labelSort.Location = new System.Drawing.Point(12, 195);
            this.labelSort.Name = "labelSort";
            this.labelSort.Size = new System.Drawing.Size(100, 20);
            this.labelSort.Text = "Order by:";
            //
            // comboBoxSort
            //
            this.comboBoxSort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSort.Location = new System.Drawing.Point(118, 192);
            this.comboBoxSort.Name = "comboBoxSort";
            this.comboBoxSort.Size = new System.Drawing.Size(200, 21);
            this.comboBoxSort.TabIndex = 4;
            //
            // chbTopX
            //
            this.chbTopX.Location = new System.Drawing.Point(12, 222);
            this.chbTopX.Name = "chbTopX";
            this.chbTopX.Size = new System.Drawing.Size(100, 20);
            this.chbTopX.TabIndex = 5;
            this.chbTopX.Text = "Only first";
            this.chbTopX.CheckedChanged += new System.EventHandler(this.chbTopX_CheckedChanged);
            //
            // numericTopX
            //
            this.numericTopX.Enabled = false;
            this.numericTopX.Location = new System.Drawing.Point(118, 222);
            this.numericTopX.Maximum = new decimal(new int[] { int.MaxValue, 0, 0, 0 });
            this.numericTopX.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericTopX.Name = "numericTopX";
            this.numericTopX.Size = new System.Drawing.Size(100, 20);
            this.numericTopX.TabIndex = 6;
            this.numericTopX.Value = new decimal(new int[] { 100, 0, 0, 0 });
            //
            // butOK
            //
            this.butOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.butOK.Location = new System.Drawing.Point(162, 256);
            this.butOK.Name = "butOK";
            this.butOK.Size = new System.Drawing.Size(75, 23);
            this.butOK.TabIndex = 7;
            this.butOK.Text = "OK";
            //
            // butCancel
            //
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Location = new System.Drawing.Point(243, 256);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(75, 23);
            this.butCancel.TabIndex = 8;
            this.butCancel.Text = "Cancel";
            //
            // FormInsertScriptOptions
            //
            this.AcceptButton = this.butOK;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(330, 291);
            this.Controls.Add(this.labelEncoding);
            this.Controls.Add(this.comboBoxEncoding);
            this.Controls.Add(this.chbColDef);
            this.Controls.Add(this.chbTrim);
            this.Controls.Add(this.groupBoxIdentity);
            this.Controls.Add(this.labelSort);
            this.Controls.Add(this.comboBoxSort);
            this.Controls.Add(this.chbTopX);
            this.Controls.Add(this.numericTopX);
            this.Controls.Add(this.butOK);
            this.Controls.Add(this.butCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormInsertScriptOptions";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "INSERT script options";
            this.groupBoxIdentity.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericTopX)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
