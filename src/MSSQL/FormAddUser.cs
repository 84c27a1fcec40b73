/*
 * Lets the user choose between a SQL Server login, which takes a password, and a Windows login,
 * whose name can be picked with the object picker. The radio button, name and password boxes are
 * public fields for the code that shows the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace myOleDbExpress.MSSQL
{
    /// <summary>
    /// New login dialog: a SQL Server login with its password (rbSQL) or a Windows login, whose
    /// account can be picked with the object picker.
    /// </summary>
    public class FormAddUser : Form
    {
        public FormAddUser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only rbSQL has a handler; radio buttons in one container clear each other, so its
        /// CheckedChanged fires for either choice. The designer's start state, rbSQL checked and
        /// buttonPick disabled, matches it.
        /// </summary>
        private void rbSQL_CheckedChanged(object sender, EventArgs e)
        {
            textBoxPwd.Enabled = rbSQL.Checked;
            buttonPick.Enabled = !rbSQL.Checked;
        }

        /// <summary>
        /// The first picked account's name goes into the name box; a cancelled picker leaves it.
        /// </summary>
        private void buttonPick_Click(object sender, EventArgs e)
        {
            try
            {
                // The form's Handle is passed as the picker's owner window; a null or empty result
                // means nothing was picked. Only the first account is used even when several come
                // back.
                myOleDbExpress.AD.ADObject[] picked = new myOleDbExpress.AD.ObjectPickerWrapper().ShowObjectPicker(Handle);
                if (picked != null && picked.Length > 0)
                {
                    textBoxUsername.Text = picked[0].Name;
                }
            }
            catch (Exception ex)
            {
                // A picker failure is shown, and the name box keeps its text.
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        #region Designer
        public RadioButton rbSQL;
        private RadioButton rbWindows;
        private Label labelUsername;
        public TextBox textBoxUsername;
        private Button buttonPick;
        private Label labelPwd;
        public TextBox textBoxPwd;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// buttonOK closes the dialog through its DialogResult, without running any code of this
        /// form.
        /// </summary>
        private void InitializeComponent()
        {
            this.rbSQL = new System.Windows.Forms.RadioButton();
            this.rbWindows = new System.Windows.Forms.RadioButton();
            this.labelUsername = new System.Windows.Forms.Label();
            this.textBoxUsername = new System.Windows.Forms.TextBox();
            this.buttonPick = new System.Windows.Forms.Button();
            this.labelPwd = new System.Windows.Forms.Label();
            this.textBoxPwd = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // rbSQL
            // 
            this.rbSQL.AutoSize = true;
            this.rbSQL.Checked = true;
            this.rbSQL.Location = new System.Drawing.Point(12, 12);
            this.rbSQL.TabIndex = 0;
            this.rbSQL.TabStop = true;
            this.rbSQL.Text = "SQL Server login";
            this.rbSQL.CheckedChanged += new System.EventHandler(this.rbSQL_CheckedChanged);
            // 
            // rbWindows
            // 
            this.rbWindows.AutoSize = true;
            this.rbWindows.Location = new System.Drawing.Point(160, 12);
            this.rbWindows.TabIndex = 1;
            this.rbWindows.Text = "Windows login";
            // 
            // labelUsername
            // 
            this.labelUsername.AutoSize = true;
            this.labelUsername.Location = new System.Drawing.Point(12, 45);
            this.labelUsername.Text = "Login name:";
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.Location = new System.Drawing.Point(90, 42);
            this.textBoxUsername.Size = new System.Drawing.Size(200, 20);
            this.textBoxUsername.TabIndex = 2;
            // 
            // buttonPick
            // 
            this.buttonPick.Enabled = false;
            this.buttonPick.Location = new System.Drawing.Point(296, 40);
            this.buttonPick.Size = new System.Drawing.Size(30, 23);
            this.buttonPick.TabIndex = 3;
            this.buttonPick.Text = "...";
            this.buttonPick.Click += new System.EventHandler(this.buttonPick_Click);
            // 
            // labelPwd
            // 
            this.labelPwd.AutoSize = true;
            this.labelPwd.Location = new System.Drawing.Point(12, 74);
            this.labelPwd.Text = "Password:";
            // 
            // textBoxPwd
            // 
            this.textBoxPwd.Location = new System.Drawing.Point(90, 71);
            this.textBoxPwd.Size = new System.Drawing.Size(200, 20);
            this.textBoxPwd.TabIndex = 4;
            this.textBoxPwd.UseSystemPasswordChar = true;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(170, 106);
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 5;
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(251, 106);
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "Cancel";
            // 
            // FormAddUser
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(338, 141);
            this.Controls.Add(this.rbSQL);
            this.Controls.Add(this.rbWindows);
            this.Controls.Add(this.labelUsername);
            this.Controls.Add(this.textBoxUsername);
            this.Controls.Add(this.buttonPick);
            this.Controls.Add(this.labelPwd);
            this.Controls.Add(this.textBoxPwd);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add login";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
