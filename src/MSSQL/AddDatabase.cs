/*
 * Runs CREATE DATABASE on the given connection when Create is clicked, opening the connection just
 * for that call if it was closed.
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
    /// Asks the name of a new database and creates it on the server; the dialog closes with OK only
    /// when CREATE DATABASE worked, and stays open with the error otherwise.
    /// </summary>
    public class AddDatabase : Form
    {
        /// <summary>
        /// Supplied by the caller; this form leaves it open or closed as it found it.
        /// </summary>
        private OleDbConnection conn;

        public AddDatabase(OleDbConnection conn)
        {
            InitializeComponent();
            this.conn = conn;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Records whether this call opened the connection, so finally closes only a connection
            // it opened, on success and on failure alike.
            bool opened = false;
            try
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                    opened = true;
                }
                // A database name cannot be a parameter, so it goes in brackets with any closing
                // bracket doubled.
                using (OleDbCommand cmd = new OleDbCommand("CREATE DATABASE [" + textBoxName.Text.Trim().Replace("]", "]]") + "]", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                // buttonOK has no DialogResult of its own, so only this line closes the modal
                // form; after an exception the form stays open.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            finally
            {
                if (opened) conn.Close();
            }
        }

        #region Designer
        private Label labelName;
        private TextBox textBoxName;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// AcceptButton is buttonOK, so Enter also runs buttonOK_Click and the CREATE DATABASE
        /// command.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(12, 15);
            this.labelName.Text = "Database name:";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(105, 12);
            this.textBoxName.Size = new System.Drawing.Size(220, 20);
            this.textBoxName.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(169, 45);
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "Create";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(250, 45);
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            // 
            // AddDatabase
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(337, 80);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add new database";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
