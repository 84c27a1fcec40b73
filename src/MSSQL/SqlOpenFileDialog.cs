/*
 * Lets the user pick a file on the SQL server's own disks by running xp_fixeddrives and xp_dirtree
 * over the given OleDb connection. On first show the drive list is loaded, then the kept folder is
 * listed again or the first drive is selected, which lists its root. ListDirectory is the only
 * place that reads a folder: it applies the filter extension and, only after a successful read,
 * updates selectedDirectory, the path box and the list. Folder rows differ from file rows only by
 * their "Folder" type text. OK opens a selected folder or accepts a typed name, which SelectedFile
 * joins to the current folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;

namespace myOleDbExpress.MSSQL
{
    /// <summary>
    /// Open-file dialog over the SQL server's own file system: the drives come from xp_fixeddrives,
    /// the folders and files from xp_dirtree, both read through the connection. The last folder is
    /// kept while the instance lives.
    /// </summary>
    public class SqlOpenFileDialog : Form
    {
        /// <summary>
        /// Indexed by the position in comboBoxFilter, so order and count must match the items the
        /// constructor adds; the null at index 3 ("All files") turns the extension check off.
        /// </summary>
        private static readonly string[] filterExtensions = { ".mdf", ".ndf", ".ldf", null };
        /// <summary>
        /// The dialog does not own this connection: it opens it only when it is closed and closes
        /// it again after each query.
        /// </summary>
        private OleDbConnection conn;
        // Third argument of xp_dirtree: 1 lists the files as well as the folders.
        private int fileFlag;
        /// <summary>
        /// Empty until the first successful listing; while empty, a drive selection is listed and
        /// Up does nothing.
        /// </summary>
        private string selectedDirectory = "";

        public SqlOpenFileDialog(OleDbConnection conn, int fileFlag)
        {
            InitializeComponent();
            this.conn = conn;
            this.fileFlag = fileFlag;
            comboBoxFilter.Items.AddRange(new object[] {
                "Primary data files (*.mdf)", "Secondary data files (*.ndf)", "Log files (*.ldf)", "All files (*.*)" });
            // This fires comboBoxFilter_SelectedIndexChanged, which lists nothing yet because the
            // form is not visible and no folder is kept.
            comboBoxFilter.SelectedIndex = 0;
        }

        /// <summary>The folder on the server whose content is listed.</summary>
        public string SelectedDirectory
        {
            get { return selectedDirectory; }
        }

        /// <summary>Full server path of the chosen file.</summary>
        public string SelectedFile
        {
            // Example: folder "C:\Data" and name "db.mdf" give "C:\Data\db.mdf"; with no folder
            // yet, only the name is returned.
            get { return CombinePath(selectedDirectory, textBoxFileName.Text); }
        }

        #region private
        /// <summary>
        /// Server paths are joined with the separator their root uses, so a Windows server's
        /// "C:\" and a Unix root "/" both work whatever the client's own separator is.
        /// </summary>
        private static string CombinePath(string dir, string name)
        {
            // Example: "C:\" already ends with '\', giving "C:\a.mdf"; "/var/opt" has no
            // backslash, so '/' is used, giving "/var/opt/a.mdf".
            char sep = dir.IndexOf('\\') >= 0 ? '\\' : '/';
            return (dir.Length == 0 || dir[dir.Length - 1] == sep) ? dir + name : dir + sep + name;
        }

        /// <summary>
        /// Example: "C:\Data\Sub\" is trimmed to "C:\Data\Sub" and cut at the last '\' to
        /// "C:\Data". From "C:\Data" the cut gives "C:", which is shorter than the root "C:\", so
        /// the root is returned.
        /// </summary>
        private string ParentPath(string dir)
        {
            string root = comboBoxDrives.SelectedItem as string ?? "";
            char sep = dir.IndexOf('\\') >= 0 ? '\\' : '/';
            string parent = dir.TrimEnd(sep);
            parent = parent.Substring(0, Math.Max(0, parent.LastIndexOf(sep)));
            // Going above the drive's root stays on the root.
            return parent.Length < root.Length ? root : parent;
        }

        /// <summary>Opens the connection when it is closed and returns whether it did.</summary>
        private bool OpenConn()
        {
            // Returns false so that callers leave an already open connection open.
            if (conn.State == ConnectionState.Open)
            {
                return false;
            }
            conn.Open();
            return true;
        }

        private void LoadDrives()
        {
            // There is no catch here: an error goes to the VisibleChanged handler, which shows it.
            bool opened = OpenConn();
            try
            {
                using (OleDbCommand cmd = new OleDbCommand("EXEC master.dbo.xp_fixeddrives", conn))
                using (OleDbDataReader rd = cmd.ExecuteReader())
                {
                    while (rd.Read())
                    {
                        // A drive letter such as C stands for the root C:\; anything longer is
                        // taken as the root path itself.
                        string drive = rd["drive"].ToString().Trim();
                        // Example: "C" becomes "C:\".
                        comboBoxDrives.Items.Add(drive.Length == 1 && char.IsLetter(drive[0]) ? drive + ":\\" : drive);
                    }
                }
            }
            finally
            {
                if (opened) conn.Close();
            }
        }

        private void ListDirectory(string dir)
        {
            List<string> folders = new List<string>();
            List<string> files = new List<string>();
            // Math.Max turns a SelectedIndex of -1 into 0, the .mdf filter.
            string ext = filterExtensions[Math.Max(0, comboBoxFilter.SelectedIndex)];
            bool opened = false;
            try
            {
                // Opened inside the try, so a failure to open is shown like a failed query.
                opened = OpenConn();
                // The arguments are path, depth 1 (direct children only) and the file flag. OleDb
                // binds "?" placeholders by position, so the parameters must be added in this
                // order; their names are not used.
                using (OleDbCommand cmd = new OleDbCommand("EXEC master.dbo.xp_dirtree ?, 1, ?", conn))
                {
                    cmd.Parameters.AddWithValue("@dir", dir);
                    cmd.Parameters.AddWithValue("@file", fileFlag);
                    using (OleDbDataReader rd = cmd.ExecuteReader())
                    {
                        while (rd.Read())
                        {
                            string name = rd["subdirectory"].ToString();
                            // Without the file flag xp_dirtree returns no "file" column: all rows
                            // are folders then.
                            if (rd.FieldCount > 2 && Convert.ToInt32(rd["file"]) == 1)
                            {
                                // The filter applies only to files; folders are always listed.
                                if (ext == null || name.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
                                {
                                    files.Add(name);
                                }
                            }
                            else
                            {
                                folders.Add(name);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Returning here leaves selectedDirectory and the list on the previous folder, so
                // a path that cannot be read changes nothing.
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            finally
            {
                if (opened) conn.Close();
            }
            selectedDirectory = dir;
            textBoxPath.Text = dir;
            // Folders are shown before files, each group sorted without regard to case.
            folders.Sort(StringComparer.OrdinalIgnoreCase);
            files.Sort(StringComparer.OrdinalIgnoreCase);
            listViewFiles.BeginUpdate();
            listViewFiles.Items.Clear();
            foreach (string folder in folders)
            {
                // IsFolderItem checks this exact text, so the two must stay the same.
                listViewFiles.Items.Add(folder).SubItems.Add("Folder");
            }
            foreach (string file in files)
            {
                listViewFiles.Items.Add(file).SubItems.Add("File");
            }
            listViewFiles.EndUpdate();
        }

        private bool IsFolderItem(ListViewItem item)
        {
            return item.SubItems.Count > 1 && item.SubItems[1].Text == "Folder";
        }

        /// <summary>
        /// Each time the dialog shows, the drives are read once and the kept folder is listed
        /// again with the current filter.
        /// </summary>
        private void SqlOpenFileDialog_VisibleChanged(object sender, EventArgs e)
        {
            // VisibleChanged also fires when the dialog hides; there is nothing to do then.
            if (!Visible)
            {
                return;
            }
            try
            {
                // Drives are read only while the combo is empty, so a dialog shown again reuses
                // them.
                if (comboBoxDrives.Items.Count == 0)
                {
                    LoadDrives();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            // Listing again picks up filter changes made while hidden and changes on the server.
            if (selectedDirectory.Length > 0)
            {
                ListDirectory(selectedDirectory);
            }
            else if (comboBoxDrives.Items.Count > 0)
            {
                // This fires comboBoxDrives_SelectedIndexChanged, which lists the drive's root
                // because no folder is kept yet.
                comboBoxDrives.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Fires only for a choice the user makes, so the root is listed even when a folder is
        /// already kept.
        /// </summary>
        private void comboBoxDrives_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ListDirectory((string)comboBoxDrives.SelectedItem);
        }

        private void comboBoxDrives_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A selection made in code lists the drive only before any folder is kept, so it never
            // replaces the kept folder.
            if (selectedDirectory.Length == 0 && comboBoxDrives.SelectedItem != null)
            {
                ListDirectory((string)comboBoxDrives.SelectedItem);
            }
        }

        private void comboBoxFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The Visible check skips the change made in the constructor.
            if (Visible && selectedDirectory.Length > 0)
            {
                ListDirectory(selectedDirectory);
            }
        }

        private void buttonUp_Click(object sender, EventArgs e)
        {
            if (selectedDirectory.Length > 0)
            {
                // On a root, ParentPath returns the root, so Up lists the same folder again.
                ListDirectory(ParentPath(selectedDirectory));
            }
        }

        private void listViewFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selecting a folder leaves the typed file name as it is.
            if (listViewFiles.SelectedItems.Count == 1 && !IsFolderItem(listViewFiles.SelectedItems[0]))
            {
                textBoxFileName.Text = listViewFiles.SelectedItems[0].Text;
            }
        }

        private void listViewFiles_DoubleClick(object sender, EventArgs e)
        {
            // A double-click does what Open does.
            buttonOK_Click(sender, e);
        }

        /// <summary>
        /// A selected folder is opened; a file name closes the dialog with OK.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // A selected folder takes precedence over a typed name.
            if (listViewFiles.SelectedItems.Count == 1 && IsFolderItem(listViewFiles.SelectedItems[0]))
            {
                ListDirectory(CombinePath(selectedDirectory, listViewFiles.SelectedItems[0].Text));
            }
            else if (textBoxFileName.Text.Trim().Length > 0)
            {
                // Setting DialogResult closes the modal dialog. A blank name does nothing, but
                // SelectedFile uses the untrimmed text.
                DialogResult = DialogResult.OK;
            }
        }
        #endregion

        #region Designer
        private Label labelLookIn;
        private ComboBox comboBoxDrives;
        private Button buttonUp;
        private TextBox textBoxPath;
        private ListView listViewFiles;
        private ColumnHeader columnName;
        private ColumnHeader columnType;
        private Label labelFileName;
        private TextBox textBoxFileName;
        private Label labelFilter;
        /// <summary>
        /// Public, so a caller can choose the filter before showing the dialog; its item order must
        /// match filterExtensions.
        /// </summary>
        public ComboBox comboBoxFilter;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// The constructor adds the filter items only after this runs, because comboBoxFilter is
        /// created here.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelLookIn = new System.Windows.Forms.Label();
            this.comboBoxDrives = new System.Windows.Forms.ComboBox();
            this.buttonUp = new System.Windows.Forms.Button();
            this.textBoxPath = new System.Windows.Forms.TextBox();
            this.listViewFiles = new System.Windows.Forms.ListView();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnType = new System.Windows.Forms.ColumnHeader();
            this.labelFileName = new System.Windows.Forms.Label();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.labelFilter = new System.Windows.Forms.Label();
            this.comboBoxFilter = new System.Windows.Forms.ComboBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelLookIn
            // 
            this.labelLookIn.AutoSize = true;
            this.labelLookIn.Location = new System.Drawing.Point(12, 15);
            this.labelLookIn.Text = "Look in:";
            // 
            // comboBoxDrives
            // 
            this.comboBoxDrives.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDrives.Location = new System.Drawing.Point(90, 12);
            this.comboBoxDrives.Size = new System.Drawing.Size(300, 21);
            this.comboBoxDrives.TabIndex = 0;
            this.comboBoxDrives.SelectedIndexChanged += new System.EventHandler(this.comboBoxDrives_SelectedIndexChanged);
            this.comboBoxDrives.SelectionChangeCommitted += new System.EventHandler(this.comboBoxDrives_SelectionChangeCommitted);
            // 
            // buttonUp
            // 
            this.buttonUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonUp.Location = new System.Drawing.Point(397, 11);
            this.buttonUp.Size = new System.Drawing.Size(75, 23);
            this.buttonUp.TabIndex = 1;
            this.buttonUp.Text = "Up";
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // textBoxPath
            // 
            this.textBoxPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPath.Location = new System.Drawing.Point(12, 40);
            this.textBoxPath.ReadOnly = true;
            this.textBoxPath.Size = new System.Drawing.Size(460, 20);
            this.textBoxPath.TabIndex = 2;
            // 
            // listViewFiles
            // 
            this.listViewFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.columnName, this.columnType });
            this.listViewFiles.FullRowSelect = true;
            this.listViewFiles.HideSelection = false;
            this.listViewFiles.Location = new System.Drawing.Point(12, 66);
            this.listViewFiles.MultiSelect = false;
            this.listViewFiles.Size = new System.Drawing.Size(460, 220);
            this.listViewFiles.TabIndex = 3;
            this.listViewFiles.View = System.Windows.Forms.View.Details;
            this.listViewFiles.SelectedIndexChanged += new System.EventHandler(this.listViewFiles_SelectedIndexChanged);
            this.listViewFiles.DoubleClick += new System.EventHandler(this.listViewFiles_DoubleClick);
            this.columnName.Text = "Name";
            this.columnName.Width = 340;
            this.columnType.Text = "Type";
            this.columnType.Width = 90;
            // 
            // labelFileName
            // 
            this.labelFileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelFileName.AutoSize = true;
            this.labelFileName.Location = new System.Drawing.Point(12, 298);
            this.labelFileName.Text = "File name:";
            // 
            // textBoxFileName
            // 
            this.textBoxFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxFileName.Location = new System.Drawing.Point(90, 295);
            this.textBoxFileName.Size = new System.Drawing.Size(300, 20);
            this.textBoxFileName.TabIndex = 4;
            // 
            // labelFilter
            // 
            this.labelFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelFilter.AutoSize = true;
            this.labelFilter.Location = new System.Drawing.Point(12, 327);
            this.labelFilter.Text = "Files of type:";
            // 
            // comboBoxFilter
            // 
            this.comboBoxFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFilter.Location = new System.Drawing.Point(90, 324);
            this.comboBoxFilter.Size = new System.Drawing.Size(300, 21);
            this.comboBoxFilter.TabIndex = 5;
            this.comboBoxFilter.SelectedIndexChanged += new System.EventHandler(this.comboBoxFilter_SelectedIndexChanged);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(397, 293);
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 6;
            this.buttonOK.Text = "Open";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(397, 322);
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Cancel";
            // 
            // SqlOpenFileDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(484, 357);
            this.Controls.Add(this.labelLookIn);
            this.Controls.Add(this.comboBoxDrives);
            this.Controls.Add(this.buttonUp);
            this.Controls.Add(this.textBoxPath);
            this.Controls.Add(this.listViewFiles);
            this.Controls.Add(this.labelFileName);
            this.Controls.Add(this.textBoxFileName);
            this.Controls.Add(this.labelFilter);
            this.Controls.Add(this.comboBoxFilter);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Open file on the server";
            this.VisibleChanged += new System.EventHandler(this.SqlOpenFileDialog_VisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
