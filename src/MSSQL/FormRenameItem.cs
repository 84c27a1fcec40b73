/*
 * Fills the text box with the current name, then on OK builds either an ALTER DATABASE statement
 * or an sp_rename call and runs it on the caller's connection. DialogResult is set only after the
 * statement runs without an exception.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace myOleDbExpress.MSSQL
{
    /// <summary>
    /// Asks a new name for a database, table, view or procedure and renames it on the server.
    /// OK closes the dialog only when the rename succeeded; an error is shown and the dialog stays.
    /// </summary>
    public class FormRenameItem : Form
    {
        public enum ItemType { database, TABLE_VIEW_Procedure }

        private OleDbConnection conn;
        private string currentName;
        private ItemType itemType;

        private Label labelName;
        private TextBox textBoxNewName;
        private Button butOK;
        private Button butCancel;

        public FormRenameItem(OleDbConnection conn, string name, ItemType itemType)
        {
            InitializeComponent();
            this.conn = conn;
            this.currentName = name;
            this.itemType = itemType;
            Text = "Rename " + name;
            labelName.Text = "New name of " + name + ":";
            textBoxNewName.Text = name;
        }

        private void butOK_Click(object sender, EventArgs e)
        {
            string newName = textBoxNewName.Text;
            // The server window keeps its connection closed between actions, the database window
            // keeps it open; it is left as it was found.
            bool opened = false;
            try
            {
                // opened records that this handler did the Open, so finally closes only a
                // connection it opened itself.
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                    opened = true;
                }
                using (OleDbCommand cmd = new OleDbCommand("", conn))
                {
                    if (itemType == ItemType.database)
                    {
                        // Doubling each ] keeps a name inside its brackets: a name x]y becomes
                        // [x]]y].
                        cmd.CommandText = "ALTER DATABASE [" + currentName.Replace("]", "]]") + "] MODIFY NAME = [" + newName.Replace("]", "]]") + "]";
                    }
                    else
                    {
                        // OleDb binds ? markers by position, so the two parameters must be added
                        // in this order, old name first and new name second.
                        cmd.CommandText = "EXEC sp_rename ?, ?";
                        cmd.Parameters.Add("@objname", OleDbType.VarWChar).Value = currentName;
                        cmd.Parameters.Add("@newname", OleDbType.VarWChar).Value = newName;
                    }
                    cmd.ExecuteNonQuery();
                }
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (opened)
                    conn.Close();
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Enter goes to butOK, which has no DialogResult of its own, so it runs butOK_Click
        /// instead of closing the form. Esc goes to butCancel, which closes the form with Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxNewName = new System.Windows.Forms.TextBox();
            this.butOK = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // labelName
            //
            this.labelName.AutoEllipsis = true;
            this.labelName.Location = new System.Drawing.Point(12, 9);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(310, 18);
            //
            // textBoxNewName
            //
            this.textBoxNewName.Location = new System.Drawing.Point(12, 30);
            this.textBoxNewName.Name = "textBoxNewName";
            this.textBoxNewName.Size = new System.Drawing.Size(310, 20);
            this.textBoxNewName.TabIndex = 0;
            //
            // butOK
            //
            this.butOK.Location = new System.Drawing.Point(166, 62);
            this.butOK.Name = "butOK";
            this.butOK.Size = new System.Drawing.Size(75, 23);
            this.butOK.TabIndex = 1;
            this.butOK.Text = "OK";
            this.butOK.Click += new System.EventHandler(this.butOK_Click);
            //
            // butCancel
            //
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Location = new System.Drawing.Point(247, 62);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(75, 23);
            this.butCancel.TabIndex = 2;
            this.butCancel.Text = "Cancel";
            //
            // FormRenameItem
            //
            this.AcceptButton = this.butOK;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(334, 97);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textBoxNewName);
            this.Controls.Add(this.butOK);
            this.Controls.Add(this.butCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormRenameItem";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
