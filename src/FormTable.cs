/*
 * Shows OleDb data in a DataGrid bound to the shared DataSet tmpDS, where each loaded table has
 * its own adapter in dataAdapters, keyed by its table name. The query constructor gives a
 * read-only view. The table constructor can build insert, update and delete commands, and it loads
 * related tables. dataGrid_DataSourceChanged runs on every rebind: it adds foreign-key relations,
 * builds a parent-lookup table style and replaces actualCm, whose events then drive the navigator
 * and the save and rollback items. Refresh refills every adapter's table and Save pushes each
 * one's changes. Export writes XML, an INSERT script or delimited text, and Ctrl+V imports
 * delimited clipboard data into the form's table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using myOleDbExpress.DataGridBoundCombo;

namespace myOleDbExpress
{
    public partial class FormTable : Form
    {
        /// <summary>
        /// Currency manager of the list the grid currently shows, which is either the table or a
        /// relation path below it. dataGrid_DataSourceChanged replaces it on every rebind, and the
        /// navigator buttons, SaveChanges, rollback, add and delete all work through it.
        /// </summary>
        private CurrencyManager actualCm;

        /// <summary>
        /// Returns the connection handed to the constructor. Nothing in this class opens or closes
        /// it.
        /// </summary>
        public OleDbConnection Conn
        {
            get { return conn; }
        }
        private OleDbConnection conn;
        /// <summary>
        /// Holds every table loaded for this window under its own name. Adapters fill it,
        /// AddRelation adds relations to it, and the grid binds to it.
        /// </summary>
        DataSet tmpDS = new DataSet();
        /// <summary>
        /// Schema tables read here by name are "Columns", "Identity_Columns" and "Foreign_keys".
        /// This stays null in the query window, so relation, style and identity handling are
        /// skipped there.
        /// </summary>
        DataSet dsSchema;
        /// <summary>
        /// One adapter per table in tmpDS, keyed by the same name. Refresh and save loop over all
        /// of them, so parent and child tables loaded through LoadTableData are refilled and saved
        /// together with the main table.
        /// </summary>
        Dictionary<string, OleDbDataAdapter> dataAdapters = new Dictionary<string,OleDbDataAdapter>();
        /// <summary>
        /// CreateSpecialDataAdapterAndFillData reads this to decide whether to build edit commands,
        /// so it must be set before that call. Afterwards it is narrowed to whether the commands
        /// actually exist.
        /// </summary>
        bool allowedit;
        public bool relChilds;
        public bool relParents;
        string tablename;
        /// <summary>
        /// A query result is stored under a fixed table name and gets no command builder, so it
        /// cannot be saved. The grid is read-only, and the edit buttons and the Up button are
        /// hidden.
        /// </summary>
        public FormTable(OleDbConnection conn, string selectcommand)
        {
            InitializeComponent();
            this.conn = conn;
            this.allowedit = false;
            this.tablename = "selected_data_from_query";
            // load data
            OleDbDataAdapter da = new OleDbDataAdapter(selectcommand, conn);
            dataAdapters.Add(tablename, da);
            // The table must exist in tmpDS before the grid binds, because the DataSourceChanged
            // handler resolves the member against tmpDS.
            da.Fill(tmpDS, tablename);
            dataGrid.DataSource = tmpDS;
            dataGrid.DataMember = tablename;
            this.dataGrid.ReadOnly = true;
            this.saveChangesToolStripMenuItem.Visible = rollbackChangesToolStripMenuItem.Visible = false;
            this.bindingNavigatorSeparator2.Visible = this.bindingNavigatorAddNewItem.Visible = this.bindingNavigatorDeleteItem.Visible = false;
            this.toolStripSeparator1.Visible = this.toolStripButtonUp.Visible = false;
        }

        /// <summary>
        /// Opens a single table by name. relChilds adds child relations that can be navigated, and
        /// relParents gives foreign-key columns a lookup combo. Editing is offered only when the
        /// requested allowedit can actually be carried out.
        /// </summary>
        public FormTable(OleDbConnection conn, string tablename, bool allowedit, DataSet dsSchema, bool relChilds, bool relParents)
        {
            InitializeComponent();
            this.conn = conn;
            this.dsSchema = dsSchema;
            this.tablename = tablename;
            this.relChilds = relChilds;
            this.relParents = relParents;
            this.allowedit = allowedit;

            // Uses this.allowedit, set just above, to decide whether the adapter gets insert,
            // delete and update commands.
            OleDbDataAdapter da = CreateSpecialDataAdapterAndFillData(tablename);
            dataAdapters.Add(tablename, da);
            // Editing stays on only if both an update and a delete command were built, either by
            // the command builder or by its fallback. A missing insert command is not checked
            // here. If both the builder and the fallback fail, the window opens read-only.
            this.allowedit = allowedit && (da.UpdateCommand != null && da.DeleteCommand != null);
            dataGrid.DataSource = tmpDS;
            dataGrid.DataMember = tablename;

            dataGrid.ReadOnly = !this.allowedit;
            this.saveChangesToolStripMenuItem.Visible = rollbackChangesToolStripMenuItem.Visible = this.allowedit;
            this.bindingNavigatorSeparator2.Visible = this.bindingNavigatorAddNewItem.Visible = this.bindingNavigatorDeleteItem.Visible = this.allowedit;
            // Binding above has already run the ListChanged handler. Freshly filled data has
            // nothing to save, so both items start disabled whatever that handler set.
            saveChangesToolStripMenuItem.Enabled = rollbackChangesToolStripMenuItem.Enabled = false;
        }

        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // When the user cancels, or chooses Yes and the save fails, the refresh is abandoned
            // and the unsaved edits stay in the grid.
            if (cancelDueUnsavedChanges()) 
                return;
            // Back to the table first, so the grid's parent rows keep no row that the reload removes.
            foreach (string relation in dataGrid.DataMember.Split('.').Skip(1))
                dataGrid.NavigateBack();
            // Refills every loaded table, including related ones, before the grid is rebound.
            ReloadData();
            // Clearing DataSource raises DataSourceChanged, which rebuilds relations, table styles
            // and the currency manager on tablename; the DataSet alone, bound under Mono, would
            // empty the custom table style.
            dataGrid.SetDataBinding(null, tablename); // refresh table
        }

        /// <summary>
        /// DataSet.Clear removes the rows of all tables but keeps columns, relations and table
        /// styles, so the later rebind finds the same structure. Each adapter then refills its own
        /// table, and the accepted state makes the new rows count as unchanged.
        /// </summary>
        private void ReloadData()
        {
            // reload data
            tmpDS.Clear();
            toolStripLabel1.Text = "";
            try
            {
                foreach (string key in dataAdapters.Keys)
                {
                    // The key doubles as the DataTable name, so every adapter refills exactly the
                    // table it created.
                    dataAdapters[key].Fill(tmpDS, key);
                }
                tmpDS.AcceptChanges();
            }
            catch (Exception ex)
            {
                // A failed fill is reported but not rethrown. Tables filled before the failure
                // keep their rows and later tables stay empty, and the save and rollback items are
                // still disabled below.
                MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            saveChangesToolStripMenuItem.Enabled = rollbackChangesToolStripMenuItem.Enabled = false;
        }

        /// <summary>
        /// Ask user about save data if there are pending changes
        /// </summary>
        /// <returns>TRUE indicates that upper stack should cancel current operation.</returns>
        private bool cancelDueUnsavedChanges()
        {
            // Outcomes: no pending changes or read-only grid gives false; Cancel gives true; Yes
            // with a successful save gives false; Yes with a failed save gives true; No gives
            // false and leaves the edits in tmpDS.
            bool ret = false;
            if (!dataGrid.ReadOnly && tmpDS.HasChanges())
            {
                DialogResult dlg = MessageBox.Show("Unsaved changes detected. Do you want to save them?", this.Text,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dlg == DialogResult.Cancel ||
                    (dlg == DialogResult.Yes && !SaveChanges()))
                {
                    ret = true;
                }
            }
            return ret;
        }

        private void rollbackChangesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The grid's open edit is cancelled first, so a half-typed or newly opened row is
            // dropped. RejectChanges then restores original values in every table and removes rows
            // added since the last accept.
            actualCm.CancelCurrentEdit();
            tmpDS.RejectChanges();
        }

        private void saveChangesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveChanges();
        }

        /// <summary>
        /// Returns true when nothing needed saving or every adapter's Update succeeded. It returns
        /// false after showing the error, which cancelDueUnsavedChanges uses to keep a close or
        /// refresh from going ahead.
        /// </summary>
        private bool SaveChanges()
        {
            bool ret = false;
            try
            {
                // smart end edit
                try
                {
                    // The current row is committed only if at least one field holds a value, so a
                    // blank row the grid has just opened is not turned into an all-null insert. If
                    // there is no current row, the cast or Current throws and the empty catch
                    // moves on to the save.
                    foreach (object obj in ((DataRowView)actualCm.Current).Row.ItemArray)
                    {
                        if (obj != DBNull.Value)
                        {
                            actualCm.EndCurrentEdit();
                            break;
                        }
                    }
                }
                catch { }

                if (tmpDS.HasChanges())
                {
                        foreach (string key in dataAdapters.Keys)
                        {
                            // Tables are written one adapter at a time. An exception stops the
                            // loop, so tables updated earlier are already in the database while
                            // the remaining tables keep their pending changes.
                            dataAdapters[key].Update(tmpDS, key);
                        }
                        tmpDS.AcceptChanges();
                }
                ret = true;
            }
            catch (Exception ex) { MessageBox.Show(ex.Source + ": " + ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error); ret = false; }
            return ret;
        }

        public void FormTable_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The close is cancelled whenever cancelDueUnsavedChanges returns true, which is when
            // the user picked Cancel or the requested save failed.
            e.Cancel = cancelDueUnsavedChanges();
        }

        private void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // FilterIndex is 1-based in this order: 1 elements, 2 attributes, 3 first column as
            // attribute, 4 SQL script, 5 semicolon-separated text, 6 tab-separated text. Setting
            // it to 4 preselects the SQL script.
            saveFileDialog.Filter = "XML - all data as elements|*.xml"
                + "|XML - all data as attributes|*.xml"
                + "|XML - first column as attribute, rest as element|*.xml"
                + "|SQL - sql script|*.sql"
                + "|CSV - comma delimited|*.csv"
                + "|CSV - tab delimited|*.csv";
            saveFileDialog.FileName = tablename;
            saveFileDialog.FilterIndex = 4;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (saveFileDialog.FilterIndex <= 3)
                {
                    // Column mappings set here remain on the table after the export, so a later
                    // XML export starts from them. Only the columns of the form's own table are
                    // changed.
                    foreach (DataColumn col in tmpDS.Tables[tablename].Columns)
                    {
                        col.ColumnMapping = saveFileDialog.FilterIndex == 2 ? MappingType.Attribute : MappingType.Element;
                    }
                    if (saveFileDialog.FilterIndex == 3)
                    {
                        tmpDS.Tables[tablename].Columns[0].ColumnMapping = MappingType.Attribute;
                    }
                    // WriteXml writes all of tmpDS, so any parent or child tables loaded for
                    // relations are included along with the main table.
                    tmpDS.WriteXml(saveFileDialog.FileName, XmlWriteMode.IgnoreSchema);
                }
                else if (saveFileDialog.FilterIndex < 5)
                {
                    // One shared options dialog is reused. It receives the "Columns" schema rows
                    // of this table to offer sort columns, or null for a query window.
                    FormInsertScriptOptions fopts = FormInsertScriptOptions.PublicInstance;
                    // Only the table constructor sets dsSchema; a query's window offers no sort column.
                    fopts.SetupSortForTable(dsSchema == null ? null : dsSchema.Tables["Columns"].Select("TABLE_NAME='" + tablename.Replace("'", "''") + "'"));
                    if (fopts.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            DataTable dt = tmpDS.Tables[tablename];
                            using (StreamWriter sw = new StreamWriter(saveFileDialog.FileName, false, fopts.SelectedEncoding))
                            {
                                // The DataTable overload sorts by the option dialog's order-by
                                // expression and writes one INSERT per row.
                                WriteTableDataAsInsertScript(sw, dt, dsSchema, fopts);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                else
                {
                    // Encoding.Default is the system's default code page. DataTable.Select() with
                    // no filter returns only current rows, so rows deleted but not yet saved are
                    // not exported.
                    using (StreamWriter sw = new StreamWriter(saveFileDialog.FileName, false, Encoding.Default))
                    {
                        if (saveFileDialog.FilterIndex == 6)
                            ExportDelimitedText(sw, '\t', tmpDS.Tables[tablename].Select());
                        else
                            ExportDelimitedText(sw, ';', tmpDS.Tables[tablename].Select());
                    }
                }
            }
            saveFileDialog.Dispose();
        }

        /// <summary>
        /// Streams rows from an open reader and advances the progress bar once per row. The SQL it
        /// writes for each value is built the same way as in the DataTable overload below, with the
        /// type taken from the reader's field type.
        /// </summary>
        public static void WriteTableDataAsInsertScript(StreamWriter sw, OleDbDataReader reader, DataSet dsSchema, FormInsertScriptOptions fopts, string tablename, ProgressBar progressBar)
        {
            // With no rows nothing is written at all, not even the IDENTITY_INSERT lines.
            if (!reader.HasRows)
                return;
            // 1. find identity columns
            bool isIdentity = false;
            List<string> identityColumnNames = new List<string>();
            // If dsSchema is null or has no "Identity_Columns" table, the exception is swallowed
            // and isIdentity stays false. In that case both identity options have no effect.
            try
            {
                foreach (DataRow r in dsSchema.Tables["Identity_Columns"].Select("TABLE_NAME='" + tablename.Replace("'", "''") + "'"))
                {
                    identityColumnNames.Add(r["COLUMN_NAME"].ToString());
                }
                isIdentity = identityColumnNames.Count > 0;
            }
            catch { }
            // 2. generate identity-insert ON
            bool identityInsert = isIdentity && fopts.SelectedIdentityHandling == IdentityHandling.GenerateIdentityInsert;
            // 3. which identity columns?
            bool identitySkip = isIdentity && fopts.SelectedIdentityHandling == IdentityHandling.SkipIdentityColumns;
            // 4. generate columns names or not ?
            bool checkedCols = fopts.SelectedColDef || identityInsert || identitySkip;

            if (identityInsert)
            {
                sw.WriteLine("SET IDENTITY_INSERT [" + tablename + "] ON");
            }
            string insert = "INSERT INTO [" + tablename + "] ";
            // table or column names
            if (checkedCols)
            {
                insert += "(";
                bool first = true;
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    if (!identitySkip || !identityColumnNames.Contains(reader.GetName(i)))
                    {
                        if (!first) insert += ",";
                        first = false;
                        insert += "[" + reader.GetName(i) + "]";
                    }
                }
                insert += ") ";
            }
            insert += "VALUES ";

            // Each reader row becomes one line, for example INSERT INTO [T] ([Id],[Name]) VALUES
            // (1,'a').
            while (reader.Read())
            {
                progressBar.PerformStep();
                sw.Write(insert + "(");
                bool first = true;
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    if (!identitySkip || !identityColumnNames.Contains(reader.GetName(i)))
                    {
                        if (!first) sw.Write(",");
                        first = false;
                        if (reader.IsDBNull(i))
                            sw.Write("NULL");
                        else
                            switch (reader.GetFieldType(i).FullName)
                            {
                                case "System.DateTime":
                                    // Quoted with no fractional seconds, so any milliseconds in
                                    // the value are lost from the script.
                                    sw.Write("'" + reader.GetDateTime(i).ToString("yyyy-MM-dd HH:mm:ss") + "'");
                                    break;
                                case "System.SByte":
                                case "System.Byte":
                                case "System.Int16":
                                case "System.Int32":
                                case "System.Int64":
                                case "System.UInt16":
                                case "System.UInt32":
                                case "System.UInt64":
                                    sw.Write(reader.GetValue(i).ToString()); // integer numbers
                                    break;
                                case "System.Single":
                                case "System.Double":
                                    // Going through decimal with the invariant culture gives a dot
                                    // separator and no exponent, for example 2.5 rather than 2,5
                                    // or 2.5E+00.
                                    sw.Write(Convert.ToDecimal(reader.GetValue(i)).ToString(System.Globalization.NumberFormatInfo.InvariantInfo)); // invariant decimal number
                                    break;
                                case "System.Decimal":
                                    sw.Write(Convert.ToDecimal(reader.GetDecimal(i)).ToString(System.Globalization.NumberFormatInfo.InvariantInfo)); // invariant decimal number
                                    break;
                                case "System.Boolean":
                                    if (reader.GetBoolean(i))
                                        sw.Write("1");
                                    else
                                        sw.Write("0");
                                    break;
                                case "System.Guid":
                                    // Format "D" gives 32 hex digits in hyphen-separated groups,
                                    // placed inside quotes.
                                    sw.Write("'" + reader.GetGuid(i).ToString("D") + "'");
                                    break;
                                case "System.Byte[]":
                                    // Each byte becomes two uppercase hex digits after one 0x
                                    // prefix, so bytes 0x0A and 0xFF give 0x0AFF. An empty array
                                    // gives just 0x.
                                    byte[] b = (byte[])reader.GetValue(i);
                                    sw.Write("0x");
                                    for (int j = 0; j < b.Length; j++)
                                        sw.Write(b[j].ToString("X").PadLeft(2, '0')); // e.g. 0x23FFFF88
                                    break;
                                default:
                                    // escape single quote with another single quote
                                    string s = reader.GetValue(i).ToString().Replace("'", "''");
                                    if (fopts.chbTrim.Checked)
                                        // Trim TRAILING whitespaces
                                        s = s.TrimEnd();
                                    sw.Write("'" + s + "'");
                                    break;
                            }
                        // let's the form be refreshed and responsive
                        Application.DoEvents();
                    }
                }
                // Closes the VALUES list and ends the line, so the script has one statement per
                // line.
                sw.WriteLine(")");
            }
            // Identity insert is switched off only after all rows, so every row in between can
            // carry explicit identity values.
            if (identityInsert)
            {
                sw.WriteLine("SET IDENTITY_INSERT [" + tablename + "] OFF");
            }
        }

        /// <summary>
        /// Table-based twin of the reader overload. The identity columns are found by dt.TableName
        /// and rows are sorted by fopts.OrderByClausule. For a query window the table name is the
        /// fixed placeholder and dsSchema is null, so no identity handling applies.
        /// </summary>
        public static void WriteTableDataAsInsertScript(StreamWriter sw, DataTable dt, DataSet dsSchema, FormInsertScriptOptions fopts)
        {
            if (dt.Rows.Count == 0)
                return;
            // 1. identity columns
            bool isIdentity = false;
            List<string> identityColumnNames = new List<string>();
            try
            {
                foreach (DataRow r in dsSchema.Tables["Identity_Columns"].Select("TABLE_NAME='" + dt.TableName.Replace("'", "''") + "'"))
                {
                    identityColumnNames.Add(r["COLUMN_NAME"].ToString());
                }
                isIdentity = identityColumnNames.Count > 0;
            }
            catch { }
            // 2. generate identity-insert ON
            bool identityInsert = isIdentity && fopts.SelectedIdentityHandling == IdentityHandling.GenerateIdentityInsert;
            // 3. which identity columns?
            bool identitySkip = isIdentity && fopts.SelectedIdentityHandling == IdentityHandling.SkipIdentityColumns;
            // 4. generate columns names or not ?
            bool checkedCols = fopts.SelectedColDef || identityInsert || identitySkip;
            if (identityInsert)
            {
                sw.WriteLine("SET IDENTITY_INSERT [" + dt.TableName + "] ON");
            }
            string insert = "INSERT INTO [" + dt.TableName + "] ";
            // table or column names
            if (checkedCols)
            {
                insert += "(";
                bool first = true;
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    if (!identitySkip || !identityColumnNames.Contains(dt.Columns[i].ColumnName))
                    {
                        if (!first) insert += ",";
                        first = false;
                        insert += "[" + dt.Columns[i].ColumnName + "]";
                    }
                }
                insert += ") ";
            }
            insert += "VALUES ";
            // An empty filter with the sort expression returns every current row in that order.
            // Deleted rows are left out.
            foreach (DataRow r in dt.Select("", fopts.OrderByClausule))
            {
                sw.Write(insert + "(");
                bool first = true;
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    if (!identitySkip || !identityColumnNames.Contains(dt.Columns[i].ColumnName))
                    {
                        if (!first) sw.Write(",");
                        first = false;
                        if (r.IsNull(i))
                            sw.Write("NULL");
                        else
                            switch (dt.Columns[i].DataType.FullName)
                            {
                                case "System.DateTime":
                                    sw.Write("'" + ((DateTime)r[i]).ToString("yyyy-MM-dd HH:mm:ss") + "'");
                                    break;
                                case "System.SByte":
                                case "System.Byte":
                                case "System.Int16":
                                case "System.Int32":
                                case "System.Int64":
                                case "System.UInt16":
                                case "System.UInt32":
                                case "System.UInt64":
                                    sw.Write(r[i].ToString()); // integer numbers
                                    break;
                                case "System.Single":
                                case "System.Double":
                                case "System.Decimal":
                                    // All three floating types share one path here: converted to
                                    // decimal and printed with the invariant culture.
                                    sw.Write(Convert.ToDecimal(r[i]).ToString(System.Globalization.NumberFormatInfo.InvariantInfo)); // invariant decimal number
                                    break;
                                case "System.Boolean":
                                    if ((bool)r[i])
                                        sw.Write("1");
                                    else
                                        sw.Write("0");
                                    break;
                                case "System.Guid":
                                    sw.Write("'" + ((Guid)r[i]).ToString("D") + "'");
                                    break;
                                case "System.Byte[]":
                                    byte[] b = (byte[])r[i];
                                    sw.Write("0x");
                                    for (int j = 0; j < b.Length; j++)
                                        sw.Write(b[j].ToString("X").PadLeft(2, '0')); // e.g. 0x23FFFF88
                                    break;
                                default:
                                    // escape single quote with another single quote
                                    string s = r[i].ToString().Replace("'", "''");
                                    if (fopts.chbTrim.Checked)
                                        // Trim TRAILING whitespaces
                                        s = s.TrimEnd();
                                    sw.Write("'" + s + "'");
                                    break;
                            }
                        // let's the form be refreshed and responsive
                        Application.DoEvents();
                    }
                }
                sw.WriteLine(")");
            }
            if (identityInsert)
            {
                sw.WriteLine("SET IDENTITY_INSERT [" + dt.TableName + "] OFF");
            }
        }

        /// <summary>
        /// Builds one WHERE term that matches a column's original value and adds its parameters in
        /// the same order as the positional "?" marks. Example: nullable Name gives ((? = 1 AND
        /// [Name] IS NULL) OR ([Name] = ?)) with IsNull_Name then Name. A non-nullable Id gives
        /// [Id] = ? with one parameter.
        /// </summary>
        private static string BuildParam(OleDbCommand cmd, string columnName, bool isnullable, OleDbType oletype)
        {
            string cmdtext;
            OleDbParameter prm;
            if (isnullable)
            {
                cmdtext = "((? = 1 AND [" + columnName + "] IS NULL) OR ([" + columnName + "] = ?))";
                prm = cmd.Parameters.Add("IsNull_" + columnName, OleDbType.Integer);
                prm.SourceColumn = columnName;
                prm.SourceVersion = DataRowVersion.Original;
                // With SourceColumnNullMapping the flag parameter gets 1 when the original value
                // is null and 0 otherwise, so the term matches null originals through IS NULL.
                prm.SourceColumnNullMapping = true;
                prm = cmd.Parameters.Add(columnName, oletype);
                prm.SourceColumn = columnName;
                prm.SourceVersion = DataRowVersion.Original;
                prm.IsNullable = true;
            }
            else
            {
                cmdtext = "[" + columnName + "] = ?";
                prm = cmd.Parameters.Add(columnName, oletype);
                prm.SourceColumn = columnName;
                prm.SourceVersion = DataRowVersion.Original;
            }
            return cmdtext;
        }

        /// <summary>
        /// Maps only the listed CLR types. Any other column type, such as long or short, throws,
        /// and the surrounding catch in CreateSpecialDataAdapterAndFillData then leaves that
        /// fallback command null.
        /// </summary>
        private static OleDbType GetOleDbType(Type t)
        {
            if (t == typeof(string)) return OleDbType.VarChar;
            if (t == typeof(int)) return System.Data.OleDb.OleDbType.Integer;
            if (t == typeof(bool)) return System.Data.OleDb.OleDbType.Boolean;
            if (t == typeof(DateTime)) return System.Data.OleDb.OleDbType.Date;
            if (t == typeof(char)) return System.Data.OleDb.OleDbType.Char;
            if (t == typeof(decimal)) return System.Data.OleDb.OleDbType.Decimal;
            if (t == typeof(double)) return System.Data.OleDb.OleDbType.Double;
            if (t == typeof(float)) return System.Data.OleDb.OleDbType.Single;
            if (t == typeof(byte[])) return System.Data.OleDb.OleDbType.Binary;
            if (t == typeof(Guid)) return System.Data.OleDb.OleDbType.Guid;
            throw new Exception("Unknown type: " + t.ToString());
        }

        /// <summary>
        /// Loads a table only the first time it is requested. Registering its adapter makes Refresh
        /// and Save include it from then on.
        /// </summary>
        private void LoadTableData(string tablename)
        {
            if (!dataAdapters.ContainsKey(tablename))
            {
                OleDbDataAdapter da = CreateSpecialDataAdapterAndFillData(tablename);
                dataAdapters.Add(tablename, da);
            }
        }

        /// <summary>
        /// Fills tmpDS from SELECT * and, when editing is allowed, sets up the edit commands. The
        /// command builder needs key information for update and delete, and for keyless tables the
        /// fallbacks below match a row on all of its original column values instead.
        /// </summary>
        private OleDbDataAdapter CreateSpecialDataAdapterAndFillData(string tablename)
        {
            OleDbDataAdapter da = new OleDbDataAdapter("SELECT * FROM [" + tablename + "]", conn);
            da.Fill(tmpDS, tablename);
            tmpDS.Tables[tablename].AcceptChanges(); // after fill
            if (allowedit)
            {
                OleDbCommandBuilder cb = new OleDbCommandBuilder(da);
                cb.QuotePrefix = "[";
                cb.QuoteSuffix = "]";
                // A table without an insert command is still opened. Only missing update or delete
                // commands disable editing in the constructor.
                try { da.InsertCommand = cb.GetInsertCommand(); } catch { }
                try { da.DeleteCommand = cb.GetDeleteCommand(); }
                catch
                {
                    // generate sql (hack) for table have undefined keys :(
                    try
                    {
                        string condition = "";
                        OleDbCommand cmd = new OleDbCommand("", conn);
                        foreach (DataColumn col in tmpDS.Tables[tablename].Columns)
                        {
                            if (condition.Length>0) condition += " AND ";
                            // Example for columns A (not null) and B (nullable): DELETE FROM [T]
                            // WHERE [A] = ? AND ((? = 1 AND [B] IS NULL) OR ([B] = ?)).
                            condition+=BuildParam(cmd, col.ColumnName, col.AllowDBNull, GetOleDbType(col.DataType));
                        }
                        cmd.CommandText = "DELETE FROM [" + tablename + "] WHERE " + condition;
                        da.DeleteCommand = cmd;
                    }
                    catch { }
                }
                try { da.UpdateCommand = cb.GetUpdateCommand(); }
                catch
                {
                    // generate sql (hack) for table have undefined keys :(
                    try
                    {
                        string lst = "";
                        OleDbCommand cmd = new OleDbCommand("", conn);
                        foreach (DataColumn col in tmpDS.Tables[tablename].Columns)
                        {
                            if (lst.Length>0) lst += ", ";
                            lst += "[" + col.ColumnName + "]=?";
                            // The SET parameters take current values and are added before any
                            // WHERE parameters, matching the order of the "?" marks in the final
                            // text.
                            OleDbParameter prm = cmd.Parameters.Add(col.ColumnName + "_new",
                                GetOleDbType(col.DataType));
                            prm.SourceVersion = DataRowVersion.Current;
                            prm.SourceColumn = col.ColumnName;
                        }
                        cmd.CommandText = "UPDATE [" + tablename + "] SET " + lst;
                        lst = "";
                        foreach (DataColumn col in tmpDS.Tables[tablename].Columns)
                        {
                            if (lst.Length > 0) lst += " AND ";
                            lst += BuildParam(cmd, col.ColumnName, col.AllowDBNull, GetOleDbType(col.DataType));
                        }
                        // Example for columns A and B (not null): UPDATE [T] SET [A]=?, [B]=?
                        // WHERE [A] = ? AND [B] = ?, with new values first and originals after.
                        cmd.CommandText += " WHERE " + lst;
                        da.UpdateCommand = cmd;
                    }
                    catch { }
                }
            }
            return da;
        }

        /// <summary>
        /// The handler unhooks itself because clearing DataSource and SetDataBinding would raise
        /// DataSourceChanged again. It hooks itself back in at the end. The relations and style it
        /// builds depend on which table the grid's member path currently points at.
        /// </summary>
        private void dataGrid_DataSourceChanged(object sender, EventArgs e)
        {
            this.dataGrid.DataSourceChanged -= new EventHandler(dataGrid_DataSourceChanged);
            // The old manager's events are detached, so a list left behind by navigation no longer
            // updates the navigator.
            if (actualCm != null)
            {
                actualCm.CurrentChanged -= new EventHandler(actualCm_CurrentChanged);
                actualCm.ListChanged -= new ListChangedEventHandler(actualCm_ListChanged);
            }
            // The member path has to be read before DataSource is cleared.
            string member = dataGrid.DataMember;
            dataGrid.DataSource = null;
            if (relParents || relChilds)
            {
                if (dsSchema != null && dsSchema.Tables["Foreign_keys"] != null)
                {
                    // Turns a path such as "Orders.<relation>" into the child table's name, and
                    // also shows or hides the Up button.
                    string tablename = this.GetCurrentTableName(member);
                    if (tablename != "")
                    {
                        if (this.relChilds)
                        { // I'm master
                            string fkname = "";
                            string fktablename = "";
                            List<DataColumn> pkCols = new List<DataColumn>();
                            List<DataColumn> fkCols = new List<DataColumn>();
                            // Rows are sorted by FK_NAME so that the columns of one key arrive
                            // together. When the name changes, the collected columns become one
                            // relation, so a two-column key yields one two-column relation.
                            foreach (DataRow r in dsSchema.Tables["Foreign_keys"].Select("PK_TABLE_NAME='" + tablename.Replace("'", "''") + "'", "FK_NAME"))
                            {
                                try
                                {
                                    if (fkname != "" && fkname != r["FK_NAME"].ToString())
                                    {
                                        // create new relation (finish)
                                        this.AddRelation(tablename, fktablename, pkCols, fkCols);
                                        pkCols.Clear();
                                        fkCols.Clear();
                                    }
                                    fkname = r["FK_NAME"].ToString();
                                    fktablename = r["FK_TABLE_NAME"].ToString();
                                    // The child table has to be in tmpDS before its columns can be
                                    // picked for the relation.
                                    this.LoadTableData(fktablename);
                                    pkCols.Add(tmpDS.Tables[tablename].Columns[r["PK_COLUMN_NAME"].ToString()]);
                                    fkCols.Add(tmpDS.Tables[fktablename].Columns[r["FK_COLUMN_NAME"].ToString()]);
                                }
                                catch { }
                            }
                            // The last key group has no following name change to close it, so it
                            // is added here.
                            if (fkname != "")
                            {
                                // create new relation (finish)
                                try
                                {
                                    this.AddRelation(tablename, fktablename, pkCols, fkCols);
                                }
                                catch { }
                            }
                        }

                        if (relParents)
                        { // I'm slave
                            // lookup for TableStyle
                            // Only a table shown by itself and with a foreign key gets its own style:
                            // Mono's grid shows no child relations for a style that brings its columns,
                            // and fails to go to a child list that has a style of its own.
                            if (dataGrid.TableStyles[tablename] == null && tablename == member && dsSchema.Tables["Foreign_keys"].Select("FK_TABLE_NAME='" + tablename.Replace("'", "''") + "'").Length > 0)
                            {
                                // find out parent tables
                                List<string> undefinedFK = new List<string>();
                                // Columns are styled as follows: bool columns get a check box, a
                                // column in exactly one foreign-key row gets a combo filled from
                                // the parent table, and all other columns get a text box.
                                DataGridTableStyle customTableStyle = new DataGridTableStyle();
                                customTableStyle.MappingName = tablename;
#region create TableStyle
                                foreach (DataColumn col in tmpDS.Tables[tablename].Columns)
                                {
                                    try
                                    {
                                        // The filter matches this column's rows in the key list. A
                                        // column listed in two foreign keys gets more than one row
                                        // and falls through to a text box.
                                        DataRow[] fk = dsSchema.Tables["Foreign_keys"].Select("FK_TABLE_NAME='" + tablename.Replace("'", "''") + "' AND FK_COLUMN_NAME='" + col.ColumnName.Replace("'", "''") + "'");

                                        DataGridColumnStyle scs;
                                        if (col.DataType == typeof(bool))
                                            // handling boolean
                                            scs = new DataGridBoolColumn();
                                        else
                                            if (fk.Length == 1) // handling ComboBox
                                            {
                                                // The combo uses the parent key column for both
                                                // value and display, so it lists the parent's key
                                                // values.
                                                string parentTable = fk[0]["PK_TABLE_NAME"].ToString();
                                                string parentDisplayColumn = fk[0]["PK_COLUMN_NAME"].ToString();
                                                string parentFK = fk[0]["FK_COLUMN_NAME"].ToString(); // may be multicolumn

                                                // ensure that parent table is loaded
                                                this.LoadTableData(parentTable);

                                                // An empty parent table leaves the combo with no
                                                // choices. It is collected once for the warning
                                                // below.
                                                if (tmpDS.Tables[parentTable].Rows.Count == 0)
                                                {
                                                    if (!undefinedFK.Contains(parentTable))
                                                        undefinedFK.Add(parentTable);
                                                }

                                                DataGridBoundCombo.DataGridComboBoxColumn c = new DataGridBoundCombo.DataGridComboBoxColumn();
                                                c.ComboBox.DataSource = tmpDS.Tables[parentTable];
                                                c.ComboBox.ValueMember = c.ComboBox.DisplayMember = parentDisplayColumn;
                                                scs = c;
                                            }
                                            else // normal TextBox
                                                scs = new DataGridTextBoxColumn();
                                        scs.HeaderText = col.ColumnName;
                                        scs.MappingName = col.ColumnName;
                                        customTableStyle.GridColumnStyles.Add(scs);
                                    }
                                    catch { }
                                }
                                // After this, TableStyles[tablename] is no longer null, so later
                                // rebinds reuse the style instead of building it again.
                                dataGrid.TableStyles.Add(customTableStyle);
#endregion
                                // The warning names each empty parent once, for example: Table(s)
                                // [Customers], [Products] should be filled first.
                                if (undefinedFK.Count > 0)
                                {
                                    string tables="";
                                    foreach(string tn in undefinedFK)
                                    {
                                        if (tables.Length>0) tables+=", ";
                                        tables+="["+tn+"]";
                                    }
                                    MessageBox.Show("Table(s) "+ tables + " should be filled first", "Undefined FK", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                            }
                        }
                    }
                }
            }
            // Both at once, so the grid never binds to the DataSet alone and empties the custom style.
            dataGrid.SetDataBinding(tmpDS, member);

            // The pair (DataSource, DataMember) gives the same manager the grid uses, so position
            // changes here move the grid's current row.
            actualCm = (CurrencyManager)this.BindingContext[dataGrid.DataSource, dataGrid.DataMember];
            actualCm.CurrentChanged += new EventHandler(actualCm_CurrentChanged);
            actualCm.ListChanged += new ListChangedEventHandler(actualCm_ListChanged);
            // The handlers are called directly so the position, count and save states match the
            // new list without waiting for an event.
            actualCm_CurrentChanged(sender, null);
            actualCm_ListChanged(sender, null);

            dataGrid.DataSourceChanged += new EventHandler(dataGrid_DataSourceChanged);
        }

        /// <summary>
        /// The relation name is built from tables and columns, for example Orders[Id] =
        /// Lines[OrderId]. Because every rebind calls this again, the name check keeps an existing
        /// relation from being added a second time. Passing false creates no constraints, so rows
        /// are not checked against the key.
        /// </summary>
        private void AddRelation(string pkTableName, string fkTableName, List<DataColumn> pkCols, List<DataColumn> fkCols)
        {
            string pkColsCaption = "";
            string fkColsCaption = "";
            for (int i=0; i<pkCols.Count; i++)
            {
                if (i > 0)
                {
                    pkColsCaption += ",";
                    fkColsCaption += ",";
                }
                // DataColumn.ToString gives the column name, which is what the caption needs.
                pkColsCaption += pkCols[i];
                fkColsCaption += fkCols[i];
            }
            string relName = string.Format("{0}[{1}] = {2}[{3}]", pkTableName, pkColsCaption, fkTableName, fkColsCaption);
            if (tmpDS.Relations[relName] == null)
            {
                tmpDS.Relations.Add(relName, pkCols.ToArray(), fkCols.ToArray(), false);
            }
        }

        /// <summary>
        /// If the last part of the member is a relation name, that relation's child table is the
        /// one shown. A plain table name finds no relation, reading ChildTable then throws, and the
        /// catch returns the member itself with Up hidden.
        /// </summary>
        private string GetCurrentTableName(string dataMember)
        {
            string tablename;
            try
            {
                string[] arr = dataMember.Split('.');
                DataRelation rel = tmpDS.Relations[arr[arr.Length - 1]];
                tablename = rel.ChildTable.TableName;
                toolStripButtonUp.Visible = true;
            }
            catch
            {
                tablename = dataMember;
                toolStripButtonUp.Visible = false;
            }
            return tablename;
        }

        private void dataGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            // Refreshes the save and rollback state and the count whenever the grid's current cell
            // moves.
            actualCm_ListChanged(null, null);
        }

        /// <summary>
        /// Save and rollback are enabled when tmpDS has changes, or when the current row is not
        /// Unchanged and holds at least one value. Example: a freshly opened new row with all
        /// fields null leaves them disabled, and typing one value enables them.
        /// </summary>
        void actualCm_ListChanged(object sender, ListChangedEventArgs e)
        {
            try
            {
                DataRowView v = (DataRowView)actualCm.Current;
                bool actualAnyField = false;
                foreach (object o in v.Row.ItemArray)
                {
                    if (o != DBNull.Value)
                    {
                        actualAnyField = true;
                        break;
                    }
                }
                saveChangesToolStripMenuItem.Enabled = rollbackChangesToolStripMenuItem.Enabled =
                        tmpDS.HasChanges() || (v.Row.RowState == DataRowState.Unchanged ? false : actualAnyField);
                // The count label follows the current list, which can be a filtered child list
                // during relation navigation.
                bindingNavigatorCountItem.Text = "/ " + actualCm.List.Count.ToString();
            }
            catch
            {
                // With no current row, as in an empty list, only HasChanges decides, and the count
                // label keeps its previous text.
                saveChangesToolStripMenuItem.Enabled = rollbackChangesToolStripMenuItem.Enabled = tmpDS.HasChanges();
            }
        }

        private void actualCm_CurrentChanged(object sender, EventArgs e)
        {
            try
            {
                // The display is 1-based. An empty list has Position -1 and so shows 0.
                bindingNavigatorPositionItem.Text = (actualCm.Position + 1).ToString();
            }
            catch { }
        }

        private void bindingNavigatorMovePreviousItem_Click(object sender, EventArgs e)
        {
            // CurrencyManager clamps Position into the list range, so pressing previous on the
            // first row does nothing.
            actualCm.Position--;
        }

        private void bindingNavigatorMoveNextItem_Click(object sender, EventArgs e)
        {
            actualCm.Position++;
        }

        private void bindingNavigatorMoveLastItem_Click(object sender, EventArgs e)
        {
            // Count is one past the last index, and the clamp moves to the last row.
            actualCm.Position = actualCm.List.Count;
        }
        private void bindingNavigatorMoveFirstItem_Click(object sender, EventArgs e)
        {
            actualCm.Position = 0;
        }

        /// <summary>
        /// The typed number is read as 1-based, so typing 5 selects index 4. Text that is not a
        /// number is ignored and an out-of-range number is clamped.
        /// </summary>
        private void bindingNavigatorPositionItem_Leave(object sender, EventArgs e)
        {
            try
            {
                actualCm.Position = Int32.Parse(bindingNavigatorPositionItem.Text) - 1;
            }
            catch { }
        }

        private void bindingNavigatorPositionItem_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Pressing Enter applies the typed position without leaving the box.
            if (e.KeyChar == (char)Keys.Return)
                bindingNavigatorPositionItem_Leave(sender,null);
        }

        /// <summary>
        /// With 10 rows, index 10 is the grid's empty new-row line.
        /// </summary>
        private void bindingNavigatorAddNewItem_Click(object sender, EventArgs e)
        {
            // Through the grid's new row, so the grid ends the edit in progress before the list grows.
            dataGrid.CurrentRowIndex = actualCm.Count;
        }

        protected override bool ProcessKeyPreview(ref Message m)
        {
            // Mono hands the Tab that moved the grid on to the edit box it left, as a typed character;
            // that box would write its text into the next row it is shown in. WM_CHAR is 0x102.
            return (m.Msg == 0x102 && m.WParam.ToInt32() == (int)Keys.Tab) || base.ProcessKeyPreview(ref m);
        }

        private void bindingNavigatorDeleteItem_Click(object sender, EventArgs e)
        {
            // Row.Delete marks an existing row for deletion on Save, and removes a row added since
            // the last accept. The guard skips empty lists.
            if (actualCm.Count > 0)
                ((DataRowView)actualCm.Current).Row.Delete();
        }

        private void toolStripButtonUp_Click(object sender, EventArgs e)
        {
            // A dot in the member path means the grid is inside a relation, so there is a parent
            // list to return to.
            int pos = dataGrid.DataMember.LastIndexOf('.');
            if (pos > -1)
            {
                // Going back drops the last ".relation" part and its row from the parent rows.
                dataGrid.NavigateBack();
            }
        }

        /// <summary>
        /// Appends characters until one of the stop characters or the end of the stream. The stop
        /// character itself is left unread for the caller.
        /// </summary>
        private static void ReadToChar(StreamReader sr, ref StringBuilder sb, params char[] stopchars)
        {
            List<char> lst = new List<char>(stopchars);
            while (!sr.EndOfStream && !lst.Contains((char)sr.Peek()))
            {
                sb.Append((char)sr.Read());
            }
        }

        private void dataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.V)
            {
                // A "Csv" clipboard stream is read with ';' as the delimiter. Otherwise plain text
                // is used, switching to tab when any tab appears.
                Stream s = Clipboard.GetData("Csv") as Stream;
                char delimiter = ';';
                if (s == null)
                {
                    object o = Clipboard.GetData("Text");
                    if (o != null)
                    {
                        string rows = o.ToString();
                        // The text is encoded with Encoding.Default and decoded with the same
                        // encoding in ImportDelimitedText, so it is read back unchanged.
                        s = new MemoryStream(Encoding.Default.GetBytes(rows));
                        if (rows.IndexOf('\t') > -1)
                            delimiter = '\t';
                    }
                }
                if (s != null)
                    ImportDelimitedText(s, Encoding.Default, delimiter);
            }
        }

        /// <summary>
        /// Converts with the current culture. On failure it throws a message naming the value and
        /// the target type, for example: Unable to convert value "" to type Int32.
        /// </summary>
        private object ConvFromString(string data, Type targetType)
        {
            try
            {
                return Convert.ChangeType(data, targetType);
            }
            catch
            {
                throw new ApplicationException("Unable to convert value \"" + data + "\" to type " + targetType.Name);
            }
        }

        /// <summary>
        /// Writes rows with no header, ending each with CRLF. A field holding the delimiter or a
        /// double quote is wrapped in quotes with inner quotes doubled, so a;"b" becomes "a;""b""".
        /// DBNull prints as an empty field.
        /// </summary>
        private void ExportDelimitedText(StreamWriter sw, char delimiter, DataRow[] rows)
        {
            foreach (DataRow dr in rows)
            {
                for (int i = 0; i < dr.ItemArray.Length; i++)
                {
                    if (i > 0)
                        sw.Write(delimiter);
                    string s = dr.ItemArray[i].ToString();
                    if (s.IndexOfAny(new char[] { delimiter, '"' }) > -1)
                        sw.Write("\"" + s.Replace("\"", "\"\"") + "\"");
                    else
                        sw.Write(s);
                }
                sw.Write("\r\n");
            }
        }

        /// <summary>
        /// Parses delimited text character by character into new rows of the form's own table. A
        /// child list shown through a relation does not receive them. Added rows are saved by the
        /// next Save. line and column track the position for the error message, and rows added
        /// before an error stay in the table.
        /// </summary>
        private void ImportDelimitedText(Stream s, Encoding encoding, char delimiter)
        {
            int line = 0;
            int column = 0;
            try
            {
                DataTable dt = tmpDS.Tables[tablename];
                object[] data = new object[dt.Columns.Count];
                StreamReader sr = new StreamReader(s, encoding);
                StringBuilder sb = new StringBuilder();
                while (!sr.EndOfStream)
                {
                    char c = (char)sr.Peek();
                    switch (c)
                    {
                        case '"':
                        case '\'':
                            // A quote opens a quoted run up to the next matching quote. Both quote
                            // marks are consumed, and a quote inside a field is kept, so "a""b"
                            // reads as a"b. Single and double quotes work the same way.
                            if (sb.Length > 0) sb.Append(c);
                            sr.Read(); ReadToChar(sr, ref sb, c); sr.Read();
                            break;
                        case '\n':
                        case '\r':
                            sr.Read();
                            // A second line-break character right after the first is consumed too,
                            // so a CRLF pair ends only one row.
                            if (sr.Peek() == '\n' || sr.Peek() == '\r')
                                sr.Read();
                            // The last field of a row is converted here, not at a delimiter. Rows
                            // with fewer fields than columns leave the rest of the row empty.
                            data[column] = ConvFromString(sb.ToString(), dt.Columns[column].DataType);
                            sb.Length = 0;
                            column = 0;
                            // Rows.Add copies the values, so data is cleared and reused for the next row.
                            dt.Rows.Add(data);
                            Array.Clear(data, 0, data.Length);
                            line++;
                            break;
                        default:
                            if (c == delimiter)
                            {
                                // A delimiter after the last column's field means too many fields.
                                // With 3 columns, a delimiter seen while column is already 2
                                // throws.
                                if (column>data.Length-2)
                                    throw new ApplicationException("Too many columns in source data");
                                data[column] = ConvFromString(sb.ToString(), dt.Columns[column].DataType);
                                sb.Length = 0;
                                column++;
                                sr.Read();
                            }
                            else
                                ReadToChar(sr, ref sb, '\r', '\n', delimiter);
                            break;
                    }
                }
                // A final row with no trailing line break is added only if it reached the last
                // column. With 3 columns, 1;2;3 at the end of the text is still added.
                if (column == data.Length-1)
                {
                    data[column] = ConvFromString(sb.ToString(), dt.Columns[column].DataType);
                    dt.Rows.Add(data);
                }
            }
            catch (Exception ex)
            {
                // line and column are 0-based counters and are shown 1-based.
                MessageBox.Show("Unable to import data [line " + (line + 1) + ", column " + (column + 1) + "]\r\n" + ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
