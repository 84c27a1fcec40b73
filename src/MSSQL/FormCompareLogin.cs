/*
 * Reads the OLE DB schema rowsets of two SQL Server databases and lists their differences in a
 * list view. A click on Compare saves both logins to the application settings, then reads each
 * side in turn through ReadSchema, which opens its own connection from a string built out of that
 * side's controls. Compare then matches objects by kind and name, and for tables present in both,
 * matches columns by name and compares their rendered type text and nullability. Each difference
 * becomes one row: kind, name, then the wording for database 1 and database 2.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Windows.Forms;

namespace myOleDbExpress.MSSQL
{
    /// <summary>
    /// MDI child that signs in to two SQL Server databases and lists what differs between them:
    /// tables, views and procedures found in one only, and for tables in both, the columns that
    /// one lacks or that differ in type or nullability. The two logins are kept in the settings.
    /// </summary>
    public class FormCompareLogin : Form
    {
        #region construct dispose

        /// <summary>
        /// The controls must exist before they are filled, so this runs after InitializeComponent.
        /// Each side's two radio buttons come from one saved boolean, Windows authentication when
        /// true, and checking one fires rbAuthentication_CheckedChanged, which enables the user and
        /// password boxes to match. User and password are not among the saved values, so they start
        /// empty.
        /// </summary>
        public FormCompareLogin()
        {
            InitializeComponent();

            Properties.Settings settings = Properties.Settings.Default;
            textBoxServer[0].Text = settings.Compare_Server1;
            textBoxServer[1].Text = settings.Compare_Server2;
            rbWindows[0].Checked = settings.Compare_Method1;
            rbSql[0].Checked = !settings.Compare_Method1;
            rbWindows[1].Checked = settings.Compare_Method2;
            rbSql[1].Checked = !settings.Compare_Method2;
            textBoxDb[0].Text = settings.Compare_DB1;
            textBoxDb[1].Text = settings.Compare_DB2;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region private

        /// <summary>
        /// The schema rowsets of one database that the compare reads.
        /// </summary>
        private class DbSchema
        {
            /// <summary>
            /// Rows of the TABLES rowset; Objects reads TABLE_TYPE and TABLE_NAME from it.
            /// </summary>
            public DataTable Tables;
            /// <summary>
            /// Rows of the COLUMNS rowset for the whole catalog, which TableColumns filters by
            /// table name.
            /// </summary>
            public DataTable Columns;
            public DataTable Procedures;
            /// <summary>
            /// The PROVIDER_TYPES rowset, which TypeText searches to turn a numeric DATA_TYPE into
            /// the provider's type name.
            /// </summary>
            public DataTable Types;
        }

        /// <summary>
        /// Builds the connection string for side i (0 or 1). For example server "srv", Windows
        /// login and database "db" give Provider=SQLOLEDB.1;Data Source=srv;Integrated
        /// security=SSPI;Initial Catalog=db;.
        /// </summary>
        private string ConnectionString(int i)
        {
            string cs = "Provider=SQLOLEDB.1;Data Source=" + textBoxServer[i].Text + ";";
            if (rbWindows[i].Checked)
            {
                cs += "Integrated security=SSPI;";
            }
            else
            {
                cs += "User ID=" + textBoxUser[i].Text + ";Password=" + textBoxPwd[i].Text + ";";
            }
            return cs + "Initial Catalog=" + textBoxDb[i].Text + ";";
        }

        /// <summary>
        /// Reads the four rowsets with empty restriction arrays, so nothing is filtered. The using
        /// block closes the connection even when a read throws, and the exception goes on to
        /// buttonCompare_Click, which shows it.
        /// </summary>
        private DbSchema ReadSchema(int i)
        {
            using (OleDbConnection conn = new OleDbConnection(ConnectionString(i)))
            {
                conn.Open();
                DbSchema schema = new DbSchema();
                schema.Tables = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[0]);
                schema.Columns = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[0]);
                schema.Procedures = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Procedures, new object[0]);
                schema.Types = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Provider_Types, new object[0]);
                conn.Close();
                return schema;
            }
        }

        /// <summary>
        /// The tables, views and procedures of a database, keyed by kind and name. Procedure
        /// names lose their ";1" number.
        /// </summary>
        private static SortedDictionary<string, string[]> Objects(DbSchema schema)
        {
            // Keys join kind and name, e.g. "Table Orders", so a table and a procedure of the same
            // name stay apart. The case-insensitive comparer lets names differing only in case
            // match across the databases, and the sorted order fixes the order of the result rows.
            var objects = new SortedDictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            foreach (DataRow dr in schema.Tables.Rows)
            {
                string type = dr["TABLE_TYPE"].ToString();
                // Other TABLE_TYPE values, such as SYSTEM TABLE, are left out.
                if (type == "TABLE" || type == "VIEW")
                {
                    string kind = type == "TABLE" ? "Table" : "View";
                    // An indexer assignment, so a key seen twice keeps its last row instead of
                    // throwing.
                    objects[kind + " " + dr["TABLE_NAME"]] = new[] { kind, dr["TABLE_NAME"].ToString() };
                }
            }
            foreach (DataRow dr in schema.Procedures.Rows)
            {
                string name = dr["PROCEDURE_NAME"].ToString();
                // Only the ";1" suffix is stripped: "GetOrders;1" becomes "GetOrders", while any
                // other number keeps its suffix and gets its own key.
                if (name.EndsWith(";1"))
                {
                    name = name.Substring(0, name.Length - 2);
                }
                objects["Procedure " + name] = new[] { "Procedure", name };
            }
            return objects;
        }

        /// <summary>
        /// Scans the whole COLUMNS rowset on each call, matching TABLE_NAME without regard to case,
        /// and keys the rows by column name ignoring case, so lookups with names from the other
        /// database still match.
        /// </summary>
        private static Dictionary<string, DataRow> TableColumns(DbSchema schema, string table)
        {
            var columns = new Dictionary<string, DataRow>(StringComparer.OrdinalIgnoreCase);
            foreach (DataRow dr in schema.Columns.Rows)
            {
                if (string.Equals(dr["TABLE_NAME"].ToString(), table, StringComparison.OrdinalIgnoreCase))
                {
                    columns[dr["COLUMN_NAME"].ToString()] = dr;
                }
            }
            return columns;
        }

        /// <summary>
        /// The column's type by the provider's name for it (its DATA_TYPE, fixed length and long
        /// flags, the best match first), then the length or the precision and scale where the
        /// column has them, e.g. varchar(20) or decimal(10,2).
        /// </summary>
        private static string TypeText(DbSchema schema, DataRow column)
        {
            int dataType = Convert.ToInt32(column["DATA_TYPE"]);
            // The 0x10 bit is compared with IS_FIXEDLENGTH and the 0x80 bit with IS_LONG below.
            long flags = Convert.ToInt64(column["COLUMN_FLAGS"]);
            // Takes the provider types with this DATA_TYPE, BEST_MATCH first, and picks the first
            // whose two flags equal the column's bits; a DBNull flag counts as false. E.g. flags
            // 0x90 need a type both fixed-length and long, flags 0 one that is neither.
            DataRow type = schema.Types.Select("DATA_TYPE = " + dataType, "BEST_MATCH DESC").FirstOrDefault(t =>
                (t["IS_FIXEDLENGTH"] as bool? ?? false) == ((flags & 0x10) != 0) && (t["IS_LONG"] as bool? ?? false) == ((flags & 0x80) != 0));
            // Without a match, the OleDbType enum name is used, e.g. 3 gives "Integer"; a number
            // the enum does not define prints as its digits.
            string text = type != null ? type["TYPE_NAME"].ToString() : ((OleDbType)dataType).ToString();
            // Length wins over precision: a column with a length gets only that, e.g. varchar(20).
            // Otherwise precision and scale must both be present, e.g. decimal(10,2), and
            // precision without scale adds no suffix.
            if (!(column["CHARACTER_MAXIMUM_LENGTH"] is DBNull))
            {
                text += "(" + column["CHARACTER_MAXIMUM_LENGTH"] + ")";
            }
            else if (!(column["NUMERIC_PRECISION"] is DBNull) && !(column["NUMERIC_SCALE"] is DBNull))
            {
                text += "(" + column["NUMERIC_PRECISION"] + "," + column["NUMERIC_SCALE"] + ")";
            }
            return text;
        }

        private static string NullText(DataRow column)
        {
            // The same words serve both for the comparison in Compare and for the text shown in
            // the result row.
            return Convert.ToBoolean(column["IS_NULLABLE"]) ? "NULL" : "NOT NULL";
        }

        private void AddDifference(string kind, string name, string value1, string value2)
        {
            // The four values fill the list view's Object, Name, Database 1 and Database 2 columns
            // in that order.
            listViewResult.Items.Add(new ListViewItem(new[] { kind, name, value1, value2 }));
        }

        /// <summary>
        /// Needs both schemas read. Rows come in four passes: objects only in database 1, objects
        /// only in database 2, then for each table in both, its columns missing from 2 or
        /// differing, and after those its columns missing from 1.
        /// </summary>
        private void Compare(DbSchema[] schemas)
        {
            var objects1 = Objects(schemas[0]);
            var objects2 = Objects(schemas[1]);
            foreach (var o in objects1.Where(o => !objects2.ContainsKey(o.Key)))
            {
                AddDifference(o.Value[0], o.Value[1], "exists", "missing");
            }
            foreach (var o in objects2.Where(o => !objects1.ContainsKey(o.Key)))
            {
                AddDifference(o.Value[0], o.Value[1], "missing", "exists");
            }
            // Views and procedures are compared by presence only; only tables go on to a column
            // comparison. The table name from database 1 serves for both lookups, which works
            // because TableColumns ignores case.
            foreach (var o in objects1.Where(o => o.Value[0] == "Table" && objects2.ContainsKey(o.Key)))
            {
                string table = o.Value[1];
                var columns1 = TableColumns(schemas[0], table);
                var columns2 = TableColumns(schemas[1], table);
                foreach (var c in columns1)
                {
                    string name = table + "." + c.Key;
                    DataRow c2;
                    // A column missing from database 2 is reported once and skips the type and
                    // nullability checks.
                    if (!columns2.TryGetValue(c.Key, out c2))
                    {
                        AddDifference("Column", name, "exists", "missing");
                        continue;
                    }
                    string type1 = TypeText(schemas[0], c.Value);
                    string type2 = TypeText(schemas[1], c2);
                    // Types are compared as rendered text, so a change of length, precision or
                    // scale counts too, e.g. varchar(20) against varchar(50).
                    if (type1 != type2)
                    {
                        AddDifference("Column type", name, type1, type2);
                    }
                    if (NullText(c.Value) != NullText(c2))
                    {
                        AddDifference("Column nullability", name, NullText(c.Value), NullText(c2));
                    }
                }
                // Columns found only in database 2, reported after all of database 1's columns for
                // this table.
                foreach (var c in columns2.Where(c => !columns1.ContainsKey(c.Key)))
                {
                    AddDifference("Column", table + "." + c.Key, "missing", "exists");
                }
            }
        }

        #endregion

        #region events

        /// <summary>
        /// Shared by all four radio buttons; any change resets both sides, enabling user and
        /// password only where SQL Server authentication is checked.
        /// </summary>
        private void rbAuthentication_CheckedChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < 2; i++)
            {
                textBoxUser[i].Enabled = textBoxPwd[i].Enabled = rbSql[i].Checked;
            }
        }

        /// <summary>
        /// Keeps both logins in the settings, reads both databases and lists their differences.
        /// A login that fails shows its error and leaves the list empty.
        /// </summary>
        private void buttonCompare_Click(object sender, EventArgs e)
        {
            // Settings are saved before either database is read, so a failed login still keeps
            // what was typed.
            Properties.Settings settings = Properties.Settings.Default;
            settings.Compare_Server1 = textBoxServer[0].Text;
            settings.Compare_Server2 = textBoxServer[1].Text;
            settings.Compare_Method1 = rbWindows[0].Checked;
            settings.Compare_Method2 = rbWindows[1].Checked;
            settings.Compare_DB1 = textBoxDb[0].Text;
            settings.Compare_DB2 = textBoxDb[1].Text;
            settings.Save();

            // On failure the return below comes before labelResult is set, so the label keeps its
            // earlier text.
            listViewResult.Items.Clear();
            DbSchema[] schemas = new DbSchema[2];
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    // The second database is read only after the first succeeds.
                    schemas[i] = ReadSchema(i);
                }
                catch (Exception ex)
                {
                    // The box is titled with the group box text so the user sees which login
                    // failed; returning skips Compare, which needs both schemas.
                    MessageBox.Show(ex.Message, groupBoxLogin[i].Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Result columns 2 and 3 take the server.database of their side, e.g. srv.db.
                listViewResult.Columns[2 + i].Text = textBoxServer[i].Text + "." + textBoxDb[i].Text;
            }
            Compare(schemas);
            // Counts object and column rows alike.
            labelResult.Text = listViewResult.Items.Count == 0 ? "The databases do not differ." : listViewResult.Items.Count + " differences.";
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds both login panels in one loop, 300 pixels apart, and stores each side's controls
        /// at the same array index, which the constructor, ConnectionString and the handlers rely
        /// on. A side's two radio buttons share its group box, so checking one clears the other.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxLogin = new GroupBox[2];
            this.textBoxServer = new TextBox[2];
            this.rbWindows = new RadioButton[2];
            this.rbSql = new RadioButton[2];
            this.textBoxUser = new TextBox[2];
            this.textBoxPwd = new TextBox[2];
            this.textBoxDb = new TextBox[2];
            this.buttonCompare = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.labelResult = new System.Windows.Forms.Label();
            this.listViewResult = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            //
            // groupBoxLogin: one for each database, side by side
            //
            for (int i = 0; i < 2; i++)
            {
                GroupBox group = this.groupBoxLogin[i] = new System.Windows.Forms.GroupBox();
                group.Location = new System.Drawing.Point(12 + i * 300, 12);
                group.Size = new System.Drawing.Size(290, 178);
                group.Text = "Database " + (i + 1);
                string[] labels = { "Server:", "Authentication:", "User:", "Password:", "Database:" };
                for (int j = 0; j < labels.Length; j++)
                {
                    Label label = new System.Windows.Forms.Label();
                    label.AutoSize = true;
                    label.Location = new System.Drawing.Point(8, 23 + j * 30 + (j > 1 ? 10 : 0));
                    label.Text = labels[j];
                    group.Controls.Add(label);
                }
                this.textBoxServer[i] = new System.Windows.Forms.TextBox();
                this.textBoxServer[i].Location = new System.Drawing.Point(100, 20);
                this.textBoxServer[i].Size = new System.Drawing.Size(180, 20);
                this.rbWindows[i] = new System.Windows.Forms.RadioButton();
                this.rbWindows[i].Location = new System.Drawing.Point(100, 48);
                this.rbWindows[i].Size = new System.Drawing.Size(180, 20);
                this.rbWindows[i].Text = "Windows authentication";
                this.rbWindows[i].CheckedChanged += new System.EventHandler(this.rbAuthentication_CheckedChanged);
                this.rbSql[i] = new System.Windows.Forms.RadioButton();
                this.rbSql[i].Location = new System.Drawing.Point(100, 68);
                this.rbSql[i].Size = new System.Drawing.Size(180, 20);
                this.rbSql[i].Text = "SQL Server authentication";
                this.rbSql[i].CheckedChanged += new System.EventHandler(this.rbAuthentication_CheckedChanged);
                this.textBoxUser[i] = new System.Windows.Forms.TextBox();
                this.textBoxUser[i].Location = new System.Drawing.Point(100, 90);
                this.textBoxUser[i].Size = new System.Drawing.Size(180, 20);
                this.textBoxPwd[i] = new System.Windows.Forms.TextBox();
                this.textBoxPwd[i].Location = new System.Drawing.Point(100, 120);
                this.textBoxPwd[i].Size = new System.Drawing.Size(180, 20);
                this.textBoxPwd[i].UseSystemPasswordChar = true;
                this.textBoxDb[i] = new System.Windows.Forms.TextBox();
                this.textBoxDb[i].Location = new System.Drawing.Point(100, 150);
                this.textBoxDb[i].Size = new System.Drawing.Size(180, 20);
                group.Controls.AddRange(new Control[] { this.textBoxServer[i], this.rbWindows[i], this.rbSql[i], this.textBoxUser[i], this.textBoxPwd[i], this.textBoxDb[i] });
                this.Controls.Add(group);
            }
            //
            // buttonCompare
            //
            this.buttonCompare.Location = new System.Drawing.Point(12, 198);
            this.buttonCompare.Size = new System.Drawing.Size(90, 23);
            this.buttonCompare.Text = "Compare";
            this.buttonCompare.Click += new System.EventHandler(this.buttonCompare_Click);
            //
            // labelResult
            //
            this.labelResult.AutoSize = true;
            this.labelResult.Location = new System.Drawing.Point(112, 203);
            //
            // buttonClose
            //
            this.buttonClose.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonClose.Location = new System.Drawing.Point(522, 198);
            this.buttonClose.Size = new System.Drawing.Size(80, 23);
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            //
            // listViewResult
            //
            this.listViewResult.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.listViewResult.Columns.Add("Object", 120);
            this.listViewResult.Columns.Add("Name", 180);
            this.listViewResult.Columns.Add("Database 1", 140);
            this.listViewResult.Columns.Add("Database 2", 140);
            this.listViewResult.FullRowSelect = true;
            this.listViewResult.Location = new System.Drawing.Point(12, 229);
            this.listViewResult.Size = new System.Drawing.Size(590, 220);
            this.listViewResult.View = System.Windows.Forms.View.Details;
            //
            // FormCompareLogin
            //
            this.ClientSize = new System.Drawing.Size(614, 461);
            this.Controls.Add(this.buttonCompare);
            this.Controls.Add(this.labelResult);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.listViewResult);
            this.Name = "FormCompareLogin";
            this.Text = "Compare database";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Each array holds database 1's control at index 0 and database 2's at index 1.
        /// </summary>
        private System.Windows.Forms.GroupBox[] groupBoxLogin;
        private System.Windows.Forms.TextBox[] textBoxServer;
        private System.Windows.Forms.RadioButton[] rbWindows;
        private System.Windows.Forms.RadioButton[] rbSql;
        private System.Windows.Forms.TextBox[] textBoxUser;
        private System.Windows.Forms.TextBox[] textBoxPwd;
        private System.Windows.Forms.TextBox[] textBoxDb;
        private System.Windows.Forms.Button buttonCompare;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label labelResult;
        private System.Windows.Forms.ListView listViewResult;
    }
}
