/*
 * Runs sp_helpdb for one database on a connection the caller passes in and shows the result: the
 * first row of the first result set as property lines through FormInfo.ShowProperties, and the
 * second result set in the grid.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;

namespace myOleDbExpress.MSSQL
{
    /// <summary>
    /// Shows sp_helpdb of one database: its properties, one a line, and its files in a grid.
    /// </summary>
    public class FormDBInfo : Form
    {
        /// <summary>
        /// A failed query shows its error and the form still opens; each part is filled only if its
        /// result set arrived, so the list, the grid or both can stay empty.
        /// </summary>
        public FormDBInfo(OleDbConnection conn, string dbName)
        {
            InitializeComponent();
            Text = "Database info " + dbName;
            DataSet info = new DataSet();
            try
            {
                // The database name binds to the ? marker by position; OleDb does not use the name
                // "@dbname" for binding.
                using (OleDbCommand cmd = new OleDbCommand("EXEC master.dbo.sp_helpdb ?", conn))
                using (OleDbDataAdapter da = new OleDbDataAdapter(cmd))
                {
                    cmd.Parameters.AddWithValue("@dbname", dbName);
                    // The first result is the database, the second its files.
                    da.Fill(info);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            if (info.Tables.Count > 0)
            {
                FormInfo.ShowProperties(listViewInfo, info.Tables[0]);
            }
            if (info.Tables.Count > 1)
            {
                gridFiles.DataSource = info.Tables[1];
                gridFiles.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            }
        }

        #region Designer
        private ListView listViewInfo;
        private ColumnHeader columnProperty;
        private ColumnHeader columnValue;
        private DataGridView gridFiles;
        private Button buttonClose;

        private void InitializeComponent()
        {
            this.listViewInfo = new System.Windows.Forms.ListView();
            this.columnProperty = new System.Windows.Forms.ColumnHeader();
            this.columnValue = new System.Windows.Forms.ColumnHeader();
            this.gridFiles = new System.Windows.Forms.DataGridView();
            this.buttonClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridFiles)).BeginInit();
            this.SuspendLayout();
            // 
            // listViewInfo
            // 
            this.listViewInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.columnProperty, this.columnValue });
            this.listViewInfo.FullRowSelect = true;
            this.listViewInfo.Location = new System.Drawing.Point(12, 12);
            this.listViewInfo.Size = new System.Drawing.Size(560, 170);
            this.listViewInfo.TabIndex = 0;
            this.listViewInfo.View = System.Windows.Forms.View.Details;
            this.columnProperty.Text = "Property";
            this.columnProperty.Width = 160;
            this.columnValue.Text = "Value";
            this.columnValue.Width = 380;
            // 
            // gridFiles
            // 
            this.gridFiles.AllowUserToAddRows = false;
            this.gridFiles.AllowUserToDeleteRows = false;
            this.gridFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gridFiles.Location = new System.Drawing.Point(12, 190);
            this.gridFiles.ReadOnly = true;
            this.gridFiles.RowHeadersVisible = false;
            this.gridFiles.Size = new System.Drawing.Size(560, 120);
            this.gridFiles.TabIndex = 1;
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(497, 320);
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "Close";
            // 
            // FormDBInfo
            // 
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(584, 355);
            this.Controls.Add(this.listViewInfo);
            this.Controls.Add(this.gridFiles);
            this.Controls.Add(this.buttonClose);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.gridFiles)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
