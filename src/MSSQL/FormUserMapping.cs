/*
 * Loads every database in sysdatabases into the two tables of dsUserMapping, and for each database
 * it can query, whether the login has access and which roles it holds. Two binding sources tie
 * those tables to two grids, and bsDatabases_CurrentChanged filters the role grid to the current
 * database. Loading ends with AcceptChanges, and buttonOK_Click ends pending edits before closing
 * so the caller sees final row states.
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
    /// A login's mapping: every database with whether the login has a user there, and the roles of
    /// the selected database with the ones the user is a member of. The caller applies the rows
    /// the user changed (RowState Modified) after OK.
    /// </summary>
    public class FormUserMapping : Form
    {
        /// <summary>
        /// Loads the mapping from the server and accepts it, so only the user's edits are changes.
        /// The connection is opened and closed here.
        /// </summary>
        public FormUserMapping(OleDbConnection conn, string userName)
        {
            InitializeComponent();
            Text = "Mapping of login " + userName;

            // Open sits outside the try, so a failed open throws out of the constructor without
            // reaching Close.
            conn.Open();
            try
            {
                foreach (DataRow db in Query(conn, "SELECT name FROM master.dbo.sysdatabases ORDER BY name", null).Rows)
                {
                    string dbName = db["name"].ToString();
                    // Each query sits in one batch with its USE, so it runs in that database.
                    string use = "USE [" + dbName.Replace("]", "]]") + "]\r\n";
                    DataTable access, members, roles;
                    // All three queries run before any row is added, so a database that fails part
                    // way adds neither a Database row nor any Role rows.
                    try
                    {
                        // The login counts as mapped only when a sysusers row of that name has
                        // hasdbaccess = 1; any such row makes access true.
                        access = Query(conn, use + "SELECT name FROM sysusers WHERE name = ? AND hasdbaccess = 1", userName);
                        members = Query(conn, use + "SELECT g.name FROM sysmembers m " +
                            "INNER JOIN sysusers g ON m.groupuid = g.uid INNER JOIN sysusers u ON m.memberuid = u.uid " +
                            "WHERE u.name = ?", userName);
                        roles = Query(conn, use + "SELECT name FROM sysusers WHERE issqlrole = 1 AND name <> 'public' ORDER BY name", null);
                    }
                    catch
                    {
                        // A database that cannot be used (offline, no access) is left out.
                        continue;
                    }
                    dsUserMapping.Database.AddDatabaseRow(dbName, access.Rows.Count > 0);
                    foreach (DataRow role in roles.Rows)
                    {
                        string roleName = role["name"].ToString();
                        // Membership is looked up in the members table in memory; a role o'k is
                        // searched as name = 'o''k'.
                        dsUserMapping.Role.AddRoleRow(dbName, roleName,
                            members.Select("name = '" + roleName.Replace("'", "''") + "'").Length > 0);
                    }
                }
            }
            finally
            {
                conn.Close();
            }
            // Rows added above are in the Added state until this call. After it they are
            // Unchanged, so only later edits show as Modified.
            dsUserMapping.AcceptChanges();
            // Called once here so the role grid is filtered for the current database as soon as
            // loading ends.
            bsDatabases_CurrentChanged(null, EventArgs.Empty);
        }

        /// <summary>The role grid shows the roles of the database row that is current.</summary>
        private void bsDatabases_CurrentChanged(object sender, EventArgs e)
        {
            DataRowView current = bsDatabases.Current as DataRowView;
            // Quotes in the name are doubled for the filter expression; with no current row the
            // name compared is empty.
            bsRoles.Filter = "dbName = '" + (current == null ? "" : current["dbName"].ToString().Replace("'", "''")) + "'";
        }

        /// <summary>Runs a query with the user name as its only parameter, when one is given.</summary>
        private static DataTable Query(OleDbConnection conn, string sql, string userName)
        {
            DataTable table = new DataTable();
            using (OleDbCommand cmd = new OleDbCommand(sql, conn))
            using (OleDbDataAdapter da = new OleDbDataAdapter(cmd))
            {
                // OleDb binds the ? marker by position, so the parameter name is not matched
                // against the SQL; queries without ? get no parameter.
                if (userName != null)
                {
                    cmd.Parameters.AddWithValue("@user", userName);
                }
                da.Fill(table);
            }
            return table;
        }

        /// <summary>
        /// A ticked check box is written to its row at once, so the row is changed even when the
        /// cell still has the focus.
        /// </summary>
        private void grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            // CommitEdit turns the cell clean and raises this event again; the check keeps that
            // second call from committing.
            if (grid.IsCurrentCellDirty)
            {
                grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The grids first push cell values into their rows, then the binding sources end the
            // row edits. Without the second pair, a changed row can still be in edit and not yet
            // show as Modified.
            gridDatabases.EndEdit();
            gridRoles.EndEdit();
            bsDatabases.EndEdit();
            bsRoles.EndEdit();
            DialogResult = DialogResult.OK;
        }

        #region Designer
        private IContainer components;
        public DataSetUserMapping dsUserMapping;
        private BindingSource bsDatabases;
        private BindingSource bsRoles;
        private Label labelDatabases;
        private DataGridView gridDatabases;
        private DataGridViewTextBoxColumn colDbName;
        private DataGridViewCheckBoxColumn colAccess;
        private Label labelRoles;
        private DataGridView gridRoles;
        private DataGridViewTextBoxColumn colRoleName;
        private DataGridViewCheckBoxColumn colAssigned;
        private Button buttonOK;
        private Button buttonCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dsUserMapping = new myOleDbExpress.MSSQL.DataSetUserMapping();
            this.bsDatabases = new System.Windows.Forms.BindingSource(this.components);
            this.bsRoles = new System.Windows.Forms.BindingSource(this.components);
            this.labelDatabases = new System.Windows.Forms.Label();
            this.gridDatabases = new System.Windows.Forms.DataGridView();
            this.colDbName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAccess = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.labelRoles = new System.Windows.Forms.Label();
            this.gridRoles = new System.Windows.Forms.DataGridView();
            this.colRoleName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAssigned = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.bsDatabases)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsRoles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridDatabases)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridRoles)).BeginInit();
            this.SuspendLayout();
            // 
            // bsDatabases
            // 
            this.bsDatabases.DataMember = "Database";
            this.bsDatabases.DataSource = this.dsUserMapping;
            this.bsDatabases.CurrentChanged += new System.EventHandler(this.bsDatabases_CurrentChanged);
            // 
            // bsRoles
            // 
            this.bsRoles.DataMember = "Role";
            this.bsRoles.DataSource = this.dsUserMapping;
            // 
            // labelDatabases
            // 
            this.labelDatabases.AutoSize = true;
            this.labelDatabases.Location = new System.Drawing.Point(12, 9);
            this.labelDatabases.Text = "Databases the login can access:";
            // 
            // gridDatabases
            // 
            this.gridDatabases.AllowUserToAddRows = false;
            this.gridDatabases.AllowUserToDeleteRows = false;
            this.gridDatabases.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gridDatabases.AutoGenerateColumns = false;
            this.gridDatabases.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colDbName, this.colAccess });
            this.gridDatabases.DataSource = this.bsDatabases;
            this.gridDatabases.Location = new System.Drawing.Point(12, 27);
            this.gridDatabases.RowHeadersVisible = false;
            this.gridDatabases.Size = new System.Drawing.Size(360, 150);
            this.gridDatabases.TabIndex = 0;
            this.gridDatabases.CurrentCellDirtyStateChanged += new System.EventHandler(this.grid_CurrentCellDirtyStateChanged);
            this.colDbName.DataPropertyName = "dbName";
            this.colDbName.HeaderText = "Database";
            this.colDbName.ReadOnly = true;
            this.colDbName.Width = 250;
            this.colAccess.DataPropertyName = "access";
            this.colAccess.HeaderText = "Access";
            this.colAccess.Width = 80;
            // 
            // labelRoles
            // 
            this.labelRoles.AutoSize = true;
            this.labelRoles.Location = new System.Drawing.Point(12, 186);
            this.labelRoles.Text = "Roles in the selected database:";
            // 
            // gridRoles
            // 
            this.gridRoles.AllowUserToAddRows = false;
            this.gridRoles.AllowUserToDeleteRows = false;
            this.gridRoles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gridRoles.AutoGenerateColumns = false;
            this.gridRoles.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colRoleName, this.colAssigned });
            this.gridRoles.DataSource = this.bsRoles;
            this.gridRoles.Location = new System.Drawing.Point(12, 204);
            this.gridRoles.RowHeadersVisible = false;
            this.gridRoles.Size = new System.Drawing.Size(360, 160);
            this.gridRoles.TabIndex = 1;
            this.gridRoles.CurrentCellDirtyStateChanged += new System.EventHandler(this.grid_CurrentCellDirtyStateChanged);
            this.colRoleName.DataPropertyName = "roleName";
            this.colRoleName.HeaderText = "Role";
            this.colRoleName.ReadOnly = true;
            this.colRoleName.Width = 250;
            this.colAssigned.DataPropertyName = "assigned";
            this.colAssigned.HeaderText = "Member";
            this.colAssigned.Width = 80;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(216, 374);
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(297, 374);
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            // 
            // FormUserMapping
            // 
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(384, 409);
            this.Controls.Add(this.labelDatabases);
            this.Controls.Add(this.gridDatabases);
            this.Controls.Add(this.labelRoles);
            this.Controls.Add(this.gridRoles);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.bsDatabases)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsRoles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridDatabases)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridRoles)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
