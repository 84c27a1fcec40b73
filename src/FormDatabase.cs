/*
 * Hosts one open OleDb connection in an MDI child window where the user browses tables, views and
 * stored procedures, runs SQL, and scripts, drops, clears, renames or exports objects. Assigning
 * Conn opens the connection, letting the user edit the connection string after each failure,
 * routes its info messages into the result box and calls ReadSchema. ReadSchema fills the three
 * list views and the dsSchema data set from OLE DB schema rowsets. Most later actions look up
 * dsSchema tables by name instead of querying again, so actions that change the schema call
 * ReadSchema afterwards. The SQL tab runs the editor text batch by batch: SELECT batches open
 * FormTable windows, and other result sets go to a grid, while an optional query builder is
 * created on first use and kept in step with the editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static myOleDbExpress.DataSetStructs;
using myOleDbExpress.Properties;
using myOleDbExpress.SyntaxHighlightingTextBox;
using ActiveDatabaseSoftware.ActiveQueryBuilder;
using System.Text.RegularExpressions;

namespace myOleDbExpress {
    public partial class FormDatabase: Form {

        //===========================================================
        private DataSet dsSchema = new DataSet("Schema tables");
        /// <summary>
        /// Returns the same DataSet instance that ReadSchema clears and refills, so a caller
        /// holding it sees later refreshes.
        /// </summary>
        public DataSet DsSchema { get { return dsSchema; } }

        /// <summary>
        /// Recreated on every execute; it holds one DataTable per non-SELECT result set that has
        /// columns and is bound to dataGridResult when it is not empty.
        /// </summary>
        private DataSet dsQueryResults;
        /// <summary>
        /// Collapses any run of spaces, tabs and line breaks to one space, so a multi-line SELECT
        /// yields a single-line window title.
        /// </summary>
        private Regex whiteSpacesRegex = new Regex(@"\s+");

        /// <summary>
        /// Matches the literal words with exactly one space between them, ignoring case, so
        /// sp_helptext output can be turned into an ALTER script; Replace rewrites every match in
        /// the text, not only the header.
        /// </summary>
        private Regex reg_createProcedure = new Regex("CREATE PROCEDURE",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// Same rewrite for views, used by the Open definition command on the Views tab.
        /// </summary>
        private Regex reg_createView = new Regex("CREATE VIEW",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary> Query builder </summary>
        private QueryBuilder queryBuilder;
        /// <summary>
        /// Renders the builder's query model as formatted SQL; its SQLUpdated event is what copies
        /// builder edits back into the editor.
        /// </summary>
        private PlainTextSQLBuilder plainTextSqlBuilder;

        // ========================================================================
        public FormDatabase() {
            // Must run first, because every statement below configures controls that
            // InitializeComponent creates.
            InitializeComponent();
            // Overrides the designer image of the query-builder button with a bitmap made from the
            // View icon resource.
            tsiQueryBuilder.Image = Resources.View.ToBitmap();

            // Counts the designer items in the Selection submenu before any file shortcuts exist;
            // the load-selection code appends items after this index and uses it to decide when a
            // separator is needed.
            origSelMenuItemCount = selectionToolStripMenuItem.DropDownItems.Count;
            // The result grid stays hidden until an execute produces at least one result set with
            // columns.
            splitContResults.Panel2Collapsed = true;

            // These characters end a token for highlighting; for example in "COUNT(*)" the '('
            // ends the word, so COUNT can match as a whole word.
            textBoxSQL.Seperators.AddRange(new char[] { ' ', '\t', '\r', '\n', ',', '(', ')', '=' });
            // Keywords shown in blue; each comma-separated entry below becomes its own whole-word
            // descriptor, so an entry must not contain a comma.
            string formatWords = "SELECT,UPDATE,DELETE,INSERT,CREATE,ALTER,DROP,EXEC,DECLARE,JOIN,GROUP,ORDER,INNER,OUTER,LEFT,RIGHT,WHERE,FROM,INTO,BY,SET,TABLE,VALUES,PRINT,CAST,begin,end,PWDENCRYPT,PWDCOMPARE,union,if,else,as,HASHBYTES,like,FETCH,NEXT,CLOSE,DEALLOCATE,EXECUTE,OPEN,varchar,nvarchar,integer";
            List<string> words = formatWords.Split(',').ToList();
            foreach(string word in words) {
                textBoxSQL.HighlightDescriptors.Add(new HighlightDescriptor(word, Color.Blue, null, DescriptorType.Word, DescriptorRecognition.WholeWord, true));
            }
            // Aggregate functions get their own colour and pass false as the last descriptor
            // argument, where the keywords above pass true.
            string functions = "COUNT,SUM,AVG";
            foreach(string fn in functions.Split(',')) {
                textBoxSQL.HighlightDescriptors.Add(new HighlightDescriptor(fn, Color.OrangeRed, null, DescriptorType.Word, DescriptorRecognition.WholeWord, false));
            }
            textBoxSQL.HighlightDescriptors.Add(new HighlightDescriptor("'", "'", Color.Red, null, DescriptorType.ToCloseToken, DescriptorRecognition.StartsWith, false));
            textBoxSQL.HighlightDescriptors.Add(new HighlightDescriptor("--", Color.Green, null, DescriptorType.ToEOL, DescriptorRecognition.StartsWith, false));
            textBoxSQL.HighlightDescriptors.Add(new HighlightDescriptor("/*", "*/", Color.Green, null, DescriptorType.ToCloseToken, DescriptorRecognition.StartsWith, false));
            
            // The grid is bound to the whole DataSet, so each schema rowset later added by
            // ReadSchema or addschema shows up as a table the user can open there.
            dataGridSchema.DataSource = dsSchema;
        }

        /// <summary>
        /// Creates the visual query builder and its text builder, docks the builder in the
        /// collapsed top panel of splitContQuery and loads metadata from the current connection.
        /// tsiQueryBuilder_Click calls this only while that panel has no controls, so the
        /// Controls.Add near the end is what stops later clicks from initialising again; if
        /// anything throws before it, the next click tries again.
        /// </summary>
        private void InitQb() {
            queryBuilder = new QueryBuilder();
            queryBuilder.SyntaxProvider = new GenericSyntaxProvider();
            // The image indexes below point into imageListIcons, where the designer keys slot 0 as
            // "table" and slot 3 as "database".
            queryBuilder.VisualOptions.TabsImageList = imageListIcons;
            queryBuilder.MetadataStructureOptions.FolderImageIndex = 0;
            queryBuilder.MetadataStructureOptions.SchemaImageIndex = 3;
            queryBuilder.MetadataStructureOptions.DatabaseImageIndex = 3;
            queryBuilder.MetadataStructureOptions.GroupBySchemas = true;

            plainTextSqlBuilder = new PlainTextSQLBuilder();
            plainTextSqlBuilder.KeywordFormat = KeywordFormat.UpperCase;
            plainTextSqlBuilder.ObjectPrefixSkipping = ObjectPrefixSkipping.AllPossible;
            plainTextSqlBuilder.QueryBuilder = queryBuilder;
            // Subscribed here and detached for the duration of UpdateQbByQuery, so parsing the
            // editor text into the builder does not echo reformatted SQL back into the editor.
            plainTextSqlBuilder.SQLUpdated += plainTextSqlBuilder_SQLUpdated;

            queryBuilder.Dock = DockStyle.Fill;
            splitContQuery.Panel1.Controls.Add(queryBuilder);

            UpdateQb();
        }

        /// <summary>
        /// Gives the builder a fresh metadata provider over the current conn and reloads
        /// data-source metadata. ReadSchema calls this after every refresh inside a try/catch,
        /// which also absorbs the exception raised here while queryBuilder has not been created
        /// yet.
        /// </summary>
        private void UpdateQb() {
            OLEDBMetadataProvider metaProv = new OLEDBMetadataProvider();
            metaProv.Connection = conn;

            queryBuilder.MetadataProvider = metaProv;
            queryBuilder.RefreshDatasourcesMetadata();
        }

        /// <summary>
        /// Copies the builder's formatted SQL into the editor only when the builder holds a
        /// non-empty query, so clearing the builder leaves the editor text as it is.
        /// </summary>
        private void plainTextSqlBuilder_SQLUpdated(object sender, EventArgs e) {
            if (!string.IsNullOrEmpty(queryBuilder.SQL))
                textBoxSQL.Text = plainTextSqlBuilder.SQL;
        }

        /// <summary>
        /// Parses the editor text into the builder. SQLUpdated is detached around the assignment so
        /// the builder's reformatted version does not overwrite what the user typed. On a parse
        /// error the builder is reset to an empty query and the message goes to the result box,
        /// with "\n" widened to "\r\n" for the multiline TextBox.
        /// </summary>
        private void UpdateQbByQuery() {
            textBoxSQLresult.Clear();
            plainTextSqlBuilder.SQLUpdated -= plainTextSqlBuilder_SQLUpdated;
            try {
                queryBuilder.SQL = textBoxSQL.Text;
            }
            catch(Exception ex) {
                queryBuilder.SQL = "";
                textBoxSQLresult.Text = ex.Message.Replace("\n", "\r\n");
            }
            // Marks the text as synced, so textBoxSQL_Leave skips the parse until the user edits
            // again.
            textBoxSQL.Modified = false;
            plainTextSqlBuilder.SQLUpdated += plainTextSqlBuilder_SQLUpdated;
        }

        /// <summary>
        /// Re-syncs the builder when focus leaves the editor, but only if the builder button is
        /// visible and checked, the text changed since the last sync, and it is shorter than 5000
        /// characters; any failure is swallowed so leaving the editor never shows an error.
        /// </summary>
        private void textBoxSQL_Leave(object sender, EventArgs e) {
            if(tsiQueryBuilder.Visible && tsiQueryBuilder.Checked && textBoxSQL.Text.Length < 5000 && textBoxSQL.Modified) {
                try {
                    UpdateQbByQuery();
                }
                catch { }
            }
        }
        //===========================================================
        OleDbConnection conn;

        /// <summary>
        /// Opens the incoming connection if it is not already open, looping until Open succeeds or
        /// the user gives up; declining either prompt rethrows the OleDbException, and the previous
        /// connection stays in place. Only after a successful open is the old connection, if still
        /// open, detached, closed and disposed; an old connection that is not open is simply
        /// replaced. Every assignment ends by re-reading the schema.
        /// </summary>
        public OleDbConnection Conn {
            get { return conn; }
            set {
                if(value != null) {
                    if(value.State != ConnectionState.Open) {
                        while(true) {
                            try {
                                value.Open();
                            }
                            catch(OleDbException ex) {
                                // Shows the provider error and offers to edit the connection
                                // string; the exception's Source is used as the caption.
                                if(MessageBox.Show("Error connecting to database:\r\n\r\n" + ex.Message + "\r\n\r\nDo you wish to modify your ConnectionString and try again?", ex.Source,
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes) {
                                    var connStr = value.ConnectionString;
                                    // Gets the form's window handle as an int; a false result
                                    // means the edit was cancelled, and the original error is
                                    // rethrown.
                                    if(FormMain.EditConnectionString(ref connStr, Handle.ToInt32())) {
                                        value.ConnectionString = connStr;
                                    }
                                    else {
                                        throw;
                                    }
                                }
                                else {
                                    throw;
                                }
                                // Retries Open with the edited string; the break below is reached
                                // only after Open succeeds.
                                continue;
                            }
                            break;
                        }
                    }
                    // Routes the connection's informational messages into the result box for as
                    // long as this form owns the connection.
                    value.InfoMessage += conn_InfoMessage;
                }
                // The handler is removed before Close so the old connection no longer writes into
                // this form's result box.
                if(conn != null && conn.State == ConnectionState.Open) {
                    conn.InfoMessage -= conn_InfoMessage;
                    conn.Close();
                    conn.Dispose();
                }
                conn = value;

                ReadSchema();
            }
        }

        /// <summary>
        /// Appends CRLF because the result box is a multiline TextBox that needs "\r\n" to break
        /// lines.
        /// </summary>
        private void conn_InfoMessage(object sender, OleDbInfoMessageEventArgs e) {
            textBoxSQLresult.AppendText(e.Message + "\r\n");
        }

        /// <summary>
        /// Text used for the window title and prompts. For the Jet 4.0 provider DataSource is a
        /// file path, so only the file name is kept (for example "C:\data\shop.mdb" gives
        /// "shop.mdb"); other providers show DataSource, a backslash, then Database.
        /// </summary>
        public string DataSourceDescription {
            get {
                string ret;
                if(conn.Provider == "Microsoft.Jet.OLEDB.4.0")
                    ret = Path.GetFileName(conn.DataSource);
                else
                    ret = conn.DataSource + "\\" + conn.Database;
                return ret;
            }
        }
        /// <summary>
        /// Rebuilds everything derived from the schema: it clears the three lists and dsSchema,
        /// reads the Tables rowset once to fill both the tables and views lists, then adds more
        /// rowsets through addschema. Because addschema swallows errors, a rowset the provider does
        /// not support is just absent, and later code that looks up a table such as "Columns" or
        /// "Foreign_Keys" by name depends on which ones succeeded.
        /// </summary>
        private void ReadSchema() {
            Text = DataSourceDescription;

            listViewTables.Items.Clear();
            listViewViews.Items.Clear();
            listViewProcedures.Items.Clear();

            dsSchema.Tables.Clear();

            ListViewItem lvi;
            //TABLE_CATALOG	TABLE_SCHEMA	TABLE_NAME	TABLE_TYPE	TABLE_GUID	DESCRIPTION	TABLE_PROPID	DATE_CREATED	DATE_MODIFIED
            DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[0]);
            // Only rows typed TABLE or VIEW are listed; rows of other types stay in the rowset and
            // are still visible on the Schemas tab.
            foreach(DataRow dr in dt.Select()) {
                switch(dr["TABLE_TYPE"].ToString()) {
                    case "TABLE":
                        lvi = listViewTables.Items.Add(dr["TABLE_NAME"].ToString());
                        // Both ImageIndex and StateImageIndex use slot 0, keyed "table"; views use
                        // slot 1 and procedures slot 2.
                        lvi.ImageIndex = lvi.StateImageIndex = 0;
                        break;
                    case "VIEW":
                        lvi = listViewViews.Items.Add(dr["TABLE_NAME"].ToString());
                        lvi.ImageIndex = lvi.StateImageIndex = 1;
                        break;
                }
            }

            // The Tables rowset joins dsSchema after the loop, so it appears on the Schemas tab
            // next to the others.
            dsSchema.Tables.Add(dt);
            //TABLE_CATALOG	TABLE_SCHEMA	TABLE_NAME	COLUMN_NAME	COLUMN_GUID	COLUMN_PROPID	ORDINAL_POSITION	COLUMN_HASDEFAULT	COLUMN_DEFAULT	COLUMN_FLAGS	IS_NULLABLE	DATA_TYPE	TYPE_GUID	CHARACTER_MAXIMUM_LENGTH	CHARACTER_OCTET_LENGTH	NUMERIC_PRECISION	NUMERIC_SCALE	DATETIME_PRECISION	CHARACTER_SET_CATALOG	CHARACTER_SET_SCHEMA	CHARACTER_SET_NAME	COLLATION_CATALOG	COLLATION_SCHEMA	COLLATION_NAME	DOMAIN_CATALOG	DOMAIN_SCHEMA	DOMAIN_NAME	DESCRIPTION	PRIMARY_KEY	EDM_TYPE
            addschema(OleDbSchemaGuid.Foreign_Keys);
            // Provider_Types feeds SetTypeAndLength, Columns feeds the definition and export
            // dialogs, and Foreign_Keys feeds the ordering in GetSelectedTablenames.
            addschema(OleDbSchemaGuid.Provider_Types);
            addschema(OleDbSchemaGuid.Columns);

            addschema(OleDbSchemaGuid.Procedures);
            addschema(OleDbSchemaGuid.Procedure_Parameters);
            //RemoteAccess db does not have Procedures table
            DataTable dtProcedures = dsSchema.Tables["Procedures"];
            // The Procedures tab is shown only when the provider returned a non-empty Procedures
            // rowset; when it returns, it is inserted at index 2, after Tables and Views.
            if(dtProcedures != null && dtProcedures.Rows.Count > 0) {
                foreach(DataRow dr in dtProcedures.Select()) {
                    string procName = dr["PROCEDURE_NAME"].ToString();
                    //bug #94: Access database is exceptionaly verbose and lists procedures with ";1" appended after name
                    if(procName.EndsWith(";1")) {
                        // Only names ending in ";1" are listed, with those two characters cut:
                        // "usp_Load;1" is shown as "usp_Load". tsmiSpExec_Click appends ";1" again
                        // to find the parameters; names without the suffix are not listed at all.
                        lvi = listViewProcedures.Items.Add(procName.Substring(0, procName.Length - 2));
                        lvi.ImageIndex = lvi.StateImageIndex = 2;
                    }
                }
                if(!tabControlMain.TabPages.Contains(tabPageProcedures))
                    tabControlMain.TabPages.Insert(2, tabPageProcedures);
            }
            else {
                if(tabControlMain.TabPages.Contains(tabPageProcedures))
                    tabControlMain.TabPages.Remove(tabPageProcedures);
            }

            try {
                // Queries the server's sysobjects and syscolumns system tables for columns of user
                // tables ('U') whose status has bit 128 set and stores them as Identity_Columns.
                // On a provider without these system tables the query fails, the empty catch
                // absorbs the error, and no such table exists.
                using(OleDbDataAdapter da = new OleDbDataAdapter(
                    "SELECT so.name as TABLE_NAME, sc.name as COLUMN_NAME from sysobjects so INNER JOIN syscolumns sc ON so.id = sc.id WHERE so.xtype = 'U' AND sc.status & 128 = 128", conn)) {
                        da.Fill(dsSchema, "Identity_Columns");
                }
            }
            catch { }
            try {
                // Refreshes the query builder's metadata; the empty catch keeps a missing builder
                // or a metadata failure from stopping the refresh.
                UpdateQb();
            }
            catch { }
        }
        /// <summary>
        /// Adds one schema rowset for the given GUID with no restrictions and ignores every error,
        /// such as an unsupported GUID. If dsSchema already has a table of the same name, the Add
        /// throws and is ignored as well, so an existing copy is kept rather than replaced.
        /// </summary>
        private void addschema(Guid gd) {
            try {
                dsSchema.Tables.Add(conn.GetOleDbSchemaTable(gd, new object[0]));

            }
            catch { }

        }
        /// <summary>
        /// Closing goes through FormDatabase_FormClosing, which asks for confirmation first.
        /// </summary>
        private void closeToolStripMenuItem_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Asks before closing. On OK, each FormTable child that uses this same connection object
        /// runs its own closing check; if that check sets Cancel, the loop returns and this form
        /// stays open, while children closed earlier in the loop remain closed. Afterwards the
        /// connection is closed and ReleaseObjectPool lets OLE DB drop its pooled provider objects
        /// once the last one is released, followed by a forced garbage collection.
        /// </summary>
        private void FormDatabase_FormClosing(object sender, FormClosingEventArgs e) {
            if(MessageBox.Show("Close connection to " + DataSourceDescription + "?", "Close confirmation",MessageBoxButtons.OKCancel, MessageBoxIcon.Question)==DialogResult.OK) {
                foreach(FormTable frm in MdiParent.MdiChildren.OfType<FormTable>()) {
                    if(frm.Conn == conn) {
                        frm.FormTable_FormClosing(this, e);
                        // Returning with Cancel set keeps this form and any remaining child
                        // windows open.
                        if(e.Cancel) return;
                        frm.Close();
                    }
                }
            
                conn.Close();
                // http://support.microsoft.com/kb/315682/
                OleDbConnection.ReleaseObjectPool();
                GC.Collect();
                e.Cancel = false;
            }
            else
                e.Cancel = true;
        }

        /// <summary>
        /// Double-clicking a table or view does the same as Show data; the handler ignores its
        /// arguments.
        /// </summary>
        private void listView_DoubleClick(object sender, EventArgs e) {
            showDataToolStripMenuItem_Click(null, null);
        }

        /// <summary>
        /// Runs the selected text, or the whole editor when nothing is selected, one batch at a
        /// time. Each batch is classified by its first word: SELECT opens a FormTable window, and
        /// anything else runs through a data reader whose result sets are copied into
        /// dsQueryResults. An error is logged for its own batch and later batches still run.
        /// </summary>
        private void tsiExecute_Click(object sender, EventArgs e) {
            textBoxSQLresult.Clear();
            dsQueryResults = new DataSet("Query results");
            splitContResults.Panel2Collapsed = true;
            string query;
            if(textBoxSQL.SelectionLength > 0)
                query = textBoxSQL.SelectedText;
            else
                query = textBoxSQL.Text;
            // Widening "\n" also turns each existing "\r\n" into "\r\r\n", which the second
            // Replace folds back; for example "a\r\nb\nc" becomes "a\r\nb\r\nc". A bare "\r" is
            // left unchanged.
            query = query.Replace("\n", "\r\n").Replace("\r\r\n", "\r\n");
            // Batches are split on a line that starts with "go" in any case. The match needs the
            // preceding line break, so "GO" or "go" on the first line does not split. Example:
            // "a\r\ngo\r\nb" gives "a" and "\r\nb", and TrimStart removes the leading break.
            string[] scripts = query.Split(new string[] { "\r\ngo", "\r\nGO", "\r\nGo", "\r\ngO" }, StringSplitOptions.RemoveEmptyEntries);
            // Set by any successful DDL-like batch; the schema is then re-read once after all
            // batches finish.
            bool schemaRefresh = false;
            for(int i = 0; i < scripts.Length; i++) {
                string script = scripts[i].TrimStart();
                // A go on the last line leaves only its line break behind, and that is no batch.
                if(script.Length == 0)
                    continue;
                // The text before the first space, tab or line break, upper-cased: "select\r\n*
                // from t" gives "SELECT". A batch that starts with a comment or a parenthesis gets
                // some other first word and takes the reader path.
                string firstWord;
                int firstSpacePos = script.IndexOfAny(new char[] { ' ', '\r', '\n', '\t' });
                if(firstSpacePos == -1)
                    firstWord = script.ToUpper();
                else
                    firstWord = script.Remove(firstSpacePos).ToUpper();
                try {
                    if(firstWord == "SELECT") {
                        textBoxSQLresult.AppendText("Opening new window for: " + script + "\r\n");
                        // FormTable gets the original multi-line script; collapsing whitespace on
                        // the next line only affects the title.
                        FormTable frm = new FormTable(conn, script);
                        script = whiteSpacesRegex.Replace(script, " ");
                        // Titles are capped at 60 characters: longer text keeps its first 57
                        // characters plus "...", so a 100-character query gives 57 + 3 = 60.
                        string title = script.Length > 60 ? script.Substring(0, 57) + "..." : script;
                        frm.Text = title + " @ " + DataSourceDescription;
                        frm.Icon = Resources.View;
                        frm.MdiParent = MdiParent;
                        frm.Show();
                        textBoxSQLresult.AppendText("Done.\r\n");
                    }
                    else {
                        using(OleDbCommand cmd = new OleDbCommand(script, conn)) {
                            // The log line shows at most the first 252 characters plus "..." for
                            // scripts longer than 255.
                            if(script.Length > 255) {
                                textBoxSQLresult.AppendText("Executing: " + script.Remove(252) + "...\r\n");
                            }
                            else {
                                textBoxSQLresult.AppendText("Executing: " + script + "\r\n");
                            }
                            // A reader is used even for statements that return no rows, so a batch
                            // that yields several result sets, or row sets mixed with counts, is
                            // read completely through NextResult.
                            using(var rdr = cmd.ExecuteReader()) {
                                do {
                                    // A result with no columns adds nothing to the grid; otherwise
                                    // each column keeps the reader's name and field type, and
                                    // every row is copied into a new DataTable.
                                    if(rdr.FieldCount > 0) {
                                        DataTable dt = new DataTable();
                                        for(int f = 0; f < rdr.FieldCount; f++) {
                                            dt.Columns.Add(rdr.GetName(f), rdr.GetFieldType(f));
                                        }
                                        while(rdr.Read()) {
                                            object[] curRow = new object[rdr.FieldCount];
                                            for(int c = 0; c < rdr.FieldCount; c++) {
                                                curRow[c] = rdr[c];
                                            }
                                            dt.Rows.Add(curRow);
                                        }
                                        dsQueryResults.Tables.Add(dt);
                                    }
                                    // -1 means the reader reports no affected-row count, so only
                                    // "Done." is logged.
                                    int n = rdr.RecordsAffected;
                                    if(n == -1)
                                        textBoxSQLresult.AppendText("Done." + "\r\n");
                                    else
                                        textBoxSQLresult.AppendText(string.Format("Done, {0} rows affected." + "\r\n", n));
                                } while(rdr.NextResult());
                            }
                        }
                        // Only these leading words request a schema reload; an EXEC of a procedure
                        // that creates a table does not. A failing batch throws before reaching
                        // this point, so it never sets the flag.
                        if(firstWord == "CREATE" || firstWord == "DROP" || firstWord == "ALTER" || firstWord == "USE") {
                            schemaRefresh = true;
                        }
                    }
                }
                catch(Exception ex) {
                    textBoxSQLresult.AppendText("Error: " + ex.Message + "\r\n\r\n");
                }
            }
            if(schemaRefresh) {
                ReadSchema();
                textBoxSQLresult.AppendText("Database schema refreshed.\r\n");
            }
            // A single result set is bound directly so its rows show at once; with several, the
            // grid gets the DataSet and lets the user choose among its tables.
            if(dsQueryResults.Tables.Count > 0) {
                splitContResults.Panel2Collapsed = false;
                if(dsQueryResults.Tables.Count == 1) {
                    dataGridResult.DataSource = dsQueryResults.Tables[0];
                }
                else {
                    dataGridResult.DataSource = dsQueryResults;
                }
            }
        }

        /// <summary>
        /// Opens the create-script wizard in View mode on the Views tab and in Table mode on every
        /// other tab; on OK the generated script replaces the editor text without switching tabs.
        /// </summary>
        private void butCreateTable_Click(object sender, EventArgs e) {
            try {
                FormTableDef frm = null;
                if(tabControlMain.SelectedTab == tabPageViews)
                    frm = new FormTableDef(dsSchema, FormTableDef.CreateType.View);
                else
                    frm = new FormTableDef(dsSchema, FormTableDef.CreateType.Table);
                if(frm.ShowDialog() == DialogResult.OK) {
                    textBoxSQL.Text = frm.textBoxScript.Text;
                }
            }
            catch(Exception ex) {
                MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void refreshToolStripMenuItem_Click(object sender, EventArgs e) {
            ReadSchema();
        }

        /// <summary>
        /// The Views tab gives "VIEW" and every other tab, including SQL and Schemas, gives
        /// "TABLE"; the string is placed directly into DROP statements, prompts and window titles.
        /// </summary>
        private string CurrentTableType {
            get {
                if(tabControlMain.SelectedTab == tabPageViews)
                    return "VIEW";
                else
                    return "TABLE";
            }
        }
        /// <summary>
        /// Text of the first selected item in the current list, or "" when nothing is selected;
        /// callers treat "" as nothing to do.
        /// </summary>
        private string CurrentTableName {
            get {
                if(tabControlMain.SelectedTab == tabPageViews) {
                    if(listViewViews.SelectedItems.Count>0)
                        return listViewViews.SelectedItems[0].Text;
                    else return "";
                }
                else {
                    if(listViewTables.SelectedItems.Count>0)
                        return listViewTables.SelectedItems[0].Text;
                    else return "";
                }
            }
        }

        /// <summary>
        /// The Views tab yields the views list; every other tab, including Procedures, yields the
        /// tables list.
        /// </summary>
        private ListView CurrentListView {
            get {
                if(tabControlMain.SelectedTab == tabPageViews)
                    return listViewViews;
                else
                    return listViewTables;
            }
        }

        /// <summary>
        /// Opens a FormTable for the current table or view. The bool argument tells FormTable the
        /// object is a table, and the two Settings menu checks decide whether relations to child
        /// and parent tables are used; any error is shown in a message box.
        /// </summary>
        private void showDataToolStripMenuItem_Click(object sender, EventArgs e) {
            try {
                string tableName = CurrentTableName;
                if(tableName == "") return;
                string type = CurrentTableType;
                FormTable f = new FormTable(conn, tableName, type == "TABLE", dsSchema, useRelationsToChildTablesToolStripMenuItem.Checked, useRelationsToParentTablesToolStripMenuItem.Checked);
                if(type == "VIEW")
                    f.Icon = Resources.View;
                else
                    f.Icon = Resources.Table;
                f.Text = type + " [" + tableName + "] @ " + DataSourceDescription;
                f.MdiParent = MdiParent;
                f.Show();
            }
            catch(Exception ex) {
                MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// With several items selected, one confirmation drops them all in the order from
        /// GetSelectedTablenames(true), so a table that references another comes before it; the
        /// first failure ends the loop, keeps earlier drops and skips the reload. With one item the
        /// exact statement is shown for confirmation. Names are bracketed with "]" doubled, so a]b
        /// becomes [a]]b].
        /// </summary>
        private void dropToolStripMenuItem_Click(object sender, EventArgs e) {
            try {
                if(CurrentListView.SelectedItems.Count > 1) {
                    if(MessageBox.Show("DROP " + CurrentListView.SelectedItems.Count + " " + CurrentTableType + "s ?",
                                "DROP", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK) {
                        using(OleDbCommand cmd = new OleDbCommand("", conn)) {
                            foreach(string tableName in GetSelectedTablenames(true)) {
                                // No space is added between the type and the bracket, so a table
                                // Orders gives "DROP TABLE[Orders]".
                                cmd.CommandText = "DROP " + (CurrentTableType) + "[" + tableName.Replace("]", "]]") + "]";
                                cmd.ExecuteNonQuery();
                            }
                        }
                        ReadSchema();
                    }
                }
                else {
                    string tableName = CurrentTableName;
                    if(tableName == "") return;
                    var cmd = new OleDbCommand("DROP " + CurrentTableType + "[" + tableName.Replace("]", "]]") + "]", conn);
                    if(MessageBox.Show(cmd.CommandText + " ?", "DROP", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question) == DialogResult.OK) {
                        cmd.ExecuteNonQuery();
                        ReadSchema();
                    }
                }
            }
            catch(Exception ex) {
                MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Deletes all rows. For several selected tables one DELETE script is built in child-first
        /// order: if the editor is empty the script goes into it and runs through tsiExecute_Click,
        /// which logs the outcome; otherwise it runs directly as one command and a single total is
        /// shown. A single table is cleared after confirming the exact statement.
        /// </summary>
        private void clearToolStripMenuItem_Click(object sender, EventArgs e) {
            try {
                int n = 0;
                if(CurrentListView.SelectedItems.Count > 1) {
                    if(MessageBox.Show("DELETE * FROM " + CurrentListView.SelectedItems.Count + " " + CurrentTableType + "s ?",
                                "CLEAR", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK) {
                        this.Cursor = Cursors.WaitCursor;
                        string script = "";
                        foreach(string tableName in GetSelectedTablenames(true)) {
                            script += "DELETE FROM [" + tableName.Replace("]", "]]") + "]\r\n";
                        }
                        if(textBoxSQL.Text.Trim().Length == 0) {
                            /*All selected tables should be cleard through automatic executing tsiExecute_Click*/
                            DisplaySqlScript(script);
                            // Lets the SQL tab and its new text paint before the execute call
                            // blocks the UI thread.
                            Application.DoEvents();
                            tsiExecute_Click(this, EventArgs.Empty);
                        }
                        else {
                            using(var cmd = new OleDbCommand(script, conn)) {
                                // n is the one value ExecuteNonQuery returns for the whole
                                // multi-statement command.
                                n += cmd.ExecuteNonQuery();
                            }
                            MessageBox.Show(string.Format("{0}rows affected.", n), "Done", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        this.Cursor = Cursors.Default;
                    }
                }
                else {
                    string tableName = CurrentTableName;
                    if(tableName == "") return;
                    var cmd = new OleDbCommand("DELETE FROM [" + tableName.Replace("]", "]]") + "]", conn);
                    if(MessageBox.Show(cmd.CommandText + " ?", "CLEAR", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question) == DialogResult.OK) {
                        n = cmd.ExecuteNonQuery();
                        MessageBox.Show(string.Format("{0} rows affected.", n), "Done", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch(Exception ex) {
                // The cursor is reset here too, because an exception skips the reset at the end of
                // the confirmed branch.
                this.Cursor = Cursors.Default;
                MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Clear is shown only on the Tables tab. Drop, Clear and Export need at least one selected
        /// item; Show data and Open definition need exactly one, and the second assignment
        /// overrides the first one for Show data.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e) {
            clearToolStripMenuItem.Visible = tabControlMain.SelectedTab == tabPageTables;
            dropToolStripMenuItem.Enabled = showDataToolStripMenuItem.Enabled = clearToolStripMenuItem.Enabled = exportDataToolStripMenuItem.Enabled = CurrentListView.SelectedItems.Count > 0;
            showDataToolStripMenuItem.Enabled = openDefinitionToolStripMenuItem.Enabled = CurrentListView.SelectedItems.Count == 1;
        }
        /// <summary>
        /// Drop accepts any non-empty selection, while execute and modify work on exactly one
        /// procedure.
        /// </summary>
        private void contextMenuStripProcedures_Opening(object sender, CancelEventArgs e) {
            tsmiSpDrop.Enabled = listViewProcedures.SelectedItems.Count > 0;
            tsmiSpExec.Enabled = tsmiSpModify.Enabled = listViewProcedures.SelectedItems.Count == 1;
        }

        /// <summary>
        /// ..not all supported
        /// </summary>
        private void addAllSchemaTablesToolStripMenuItem_Click(object sender, EventArgs e) {
            // Loads the SchemaGuids rowset and then adds each schema it lists; addschema silently
            // skips the ones the provider refuses or that are already loaded, so the Schemas tab
            // ends up with whatever the provider can supply.
            this.Cursor = Cursors.WaitCursor;
            try {
                //by MSDN http://msdn.microsoft.com/en-us/library/ms130754.aspx : If no SchemaGuids are trimmed, then the length of the returned restrictions array is set to DBSCHEMA_GUID.GUID_COUNT and the restrictions remaining are null. 
                addschema(OleDbSchemaGuid.SchemaGuids);
                // Column 0 of each SchemaGuids row holds the schema GUID. If SchemaGuids itself
                // failed to load, the lookup gives null and the resulting exception is shown by
                // the catch below.
                foreach(DataRow dr in dsSchema.Tables["SchemaGuids"].Select()) {
                    addschema((Guid)dr[0]);
                }
                this.Cursor = Cursors.Default;
            }
            catch(Exception ex) {
                this.Cursor = Cursors.Default;
                MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes INSERT scripts for the selected tables or views into a single file, using the
        /// options from the shared FormInsertScriptOptions instance. For one table the options
        /// dialog gets that table's column rows so a sort column can be offered, and the file is
        /// named after the table; otherwise it is named after the database. The form is disabled
        /// while writing and re-enabled on both the success and the error path.
        /// </summary>
        private void exportDataToolStripMenuItem_Click(object sender, EventArgs e) {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // Appending to the empty default Filter simply sets it.
            saveFileDialog.Filter += "SQL script|*.sql";

            FormInsertScriptOptions frm = FormInsertScriptOptions.PublicInstance;

            // Unreversed order puts referenced tables before the tables that reference them, so
            // the script inserts parent rows before child rows.
            List<string> tableNames = GetSelectedTablenames(false);
            if(tableNames.Count == 1) {
                saveFileDialog.FileName = tableNames[0] + ".sql";
                // Single quotes in the name are doubled so the DataTable filter expression stays
                // valid.
                frm.SetupSortForTable(dsSchema.Tables["Columns"].Select("TABLE_NAME='" + tableNames[0].Replace("'", "''") + "'"));
            }
            else {
                saveFileDialog.FileName = conn.Database + ".sql";
                frm.SetupSortForTable(null);
            }

            if(frm.ShowDialog() == DialogResult.OK
                && saveFileDialog.ShowDialog() == DialogResult.OK) {
                    // The wait cursor and disabled state are applied only after both dialogs
                    // return OK; cancelling either one leaves the form untouched.
                    this.Cursor = Cursors.WaitCursor;
                    //Disable mouse and keyboard
                    this.Enabled = false;
                    this.Refresh(); //Must call Refresh() because DoEvents() is too late

                try {
                    //get FKs for sorting
                    addschema(OleDbSchemaGuid.Foreign_Keys);

                    // The same ORDER BY column is used for every exported table; choosing ID
                    // appends "ORDER BY [ID]" to each SELECT.
                    string sortTable = string.Empty;
                    if(!string.IsNullOrEmpty(frm.OrderByClausule))
                        sortTable = "ORDER BY [" + frm.OrderByClausule + "]";

                    // One writer with the encoding chosen in the options dialog and a 2048-byte
                    // buffer; false means an existing file is overwritten.
                    using(StreamWriter sw = new StreamWriter(saveFileDialog.FileName, false, frm.SelectedEncoding, 2048)) {
                        foreach(string tableName in tableNames) {

                            //determine count of rows of the table
                            int n = 0;
                            // The row count is read only to size the progress bar; with TOP set
                            // the bar maximum still uses the full count.
                            using(OleDbCommand cmd_count = new OleDbCommand("SELECT count(*) FROM [" + tableName.Replace("]", "]]") + "] ", conn))
                            using(OleDbDataReader rdr = cmd_count.ExecuteReader()) {
                                while(rdr.Read()) {
                                    n = rdr.GetInt32(0);
                                }
                            }
                            
                            progressBar1.Step = 1;
                            progressBar1.Visible = true;
                            progressBar1.Maximum = n;
                            string selectQuery = "SELECT * FROM [" + tableName.Replace("]", "]]") + "] " + sortTable;
                            if(frm.TopXDefined) {
                                // With TOP 100 and sort column ID, table t gives "SELECT TOP 100 *
                                // FROM [t] ORDER BY [ID]".
                                selectQuery = "SELECT TOP " + frm.TopXItems.ToString() + " * FROM [" + tableName.Replace("]", "]]") + "] " + sortTable;
                            }
                            using(OleDbCommand cmd = new OleDbCommand(selectQuery, conn)) {
                                using(OleDbDataReader rdr = cmd.ExecuteReader()) {
                                    // FormTable's static writer turns each row into an INSERT
                                    // statement and advances progressBar1 as it goes.
                                    FormTable.WriteTableDataAsInsertScript(sw, rdr, dsSchema, frm, tableName, progressBar1);
                                }
                            }
                        }
                    }
                    this.Cursor = Cursors.Default;
                    //Re-enable mouse and keyboard
                    this.Enabled = true;
                    progressBar1.Visible = false;
                    MessageBox.Show("Scripting to file \"" + saveFileDialog.FileName + "\" finished OK.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch(Exception ex) {
                    progressBar1.Visible = false;
                    this.Cursor = Cursors.Default;
                    //Re-enable mouse and keyboard
                    this.Enabled = true;
                    MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        /// <summary>
        /// Sort selected tables by referenced keys, so we pairly change parent-child tables
        /// </summary>
        /// <returns></returns>
        private List<string> GetSelectedTablenames(bool reverse) {
            // Collects selected names in list order; only on the Tables tab are they reordered,
            // which needs the Foreign_Keys table in dsSchema.
            List<string> tableNames = new List<string>();
            foreach(ListViewItem lvi in CurrentListView.SelectedItems) {
                tableNames.Add(lvi.Text);
            }
            if(tabControlMain.SelectedTab == tabPageTables) {
                List<string> processedPairs = new List<string>();
                int i = -1;
                // For each pair with i before j, if table i has a foreign key to table j, j is
                // moved in front of i and scanning restarts from the top. processedPairs remembers
                // each moved pair, and meeting one again ends that inner scan, so reference cycles
                // cannot loop forever. Example: [Orders, Customers] where Orders references
                // Customers becomes [Customers, Orders], and reversing gives [Orders, Customers].
                while(i++ < tableNames.Count) {
                    for (int j = i + 1; j < tableNames.Count; j++) {
                        string tablePair = tableNames[i] + "-" + tableNames[j];
                        if (processedPairs.IndexOf(tablePair) > -1) break;
                        DataRow[] fk = dsSchema.Tables["Foreign_Keys"].Select("PK_TABLE_NAME='" + tableNames[j].Replace("'", "''") + "' AND FK_TABLE_NAME='" + tableNames[i].Replace("'", "''") + "'");
                        if (fk != null && fk.Length > 0) {
                            processedPairs.Add(tablePair);
                            string child = tableNames[j];
                            tableNames.RemoveAt(j);
                            tableNames.Insert(i, child);
                            i = -1;
                            break;
                        }
                    }
                }
                // Reversed order puts tables that reference others first, which drop and delete
                // need.
                if(reverse) tableNames.Reverse();
            }
            return tableNames;
        }
        /// <summary>
        /// Selects every item in the current list; the Procedures list is never affected.
        /// </summary>
        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e) {
            foreach(ListViewItem lvi in CurrentListView.Items) {
                lvi.Selected = true;
            }
        }

        /// <summary>
        /// Runs COUNT(*) for each item in the current list and selects only items that have at
        /// least one row; an item whose count fails is deselected. Each item is a separate round
        /// trip over the one reused command, and Convert.ToUInt64 accepts whichever integer type
        /// the provider returns.
        /// </summary>
        private void selectNonemptyItemsToolStripMenuItem_Click(object sender, EventArgs e) {
            using(OleDbCommand cmd = new OleDbCommand("", conn)) {
                foreach(ListViewItem lvi in CurrentListView.Items) {
                    try {
                        cmd.CommandText = string.Format("SELECT count(*) FROM [{0}]", lvi.Text.Replace("]", "]]"));
                        lvi.Selected = Convert.ToUInt64(cmd.ExecuteScalar()) != 0;
                    }
                    catch {
                        lvi.Selected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Writes one selected name per line in list order, the same format the load commands read
        /// back.
        /// </summary>
        private void saveSelectionToolStripMenuItem_Click(object sender, EventArgs e) {
            ListView.SelectedListViewItemCollection selected = CurrentListView.SelectedItems;
            if(selected.Count == 0) return;
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "*.txt|*.txt";
            if(saveFileDialog1.ShowDialog() == DialogResult.OK) {
                using(StreamWriter tw = File.CreateText(saveFileDialog1.FileName)) {
                    foreach(ListViewItem lvi in selected) {
                        tw.WriteLine(lvi.Text);
                    }
                }
            }
            saveFileDialog1.Dispose();
        }

        /// <summary>
        /// Merges the names from all chosen files, skipping duplicates, then selects exactly the
        /// list items whose text equals one of the lines (case-sensitive) and deselects all the
        /// others. Each file also gets a shortcut in the Selection submenu, stored by full path in
        /// Tag, so two files with the same name in different folders both get entries.
        /// </summary>
        private void loadSelectionToolStripMenuItem_Click(object sender, EventArgs e) {
            try {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = "*.txt|*.txt";
                ofd.Multiselect = true;
                if(ofd.ShowDialog() == DialogResult.OK) {
                    #region InsertSepAfterDefaultMenuItems
                    // The separator is added only while the submenu still holds just its original
                    // items, so it appears once.
                    if(selectionToolStripMenuItem.DropDownItems.Count <= origSelMenuItemCount) {
                        selectionToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());
                    }
                    #endregion
                    List<string> al = new List<string>();
                    foreach(var item in ofd.FileNames) {
                        StreamReader sr = File.OpenText(item);
                        while(!sr.EndOfStream) {
                            string tableName = sr.ReadLine();
                            if(!al.Contains(tableName))
                                al.Add(tableName);
                        }
                        sr.Close();
                        #region AddNewMenuForSelection
                        bool exists = false;
                        // Only items added after the original ones are checked, comparing full
                        // paths.
                        for(int i = origSelMenuItemCount; i < selectionToolStripMenuItem.DropDownItems.Count; i++) {
                            if(selectionToolStripMenuItem.DropDownItems[i].Tag as string == item)//No, we want to make sure that the whole path is unic, not only filename.
                                exists = true;
                        }
                        if(!exists) {
                            ToolStripMenuItem tsmi = new ToolStripMenuItem(Path.GetFileNameWithoutExtension(item));
                            tsmi.Tag = item;
                            tsmi.Click += customSelectionClick;
                            selectionToolStripMenuItem.DropDownItems.Add(tsmi);
                        }
                        #endregion
                    }
                    foreach(ListViewItem lvi in CurrentListView.Items) {
                        lvi.Selected = al.Contains(lvi.Text);
                    }
                }
                ofd.Dispose();
            }
            catch(Exception ex) {
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Captured in the constructor; items at this index and beyond are the separator and the
        /// per-file shortcuts.
        /// </summary>
        private int origSelMenuItemCount;
        /// <summary>
        /// Re-reads the file on each click, so later edits to it take effect; matching works as in
        /// the load command, and a missing file is reported in a message box.
        /// </summary>
        private void customSelectionClick(object sender, EventArgs e) {
            try {
                ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
                List<string> al = new List<string>();
                using(StreamReader sr = File.OpenText(tsmi.Tag as string)) {
                    while(!sr.EndOfStream) {
                        al.Add(sr.ReadLine());
                    }
                }
                foreach(ListViewItem lvi in CurrentListView.Items) {
                    lvi.Selected = al.Contains(lvi.Text);
                }
            }
            catch(Exception ex) {
                MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Flips each item's selection state in the current list.
        /// </summary>
        private void invertSelectionToolStripMenuItem_Click(object sender, EventArgs e) {
            foreach(ListViewItem lvi in CurrentListView.Items) {
                lvi.Selected = !lvi.Selected;
            }
        }

        /// <summary>
        /// Reads with the default encoding unless the file starts with a byte-order mark, in which
        /// case the mark's encoding is used; the file replaces the whole editor text.
        /// </summary>
        private void tsiLoad_Click(object sender, EventArgs e) {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "SQL scripts|*.sql|Text files|*.txt|All files|*.*";
            if(ofd.ShowDialog() == DialogResult.OK) {
                using(FileStream fs = File.OpenRead(ofd.FileName)) {
                    using(StreamReader sr = new StreamReader(fs, Encoding.Default, true)) {
                        textBoxSQL.Text = sr.ReadToEnd();
                    }
                }
            }
        }

        /// <summary>
        /// Filter index 1 writes UTF-16 (Encoding.Unicode) and index 2 the default encoding; both
        /// use *.sql, so only the chosen index tells them apart. An empty editor is never saved.
        /// </summary>
        private void tsiSave_Click(object sender, EventArgs e) {
            if(textBoxSQL.Text.Length == 0) return;
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "SQL script (UNICODE)|*.sql|SQL script (default encoding)|*.sql";
            if(sfd.ShowDialog() == DialogResult.OK) {
                Encoding enc = sfd.FilterIndex == 1 ? Encoding.Unicode : Encoding.Default;
                using(FileStream fs = File.Create(sfd.FileName)) {
                    using(StreamWriter sw = new StreamWriter(fs, enc)) {
                        sw.Write(textBoxSQL.Text);
                    }
                }
            }
        }

        private void tsiHighlight_Click(object sender, EventArgs e) {
            // Copies the toggle's checked state, which CheckOnClick has already flipped, into the
            // editor.
            textBoxSQL.EnableHighlihting = tsiHighlight.Checked;
        }

        private void tsiWordWrap_Click(object sender, EventArgs e) {
            textBoxSQL.WordWrap = tsiWordWrap.Checked;
        }

        private void textBoxSQL_TextChanged(object sender, EventArgs e) {
            // At 65535 characters or more only the toggle button is disabled; EnableHighlihting
            // itself is left as it was.
            tsiHighlight.Enabled = textBoxSQL.Text.Length < 65535;
        }

        private void textBoxSQL_KeyDown(object sender, KeyEventArgs e) {
            // F5 inside the editor runs the same code as the Execute button, which ignores its
            // arguments.
            if(e.KeyCode == Keys.F5) {
                tsiExecute_Click(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Load routines definition from the database 
        /// </summary>
        /// <param name="objectName"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static List<string> GetDefinition(string objectName, OleDbConnection conn) {
            // Runs sp_helptext for the object and returns its result rows in order; callers join
            // them with no separator, relying on each row to carry its own line ending. The name
            // goes in as a quoted literal with single quotes doubled. On an error the exception
            // text is shown and the list is returned as it stands, possibly empty.
            List<string> AList = new List<string>();
            DataTable dtHelpText = new DataTable();
            try {
                using(OleDbCommand cmd = new OleDbCommand("EXEC sp_helptext '" + (objectName ?? "").Replace("'", "''") + "'", conn)) {
                    using(OleDbDataAdapter da = new OleDbDataAdapter(cmd)) {
                        da.Fill(dtHelpText);
                        for(int i = 0; i < dtHelpText.Rows.Count; i++) {
                            AList.Add(dtHelpText.Rows[i][0].ToString());
                        }
                    }
                }
            }
            catch(Exception ex) {
                MessageBox.Show(ex.ToString());
            }
            return AList;
        }

        /// <summary>
        /// For a table, fills the create-table dialog from dsSchema: Columns and Primary_Keys are
        /// loaded on demand, columns are added in ORDINAL_POSITION order with nullability and
        /// provider type, and the key is prefilled only when exactly one key row exists, so a
        /// composite key is left empty. For a view, the sp_helptext text has CREATE VIEW rewritten
        /// to "alter view" and is placed in the editor.
        /// </summary>
        private void openDefinitionToolStripMenuItem_Click(object sender, EventArgs e) {
            try {
                //http://stackoverflow.com/questions/9966972/show-stored-procedure-script-onclick-of-the-stored-procedure-name
                if(CurrentTableType == "TABLE") {
                    if(!dsSchema.Tables.Contains("Columns"))
                        addschema(OleDbSchemaGuid.Columns);
                    if(!dsSchema.Tables.Contains("Primary_Keys"))
                        addschema(OleDbSchemaGuid.Primary_Keys);
                    FormTableDef frm = new FormTableDef(dsSchema, FormTableDef.CreateType.Table);
                    frm.tbTableName.Text = CurrentTableName;
                    foreach(DataRow dr in dsSchema.Tables["Columns"].Select("TABLE_NAME='" + CurrentTableName.Replace("'", "''") + "'", "ORDINAL_POSITION")) {
                        ColumnDefRow cdr = frm.DataSetTableDef.ColumnDef.AddColumnDefRow(
                            dr["COLUMN_NAME"].ToString(), "", (bool)dr["IS_NULLABLE"], "");
                        SetTypeAndLength(cdr, dr, dsSchema);
                    }
                    DataRow[] pk = dsSchema.Tables["Primary_Keys"].Select("TABLE_NAME='" + CurrentTableName.Replace("'", "''") + "'");
                    if(pk.Length == 1) {
                        frm.comboBoxPK.Text = pk[0]["COLUMN_NAME"].ToString();
                    }

                    if(frm.ShowDialog() == DialogResult.OK) {
                        textBoxSQL.Text = frm.textBoxScript.Text;
                        tabControlMain.SelectTab(tabPageSQL);
                    }
                }
                else {
                    var script = string.Join(string.Empty, GetDefinition(CurrentTableName, conn));
                    script = reg_createView.Replace(script, "alter view");
                    DisplaySqlScript(script);
                };
            }
            catch(Exception ex) {
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Maps an OLE DB column row to a provider type name and size. DATA_TYPE plus the
        /// fixed-length and long flag bits select matching Provider_Types rows, best match first. A
        /// size is set only when that type takes create parameters: precision plus optional scale
        /// such as "18,2", otherwise the character maximum length such as "50"; in every other case
        /// Size is set to null.
        /// </summary>
        public static void SetTypeAndLength(ColumnDefRow cdr, DataRow dr, DataSet dsSchema) {
            long flags = (long)dr["COLUMN_FLAGS"];
            bool isFixedLength = (flags & 0x10L) == 0x10L; /* DBCOLUMNFLAGS_ISFIXEDLENGHT = 0x10, */
            bool isLong = (flags & 0x80L) == 0x80L; /*DBCOLUMNFLAGS_ISLONG = 0x80*/
            // bool.ToString gives "True" or "False", which DataTable.Select reads as boolean
            // literals in the filter.
            DataRow[] providerTypes = dsSchema.Tables["Provider_Types"].Select("DATA_TYPE=" + dr["DATA_TYPE"].ToString() + " AND IS_FIXEDLENGTH=" + isFixedLength.ToString() + " AND IS_LONG=" + isLong.ToString(), "BEST_MATCH DESC");
            if(providerTypes.Length > 0) {
                cdr.DataType = providerTypes[0]["TYPE_NAME"].ToString();
            }
            if(providerTypes.Length == 0 || providerTypes[0].IsNull("CREATE_PARAMS")) {
                cdr.SetSizeNull();
            }
            else {
                if(!dr.IsNull("NUMERIC_PRECISION")) {
                    cdr.Size = dr["NUMERIC_PRECISION"].ToString();
                    if(!dr.IsNull("NUMERIC_SCALE"))
                        cdr.Size += "," + dr["NUMERIC_SCALE"].ToString();
                }
                else if(!dr.IsNull("CHARACTER_MAXIMUM_LENGTH")) {
                    cdr.Size = dr["CHARACTER_MAXIMUM_LENGTH"].ToString();
                }
            }
        }

        //================================================================
        private void listViewProcedures_DoubleClick(object sender, EventArgs e) {
            // Double-clicking a procedure prepares its execute script.
            tsmiSpExec_Click(sender, e);
        }
        private void tsmiSpExec_Click(object sender, EventArgs e) {
            if(listViewProcedures.SelectedItems.Count == 1) {
                string procName = listViewProcedures.SelectedItems[0].Text;
                DataRow[] pps = dsSchema.Tables["Procedure_Parameters"].Select("PROCEDURE_NAME='" + procName.Replace("'", "''") + ";1'", "ORDINAL_POSITION");
                FormSPparams frmSPp = new FormSPparams();
                frmSPp.Text = "Execute procedure " + procName;
                string returnType = "";
                foreach(DataRow dr in pps) {
                    string dataType = dr["TYPE_NAME"].ToString();
                    if(!dr.IsNull("CHARACTER_MAXIMUM_LENGTH"))
                        dataType += string.Format("({0})", dr["CHARACTER_MAXIMUM_LENGTH"]);
                    if(!dr.IsNull("NUMERIC_PRECISION") && !dr.IsNull("NUMERIC_SCALE"))
                        dataType += string.Format("({0},{1})", dr["NUMERIC_PRECISION"], dr["NUMERIC_SCALE"]);
                    if(dr["PARAMETER_TYPE"].ToString() == "4")
                        returnType = dataType;
                    else {
                        ProcedureParamRow ppr = frmSPp.Table.AddProcedureParamRow(
                            dr["PARAMETER_NAME"].ToString(),
                            dataType,
                            (bool)dr["IS_NULLABLE"],
                            (int)dr["PARAMETER_TYPE"] == 2,
                            "");
                        // Nullable parameters start as NULL, so a value the user never touches is
                        // written as null.
                        if(ppr.Nullable) ppr.SetValueNull();
                    }
                }

                // With no parameter rows the dialog is skipped by short-circuit and the script is
                // built at once.
                if(frmSPp.Table.Rows.Count == 0 || frmSPp.ShowDialog() == DialogResult.OK) {
                    StringBuilder sb = new StringBuilder();
                    DataRow[] outputFilter = frmSPp.Table.Select("Output=true");
                    // Each output parameter is declared with its type before @result, for example
                    // "DECLARE @total money,\r\n\t@result int".
                    sb.Append("DECLARE ");
                    if(outputFilter.Length > 0) {
                        for(int i = 0; i < outputFilter.Length; i++) {
                            ProcedureParamRow ppr = (ProcedureParamRow)outputFilter[i];
                            sb.AppendFormat("{0} {1},\r\n\t", ppr.ParamName, ppr.DataType);
                        }
                    }
                    sb.Append("@result " + returnType + "\r\n\r\n");
                    sb.Append("EXEC @result = " + procName + "\r\n");
                    for(int i = 0; i < frmSPp.Table.Rows.Count; i++) {
                        ProcedureParamRow ppr = (ProcedureParamRow)frmSPp.Table.Rows[i];
                        sb.Append("\t" + ppr.ParamName + " = ");
                        // Output parameters pass themselves with OUTPUT, NULL values print null,
                        // types whose name contains "char" are quoted with embedded quotes
                        // doubled, and any other value is inserted exactly as typed.
                        if(ppr.Output)
                            sb.Append(ppr.ParamName + " OUTPUT");
                        else if(ppr.IsValueNull())
                            sb.Append("null");
                        else if(ppr.DataType.Contains("char"))
                            sb.Append("'" + ppr.Value.Replace("'", "''") + "'");
                        else
                            sb.Append(ppr.Value);
                        // Commas go between parameters only, never after the last one.
                        if(i < frmSPp.Table.Rows.Count - 1)
                            sb.Append(",");
                        sb.Append("\r\n");
                    }

                    // The closing SELECT shows each output parameter and then @result, each
                    // aliased to its own name.
                    sb.Append("\r\nSELECT ");
                    if(outputFilter.Length > 0) {
                        for(int i = 0; i < outputFilter.Length; i++) {
                            ProcedureParamRow ppr = (ProcedureParamRow)outputFilter[i];
                            sb.AppendFormat("{0} as '{0}', ", ppr.ParamName);
                        }
                    }
                    sb.AppendFormat("{0} as '{0}'", "@result");

                    DisplaySqlScript(sb.ToString());
                }
            }
        }
        /// <summary>
        /// Loads one procedure's text via sp_helptext, turns CREATE PROCEDURE into "alter
        /// procedure" and shows it in the editor without running it.
        /// </summary>
        private void tsmiSpModify_Click(object sender, EventArgs e) {
            if(listViewProcedures.SelectedItems.Count == 1) {
                try {
                    string procName = listViewProcedures.SelectedItems[0].Text;
                    List<string> ProcText = GetDefinition(procName, conn);
                    string script = reg_createProcedure.Replace(string.Join(string.Empty, ProcText.ToArray()), "alter procedure");
                    DisplaySqlScript(script);
                }
                catch(Exception ex) {
                    MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Shared by the script generators: replaces the editor text, switches to the SQL tab and
        /// clears the previous log and grid so no earlier output sits next to the new script.
        /// </summary>
        private void DisplaySqlScript(string script) {
            textBoxSQL.Text = script;
            tabControlMain.SelectedTab = tabPageSQL;
            textBoxSQLresult.Clear();
            splitContResults.Panel2Collapsed = true;
        }
        /// <summary>
        /// Builds one DROP PROCEDURE line per selected procedure and runs them together as one
        /// command after a single confirmation; for one procedure the prompt shows the statement
        /// itself. The schema is re-read only when the command succeeds.
        /// </summary>
        private void tsmiSpDrop_Click(object sender, EventArgs e) {
            /*DROP PROCEDURE usp_named_results_resultname*/
            string script = "";
            foreach(ListViewItem lvi in listViewProcedures.SelectedItems) {
                if(script.Length > 0) script += "\r\n";
                script += "DROP PROCEDURE [" + lvi.Text.Replace("]", "]]") + "]";
            }
            if(script.Length == 0) return;

            string msg = null;
            if(listViewProcedures.SelectedItems.Count == 1) {
                msg = script + "?";
            }
            else {
                msg = "DROP ALL " + listViewProcedures.SelectedItems.Count + " SELECTED PROCEDURES?";
            }
            if(MessageBox.Show(msg,
                "DROP", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK) {
                try {
                    using(OleDbCommand cmd = new OleDbCommand(script, conn)) {
                        cmd.ExecuteNonQuery();
                    }
                    ReadSchema();
                }
                catch(Exception ex) {
                    MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Serves both mask items: the sender decides whether matching items are selected (add) or
        /// deselected (remove), and non-matching items keep their state. The mask is anchored and *
        /// becomes a lazy wildcard, so "tbl*" becomes "^tbl.*?$" and matches tblOrders; apart from
        /// a doubled backslash, other characters keep their regular-expression meaning, and
        /// matching is case-sensitive.
        /// </summary>
        private void selectByMaskToolStripMenuItem_Click(object sender, EventArgs e) {
            FormInputText frm = new FormInputText();
            frm.Text = "Specify selection mask";
            if(frm.ShowDialog() == DialogResult.OK) {
                string mask = "^" + frm.tbInput.Text.Replace("*", ".*?").Replace(@"\", @"\\") + "$";
                Regex reMask = new Regex(mask);
                foreach(ListViewItem lvi in CurrentListView.Items) {
                    if(reMask.IsMatch(lvi.Text)) {
                        lvi.Selected = sender == selectByMaskToolStripMenuItem;
                    }
                }
            }
            frm.Dispose();
        }
        /// <summary>
        /// The first click builds the query builder; if that fails the panel stays collapsed and
        /// the error is shown. After that the panel follows the button's checked state, and
        /// switching it on parses the current editor text into the builder.
        /// </summary>
        private void tsiQueryBuilder_Click(object sender, EventArgs e) {
            if(splitContQuery.Panel1.Controls.Count == 0) {
                try {
                    InitQb();
                }
                catch(Exception ex) {
                    splitContQuery.Panel1Collapsed = true;
                    MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            splitContQuery.Panel1Collapsed = !tsiQueryBuilder.Checked;
            if(tsiQueryBuilder.Checked) {
                try {
                    UpdateQbByQuery();
                }
                catch { }
            }
        }

        /// <summary>
        /// Does nothing on tabs other than Tables and Views.
        /// </summary>
        private void createToolStripMenuItem_Click(object sender, EventArgs e) {
            if(tabControlMain.SelectedTab == tabPageTables || tabControlMain.SelectedTab == tabPageViews)
                butCreateTable_Click(sender, e);
        }

        /// <summary>
        /// Passes CurrentTableName, which is "" when nothing is selected; on OK the lists are
        /// reloaded.
        /// </summary>
        private void renameToolStripMenuItem_Click(object sender, EventArgs e) {
            var dialogForRename = new myOleDbExpress.MSSQL.FormRenameItem(conn, CurrentTableName, myOleDbExpress.MSSQL.FormRenameItem.ItemType.TABLE_VIEW_Procedure);
            DialogResult result = dialogForRename.ShowDialog(this);
            if (result == DialogResult.OK) {
                this.refreshToolStripMenuItem_Click(null, null);
            }
        }

        /// <summary>
        /// Renames the first selected procedure and reloads the lists when the dialog returns OK.
        /// </summary>
        private void renameToolStripMenuItem1_Click(object sender, EventArgs e) {
            if(listViewProcedures.SelectedItems.Count == 0) return;
            string procName = listViewProcedures.SelectedItems[0].Text;

            var dialogForRename = new myOleDbExpress.MSSQL.FormRenameItem(conn, procName, myOleDbExpress.MSSQL.FormRenameItem.ItemType.TABLE_VIEW_Procedure);
            DialogResult result = dialogForRename.ShowDialog(this);
            if (result == DialogResult.OK) {
                this.refreshToolStripMenuItem_Click(null, null);
            }
        }

        private void FormDatabase_Load(object sender, EventArgs e) {
        }
    }
}
