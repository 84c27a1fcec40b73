/*
 * Main MDI window that opens database connections as child windows. Connections come from Access
 * files, UDL data link files, a SQL Server dialog or the OLE DB data link dialog. The menu
 * handlers follow one pattern: build a connection string, wrap it in an unopened OleDbConnection,
 * then make a FormDatabase owned by and MDI child of this form. At startup the constructor probes
 * the DAO and MSDASC/ADODB COM classes and disables the menu items that need them when creation
 * throws. It can also connect to a SQL server straight away, driven by a small XML config file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Security.Principal;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Data.OleDb ;
using Interop.MSDASC;
using Interop.ADODB;
using Interop.DAO;
using System.Xml;

namespace myOleDbExpress
{
	public class FormMain : Form
	{
		private System.ComponentModel.IContainer components;

		private MenuStrip mainMenu;
		private OpenFileDialog openFileDialog;
		private SaveFileDialog saveFileDialog;
		private ToolStripMenuItem tsMenuFile;
		private ToolStripMenuItem tsOpenFile;
		private ToolStripMenuItem tsCreateAccessDb;
		private ToolStripMenuItem tsConnSql;
		private ToolStripMenuItem tsConnOleDb;
		private ToolStripMenuItem tsMenuWindows;
		private ToolStripMenuItem tsWinCascade;
		private ToolStripMenuItem tsWinTileHorz;
		private ToolStripMenuItem tsWinTileVert;
		private ToolStripMenuItem tsMenuTools;
		private ToolStripMenuItem tsCreateDlink;
		private ToolStripMenuItem tsCompactAccessDb;
		private ToolStripMenuItem tsManageSql;
		private ToolStripMenuItem tsMenuAbout;
		private ToolStripMenuItem compareDatabaseToolStripMenuItem;
		
		public FormMain()
		{
			InitializeComponent();

			// If the DAO engine cannot be created, both Access create and compact are disabled,
			// since both build a DBEngineClass.
			try
			{
				DAOtest() ;
			}
			catch
			{
				tsCompactAccessDb.Enabled = false;
				tsCreateAccessDb.Enabled = false;
			}
			// The OLE DB dialog item needs both DataLinksClass and ConnectionClass, so it is
			// disabled when either one fails to create.
			try
			{
				MSDASCandADODBtest() ;
			}
			catch
			{
				tsConnOleDb.Enabled = false;
			}

			// Expects nodes ae/autoconnect and ae/server in the config file. A missing file or
			// node (SelectSingleNode returning null) throws, the catch swallows it, and startup
			// goes on without connecting.
			try
			{
				XmlDocument doc = new XmlDocument();
                doc.Load(FormSqlConnection.cfgFile);
                if (doc.SelectSingleNode("ae/autoconnect").InnerText.ToLower() == "true")
                {
                    string server = doc.SelectSingleNode("ae/server").InnerText;
                    // The string ends with ';' because ConnectToSqlServer appends "Initial
                    // Catalog=master;" directly to it.
                    ConnectToSqlServer(String.Format("Provider=SQLOLEDB.1;Data Source={0};Integrated security=SSPI;", server));
                }
			}
			catch
			{
			}
		}

		private void tsOpenFile_Click(object sender, System.EventArgs e)
		{
			openFileDialog.Filter =
				Properties.Resources.FileFilterMDBUDL + "|" +
				Properties.Resources.FileFilterMsAccess + "|" +
				Properties.Resources.FileFilterDatalink;
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				this.Cursor = Cursors.WaitCursor;

				// The dialog is set to Multiselect, so several files may come back. OpenFile
				// reports its own errors, so one bad file does not stop the rest.
				foreach (string file in this.openFileDialog.FileNames)
				{
					OpenFile(file);
				}

				this.Cursor = Cursors.Default;
			}
		}
		
		public void OpenFile(string filename)
		{
			try
			{
				string connStr = "";

				// The extension is lower-cased, so ".UDL" and ".udl" take the same branch.
				switch (System.IO.Path.GetExtension(filename).ToLower())
				{
					case ".udl":
						// The first line must be exactly "[oledb]". After it, lines starting with
						// ';' are skipped and the first other line is the connection string. With
						// "[oledb]", "; note", "Provider=X;" the result is "Provider=X;".
						using (StreamReader f = File.OpenText(filename))
						{
							if (f.ReadLine() != "[oledb]")
								throw new ApplicationException("Unsupported UDL file, [oledb] expected.");
							do connStr = f.ReadLine(); while (connStr != null && connStr.StartsWith(";"));
							if (connStr == null)
								throw new ApplicationException("Unsupported UDL file, connection string expected.");
						}
						break;
					case ".mdb":
					// Any other extension, including none, is treated as the path of a Jet 4.0
					// database.
					default:
						connStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filename;
						break;
				}

				FormDatabase fdb = new FormDatabase();
				// The connection is handed over unopened; connecting to the database is left to
				// FormDatabase.
				fdb.Conn = new OleDbConnection(connStr);
				this.AddOwnedForm(fdb);
				fdb.MdiParent = this;
				fdb.Show();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void tsWinCascade_Click(object sender, System.EventArgs e)
		{
			LayoutMdi(MdiLayout.Cascade);
		}

		private void tsWinTileHorz_Click(object sender, System.EventArgs e)
		{
			LayoutMdi(MdiLayout.TileHorizontal);
		}

		private void tsWinTileVert_Click(object sender, System.EventArgs e)
		{
			LayoutMdi(MdiLayout.TileVertical);
		}

		private void tsConnSql_Click(object sender, System.EventArgs e)
		{
			try
			{
				FormSqlConnection conn = new FormSqlConnection();
				if (conn.ShowDialog() == DialogResult.OK)
				{
					FormDatabase database = new FormDatabase();

					this.Cursor = Cursors.WaitCursor;
					System.Data.OleDb.OleDbConnection c = new System.Data.OleDb.OleDbConnection(conn.ConnectionString);
					database.Conn = c;
					this.AddOwnedForm(database);
					database.MdiParent = this;
					database.Show();
					this.Cursor = Cursors.Default;
				}
			}
			catch (Exception ex)
			{
				// The wait cursor is reset here too, so a failure inside the try does not leave it
				// showing.
				this.Cursor = Cursors.Default;
				MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// Shows the OLE DB Data Link Properties dialog, owned by window hWnd and prefilled from
		/// connStr, by wrapping it in an ADODB connection. PromptEdit takes the object by ref,
		/// hence the boxed vconn. The edited string is read back from conn because it is the same
		/// object. OK replaces connStr and returns true; Cancel leaves it unchanged and returns
		/// false.
		/// </summary>
		public static bool EditConnectionString(ref string connStr, int hWnd)
		{
			DataLinksClass ds = new DataLinksClass() ;
			ds.hWnd = hWnd ;
			ConnectionClass conn = new ConnectionClass() ;
			conn.ConnectionString = connStr ;
			object vconn = conn ;
			if (ds.PromptEdit(ref vconn))
			{
				connStr = conn.ConnectionString ;
				return true;
			}
			else return false;
		}
		private void tsConnOleDb_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Starting from an empty string opens the dialog with nothing filled in.
				string connStr = "" ;
				if (EditConnectionString(ref connStr, this.Handle.ToInt32()))
				{
					FormDatabase database = new FormDatabase();
					this.Cursor = Cursors.WaitCursor;
					OleDbConnection c = new OleDbConnection(connStr);
					database.Conn = c;
					this.AddOwnedForm(database);
					database.MdiParent = this;
					database.Show();
					this.Cursor = Cursors.Default;
				}
			}
			catch (Exception ex)
			{
				Cursor = Cursors.Default;
				MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void tsCreateDlink_Click(object sender, System.EventArgs e)
		{
			saveFileDialog.Filter = Properties.Resources.FileFilterDatalink;
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				Cursor = Cursors.WaitCursor;
				try
				{
					// The extension is forced, so "link.txt" becomes "link.udl". File.Create
					// truncates an existing file of that name to zero bytes.
					string filename = System.IO.Path.ChangeExtension(saveFileDialog.FileName, ".udl");
					File.Create(filename).Close();
					// Opens the new empty file with whatever program the shell associates with
					// .udl.
					Process.Start(filename);
					Cursor = Cursors.Default;
				}
				catch (Exception ex)
				{
					Cursor = Cursors.Default;
					MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void tsCreateAccessDb_Click(object sender, System.EventArgs e)
		{
			try
			{
				createMsAccessDatabase();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Only constructs the COM class; the constructor uses the throw to tell whether DAO is
		/// usable.
		/// </summary>
		private void DAOtest()
		{
			DBEngineClass db = new DBEngineClass() ;
		}
		private void MSDASCandADODBtest()
		{
			DataLinksClass ds = new DataLinksClass() ;
			ConnectionClass conn = new ConnectionClass() ;
		}
		private void createMsAccessDatabase()
		{
			saveFileDialog.Filter = Properties.Resources.FileFilterMsAccess;
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				this.Cursor = Cursors.WaitCursor;
				try
				{
					IDBEngine db = new DBEngineClass() ;
					// Creates a Jet 4.0 format file and then opens it as a child window. On a failure
					// the cursor is reset and the error goes on to the caller, which shows it.
					IDatabase database = db.CreateDatabase(saveFileDialog.FileName, ";LANGID=0x0409;CP=1252;COUNTRY=0", DatabaseTypeEnum.dbVersion40);
					// Closing the DAO database before OpenFile releases the new file before the
					// OLE DB connection is pointed at it.
					database.Close();
					OpenFile(saveFileDialog.FileName);
					this.Cursor = Cursors.Default;
				}
				catch
				{
					this.Cursor = Cursors.Default;
					throw;
				}
			}
		}

		private void tsCompactAccessDb_Click(object sender, System.EventArgs e)
		{
			try
			{
				compactMsAccessDatabase();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// DAO writes the compacted copy to a separate file named by a fresh GUID, such as
		/// "&lt;guid&gt;.mdb". The name is relative, so the copy goes to the current working
		/// directory. The original is replaced only if that copy exists. Exceptions pass up to the
		/// click handler after the finally resets the cursor.
		/// </summary>
		private void compactMsAccessDatabase()
		{
			openFileDialog.Filter = Properties.Resources.FileFilterMsAccess;
			if (this.openFileDialog.ShowDialog() == DialogResult.OK)
			{
				Cursor = Cursors.WaitCursor;
				try
				{
					string nn = Guid.NewGuid() + ".mdb" ;
					IDBEngine db = new DBEngineClass() ;
					db.CompactDatabase(openFileDialog.FileName, nn, null, null, null);
					if (File.Exists(nn))
					{
						File.Delete(openFileDialog.FileName);
						File.Move(nn, openFileDialog.FileName);
					}
				}
				finally
				{
					Cursor = Cursors.Default;
				}
			}
		}

        private void tsManageSql_Click(object sender, EventArgs e)
        {
            FormSqlConnection conn = new FormSqlConnection();
            // Database selection is turned off because ConnectToSqlServer always adds the master
            // catalog itself.
            conn.AllowSelectDatabase = false;
            if (conn.ShowDialog() == DialogResult.OK)
            {
                ConnectToSqlServer(conn.ConnectionString);
            }
        }

        /// <summary>
        /// baseconnstring must end with ';' for the appended catalog to parse. DataSource is read
        /// from the string without opening the connection. Errors show with ex.Source as the
        /// caption.
        /// </summary>
        void ConnectToSqlServer(string baseconnstring)
        {
            try
            {
                OleDbConnection Conn = new OleDbConnection(baseconnstring + "Initial Catalog=master;");
                MSSQL.SqlServerObjects de = new MSSQL.SqlServerObjects(Conn);
                de.Text += " [" + Conn.DataSource + "]";
                de.MdiParent = this;
                de.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void tsMenuAbout_Click(object sender, EventArgs e)
        {
            AboutBox aboutdlg = new AboutBox();
            // The form's own icon is reused as the logo. Dispose is called because ShowDialog does
            // not dispose a modal form when it closes.
            aboutdlg.logoPictureBox.Image = this.Icon.ToBitmap();

            aboutdlg.ShowDialog();
            aboutdlg.Dispose();
        }

        private void FormMain_DragOver(object sender, DragEventArgs e)
        {
            // If the drag holds no "FileDrop" data, GetData returns null and the foreach throws,
            // which sets the effect to None. Copy is offered once any dropped path is an existing
            // file.
            try { string[] files = (string[])e.Data.GetData("FileDrop");
                foreach (string file in files)
                {
                    if (File.Exists(file))
                    {
                        e.Effect = DragDropEffects.Copy;
                        break;
                    }
                }
            }
            catch
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void FormMain_DragDrop(object sender, DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData("FileDrop");
            foreach (string file in files)
            {
                // Each dropped path is opened on its own, so one failure does not stop the others.
                try { OpenFile(file); }
                catch (Exception ex) { MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error); }
            }
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel is only ever cleared here, when no MDI children are open. Otherwise it keeps
            // whatever value it already had.
            if (this.MdiChildren.Length == 0) e.Cancel = false;
        }

        private void compareDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MSSQL.FormCompareLogin de = new MSSQL.FormCompareLogin();
            de.MdiParent = this;
            de.Show();
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            // Attaching a ThreadException handler makes Windows Forms route unhandled UI-thread
            // exceptions to it instead of its default error dialog. The empty handlers below then
            // let the application carry on.
            System.AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ;
        }

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		/// <summary>
		/// MdiWindowListItem lists open child windows under the Window menu. AllowDrop together
		/// with the DragOver and DragDrop handlers enables dropping files onto the form.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.mainMenu = new System.Windows.Forms.MenuStrip();
            this.tsMenuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsCreateAccessDb = new System.Windows.Forms.ToolStripMenuItem();
            this.tsOpenFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsConnSql = new System.Windows.Forms.ToolStripMenuItem();
            this.tsConnOleDb = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuTools = new System.Windows.Forms.ToolStripMenuItem();
            this.tsCreateDlink = new System.Windows.Forms.ToolStripMenuItem();
            this.tsCompactAccessDb = new System.Windows.Forms.ToolStripMenuItem();
            this.tsManageSql = new System.Windows.Forms.ToolStripMenuItem();
            this.compareDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuWindows = new System.Windows.Forms.ToolStripMenuItem();
            this.tsWinCascade = new System.Windows.Forms.ToolStripMenuItem();
            this.tsWinTileHorz = new System.Windows.Forms.ToolStripMenuItem();
            this.tsWinTileVert = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.mainMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMenuFile,
            this.tsMenuTools,
            this.tsMenuWindows,
            this.tsMenuAbout});
            this.mainMenu.Location = new System.Drawing.Point(0, 0);
            this.mainMenu.MdiWindowListItem = this.tsMenuWindows;
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new System.Drawing.Size(792, 24);
            this.mainMenu.TabIndex = 0;
            this.mainMenu.Text = "menuStrip1";
            // 
            // tsMenuFile
            // 
            this.tsMenuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsCreateAccessDb,
            this.tsOpenFile,
            this.tsConnSql,
            this.tsConnOleDb});
            this.tsMenuFile.MergeIndex = 0;
            this.tsMenuFile.Name = "tsMenuFile";
            this.tsMenuFile.Size = new System.Drawing.Size(35, 20);
            this.tsMenuFile.Text = "File";
            // 
            // tsCreateAccessDb
            // 
            this.tsCreateAccessDb.Image = global::myOleDbExpress.Properties.Resources.New;
            this.tsCreateAccessDb.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsCreateAccessDb.Name = "tsCreateAccessDb";
            this.tsCreateAccessDb.Size = new System.Drawing.Size(256, 22);
            this.tsCreateAccessDb.Text = "Create MS Access database";
            this.tsCreateAccessDb.Click += new System.EventHandler(this.tsCreateAccessDb_Click);
            // 
            // tsOpenFile
            // 
            this.tsOpenFile.Image = global::myOleDbExpress.Properties.Resources.OpenFile;
            this.tsOpenFile.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsOpenFile.Name = "tsOpenFile";
            this.tsOpenFile.Size = new System.Drawing.Size(256, 22);
            this.tsOpenFile.Text = "Open";
            this.tsOpenFile.Click += new System.EventHandler(this.tsOpenFile_Click);
            // 
            // tsConnSql
            // 
            this.tsConnSql.Image = global::myOleDbExpress.Properties.Resources.Get;
            this.tsConnSql.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsConnSql.Name = "tsConnSql";
            this.tsConnSql.Size = new System.Drawing.Size(256, 22);
            this.tsConnSql.Text = "Connect to SQL server database";
            this.tsConnSql.Click += new System.EventHandler(this.tsConnSql_Click);
            // 
            // tsConnOleDb
            // 
            this.tsConnOleDb.Image = global::myOleDbExpress.Properties.Resources.Get;
            this.tsConnOleDb.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsConnOleDb.Name = "tsConnOleDb";
            this.tsConnOleDb.Size = new System.Drawing.Size(256, 22);
            this.tsConnOleDb.Text = "Connect to any database using OleDb";
            this.tsConnOleDb.Click += new System.EventHandler(this.tsConnOleDb_Click);
            // 
            // tsMenuTools
            // 
            this.tsMenuTools.CheckOnClick = true;
            this.tsMenuTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsCreateDlink,
            this.tsCompactAccessDb,
            this.tsManageSql,
            this.compareDatabaseToolStripMenuItem});
            this.tsMenuTools.Name = "tsMenuTools";
            this.tsMenuTools.Size = new System.Drawing.Size(44, 20);
            this.tsMenuTools.Text = "Tools";
            // 
            // tsCreateDlink
            // 
            this.tsCreateDlink.Image = global::myOleDbExpress.Properties.Resources.UDL;
            this.tsCreateDlink.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsCreateDlink.Name = "tsCreateDlink";
            this.tsCreateDlink.Size = new System.Drawing.Size(221, 22);
            this.tsCreateDlink.Text = "Create datalink file";
            this.tsCreateDlink.Click += new System.EventHandler(this.tsCreateDlink_Click);
            // 
            // tsCompactAccessDb
            // 
            this.tsCompactAccessDb.Image = global::myOleDbExpress.Properties.Resources.Compact;
            this.tsCompactAccessDb.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsCompactAccessDb.Name = "tsCompactAccessDb";
            this.tsCompactAccessDb.Size = new System.Drawing.Size(221, 22);
            this.tsCompactAccessDb.Text = "Compact MS Access database";
            this.tsCompactAccessDb.Click += new System.EventHandler(this.tsCompactAccessDb_Click);
            // 
            // tsManageSql
            // 
            this.tsManageSql.Image = global::myOleDbExpress.Properties.Resources.databases;
            this.tsManageSql.ImageTransparentColor = System.Drawing.Color.White;
            this.tsManageSql.Name = "tsManageSql";
            this.tsManageSql.Size = new System.Drawing.Size(221, 22);
            this.tsManageSql.Text = "Manage SQL server databases";
            this.tsManageSql.Click += new System.EventHandler(this.tsManageSql_Click);
            // 
            // compareDatabaseToolStripMenuItem
            // 
            this.compareDatabaseToolStripMenuItem.Name = "compareDatabaseToolStripMenuItem";
            this.compareDatabaseToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.compareDatabaseToolStripMenuItem.Text = "Compare database";
            this.compareDatabaseToolStripMenuItem.Click += new System.EventHandler(this.compareDatabaseToolStripMenuItem_Click);
            // 
            // tsMenuWindows
            // 
            this.tsMenuWindows.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsWinCascade,
            this.tsWinTileHorz,
            this.tsWinTileVert});
            this.tsMenuWindows.Name = "tsMenuWindows";
            this.tsMenuWindows.Size = new System.Drawing.Size(57, 20);
            this.tsMenuWindows.Text = "Window";
            // 
            // tsWinCascade
            // 
            this.tsWinCascade.Image = global::myOleDbExpress.Properties.Resources.Cascade;
            this.tsWinCascade.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsWinCascade.Name = "tsWinCascade";
            this.tsWinCascade.Size = new System.Drawing.Size(140, 22);
            this.tsWinCascade.Text = "Cascade";
            this.tsWinCascade.Click += new System.EventHandler(this.tsWinCascade_Click);
            // 
            // tsWinTileHorz
            // 
            this.tsWinTileHorz.Image = global::myOleDbExpress.Properties.Resources.NewHorizontalTabGroup;
            this.tsWinTileHorz.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsWinTileHorz.Name = "tsWinTileHorz";
            this.tsWinTileHorz.Size = new System.Drawing.Size(140, 22);
            this.tsWinTileHorz.Text = "Tile horizontal";
            this.tsWinTileHorz.Click += new System.EventHandler(this.tsWinTileHorz_Click);
            // 
            // tsWinTileVert
            // 
            this.tsWinTileVert.Image = global::myOleDbExpress.Properties.Resources.NewVerticalTabGroup;
            this.tsWinTileVert.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsWinTileVert.Name = "tsWinTileVert";
            this.tsWinTileVert.Size = new System.Drawing.Size(140, 22);
            this.tsWinTileVert.Text = "Tile vertical";
            this.tsWinTileVert.Click += new System.EventHandler(this.tsWinTileVert_Click);
            // 
            // tsMenuAbout
            // 
            this.tsMenuAbout.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsMenuAbout.Name = "tsMenuAbout";
            this.tsMenuAbout.Size = new System.Drawing.Size(48, 20);
            this.tsMenuAbout.Text = "About";
            this.tsMenuAbout.Click += new System.EventHandler(this.tsMenuAbout_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Access database (*.mdb)|*.mdb|Data link file (*.udl)|*.udl";
            this.openFileDialog.Multiselect = true;
            // 
            // FormMain
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 573);
            this.Controls.Add(this.mainMenu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.mainMenu;
            this.Name = "FormMain";
            this.Text = "myOleDbExpress";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.FormMain_DragDrop);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.FormMain_DragOver);
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
