/*
 * Queries msdb for the Agent job steps that run in one database and shows them in a read-only
 * grid, ordered by job name, then step number.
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
    /// Lists the SQL Server Agent jobs (msdb) that have a step running in the given database, one
    /// row a step.
    /// </summary>
    public class FormJobs : Form
    {
        /// <summary>
        /// A failed query shows its error and the grid still binds the empty table, so the form
        /// opens with no rows.
        /// </summary>
        public FormJobs(OleDbConnection conn, string dbName)
        {
            InitializeComponent();
            Text = "Jobs of database " + dbName;
            DataTable jobs = new DataTable();
            try
            {
                using (OleDbCommand cmd = new OleDbCommand(
                    "SELECT j.name AS job_name, j.enabled, s.step_id, s.step_name, s.subsystem, s.command " +
                    "FROM msdb.dbo.sysjobs j INNER JOIN msdb.dbo.sysjobsteps s ON s.job_id = j.job_id " +
                    "WHERE s.database_name = ? ORDER BY j.name, s.step_id", conn))
                using (OleDbDataAdapter da = new OleDbDataAdapter(cmd))
                {
                    // The ? marker takes the database name by position; OleDb does not bind by the
                    // name "@db".
                    cmd.Parameters.AddWithValue("@db", dbName);
                    // Fill opens and closes the connection itself when it is closed.
                    da.Fill(jobs);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            gridJobs.DataSource = jobs;
            // Widths fit all cells, so long command text widens its column.
            gridJobs.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        #region Designer
        private DataGridView gridJobs;
        private Button buttonClose;

        private void InitializeComponent()
        {
            this.gridJobs = new System.Windows.Forms.DataGridView();
            this.buttonClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridJobs)).BeginInit();
            this.SuspendLayout();
            // 
            // gridJobs
            // 
            this.gridJobs.AllowUserToAddRows = false;
            this.gridJobs.AllowUserToDeleteRows = false;
            this.gridJobs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gridJobs.Location = new System.Drawing.Point(12, 12);
            this.gridJobs.ReadOnly = true;
            this.gridJobs.RowHeadersVisible = false;
            this.gridJobs.Size = new System.Drawing.Size(560, 260);
            this.gridJobs.TabIndex = 0;
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(497, 282);
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "Close";
            // 
            // FormJobs
            // 
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(584, 317);
            this.Controls.Add(this.gridJobs);
            this.Controls.Add(this.buttonClose);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.gridJobs)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
