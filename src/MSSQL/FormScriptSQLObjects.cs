/*
 * Exports through a second connection built from the caller's connection string with the catalog
 * switched to the database. Tables, views and procedures are listed through the OleDb schema
 * tables and written one file per object, in name order. Table scripts come from
 * StaticFunctions.GetSQLScript_Table and view and procedure text from FormDatabase.GetDefinition.
 * Log is the only progress channel.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace myOleDbExpress.MSSQL
{
    /// <summary>
    /// Exports one database into a chosen local folder: Structure writes a CREATE script a table,
    /// view and procedure (name.sql), Data writes the rows of each table with their schema
    /// (name.xml). The work runs on its own connection to that database.
    /// </summary>
    public class FormScriptSQLObjects : Form
    {
        public enum ExportType { Structure, Data }

        private ExportType exportType;
        /// <summary>
        /// Read only for its connection string; this form never opens it.
        /// </summary>
        private OleDbConnection conn;
        private string dbName;

        public FormScriptSQLObjects(ExportType exportType, OleDbConnection conn, string dbName)
        {
            InitializeComponent();
            this.exportType = exportType;
            this.conn = conn;
            this.dbName = dbName;
            Text = (exportType == ExportType.Structure ? "Export structure of " : "Export data of ") + dbName;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                // Starts from the typed folder; on Cancel the text box keeps what it had.
                fbd.SelectedPath = textBoxFolder.Text;
                if (fbd.ShowDialog(this) == DialogResult.OK)
                {
                    textBoxFolder.Text = fbd.SelectedPath;
                }
            }
        }

        private void Log(string line)
        {
            listBoxLog.Items.Add(line);
            // Scrolling to the last item and repainting now shows progress while the export loop
            // still holds the UI thread.
            listBoxLog.TopIndex = listBoxLog.Items.Count - 1;
            listBoxLog.Update();
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            string folder = textBoxFolder.Text;
            if (!Directory.Exists(folder))
            {
                MessageBox.Show("Choose an existing folder first", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            listBoxLog.Items.Clear();
            Cursor = Cursors.WaitCursor;
            // The server connection is on master; the same server with this database as its
            // catalog gives the schema of the database itself.
            OleDbConnectionStringBuilder csb = new OleDbConnectionStringBuilder(conn.ConnectionString);
            csb["Initial Catalog"] = dbName;
            // Any exception stops the whole export at the object it reached. Files already written
            // stay in the folder, and the message goes both to the log and to a message box.
            try
            {
                using (OleDbConnection dbConn = new OleDbConnection(csb.ToString()))
                {
                    dbConn.Open();
                    // An empty restriction array returns every row; tables, views and other types
                    // are then split by TABLE_TYPE in memory.
                    DataTable objects = dbConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[0]);
                    // Only rows whose TABLE_TYPE is exactly TABLE are taken, sorted by TABLE_NAME,
                    // so the log and the files come in name order.
                    foreach (DataRow dr in objects.Select("TABLE_TYPE = 'TABLE'", "TABLE_NAME"))
                    {
                        string name = dr["TABLE_NAME"].ToString();
                        if (exportType == ExportType.Structure)
                        {
                            File.WriteAllText(Path.Combine(folder, name + ".sql"), StaticFunctions.GetSQLScript_Table(dbConn, name));
                            Log(name + ".sql");
                        }
                        else
                        {
                            DataTable data = new DataTable(name);
                            // Doubling ] keeps the table name inside its brackets.
                            using (OleDbDataAdapter da = new OleDbDataAdapter("SELECT * FROM [" + name.Replace("]", "]]") + "]", dbConn))
                            {
                                da.Fill(data);
                            }
                            // WriteSchema puts the column definitions before the rows, so the file
                            // can be read back into a DataTable with its column types.
                            data.WriteXml(Path.Combine(folder, name + ".xml"), XmlWriteMode.WriteSchema);
                            Log(name + ".xml (" + data.Rows.Count + " rows)");
                        }
                    }
                    // Data export ends after the tables; views and procedures are written only for
                    // Structure.
                    if (exportType == ExportType.Structure)
                    {
                        foreach (DataRow dr in objects.Select("TABLE_TYPE = 'VIEW'", "TABLE_NAME"))
                        {
                            WriteDefinition(dbConn, folder, dr["TABLE_NAME"].ToString());
                        }
                        // Procedure names carry a ";1" group number, which sp_helptext does not take.
                        foreach (DataRow dr in dbConn.GetOleDbSchemaTable(OleDbSchemaGuid.Procedures, new object[0]).Select("", "PROCEDURE_NAME"))
                        {
                            string name = dr["PROCEDURE_NAME"].ToString();
                            // A name such as p;1 becomes p; a name without that suffix is passed
                            // unchanged.
                            WriteDefinition(dbConn, folder, name.EndsWith(";1") ? name.Substring(0, name.Length - 2) : name);
                        }
                    }
                }
                Log("Done");
            }
            catch (Exception ex)
            {
                Log(ex.Message);
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>Writes the text sp_helptext gives for a view or procedure.</summary>
        private void WriteDefinition(OleDbConnection dbConn, string folder, string name)
        {
            // The pieces GetDefinition returns are joined with nothing between them. The file goes
            // into the same folder as the table files, named after the object.
            File.WriteAllText(Path.Combine(folder, name + ".sql"), string.Join(string.Empty, FormDatabase.GetDefinition(name, dbConn).ToArray()));
            Log(name + ".sql");
        }

        #region Designer
        private Label labelFolder;
        private TextBox textBoxFolder;
        private Button buttonBrowse;
        private Button buttonExport;
        private ListBox listBoxLog;

        /// <summary>
        /// The folder box, browse button and export button are anchored right, and the log list on
        /// all four sides. Widening the form widens the folder box, and resizing it grows the log.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelFolder = new System.Windows.Forms.Label();
            this.textBoxFolder = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.buttonExport = new System.Windows.Forms.Button();
            this.listBoxLog = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // labelFolder
            // 
            this.labelFolder.AutoSize = true;
            this.labelFolder.Location = new System.Drawing.Point(12, 15);
            this.labelFolder.Text = "Local folder:";
            // 
            // textBoxFolder
            // 
            this.textBoxFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxFolder.Location = new System.Drawing.Point(85, 12);
            this.textBoxFolder.Size = new System.Drawing.Size(256, 20);
            this.textBoxFolder.TabIndex = 0;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowse.Location = new System.Drawing.Point(347, 10);
            this.buttonBrowse.Size = new System.Drawing.Size(30, 23);
            this.buttonBrowse.TabIndex = 1;
            this.buttonBrowse.Text = "...";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // buttonExport
            // 
            this.buttonExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonExport.Location = new System.Drawing.Point(383, 10);
            this.buttonExport.Size = new System.Drawing.Size(75, 23);
            this.buttonExport.TabIndex = 2;
            this.buttonExport.Text = "Export";
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // listBoxLog
            // 
            this.listBoxLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxLog.IntegralHeight = false;
            this.listBoxLog.Location = new System.Drawing.Point(12, 41);
            this.listBoxLog.Size = new System.Drawing.Size(446, 210);
            this.listBoxLog.TabIndex = 3;
            // 
            // FormScriptSQLObjects
            // 
            this.ClientSize = new System.Drawing.Size(470, 263);
            this.Controls.Add(this.labelFolder);
            this.Controls.Add(this.textBoxFolder);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.buttonExport);
            this.Controls.Add(this.listBoxLog);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
