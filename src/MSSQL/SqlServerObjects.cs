/*
 * Shows a SQL Server instance as a tree of user databases, their database users and the server
 * logins, and runs administrative T-SQL through one shared OleDb connection. RefreshObjects
 * rebuilds the whole tree from the system tables and needs the connection already open, so each
 * caller opens it first and closes it afterwards. It is called after attach, detach, drop, login
 * and mapping changes. Menu and context-menu handlers read the selected tree node to decide which
 * database or login to act on, build statements with quotes or brackets doubled, and show a
 * message box on error. Database nodes are children of databasesNode, login nodes children of
 * loginsNode, and database-user nodes carry a SqlDbUser in Tag; a node's image index also records
 * its kind, which removeLogin reads back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace myOleDbExpress.MSSQL
{
    /// <summary>
    /// Holds one connection for the form's lifetime and opens and closes it around each operation
    /// rather than keeping it open between them.
    /// </summary>
    public class SqlServerObjects : Form
    {
        #region construct dispose

        /// <summary>
        /// Needs conn closed on entry, because it calls Open; the tree is filled before the form is
        /// shown and the connection is closed again afterwards. An error while loading is not
        /// caught here and reaches whoever creates the form.
        /// </summary>
        public SqlServerObjects(OleDbConnection conn)
        {
            // Creates the tree and menus that RefreshObjects fills next.
            InitializeComponent();

            this.conn = conn;

            conn.Open();
            RefreshObjects();
            conn.Close();
        }

        /// <summary>
        /// Disposes the designer container, which holds the context menu and image list; the base
        /// Form releases the controls in its Controls collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region objects
        /// <summary>
        /// Image index of a SQL (non-Windows) login or user. removeLogin compares a node's
        /// ImageIndex with it to choose between sp_droplogin and sp_revokelogin, so it must stay in
        /// step with the image list key order.
        /// </summary>
        private const int sqlUserIndex = 5;
        /// <summary>
        /// Shared by every handler and by the dialogs opened from here; it is normally closed
        /// between operations, and each handler opens it before running statements.
        /// </summary>
        System.Data.OleDb.OleDbConnection conn;
        /// <summary>
        /// Both root nodes are recreated by each RefreshObjects; handlers compare
        /// SelectedNode.Parent with them by reference to tell database nodes from login nodes.
        /// </summary>
        TreeNode databasesNode;
        TreeNode loginsNode;
        private SqlOpenFileDialog sfod;
        #endregion

        #region private
        /// <summary>
        /// Requires conn to be open. Clears and rebuilds the tree in three passes over one command:
        /// database names, then the users of each database, then the logins, with each reader
        /// closed before the next query starts.
        /// </summary>
        private void RefreshObjects()
        {
            treeViewObjects.Nodes.Clear();
            // The root is recreated on each refresh, so databasesNode refers to the current tree;
            // image 0 is the "dbs" key.
            databasesNode = treeViewObjects.Nodes.Add("Databases");
            databasesNode.ImageIndex = databasesNode.SelectedImageIndex = 0;

            using (OleDbCommand cmd = new OleDbCommand("SELECT name FROM master.dbo.sysdatabases", conn))
            {
                OleDbDataReader reader;
                string asDbName;
                TreeNode currDbNode;
                TreeNode usersNode;
                SqlDbUser user;
                TreeNode userNode;
                string asLoginName;
                TreeNode loginNode;

                try
                {
                    reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        asDbName = reader["name"].ToString();
                        // The name is lower-cased before the compare, so the four system databases
                        // are skipped whatever their case; only user databases get a node, with
                        // image 1 ("db").
                        switch (asDbName.ToLower())
                        {
                            case "master":
                            case "model":
                            case "tempdb":
                            case "msdb":
                                break;
                            default:
                                currDbNode = databasesNode.Nodes.Add(asDbName);
                                currDbNode.ImageIndex = currDbNode.SelectedImageIndex = 1;
                                break;
                        }
                    }
                    reader.Close();
                    databasesNode.Expand();

                    // Runs after the name reader is closed, so the database list is complete
                    // before any USE changes the connection's current database.
                    foreach (TreeNode node in databasesNode.Nodes)
                    {
                        usersNode = node.Nodes.Add("Users");
                        try
                        {
                            usersNode.ImageIndex = usersNode.SelectedImageIndex = 2;
                            // USE switches the connection to this database so sysusers is read
                            // from it; a ']' in the name is doubled, e.g. a]b becomes [a]]b]. Only
                            // users with hasdbaccess=1 are listed, sorted by name.
                            cmd.CommandText = "USE [" + node.Text.Replace("]", "]]") + "]\r\n" +
                                "SELECT name, isntuser, isntgroup, SID FROM sysusers " +
                                    "WHERE hasdbaccess=1 ORDER BY name";
                            reader = cmd.ExecuteReader();
                            while (reader.Read())
                            {
                                // isntuser and isntgroup are cast to int and compared with 1, and
                                // SID is read as a byte array. The node text comes from
                                // SqlDbUser.ToString, and the object is kept in Tag for
                                // removeLogin and the menu handlers.
                                user = new SqlDbUser(reader["name"].ToString(), ((int)reader["isntuser"] == 1), ((int)reader["isntgroup"] == 1), ((byte[])reader["SID"]));

                                userNode = usersNode.Nodes.Add(user.ToString());
                                userNode.Tag = user;
                                // The first matching branch wins: an invalid user other than dbo
                                // gets image 6 ("remlogin") even if it is also a Windows group or
                                // user; otherwise a group gets 3, a Windows user 4, and anything
                                // else the SQL user image.
                                if (!user.IsValid && (user.SqlUserName != "dbo"))
                                {
                                    userNode.ImageIndex = userNode.SelectedImageIndex = 6;
                                }
                                else if (user.IsNtGroup)
                                {
                                    userNode.ImageIndex = userNode.SelectedImageIndex = 3;
                                }
                                else if (user.IsNtUser)
                                {
                                    userNode.ImageIndex = userNode.SelectedImageIndex = 4;
                                }
                                else
                                {
                                    userNode.ImageIndex = userNode.SelectedImageIndex = sqlUserIndex;
                                }
                            }
                            reader.Close();
                        }
                        catch
                        {
                            // A failed read leaves the reader open, and the command runs no other query until it is closed.
                            reader.Close();
                            // A database whose users cannot be read keeps its node but loses its
                            // Users child and shows image 7 ("dboffline"); the loop then goes on
                            // with the next database.
                            node.Nodes.Remove(usersNode);
                            node.ImageIndex = node.SelectedImageIndex = 7;
                        }
                    }

                    loginsNode = treeViewObjects.Nodes.Add("Logins");
                    loginsNode.ImageIndex = loginsNode.SelectedImageIndex = 2;
                    // USE [master] moves the connection back, because the previous pass left it on
                    // the last database read. Logins get the same group, Windows user, SQL user
                    // image order as database users, without the invalid case.
                    cmd.CommandText = "USE [master]\r\n" +
                                "SELECT loginname, isntuser, isntgroup FROM master.dbo.syslogins " +
                                    "WHERE hasaccess=1 ORDER BY loginname";
                    reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        asLoginName = reader["loginname"].ToString();
                        loginNode = loginsNode.Nodes.Add(asLoginName);
                        if ((int)reader["isntgroup"] == 1)
                        {
                            loginNode.ImageIndex = loginNode.SelectedImageIndex = 3;
                        }
                        else if ((int)reader["isntuser"] == 1)
                        {
                            loginNode.ImageIndex = loginNode.SelectedImageIndex = 4;
                        }
                        else
                        {
                            loginNode.ImageIndex = loginNode.SelectedImageIndex = sqlUserIndex;
                        }
                    }
                    reader.Close();
                }
                finally
                {
                    cmd.Dispose();
                }
            }
            // Reached only when every query succeeded; an error in any pass propagates to the
            // caller after the finally, leaving the tree partly built.
            loginsNode.Expand();
        }
        /// <summary>
        /// Attaches a database from its primary data file in three steps: pick the file through
        /// sfod, read the database name and file list from it with dbcc checkprimaryfile, then let
        /// the user edit them in FormSqlAttachDb and run sp_attach_db. A failure while reading the
        /// file is shown, and the attach dialog still opens with whatever was filled in.
        /// </summary>
        private void attachDb_Click(object sender, EventArgs e)
        {
            FormSqlAttachDb fAttachDb = new FormSqlAttachDb();
            using (OleDbCommand cmd = new OleDbCommand("", conn))
            {
                try
                {
                    // The file dialog is built once for this window and its connection, so its last
                    // directory is kept between attaches.
                    if (sfod == null)
                    {
                        sfod = new SqlOpenFileDialog(conn, 1);
                    }
                    // Filter 0 is selected while the user picks the file; after OK the last filter
                    // is selected before sfod is handed to the attach dialog.
                    sfod.comboBoxFilter.SelectedIndex = 0;
                    // Cancel leaves the method before the connection has been opened.
                    if (sfod.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }

                    fAttachDb.sfod = sfod;
                    sfod.comboBoxFilter.SelectedIndex = sfod.comboBoxFilter.Items.Count - 1;

                    string asFilePath = sfod.SelectedDirectory;
                    // The default name is the file name without its extension, e.g.
                    // D:\data\Sales.mdf gives Sales; it is replaced below if the file reports its
                    // own database name.
                    string asDbName = Path.GetFileNameWithoutExtension(sfod.SelectedFile);

                    List<string> listfiles = new List<string>();
                    try
                    {
                        // Opened here and left open through the attach dialog; the second try
                        // reuses it if it is still open, and the close at the end of the method
                        // releases it.
                        conn.Open();
                        cmd.CommandText = "dbcc checkprimaryfile (N'" + sfod.SelectedFile.Replace("'", "''") + "' , 2)";
                        OleDbDataReader rd = cmd.ExecuteReader();
                        while (rd.Read())
                        {
                            // The property text has trailing white space trimmed and is
                            // lower-cased before the compare; the loop stops at the first match.
                            if (rd["property"].ToString().TrimEnd(null).ToLower() == "database name")
                            {
                                asDbName = rd["value"].ToString();
                                break;
                            }
                        }
                        rd.Close();

                        fAttachDb.textBoxDbName.Text = asDbName;
                        cmd.CommandText = "dbcc checkprimaryfile (N'" + sfod.SelectedFile.Replace("'", "''") + "' , 3)";
                        rd = cmd.ExecuteReader();
                        while (rd.Read())
                        {
                            string asTempFileName = rd["filename"].ToString().TrimEnd(null);
                            // Only the file name of each path stored in the file is kept, joined
                            // with the folder the user picked: C:\old\Sales_log.ldf with folder
                            // D:\data becomes D:\data\Sales_log.ldf.
                            asTempFileName = Path.Combine(asFilePath, Path.GetFileName(asTempFileName));
                            listfiles.Add(asTempFileName);
                        }
                        rd.Close();

                        foreach (string asFile in listfiles)
                        {
                            fAttachDb.ListFiles.Items.Add(asFile);
                        }

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }


                try
                {
                    // Shown even after a read error above, with whatever name and files were
                    // filled in by then.
                    if (fAttachDb.ShowDialog() == DialogResult.OK)
                    {
                        if (conn.State != ConnectionState.Open)
                        {
                            conn.Open();
                        }
                        // The statement is the database name followed by one N'...' argument per
                        // listed file, in list order, with ' doubled: name a'b and one file gives
                        // EXEC master.dbo.sp_attach_db N'a''b', N'D:\data\x.mdf'.
                        cmd.CommandText = "EXEC master.dbo.sp_attach_db N'" + fAttachDb.textBoxDbName.Text.Replace("'", "''") + "'";
                        foreach (string item in fAttachDb.ListFiles.Items)
                        {
                            cmd.CommandText += ", N'" + item.Replace("'", "''") + "'";
                        }
                        cmd.ExecuteNonQuery();

                        // RefreshObjects runs on the still-open connection; the close after the
                        // catch follows it.
                        RefreshObjects();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                // Closes whether the attach ran, failed or was cancelled, since the earlier read
                // may have left the connection open.
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
        }
        /// <summary>
        /// Requires cmd on an open connection and overwrites its CommandText. Returns true only
        /// when other sessions use the database and the user cancels the kill prompt; it returns
        /// false when none are found or after they have been killed, and callers go ahead only on
        /// false.
        /// </summary>
        private static bool cancelDueExistingConnections(OleDbCommand cmd, string asdbname)
        {
            // db_id turns the name into the id matched against sysprocesses.dbid; the name is put
            // inside quotes with ' doubled.
            cmd.CommandText = "SELECT DISTINCT spid, hostname, program_name, loginame FROM master.dbo.sysprocesses " +
                            "WHERE dbid = db_id('" + asdbname.Replace("'", "''") + "')";
            string msg;
            bool ret;
            using (OleDbDataReader rd = cmd.ExecuteReader())
            {
                msg = "";
                List<string> spid = new List<string>();

                while (rd.Read())
                {
                    // DISTINCT covers all four columns, so one spid can come back in several rows;
                    // the list keeps each spid once so it is killed once, while the message lists
                    // every row.
                    if (!spid.Contains(rd["spid"].ToString()))
                    {
                        spid.Add(rd["spid"].ToString());
                    }
                    msg += string.Format("Host: {0}, Login: {1}, Application: {2}\r\n",
                        rd["hostname"].ToString().TrimEnd(null),
                        rd["loginame"].ToString().TrimEnd(null),
                        rd["program_name"].ToString().TrimEnd(null));
                }
                rd.Close();
                if (msg.Length > 0)
                {
                    msg = "Following connections will be killed:\r\n" + msg;
                    if (MessageBox.Show(msg, "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                    {
                        // Each collected spid is sent to KILL in turn through the same command.
                        foreach (string item in spid)
                        {
                            cmd.CommandText = "KILL " + item;
                            cmd.ExecuteNonQuery();
                        }
                        // Pauses for 1000 ms after the kills before control returns to the
                        // caller's statement.
                        System.Threading.Thread.Sleep(1000);
                        ret = false;
                    }
                    else
                    {
                        ret = true;
                    }
                }
                else
                {
                    ret = false;
                }

            }
            return ret;
        }

        /// <summary>
        /// Shared by the Detach and Drop items of both menus; the sender decides which statement
        /// runs. Any failure to read a database selection, including a null SelectedNode, lands in
        /// the catch and shows the same prompt.
        /// </summary>
        private void detach_drop_Click(object sender, EventArgs e)
        {
            string asDbName;
            try
            {
                if (treeViewObjects.SelectedNode.Parent != databasesNode)
                {
                    throw new Exception();
                }
                else
                {
                    asDbName = treeViewObjects.SelectedNode.Text;
                }
            }
            catch
            {
                MessageBox.Show("Select database first", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            using (OleDbCommand cmd = new OleDbCommand("", conn))
            {
                // Opened outside the try, so a failed Open is not caught here; once it is open,
                // the finally closes it whatever happens.
                conn.Open();
                try
                {
                    // Drop or detach runs only when the check returns false, that is when nothing
                    // was connected or the connections were killed.
                    if (!cancelDueExistingConnections(cmd, asDbName))
                    {
                        string confirmMsg;
                        // Compared by reference with the menu items: mainDrop and ctxDrop mean
                        // DROP DATABASE, and any other sender, such as the Detach items, means
                        // sp_detach_db.
                        if ((sender == mainDrop) || (sender == ctxDrop))
                        {
                            //drop
                            cmd.CommandText = "DROP DATABASE [" + asDbName.Replace("]", "]]") + "]";
                            confirmMsg = cmd.CommandText + " ?";
                        }
                        else
                        {
                            //detach
                            confirmMsg = "DETACH DATABASE [" + asDbName + "] ?";
                            cmd.CommandText = "EXEC master.dbo.sp_detach_db N'" + asDbName.Replace("'", "''") + "'";
                        }
                        // This confirmation comes after the connection check and any kills it
                        // made.
                        if (MessageBox.Show(confirmMsg, "Confirm", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                        {
                            cmd.ExecuteNonQuery();
                            RefreshObjects();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                finally
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Enables Open, Drop, Detach and Shrink in the Databases menu only while a database node
        /// is selected; the root, user and login nodes disable them. Attach and Add new DB are left
        /// as they are.
        /// </summary>
        private void mainDatabase_Opening(object sender, EventArgs e)
        {
            if ((treeViewObjects.SelectedNode != null) && (treeViewObjects.SelectedNode.Parent == databasesNode))
            {
                mainOpen.Enabled = mainDrop.Enabled = mainDetach.Enabled = mainShrink.Enabled =
                    true;
            }
            else
            {
                mainOpen.Enabled = mainDrop.Enabled = mainDetach.Enabled = mainShrink.Enabled =
                    false;
            }
        }
        /// <summary>
        /// Mapping needs a server login node; Remove also accepts a database user node, recognised
        /// by the SqlDbUser in its Tag.
        /// </summary>
        private void mainLogins_DropDownOpening(object sender, EventArgs e)
        {
            if ((treeViewObjects.SelectedNode != null) && (treeViewObjects.SelectedNode.Parent == loginsNode))
            {
                mainLoginProps.Enabled = true;
            }
            else
            {
                mainLoginProps.Enabled = false;
            }
            if ((treeViewObjects.SelectedNode != null) &&
                ((treeViewObjects.SelectedNode.Parent == loginsNode) || (treeViewObjects.SelectedNode.Tag is SqlDbUser)))
            {
                mainRemoveLogin.Enabled = true;
            }
            else
            {
                mainRemoveLogin.Enabled = false;
            }
        }

        /// <summary>
        /// Selects the node under the pointer on any mouse button, so a right-click selects the
        /// node the context menu opens on, and the handlers read that node through SelectedNode. A
        /// click on empty space keeps the previous selection.
        /// </summary>
        private void treeViewObjects_MouseDown(object sender, MouseEventArgs e)
        {
            TreeNode node = treeViewObjects.GetNodeAt(e.X, e.Y);
            if (node != null)
            {
                treeViewObjects.SelectedNode = node;
            }
        }

        /// <summary>
        /// Shows items by what is selected: the Databases root gets Attach, Add new DB and Server
        /// Info; database nodes add Open, Detach, Drop and Shrink; the Logins root gets Add; login
        /// and database-user nodes get Remove; login nodes get Mapping. Rename, export, Database
        /// info and Jobs show on any selection but the root, so their handlers check the selection
        /// again.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool ctxAttachVisible = treeViewObjects.SelectedNode == databasesNode;

            ctxAttach.Visible = ctxAttachVisible;
            toolAddNewDatabase.Visible = ctxAttachVisible;
            scriptAllObjectToolStripMenuItem.Visible = !ctxAttachVisible;
            infoToolStripMenuItem1.Visible = ctxAttachVisible;
            renameToolStripMenuItem.Visible = !ctxAttachVisible;
            databaseInfoToolStripMenuItem.Visible = jobsToolStripMenuItem.Visible = !ctxAttachVisible;

            ctxOpen.Visible = ctxDetach.Visible = ctxDrop.Visible = ctxShrink.Visible =
                ((treeViewObjects.SelectedNode != null) && (treeViewObjects.SelectedNode.Parent == databasesNode));

            ctxAddLogin.Visible = treeViewObjects.SelectedNode == loginsNode;

            if ((treeViewObjects.SelectedNode != null) &&
                ((treeViewObjects.SelectedNode.Parent == loginsNode) || (treeViewObjects.SelectedNode.Tag is SqlDbUser)))
            {
                ctxRemoveLogin.Visible = true;
            }
            else
            {
                ctxRemoveLogin.Visible = false;
            }

            ctxMapping.Visible = treeViewObjects.SelectedNode != null && treeViewObjects.SelectedNode.Parent == loginsNode;
        }
        /// <summary>
        /// Wraps RefreshObjects with the Open and Close it needs; on failure the connection is
        /// closed before the message, so the next operation can open it again. Other handlers call
        /// it with null arguments.
        /// </summary>
        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                conn.Open();
                RefreshObjects();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }
        /// <summary>
        /// A SQL login is created with sp_addlogin and the dialog's password; otherwise the name is
        /// passed to sp_grantlogin. Both texts have ' doubled, and nothing runs when the dialog is
        /// cancelled.
        /// </summary>
        private void addLogin_Click(object sender, EventArgs e)
        {
            FormAddUser login = new FormAddUser();
            if (login.ShowDialog() == DialogResult.OK)
            {
                using (OleDbCommand cmd = new OleDbCommand("", conn))
                {
                    if (login.rbSQL.Checked)
                    {
                        cmd.CommandText = "EXEC master.dbo.sp_addlogin N'" + login.textBoxUsername.Text.Replace("'", "''") + "', N'" +
                            login.textBoxPwd.Text.Replace("'", "''") + "'";
                    }
                    else
                    {
                        cmd.CommandText = "EXEC master.dbo.sp_grantlogin N'" + login.textBoxUsername.Text.Replace("'", "''") + "'";
                    }
                    try
                    {
                        // Opened only if not already open, since OleDbConnection.Open throws on an
                        // open connection.
                        if (conn.State != ConnectionState.Open)
                        {
                            conn.Open();
                        }
                        cmd.ExecuteNonQuery();
                        RefreshObjects();
                        conn.Close();
                    }
                    catch (Exception ex)
                    {
                        if (conn.State == ConnectionState.Open)
                        {
                            conn.Close();
                        }
                        MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                }
            }
        }
        /// <summary>
        /// Removes either a server login or a database user, depending on the selected node.
        /// </summary>
        private void removeLogin_Click(object sender, EventArgs e)
        {
            string userName;
            // "master" marks the login case; it cannot come from a user node, because
            // RefreshObjects does not list the master database.
            string databaseName = "master";

            try
            {
                if (treeViewObjects.SelectedNode.Tag is SqlDbUser)
                {
                    // A user node sits under Users under its database node, so Parent.Parent gives
                    // the database name; the user name comes from the SqlDbUser rather than from
                    // the node text.
                    databaseName = treeViewObjects.SelectedNode.Parent.Parent.Text;
                    userName = ((SqlDbUser)(treeViewObjects.SelectedNode.Tag)).SqlUserName;
                }
                else
                {
                    if (treeViewObjects.SelectedNode.Parent != loginsNode)
                    {
                        throw new Exception();
                    }
                    else
                    {
                        userName = treeViewObjects.SelectedNode.Text;
                    }
                }
            }
            catch
            {
                MessageBox.Show("Select user first", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (MessageBox.Show("Remove user '" + userName + "'?", "Confirm", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                using (OleDbCommand cmd = new OleDbCommand("", conn))
                {
                    // For logins, the node image records the kind RefreshObjects found: the SQL
                    // user image means sp_droplogin, anything else (Windows user or group) means
                    // sp_revokelogin. Database users are removed with sp_revokedbaccess run inside
                    // their database.
                    if (databaseName == "master")
                    {
                        if (treeViewObjects.SelectedNode.ImageIndex == sqlUserIndex)
                        {
                            cmd.CommandText = "USE [master]\r\nEXEC sp_droplogin N'" + userName.Replace("'", "''") + "'";
                        }
                        else
                        {
                            cmd.CommandText = "USE [master]\r\nEXEC sp_revokelogin N'" + userName.Replace("'", "''") + "'";
                        }
                    }
                    else
                    {
                        cmd.CommandText = "USE [" + databaseName.Replace("]", "]]") + "]\r\nEXEC sp_revokedbaccess N'" + userName.Replace("'", "''") + "'";
                    }

                    try
                    {
                        if (conn.State != ConnectionState.Open)
                        {
                            conn.Open();
                        }
                        cmd.ExecuteNonQuery();
                        RefreshObjects();
                        conn.Close();
                    }
                    catch (Exception ex)
                    {
                        if (conn.State == ConnectionState.Open)
                        {
                            conn.Close();
                        }
                        MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                }
            }
        }
        /// <summary>
        /// Accepts only a server login node. FormUserMapping edits the mapping using conn; after OK
        /// the edits are written back from its dataset one database row at a time, and the tree is
        /// rebuilt.
        /// </summary>
        private void mapping_Click(object sender, EventArgs e)
        {
            string userName;

            try
            {
                if (treeViewObjects.SelectedNode.Parent != loginsNode)
                {
                    throw new Exception();
                }
                else
                {
                    userName = treeViewObjects.SelectedNode.Text;
                }
            }
            catch
            {
                MessageBox.Show("Select user first", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                FormUserMapping userMap = new FormUserMapping(conn, userName);
                if (userMap.ShowDialog() == DialogResult.OK)
                {
                    using (OleDbCommand cmd = new OleDbCommand("", conn))
                    {
                        // Uses a plain Open, not the state check used elsewhere, so the mapping
                        // dialog must leave conn closed.
                        conn.Open();
                        foreach (DataRow item in userMap.dsUserMapping.Database.Select())
                        {
                            DataSetUserMapping.DatabaseRow dbrow = (DataSetUserMapping.DatabaseRow)item;
                            bool isUseCommandExecuted = false;
                            // Only database rows the user changed get a grant or revoke. The USE
                            // before it switches the connection to that database, and a failing
                            // grant or revoke is ignored so the role changes still run.
                            if (dbrow.RowState == DataRowState.Modified)
                            {
                                cmd.CommandText = "USE [" + dbrow.dbName.Replace("]", "]]") + "]";
                                cmd.ExecuteNonQuery();
                                isUseCommandExecuted = true;
                                if (dbrow.access)
                                {
                                    cmd.CommandText = "EXEC sp_grantdbaccess N'" + userName.Replace("'", "''") + "'";
                                }
                                else
                                {
                                    cmd.CommandText = "EXEC sp_revokedbaccess N'" + userName.Replace("'", "''") + "'";
                                }
                                try
                                {
                                    cmd.ExecuteNonQuery();
                                }
                                catch
                                {
                                }
                            }
                            // Role rows are applied only while the database row grants access;
                            // DataViewRowState.ModifiedCurrent limits them to changed role rows,
                            // and the dbName filter has ' doubled as DataTable.Select expressions
                            // need.
                            if (dbrow.access)
                            {
                                foreach (DataRow role in userMap.dsUserMapping.Role.Select("dbName='" + dbrow.dbName.Replace("'", "''") + "'", "", DataViewRowState.ModifiedCurrent))
                                {
                                    DataSetUserMapping.RoleRow roleRow = (DataSetUserMapping.RoleRow)role;
                                    // When the database row was not modified, no USE has run for
                                    // it yet, so one is issued before the role statement.
                                    if (!isUseCommandExecuted)
                                    {
                                        cmd.CommandText = "USE [" + dbrow.dbName.Replace("]", "]]") + "]";
                                        cmd.ExecuteNonQuery();
                                    }
                                    if (roleRow.assigned)
                                    {
                                        cmd.CommandText = "EXEC sp_addrolemember N'" + roleRow.roleName.Replace("'", "''") + "', N'" + userName.Replace("'", "''") + "'";
                                    }
                                    else
                                    {
                                        cmd.CommandText = "EXEC sp_droprolemember N'" + roleRow.roleName.Replace("'", "''") + "', N'" + userName.Replace("'", "''") + "'";
                                    }
                                    cmd.ExecuteNonQuery();
                                }
                            }
                        }
                        RefreshObjects();
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Shrinks the selected database and reports its size before and after. The size queries
        /// have their own empty catches, so a failed read leaves 0, and the plain message is shown
        /// instead of the sizes.
        /// </summary>
        private void mainShrink_Click(object sender, EventArgs e)
        {
            // The wait cursor is set before the selection check, and the "Select database first"
            // path sets it back before it returns.
            this.Cursor = Cursors.WaitCursor;
            string asDbName;
            try
            {
                if (treeViewObjects.SelectedNode.Parent != databasesNode)
                {
                    throw new Exception();
                }
                else
                {
                    asDbName = treeViewObjects.SelectedNode.Text;
                }
            }
            catch
            {
                this.Cursor = Cursors.Default;
                MessageBox.Show("Select database first", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            using (OleDbCommand cmd = new OleDbCommand("", conn))
            {
                // Raises the command timeout to 240 seconds for the shrink statements.
                cmd.CommandTimeout = 240;
                conn.Open();
                try
                {
                    decimal dbsizeBefore = 0;
                    decimal dbsizeAfter = 0;
                    // USE makes the sysfiles queries and shrink statements that follow refer to
                    // the selected database.
                    cmd.CommandText = "USE [" + asDbName.Replace("]", "]]") + "]";
                    cmd.ExecuteNonQuery();
                    try
                    {
                        // The total of sysfiles.size as dec(15), multiplied by a value read from
                        // master.dbo.spt_values and divided by 1048576 (1024 × 1024), is the
                        // figure the result message shows as MB.
                        cmd.CommandText = "SELECT convert(dec(15),sum(size)) * " +
                            "(SELECT low FROM master.dbo.spt_values WHERE type = N'E' and number = 1) " +
                            "/ 1048576 FROM sysfiles";
                        dbsizeBefore = (decimal)cmd.ExecuteScalar();
                    }
                    catch
                    {
                    }
                    // The Options menu item picks the path: when checked, the recovery model is
                    // set to FULL and DBCC SHRINKDATABASE runs in one batch; otherwise each file
                    // is shrunk first.
                    if (mainOptShrinkBackup.Checked)
                    {
                        cmd.CommandText = "ALTER DATABASE [" + asDbName.Replace("]", "]]") + "] SET RECOVERY FULL WITH NO_WAIT\r\n";
                        cmd.CommandText += "DBCC SHRINKDATABASE (N'" + asDbName.Replace("'", "''") + "')\r\n";
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        cmd.CommandText = "SELECT * FROM sysfiles";
                        // Every name in sysfiles is collected and the reader closed before any
                        // DBCC runs, because the command cannot run another statement while its
                        // reader is open. Each file then gets SHRINKFILE with target 0, followed
                        // by SHRINKDATABASE.
                        using (OleDbDataReader rd = cmd.ExecuteReader())
                        {
                            List<string> logFileName = new List<string>();
                            while (rd.Read())
                            {
                                logFileName.Add(rd["name"].ToString().TrimEnd(null));
                            }
                            rd.Close();
                            foreach (string item in logFileName)
                            {
                                cmd.CommandText = "DBCC SHRINKFILE(N'" + item.Replace("'", "''") + "', 0)";
                                cmd.ExecuteNonQuery();
                            }
                            cmd.CommandText = "DBCC SHRINKDATABASE(N'" + asDbName.Replace("'", "''") + "')";
                            cmd.ExecuteNonQuery();
                        }
                    }
                    try
                    {
                        cmd.CommandText = "SELECT convert(dec(15),sum(size)) * " +
                            "(SELECT low FROM master.dbo.spt_values WHERE type = N'E' and number = 1) " +
                            "/ 1048576 FROM sysfiles";
                        dbsizeAfter = (decimal)cmd.ExecuteScalar();
                    }
                    catch
                    {
                    }
                    this.Cursor = Cursors.Default;
                    // Both sizes must be above 0 for the figures to be shown; with the "0.###"
                    // format, 123.4567 prints as 123.457.
                    if (dbsizeBefore > 0 && dbsizeAfter > 0)
                    {
                        MessageBox.Show("Database size before shrink " + dbsizeBefore.ToString("0.###") + " MB, after shrink " + dbsizeAfter.ToString("0.###") + " MB.", "Shrink result", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show("Database shrinked", "Shrink result", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                catch (Exception ex)
                {
                    this.Cursor = Cursors.Default;
                    MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                finally
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Opens the selected database in a new FormDatabase child of the main MDI window; nothing
        /// happens when this form's MdiParent is not a FormMain.
        /// </summary>
        void Open_Click(object sender, EventArgs e)
        {
            string dbName;
            try
            {
                if (treeViewObjects.SelectedNode.Parent != databasesNode)
                {
                    throw new Exception();
                }
                else
                {
                    dbName = treeViewObjects.SelectedNode.Text;
                }
            }
            catch
            {
                MessageBox.Show("Select database first", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            FormMain frm = this.MdiParent as FormMain;
            if (frm != null)
            {
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    // Copies this connection's string and replaces only Initial Catalog, so the
                    // child gets its own connection to the chosen database with the other settings
                    // unchanged; conn itself is not touched.
                    System.Data.OleDb.OleDbConnectionStringBuilder csb =
                        new System.Data.OleDb.OleDbConnectionStringBuilder(conn.ConnectionString);
                    csb["Initial Catalog"] = dbName;
                    
                    FormDatabase db = new FormDatabase();
                    db.Conn = new OleDbConnection(csb.ToString());
                    // The child is owned by and parented to the main window rather than to this
                    // form.
                    frm.AddOwnedForm(db);
                    db.MdiParent = frm;
                    db.Show();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }
        /// <summary>
        /// A double-click on a database node behaves like Open; other nodes do nothing.
        /// </summary>
        private void treeViewObjects_DoubleClick(object sender, EventArgs e)
        {
            if (
                (treeViewObjects.SelectedNode != null) &&
                (treeViewObjects.SelectedNode.Parent == databasesNode)
                )
            {
                Open_Click(sender, e);
            }
        }
        /// <summary>
        /// AddDatabase is given conn; the tree is rebuilt only when it returns OK.
        /// </summary>
        private void addNewDatabase_Click(object sender, EventArgs e)
        {
            AddDatabase addDatabase = new AddDatabase(conn);
            DialogResult result = addDatabase.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                refreshToolStripMenuItem_Click(null, null);
            }
        }

        /// <summary>
        /// Refreshes again whatever the dialog returned, so after OK the tree is rebuilt twice and
        /// after Cancel once.
        /// </summary>
        private void toolAddNewDatabase_Click(object sender, EventArgs e)
        {
            addNewDatabase_Click(sender, e);
            refreshToolStripMenuItem_Click(null, null);
        }

        /// <summary>
        /// FormRenameItem gets conn, the current name and the database item type; the tree is
        /// rebuilt after OK so the node shows the new name.
        /// </summary>
        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string asCurrentName;
            try
            {
                if (treeViewObjects.SelectedNode.Parent != databasesNode)
                {
                    throw new Exception();
                }
                else
                {
                    asCurrentName = treeViewObjects.SelectedNode.Text;
                }
            }
            catch
            {
                MessageBox.Show("Select database first", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            FormRenameItem frm = new FormRenameItem(conn, asCurrentName, FormRenameItem.ItemType.database);
            DialogResult result = frm.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                refreshToolStripMenuItem_Click(null, null);
            }
        }

        /// <summary>
        /// FormJobs gets conn and the selected database name; the tree is rebuilt only when it
        /// returns OK.
        /// </summary>
        private void jobsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string asDatabaseName;
            try
            {
                if (treeViewObjects.SelectedNode.Parent != databasesNode)
                {
                    throw new Exception();
                }
                else
                {
                    asDatabaseName = treeViewObjects.SelectedNode.Text;
                }
            }
            catch
            {
                MessageBox.Show("Select database first", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            FormJobs frm = new FormJobs(conn, asDatabaseName);
            DialogResult result = frm.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                refreshToolStripMenuItem_Click(null, null);
            }

        }

        /// <summary>
        /// Server-wide info uses conn with no database selection, and its dialog result is ignored.
        /// </summary>
        private void infoToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            FormInfo info = new FormInfo(conn);
            info.ShowDialog(this);
        }

        /// <summary>
        /// Opens a non-modal FormScriptSQLObjects in Structure mode for the selected database,
        /// parented to the main window. Unlike Open, it is given this form's conn rather than a new
        /// connection.
        /// </summary>
        private void structureToLocalSqlScriptsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string asDbName;
            try
            {
                if (treeViewObjects.SelectedNode.Parent != databasesNode)
                {
                    throw new Exception();
                }
                else
                {
                    asDbName = treeViewObjects.SelectedNode.Text;
                }
            }
            catch
            {
                MessageBox.Show("Select database first", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            FormMain frm = this.MdiParent as FormMain;
            if (frm != null)
            {
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    FormScriptSQLObjects ssso = new FormScriptSQLObjects(
                        FormScriptSQLObjects.ExportType.Structure, conn, asDbName);
                    frm.AddOwnedForm(ssso);
                    ssso.MdiParent = frm;
                    ssso.Show();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }

        }

        /// <summary>
        /// Same flow as the structure export, with ExportType.Data.
        /// </summary>
        private void dataToLocalXMLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string asDbName;
            try
            {
                if (treeViewObjects.SelectedNode.Parent != databasesNode)
                {
                    throw new Exception();
                }
                else
                {
                    asDbName = treeViewObjects.SelectedNode.Text;
                }
            }
            catch
            {
                MessageBox.Show("Select database first", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            FormMain frm = this.MdiParent as FormMain;
            if (frm != null)
            {
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    FormScriptSQLObjects ssso = new FormScriptSQLObjects(
                        FormScriptSQLObjects.ExportType.Data, conn, asDbName);
                    frm.AddOwnedForm(ssso);
                    ssso.MdiParent = frm;
                    ssso.Show();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }

        private void databaseInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu item is shown for any node but the Databases root; only a database node
            // names a database.
            if (treeViewObjects.SelectedNode == null || treeViewObjects.SelectedNode.Parent != databasesNode)
            {
                MessageBox.Show("Select database first", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The node text is the database name as RefreshObjects set it.
            FormDBInfo dbi = new FormDBInfo(conn, treeViewObjects.SelectedNode.Text);
            dbi.ShowDialog(this);
        }

        #endregion

        #region Designer

        /// <summary>
        /// Designer container; Dispose releases it together with the context menu and image list
        /// created on it.
        /// </summary>
        private IContainer components;

        private TreeView treeViewObjects;
        private MenuStrip mainMenu;
        private ToolStripMenuItem mainDatabases;
        private ToolStripMenuItem mainAttach;
        private ToolStripMenuItem mainDetach;
        private ToolStripMenuItem mainDrop;
        private ToolStripMenuItem mainLogins;
        private ToolStripMenuItem mainAddLogin;
        private ToolStripMenuItem mainRemoveLogin;
        private ToolStripMenuItem mainLoginProps;
        private ImageList imageList1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem ctxAttach;
        private ToolStripMenuItem ctxDetach;
        private ToolStripMenuItem ctxDrop;
        private ToolStripMenuItem refreshToolStripMenuItem;
        private ToolStripMenuItem ctxAddLogin;
        private ToolStripMenuItem ctxRemoveLogin;
        private ToolStripMenuItem ctxMapping;
        private ToolStripMenuItem mainShrink;
        private ToolStripMenuItem ctxShrink;
        private ToolStripMenuItem ctxOpen;
        private ToolStripMenuItem mainOpen;
        private ToolStripMenuItem mainOptions;
        /// <summary>
        /// CheckOnClick toggles this item, and mainShrink_Click reads its Checked state to choose
        /// the shrink path.
        /// </summary>
        private ToolStripMenuItem mainOptShrinkBackup;
        private ToolStripMenuItem mainAddNew;
        private ToolStripMenuItem toolAddNewDatabase;
        private ToolStripMenuItem renameToolStripMenuItem;
        private ToolStripMenuItem infoToolStripMenuItem1;
        private ToolStripMenuItem scriptAllObjectToolStripMenuItem;
        private ToolStripMenuItem dataToLocalXMLToolStripMenuItem;
        private ToolStripMenuItem structureToLocalSqlScriptsToolStripMenuItem;
        private ToolStripMenuItem databaseInfoToolStripMenuItem;
        private ToolStripMenuItem jobsToolStripMenuItem;

        /// <summary>
        /// Builds the controls and wires each menu item to its handler. The Databases menu, Logins
        /// menu and context menu share handlers, so mainDrop and ctxDrop both reach
        /// detach_drop_Click and the sender check there tells them apart. The image list keys are
        /// set in index order from 0 "dbs" to 7 "dboffline", matching the literal indices and
        /// sqlUserIndex used in code.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SqlServerObjects));
            this.treeViewObjects = new System.Windows.Forms.TreeView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxAttach = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxDetach = new System.Windows.Forms.ToolStripMenuItem();
            this.toolAddNewDatabase = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxDrop = new System.Windows.Forms.ToolStripMenuItem();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxShrink = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxAddLogin = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxMapping = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxRemoveLogin = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.infoToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.scriptAllObjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.structureToLocalSqlScriptsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataToLocalXMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.mainMenu = new System.Windows.Forms.MenuStrip();
            this.mainDatabases = new System.Windows.Forms.ToolStripMenuItem();
            this.mainOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mainAttach = new System.Windows.Forms.ToolStripMenuItem();
            this.mainAddNew = new System.Windows.Forms.ToolStripMenuItem();
            this.mainDetach = new System.Windows.Forms.ToolStripMenuItem();
            this.mainDrop = new System.Windows.Forms.ToolStripMenuItem();
            this.mainShrink = new System.Windows.Forms.ToolStripMenuItem();
            this.mainLogins = new System.Windows.Forms.ToolStripMenuItem();
            this.mainAddLogin = new System.Windows.Forms.ToolStripMenuItem();
            this.mainRemoveLogin = new System.Windows.Forms.ToolStripMenuItem();
            this.mainLoginProps = new System.Windows.Forms.ToolStripMenuItem();
            this.mainOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.mainOptShrinkBackup = new System.Windows.Forms.ToolStripMenuItem();
            this.databaseInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.jobsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.mainMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeViewObjects
            // 
            this.treeViewObjects.ContextMenuStrip = this.contextMenuStrip1;
            this.treeViewObjects.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewObjects.ImageIndex = 0;
            this.treeViewObjects.ImageList = this.imageList1;
            this.treeViewObjects.Location = new System.Drawing.Point(0, 24);
            this.treeViewObjects.Name = "treeViewObjects";
            this.treeViewObjects.SelectedImageIndex = 0;
            this.treeViewObjects.Size = new System.Drawing.Size(246, 221);
            this.treeViewObjects.TabIndex = 0;
            this.treeViewObjects.DoubleClick += new System.EventHandler(this.treeViewObjects_DoubleClick);
            this.treeViewObjects.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewObjects_MouseDown);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxOpen,
            this.ctxAttach,
            this.ctxDetach,
            this.toolAddNewDatabase,
            this.ctxDrop,
            this.renameToolStripMenuItem,
            this.ctxShrink,
            this.ctxAddLogin,
            this.ctxMapping,
            this.ctxRemoveLogin,
            this.refreshToolStripMenuItem,
            this.infoToolStripMenuItem1,
            this.scriptAllObjectToolStripMenuItem,
            this.databaseInfoToolStripMenuItem,
            this.jobsToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(184, 334);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // ctxOpen
            // 
            this.ctxOpen.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.ctxOpen.Image = global::myOleDbExpress.Properties.Resources.Cascade;
            this.ctxOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ctxOpen.Name = "ctxOpen";
            this.ctxOpen.Size = new System.Drawing.Size(183, 22);
            this.ctxOpen.Text = "Open";
            this.ctxOpen.Click += new System.EventHandler(this.Open_Click);
            // 
            // ctxAttach
            // 
            this.ctxAttach.Image = global::myOleDbExpress.Properties.Resources.AttachDB;
            this.ctxAttach.ImageTransparentColor = System.Drawing.Color.White;
            this.ctxAttach.Name = "ctxAttach";
            this.ctxAttach.Size = new System.Drawing.Size(183, 22);
            this.ctxAttach.Text = "Attach";
            this.ctxAttach.Click += new System.EventHandler(this.attachDb_Click);
            // 
            // ctxDetach
            // 
            this.ctxDetach.Image = global::myOleDbExpress.Properties.Resources.detach;
            this.ctxDetach.ImageTransparentColor = System.Drawing.Color.White;
            this.ctxDetach.Name = "ctxDetach";
            this.ctxDetach.Size = new System.Drawing.Size(183, 22);
            this.ctxDetach.Text = "Detach";
            this.ctxDetach.Click += new System.EventHandler(this.detach_drop_Click);
            // 
            // toolAddNewDatabase
            // 
            this.toolAddNewDatabase.Image = global::myOleDbExpress.Properties.Resources.attach;
            this.toolAddNewDatabase.Name = "toolAddNewDatabase";
            this.toolAddNewDatabase.ShowShortcutKeys = false;
            this.toolAddNewDatabase.Size = new System.Drawing.Size(183, 22);
            this.toolAddNewDatabase.Text = "Add new DB";
            this.toolAddNewDatabase.Click += new System.EventHandler(this.toolAddNewDatabase_Click);
            // 
            // ctxDrop
            // 
            this.ctxDrop.Image = global::myOleDbExpress.Properties.Resources.dropdb;
            this.ctxDrop.ImageTransparentColor = System.Drawing.Color.White;
            this.ctxDrop.Name = "ctxDrop";
            this.ctxDrop.Size = new System.Drawing.Size(183, 22);
            this.ctxDrop.Text = "Drop";
            this.ctxDrop.Click += new System.EventHandler(this.detach_drop_Click);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Image = global::myOleDbExpress.Properties.Resources.database_edit;
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.renameToolStripMenuItem.Text = "Rename";
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // ctxShrink
            // 
            this.ctxShrink.Image = global::myOleDbExpress.Properties.Resources.Compact;
            this.ctxShrink.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ctxShrink.Name = "ctxShrink";
            this.ctxShrink.Size = new System.Drawing.Size(183, 22);
            this.ctxShrink.Text = "Shrink";
            this.ctxShrink.Click += new System.EventHandler(this.mainShrink_Click);
            // 
            // ctxAddLogin
            // 
            this.ctxAddLogin.Image = global::myOleDbExpress.Properties.Resources.addLogin;
            this.ctxAddLogin.ImageTransparentColor = System.Drawing.Color.White;
            this.ctxAddLogin.Name = "ctxAddLogin";
            this.ctxAddLogin.Size = new System.Drawing.Size(183, 22);
            this.ctxAddLogin.Text = "Add";
            this.ctxAddLogin.Click += new System.EventHandler(this.addLogin_Click);
            // 
            // ctxMapping
            // 
            this.ctxMapping.Image = global::myOleDbExpress.Properties.Resources.logins;
            this.ctxMapping.ImageTransparentColor = System.Drawing.Color.White;
            this.ctxMapping.Name = "ctxMapping";
            this.ctxMapping.Size = new System.Drawing.Size(183, 22);
            this.ctxMapping.Text = "Mapping";
            this.ctxMapping.Click += new System.EventHandler(this.mapping_Click);
            // 
            // ctxRemoveLogin
            // 
            this.ctxRemoveLogin.Image = global::myOleDbExpress.Properties.Resources.removeLogin;
            this.ctxRemoveLogin.ImageTransparentColor = System.Drawing.Color.White;
            this.ctxRemoveLogin.Name = "ctxRemoveLogin";
            this.ctxRemoveLogin.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.ctxRemoveLogin.Size = new System.Drawing.Size(183, 22);
            this.ctxRemoveLogin.Text = "Remove";
            this.ctxRemoveLogin.Click += new System.EventHandler(this.removeLogin_Click);
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Image = global::myOleDbExpress.Properties.Resources.Refresh;
            this.refreshToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            this.refreshToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.refreshToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.refreshToolStripMenuItem.Text = "Refresh";
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // infoToolStripMenuItem1
            // 
            this.infoToolStripMenuItem1.Name = "infoToolStripMenuItem1";
            this.infoToolStripMenuItem1.Size = new System.Drawing.Size(183, 22);
            this.infoToolStripMenuItem1.Text = "Server Info";
            this.infoToolStripMenuItem1.Click += new System.EventHandler(this.infoToolStripMenuItem1_Click);
            // 
            // scriptAllObjectToolStripMenuItem
            // 
            this.scriptAllObjectToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.structureToLocalSqlScriptsToolStripMenuItem,
            this.dataToLocalXMLToolStripMenuItem});
            this.scriptAllObjectToolStripMenuItem.Name = "scriptAllObjectToolStripMenuItem";
            this.scriptAllObjectToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.scriptAllObjectToolStripMenuItem.Text = "Data/structure  export";
            // 
            // structureToLocalSqlScriptsToolStripMenuItem
            // 
            this.structureToLocalSqlScriptsToolStripMenuItem.Name = "structureToLocalSqlScriptsToolStripMenuItem";
            this.structureToLocalSqlScriptsToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
            this.structureToLocalSqlScriptsToolStripMenuItem.Text = "Export structure to local sql scripts";
            this.structureToLocalSqlScriptsToolStripMenuItem.Click += new System.EventHandler(this.structureToLocalSqlScriptsToolStripMenuItem_Click);
            // 
            // dataToLocalXMLToolStripMenuItem
            // 
            this.dataToLocalXMLToolStripMenuItem.Name = "dataToLocalXMLToolStripMenuItem";
            this.dataToLocalXMLToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
            this.dataToLocalXMLToolStripMenuItem.Text = "Export data to local XML";
            this.dataToLocalXMLToolStripMenuItem.Click += new System.EventHandler(this.dataToLocalXMLToolStripMenuItem_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.White;
            this.imageList1.Images.SetKeyName(0, "dbs");
            this.imageList1.Images.SetKeyName(1, "db");
            this.imageList1.Images.SetKeyName(2, "logins");
            this.imageList1.Images.SetKeyName(3, "users");
            this.imageList1.Images.SetKeyName(4, "user");
            this.imageList1.Images.SetKeyName(5, "user2");
            this.imageList1.Images.SetKeyName(6, "remlogin");
            this.imageList1.Images.SetKeyName(7, "dboffline");
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mainDatabases,
            this.mainLogins,
            this.mainOptions});
            this.mainMenu.Location = new System.Drawing.Point(0, 0);
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new System.Drawing.Size(246, 24);
            this.mainMenu.TabIndex = 2;
            this.mainMenu.Text = "menuStrip1";
            // 
            // mainDatabases
            // 
            this.mainDatabases.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mainOpen,
            this.mainAttach,
            this.mainAddNew,
            this.mainDetach,
            this.mainDrop,
            this.mainShrink});
            this.mainDatabases.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.mainDatabases.Name = "mainDatabases";
            this.mainDatabases.Size = new System.Drawing.Size(70, 20);
            this.mainDatabases.Text = "Databases";
            this.mainDatabases.DropDownOpening += new System.EventHandler(this.mainDatabase_Opening);
            // 
            // mainOpen
            // 
            this.mainOpen.Image = global::myOleDbExpress.Properties.Resources.Cascade;
            this.mainOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mainOpen.Name = "mainOpen";
            this.mainOpen.Size = new System.Drawing.Size(132, 22);
            this.mainOpen.Text = "Open";
            this.mainOpen.Click += new System.EventHandler(this.Open_Click);
            // 
            // mainAttach
            // 
            this.mainAttach.Image = global::myOleDbExpress.Properties.Resources.AttachDB;
            this.mainAttach.ImageTransparentColor = System.Drawing.Color.White;
            this.mainAttach.Name = "mainAttach";
            this.mainAttach.Size = new System.Drawing.Size(132, 22);
            this.mainAttach.Text = "Attach";
            this.mainAttach.Click += new System.EventHandler(this.attachDb_Click);
            // 
            // mainAddNew
            // 
            this.mainAddNew.Image = global::myOleDbExpress.Properties.Resources.attach;
            this.mainAddNew.Name = "mainAddNew";
            this.mainAddNew.Size = new System.Drawing.Size(132, 22);
            this.mainAddNew.Text = "Add new DB";
            this.mainAddNew.Click += new System.EventHandler(this.addNewDatabase_Click);
            // 
            // mainDetach
            // 
            this.mainDetach.Image = global::myOleDbExpress.Properties.Resources.detach;
            this.mainDetach.ImageTransparentColor = System.Drawing.Color.White;
            this.mainDetach.Name = "mainDetach";
            this.mainDetach.Size = new System.Drawing.Size(132, 22);
            this.mainDetach.Text = "Detach";
            this.mainDetach.Click += new System.EventHandler(this.detach_drop_Click);
            // 
            // mainDrop
            // 
            this.mainDrop.Image = global::myOleDbExpress.Properties.Resources.dropdb;
            this.mainDrop.ImageTransparentColor = System.Drawing.Color.White;
            this.mainDrop.Name = "mainDrop";
            this.mainDrop.Size = new System.Drawing.Size(132, 22);
            this.mainDrop.Text = "Drop";
            this.mainDrop.Click += new System.EventHandler(this.detach_drop_Click);
            // 
            // mainShrink
            // 
            this.mainShrink.Image = global::myOleDbExpress.Properties.Resources.Compact;
            this.mainShrink.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mainShrink.Name = "mainShrink";
            this.mainShrink.Size = new System.Drawing.Size(132, 22);
            this.mainShrink.Text = "Shrink";
            this.mainShrink.Click += new System.EventHandler(this.mainShrink_Click);
            // 
            // mainLogins
            // 
            this.mainLogins.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mainAddLogin,
            this.mainRemoveLogin,
            this.mainLoginProps});
            this.mainLogins.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.mainLogins.Name = "mainLogins";
            this.mainLogins.Size = new System.Drawing.Size(49, 20);
            this.mainLogins.Text = "Logins";
            this.mainLogins.DropDownOpening += new System.EventHandler(this.mainLogins_DropDownOpening);
            // 
            // mainAddLogin
            // 
            this.mainAddLogin.Image = global::myOleDbExpress.Properties.Resources.addLogin;
            this.mainAddLogin.ImageTransparentColor = System.Drawing.Color.White;
            this.mainAddLogin.Name = "mainAddLogin";
            this.mainAddLogin.Size = new System.Drawing.Size(114, 22);
            this.mainAddLogin.Text = "Add";
            this.mainAddLogin.Click += new System.EventHandler(this.addLogin_Click);
            // 
            // mainRemoveLogin
            // 
            this.mainRemoveLogin.Image = global::myOleDbExpress.Properties.Resources.removeLogin;
            this.mainRemoveLogin.ImageTransparentColor = System.Drawing.Color.White;
            this.mainRemoveLogin.Name = "mainRemoveLogin";
            this.mainRemoveLogin.Size = new System.Drawing.Size(114, 22);
            this.mainRemoveLogin.Text = "Remove";
            this.mainRemoveLogin.Click += new System.EventHandler(this.removeLogin_Click);
            // 
            // mainLoginProps
            // 
            this.mainLoginProps.Image = global::myOleDbExpress.Properties.Resources.logins;
            this.mainLoginProps.ImageTransparentColor = System.Drawing.Color.White;
            this.mainLoginProps.Name = "mainLoginProps";
            this.mainLoginProps.Size = new System.Drawing.Size(114, 22);
            this.mainLoginProps.Text = "Mapping";
            this.mainLoginProps.Click += new System.EventHandler(this.mapping_Click);
            // 
            // mainOptions
            // 
            this.mainOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mainOptShrinkBackup});
            this.mainOptions.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.mainOptions.Name = "mainOptions";
            this.mainOptions.Size = new System.Drawing.Size(56, 20);
            this.mainOptions.Text = "Options";
            // 
            // mainOptShrinkBackup
            // 
            this.mainOptShrinkBackup.CheckOnClick = true;
            this.mainOptShrinkBackup.Name = "mainOptShrinkBackup";
            this.mainOptShrinkBackup.Size = new System.Drawing.Size(168, 22);
            this.mainOptShrinkBackup.Text = "Shrink using Backup";
            // 
            // databaseInfoToolStripMenuItem
            // 
            this.databaseInfoToolStripMenuItem.Name = "databaseInfoToolStripMenuItem";
            this.databaseInfoToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.databaseInfoToolStripMenuItem.Text = "Database info";
            this.databaseInfoToolStripMenuItem.Click += new System.EventHandler(this.databaseInfoToolStripMenuItem_Click);
            this.jobsToolStripMenuItem.Text = "Jobs";
            this.jobsToolStripMenuItem.Click += new System.EventHandler(this.jobsToolStripMenuItem_Click);
            // 
            // SqlServerObjects
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(246, 245);
            this.Controls.Add(this.treeViewObjects);
            this.Controls.Add(this.mainMenu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.mainMenu;
            this.Name = "SqlServerObjects";
            this.Text = "Manage SQL databases";
            this.contextMenuStrip1.ResumeLayout(false);
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
