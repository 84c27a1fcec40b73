/*
 * Queries SQL Server for one row of server properties and lists each column as a property line.
 * The static ShowProperties is also used by FormDBInfo for the database row of sp_helpdb.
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
    /// Shows the server's properties: @@VERSION and the main SERVERPROPERTY values, one a line.
    /// </summary>
    public class FormInfo : Form
    {
        /// <summary>
        /// A failed query shows its error and leaves the table without rows, so the form opens with
        /// an empty list.
        /// </summary>
        public FormInfo(OleDbConnection conn)
        {
            InitializeComponent();
            DataTable info = new DataTable();
            try
            {
                // Each SERVERPROPERTY is aliased so that its column name becomes the property
                // label in the list.
                using (OleDbDataAdapter da = new OleDbDataAdapter(
                    "SELECT SERVERPROPERTY('ServerName') AS ServerName, SERVERPROPERTY('MachineName') AS MachineName, " +
                    "SERVERPROPERTY('InstanceName') AS InstanceName, SERVERPROPERTY('Edition') AS Edition, " +
                    "SERVERPROPERTY('ProductVersion') AS ProductVersion, SERVERPROPERTY('ProductLevel') AS ProductLevel, " +
                    "SERVERPROPERTY('Collation') AS Collation, SERVERPROPERTY('IsClustered') AS IsClustered, " +
                    "SERVERPROPERTY('IsIntegratedSecurityOnly') AS IsIntegratedSecurityOnly, @@VERSION AS Version", conn))
                {
                    da.Fill(info);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            ShowProperties(listViewInfo, info);
        }

        /// <summary>Lists the first row of the table as property and value lines.</summary>
        internal static void ShowProperties(ListView list, DataTable table)
        {
            // Only the first row is read, and an empty table adds nothing. Each column gives one
            // line with its name as the property and its value's ToString, so a DBNull shows as an
            // empty value.
            if (table.Rows.Count == 0)
            {
                return;
            }
            foreach (DataColumn column in table.Columns)
            {
                list.Items.Add(column.ColumnName).SubItems.Add(table.Rows[0][column].ToString());
            }
        }

        #region Designer
        private ListView listViewInfo;
        private ColumnHeader columnProperty;
        private ColumnHeader columnValue;
        private Button buttonClose;

        private void InitializeComponent()
        {
            this.listViewInfo = new System.Windows.Forms.ListView();
            this.columnProperty = new System.Windows.Forms.ColumnHeader();
            this.columnValue = new System.Windows.Forms.ColumnHeader();
            this.buttonClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listViewInfo
            // 
            this.listViewInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.columnProperty, this.columnValue });
            this.listViewInfo.FullRowSelect = true;
            this.listViewInfo.Location = new System.Drawing.Point(12, 12);
            this.listViewInfo.Size = new System.Drawing.Size(520, 250);
            this.listViewInfo.TabIndex = 0;
            this.listViewInfo.View = System.Windows.Forms.View.Details;
            this.columnProperty.Text = "Property";
            this.columnProperty.Width = 160;
            this.columnValue.Text = "Value";
            this.columnValue.Width = 340;
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(457, 272);
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "Close";
            // 
            // FormInfo
            // 
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(544, 307);
            this.Controls.Add(this.listViewInfo);
            this.Controls.Add(this.buttonClose);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Server info";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
