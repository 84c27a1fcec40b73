/*
 * Collects either a table's column definitions or a view's source table and columns, and keeps
 * textBoxScript equal to the script that UpdateScript builds from them. The dsSchema tables
 * Provider_Types, Tables and Columns fill the type list, the source list and the view's column
 * list; each is used only when present. In table mode the grid is bound to
 * DataSetTableDef.ColumnDef, whose new-row, column, row and delete events call back into the form,
 * so every grid edit rebuilds the script. Name, key and column-selection changes reach
 * UpdateScript through Name_Changed. The name box, key box, script box and column rows are public
 * fields for the code that shows the dialog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace myOleDbExpress
{
    /// <summary>
    /// Builds a CREATE TABLE script from a grid of column definitions and a primary key, or a
    /// CREATE VIEW script from a table and some of its columns. textBoxScript follows every change
    /// and may be edited before OK.
    /// </summary>
    public class FormTableDef : Form
    {
        /// <summary>
        /// Set once in the constructor; it picks which controls are visible and which of the two
        /// scripts UpdateScript writes.
        /// </summary>
        public enum CreateType { Table, View }

        /// <summary>
        /// Created in both modes, but bound to the grid and watched through its events only for a
        /// table.
        /// </summary>
        public DataSetStructs DataSetTableDef;
        public TextBox tbTableName;
        public ComboBox comboBoxPK;
        public TextBox textBoxScript;

        /// <summary>
        /// Schema tables are looked up by name; a missing one just leaves its list empty.
        /// </summary>
        private DataSet dsSchema;
        private CreateType createType;

        private Panel panelTop;
        private Label labelName;
        private Label labelPK;
        private Label labelSource;
        private ComboBox comboBoxSource;
        private DataGridView dataGridViewColumns;
        private DataGridViewTextBoxColumn columnNameColumn;
        private DataGridViewComboBoxColumn dataTypeColumn;
        private DataGridViewCheckBoxColumn nullableColumn;
        private DataGridViewTextBoxColumn sizeColumn;
        private ListBox listBoxColumns;
        private Panel panelButtons;
        private Button butOK;
        private Button butCancel;

        public FormTableDef(DataSet dsSchema, CreateType createType)
        {
            InitializeComponent();
            this.dsSchema = dsSchema;
            this.createType = createType;
            DataSetTableDef = new DataSetStructs();

            bool isTable = createType == CreateType.Table;
            // The key controls and the source controls sit at the same positions, and the grid and
            // the list both dock to Fill, so only one set may be visible.
            labelPK.Visible = comboBoxPK.Visible = dataGridViewColumns.Visible = isTable;
            labelSource.Visible = comboBoxSource.Visible = listBoxColumns.Visible = !isTable;
            if (isTable)
            {
                Text = "Table definition";
                if (dsSchema.Tables.Contains("Provider_Types"))
                {
                    // Rows are sorted by TYPE_NAME, and a name already added is skipped, so each
                    // type appears once in the combo column.
                    foreach (DataRow dr in dsSchema.Tables["Provider_Types"].Select("", "TYPE_NAME"))
                    {
                        string typeName = dr["TYPE_NAME"].ToString();
                        if (!dataTypeColumn.Items.Contains(typeName))
                            dataTypeColumn.Items.Add(typeName);
                    }
                }
                // The events are hooked before binding, so rows added through the grid also get
                // the defaults from ColumnDef_TableNewRow.
                DataTable dt = DataSetTableDef.ColumnDef;
                dt.TableNewRow += ColumnDef_TableNewRow;
                dt.ColumnChanged += ColumnDef_ColumnChanged;
                dt.RowChanged += ColumnDef_RowChanged;
                // A delete only needs a rebuild; UpdateScript then skips the row by its Deleted
                // state.
                dt.RowDeleted += ColumnDef_RowChanged;
                // Only the four designer columns appear, matched to the table by their
                // DataPropertyName.
                dataGridViewColumns.AutoGenerateColumns = false;
                dataGridViewColumns.DataSource = dt;
            }
            else
            {
                Text = "View definition";
                if (dsSchema.Tables.Contains("Tables"))
                {
                    // Only TABLE_TYPE values TABLE and VIEW are offered as a view source, sorted
                    // by name.
                    foreach (DataRow dr in dsSchema.Tables["Tables"].Select("TABLE_TYPE='TABLE' OR TABLE_TYPE='VIEW'", "TABLE_NAME"))
                        comboBoxSource.Items.Add(dr["TABLE_NAME"].ToString());
                }
            }
            ActiveControl = tbTableName;
            // The box shows a skeleton before any input, e.g. with an empty name "CREATE TABLE []
            // (" and ")" on the next line.
            UpdateScript();
        }

        private void ColumnDef_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {
            // A row added in the grid starts nullable, with the first offered type.
            e.Row["Nullable"] = true;
            // With no Provider_Types table the list is empty, and DataType stays DBNull.
            if (dataTypeColumn.Items.Count > 0)
                e.Row["DataType"] = dataTypeColumn.Items[0];
        }

        private void ColumnDef_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            // A type the list does not offer (e.g. read from the table) is added, so the grid
            // can show it.
            if (e.Column.ColumnName == "DataType" && e.ProposedValue is string && !dataTypeColumn.Items.Contains(e.ProposedValue))
                dataTypeColumn.Items.Add(e.ProposedValue);
            UpdateScript();
        }

        /// <summary>
        /// Every row change leads here; UpdateScript rereads all rows, so the event's row is not
        /// used.
        /// </summary>
        private void ColumnDef_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            UpdateScript();
        }

        /// <summary>
        /// Shared by the name box, the key box's text and the view column list, since each change
        /// only needs the script rebuilt.
        /// </summary>
        private void Name_Changed(object sender, EventArgs e)
        {
            UpdateScript();
        }

        private void comboBoxPK_DropDown(object sender, EventArgs e)
        {
            // The typed key is saved before the list is cleared and put back after it is refilled.
            // The empty first entry lets the user pick no key.
            string pk = comboBoxPK.Text;
            comboBoxPK.Items.Clear();
            comboBoxPK.Items.Add("");
            foreach (string name in ColumnNames())
                comboBoxPK.Items.Add(name);
            comboBoxPK.Text = pk;
        }

        private void comboBoxSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            listBoxColumns.Items.Clear();
            if (dsSchema.Tables.Contains("Columns"))
            {
                // Single quotes in the source name are doubled so it stays one literal in the
                // filter, e.g. a'b becomes 'a''b'. Columns come in ORDINAL_POSITION order, and
                // clearing the list also clears the selection, so the view falls back to SELECT *.
                foreach (DataRow dr in dsSchema.Tables["Columns"].Select("TABLE_NAME='" + comboBoxSource.Text.Replace("'", "''") + "'", "ORDINAL_POSITION"))
                    listBoxColumns.Items.Add(dr["COLUMN_NAME"].ToString());
            }
            UpdateScript();
        }

        /// <summary>
        /// Same filter as UpdateScript: rows that are not deleted and have a non-blank ColumnName,
        /// trimmed, in row order; duplicate names are kept.
        /// </summary>
        private List<string> ColumnNames()
        {
            List<string> names = new List<string>();
            foreach (DataRow r in DataSetTableDef.ColumnDef.Rows)
            {
                if (r.RowState != DataRowState.Deleted && !r.IsNull("ColumnName") && r["ColumnName"].ToString().Trim() != "")
                    names.Add(r["ColumnName"].ToString().Trim());
            }
            return names;
        }

        private static string Quote(string name)
        {
            // A closing bracket inside the name is doubled, e.g. a]b becomes [a]]b].
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Table: CREATE TABLE [t] ( [col] type(size) NULL|NOT NULL, ..., CONSTRAINT [PK_t]
        /// PRIMARY KEY ([col]) ). View: CREATE VIEW [v] AS SELECT the chosen columns (all when
        /// none is chosen) FROM the chosen table.
        /// </summary>
        private void UpdateScript()
        {
            string name = tbTableName.Text.Trim();
            StringBuilder sb = new StringBuilder();
            if (createType == CreateType.Table)
            {
                sb.Append("CREATE TABLE " + Quote(name) + " (");
                bool first = true;
                foreach (DataRow r in DataSetTableDef.ColumnDef.Rows)
                {
                    // RowState is tested first because reading a deleted row's current values
                    // throws; blank names are the grid's empty last row and are left out.
                    if (r.RowState == DataRowState.Deleted || r.IsNull("ColumnName") || r["ColumnName"].ToString().Trim() == "")
                        continue;
                    // The first column gets only a line break and tab, later ones a comma first,
                    // e.g. "(\r\n\t[a] int NOT NULL,\r\n\t[b] ...".
                    sb.Append(first ? "\r\n\t" : ",\r\n\t");
                    first = false;
                    // An unset DataType or Size is DBNull, whose ToString is empty, so no type
                    // text and no "(size)" are written.
                    sb.Append(Quote(r["ColumnName"].ToString().Trim()) + " " + r["DataType"].ToString());
                    string size = r["Size"].ToString().Trim();
                    if (size != "")
                        sb.Append("(" + size + ")");
                    // A DBNull Nullable counts as false and writes NOT NULL.
                    sb.Append(!r.IsNull("Nullable") && (bool)r["Nullable"] ? " NULL" : " NOT NULL");
                }
                string pk = comboBoxPK.Text.Trim();
                if (pk != "")
                    sb.Append(",\r\n\tCONSTRAINT " + Quote("PK_" + name) + " PRIMARY KEY (" + Quote(pk) + ")");
                sb.Append("\r\n)");
            }
            else
            {
                sb.Append("CREATE VIEW " + Quote(name) + " AS\r\nSELECT ");
                if (listBoxColumns.SelectedItems.Count == 0)
                    sb.Append("*");
                else
                {
                    List<string> cols = new List<string>();
                    foreach (string col in listBoxColumns.SelectedItems)
                        cols.Add(Quote(col));
                    sb.Append(string.Join(", ", cols.ToArray()));
                }
                sb.Append("\r\nFROM " + Quote(comboBoxSource.Text));
            }
            // The whole text is replaced on each change, so hand edits in the box last only until
            // the next input change.
            textBoxScript.Text = sb.ToString();
        }

        private void dataGridViewColumns_AddBlankRow(object sender, EventArgs e)
        {
            // Columns are typed into a blank last row of the table, not into the grid's own new
            // row, which Mono's grid adds twice through DataView.AddNew and then loses track of.
            // An edit begun on the last row adds the next one, so that Enter moves down to it.
            DataTable dt = DataSetTableDef.ColumnDef;
            DataGridViewCellCancelEventArgs edit = e as DataGridViewCellCancelEventArgs;
            // Enter passes plain EventArgs, so edit is null and only the first two tests apply. A
            // last row whose ColumnName is still null already is the blank row, so no second blank
            // row is added.
            if (dt.Rows.Count == 0 || !dt.Rows[dt.Rows.Count - 1].IsNull("ColumnName")
                || (edit != null && edit.RowIndex == dataGridViewColumns.RowCount - 1))
                dt.Rows.Add(dt.NewRow());
        }

        private void dataGridViewColumns_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // The grid's conversion and commit errors are shown as a message box with an empty
            // caption.
            MessageBox.Show(e.Exception.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// The Fill controls are added before the Top and Bottom panels because docking is laid out
        /// from the last added control back, so the grid or list fills the space the panels leave.
        /// AllowUserToAddRows is off, so new rows come only from dataGridViewColumns_AddBlankRow.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelTop = new System.Windows.Forms.Panel();
            this.labelName = new System.Windows.Forms.Label();
            this.tbTableName = new System.Windows.Forms.TextBox();
            this.labelPK = new System.Windows.Forms.Label();
            this.comboBoxPK = new System.Windows.Forms.ComboBox();
            this.labelSource = new System.Windows.Forms.Label();
            this.comboBoxSource = new System.Windows.Forms.ComboBox();
            this.dataGridViewColumns = new System.Windows.Forms.DataGridView();
            this.columnNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataTypeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.nullableColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.sizeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.listBoxColumns = new System.Windows.Forms.ListBox();
            this.textBoxScript = new System.Windows.Forms.TextBox();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.butOK = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewColumns)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            //
            // panelTop
            //
            this.panelTop.Controls.Add(this.labelName);
            this.panelTop.Controls.Add(this.tbTableName);
            this.panelTop.Controls.Add(this.labelPK);
            this.panelTop.Controls.Add(this.comboBoxPK);
            this.panelTop.Controls.Add(this.labelSource);
            this.panelTop.Controls.Add(this.comboBoxSource);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(484, 64);
            //
            // labelName
            //
            this.labelName.Location = new System.Drawing.Point(8, 10);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(90, 18);
            this.labelName.Text = "Name:";
            //
            // tbTableName
            //
            this.tbTableName.Location = new System.Drawing.Point(100, 7);
            this.tbTableName.Name = "tbTableName";
            this.tbTableName.Size = new System.Drawing.Size(250, 20);
            this.tbTableName.TabIndex = 0;
            this.tbTableName.TextChanged += new System.EventHandler(this.Name_Changed);
            //
            // labelPK
            //
            this.labelPK.Location = new System.Drawing.Point(8, 38);
            this.labelPK.Name = "labelPK";
            this.labelPK.Size = new System.Drawing.Size(90, 18);
            this.labelPK.Text = "Primary key:";
            //
            // comboBoxPK
            //
            this.comboBoxPK.Location = new System.Drawing.Point(100, 35);
            this.comboBoxPK.Name = "comboBoxPK";
            this.comboBoxPK.Size = new System.Drawing.Size(250, 21);
            this.comboBoxPK.TabIndex = 1;
            this.comboBoxPK.DropDown += new System.EventHandler(this.comboBoxPK_DropDown);
            this.comboBoxPK.TextChanged += new System.EventHandler(this.Name_Changed);
            //
            // labelSource
            //
            this.labelSource.Location = new System.Drawing.Point(8, 38);
            this.labelSource.Name = "labelSource";
            this.labelSource.Size = new System.Drawing.Size(90, 18);
            this.labelSource.Text = "Select from:";
            //
            // comboBoxSource
            //
            this.comboBoxSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSource.Location = new System.Drawing.Point(100, 35);
            this.comboBoxSource.Name = "comboBoxSource";
            this.comboBoxSource.Size = new System.Drawing.Size(250, 21);
            this.comboBoxSource.TabIndex = 1;
            this.comboBoxSource.SelectedIndexChanged += new System.EventHandler(this.comboBoxSource_SelectedIndexChanged);
            //
            // dataGridViewColumns
            //
            this.dataGridViewColumns.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnNameColumn,
            this.dataTypeColumn,
            this.nullableColumn,
            this.sizeColumn});
            this.dataGridViewColumns.AllowUserToAddRows = false;
            this.dataGridViewColumns.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewColumns.Name = "dataGridViewColumns";
            this.dataGridViewColumns.TabIndex = 2;
            this.dataGridViewColumns.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridViewColumns_DataError);
            this.dataGridViewColumns.Enter += new System.EventHandler(this.dataGridViewColumns_AddBlankRow);
            this.dataGridViewColumns.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridViewColumns_AddBlankRow);
            //
            // columnNameColumn
            //
            this.columnNameColumn.DataPropertyName = "ColumnName";
            this.columnNameColumn.HeaderText = "Column name";
            this.columnNameColumn.Name = "columnNameColumn";
            this.columnNameColumn.Width = 150;
            //
            // dataTypeColumn
            //
            this.dataTypeColumn.DataPropertyName = "DataType";
            this.dataTypeColumn.HeaderText = "Data type";
            this.dataTypeColumn.Name = "dataTypeColumn";
            this.dataTypeColumn.Width = 130;
            //
            // nullableColumn
            //
            this.nullableColumn.DataPropertyName = "Nullable";
            this.nullableColumn.HeaderText = "Nullable";
            this.nullableColumn.Name = "nullableColumn";
            this.nullableColumn.Width = 60;
            //
            // sizeColumn
            //
            this.sizeColumn.DataPropertyName = "Size";
            this.sizeColumn.HeaderText = "Size";
            this.sizeColumn.Name = "sizeColumn";
            this.sizeColumn.Width = 70;
            //
            // listBoxColumns
            //
            this.listBoxColumns.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxColumns.IntegralHeight = false;
            this.listBoxColumns.Name = "listBoxColumns";
            this.listBoxColumns.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxColumns.TabIndex = 3;
            this.listBoxColumns.SelectedIndexChanged += new System.EventHandler(this.Name_Changed);
            //
            // textBoxScript
            //
            this.textBoxScript.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.textBoxScript.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9F);
            this.textBoxScript.Multiline = true;
            this.textBoxScript.Name = "textBoxScript";
            this.textBoxScript.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxScript.Size = new System.Drawing.Size(484, 150);
            this.textBoxScript.TabIndex = 4;
            this.textBoxScript.WordWrap = false;
            //
            // panelButtons
            //
            this.panelButtons.Controls.Add(this.butOK);
            this.panelButtons.Controls.Add(this.butCancel);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(484, 40);
            //
            // butOK
            //
            this.butOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.butOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.butOK.Location = new System.Drawing.Point(316, 9);
            this.butOK.Name = "butOK";
            this.butOK.Size = new System.Drawing.Size(75, 23);
            this.butOK.TabIndex = 5;
            this.butOK.Text = "OK";
            //
            // butCancel
            //
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Location = new System.Drawing.Point(397, 9);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(75, 23);
            this.butCancel.TabIndex = 6;
            this.butCancel.Text = "Cancel";
            //
            // FormTableDef
            //
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(484, 461);
            this.Controls.Add(this.dataGridViewColumns);
            this.Controls.Add(this.listBoxColumns);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.textBoxScript);
            this.Controls.Add(this.panelButtons);
            this.MinimizeBox = false;
            this.Name = "FormTableDef";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewColumns)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
