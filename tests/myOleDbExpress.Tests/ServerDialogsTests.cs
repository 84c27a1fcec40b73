/*
 * Runs the jobs of the server management window (attach, new database, rename, logins, user
 * mapping, info, export and jobs) against a new server for each test. SetUp creates the server
 * folder, an output folder for exports, a FormMain, and a SqlServerObjects window on master as its
 * MDI child; TearDown disposes both forms and deletes both folders. Sql prepares and checks server
 * state directly with positional parameters, while the tests drive the window by invoking its
 * handlers by name, answer its modal dialogs in order with TestUtil.WithDialogs, and find results
 * by walking the tree view by node text. A dialog that opens another dialog is answered through
 * Later, so the next answer can handle the new window.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using myOleDbExpress.MSSQL;
using NUnit.Framework;

namespace myOleDbExpress.Tests
{
	/// <summary>
	/// The jobs of Tools > Manage SQL server databases, run on a stand-in server of their own.
	/// </summary>
	public class ServerDialogsTests
	{
		/// <summary>
		/// server is the Data Source name, serverFolder holds its data, folder receives exported
		/// scripts and XML.
		/// </summary>
		string server, serverFolder, folder;
		FormMain main;
		SqlServerObjects objects;

		[SetUp]
		public void SetUp()
		{
			// "sd" plus 8 hex digits of a GUID keeps each test's server and output folder apart.
			server = "sd" + Guid.NewGuid().ToString("N").Substring(0, 8);
			// A stand-in server is a folder under the stand-in's root.
			serverFolder = Path.Combine(TestUtil.StandInRoot, server);
			Directory.CreateDirectory(serverFolder);
			folder = Path.Combine(Path.GetTempPath(), server + "-out");
			Directory.CreateDirectory(folder);
			main = new FormMain();
			// MdiParent ties the window to main, so export windows opened from it appear in
			// main.MdiChildren, which Export relies on.
			objects = (SqlServerObjects)Activator.CreateInstance(typeof(SqlServerObjects), Conn("master"));
			objects.MdiParent = main;
		}

		[TearDown]
		public void TearDown()
		{
			objects?.Dispose();
			main.Dispose();
			Directory.Delete(folder, true);
			Directory.Delete(serverFolder, true);
		}

		/// <summary>The program's own OleDbConnection (the stand-in compiled into it, not Mono's).</summary>
		DbConnection Conn(string db)
		{
			// Unlike the compare tests' helper, every connection here names a catalog, so
			// server-level work goes through "master".
			return (DbConnection)Activator.CreateInstance(typeof(FormMain).Assembly.GetType("System.Data.OleDb.OleDbConnection"),
				"Provider=SQLOLEDB.1;Data Source=" + server + ";Integrated Security=SSPI;Initial Catalog=" + db + ";");
		}

		/// <summary>Runs a batch on a database and returns the first value it gives.</summary>
		object Sql(string db, string sql, params object[] values)
		{
			// Each call opens its own connection, so nothing is shared between calls. Values are
			// added as unnamed parameters in order and match the ? placeholders by position;
			// ExecuteScalar returns the first column of the first row.
			using (var conn = Conn(db))
			using (var cmd = conn.CreateCommand())
			{
				cmd.CommandText = sql;
				foreach (object v in values)
				{
					var p = cmd.CreateParameter();
					p.Value = v;
					cmd.Parameters.Add(p);
				}
				conn.Open();
				return cmd.ExecuteScalar();
			}
		}

		/// <summary>
		/// Matches one tree level per path element by exact text, starting from the roots, and
		/// returns null as soon as a level has no match. Node("Databases", "Shop", "Users",
		/// "seller") walks four levels; an empty path returns null.
		/// </summary>
		TreeNode Node(params string[] path)
		{
			TreeNodeCollection nodes = TestUtil.Get<TreeView>(objects, "treeViewObjects").Nodes;
			TreeNode node = null;
			foreach (string text in path)
			{
				node = nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == text);
				if (node == null) return null;
				nodes = node.Nodes;
			}
			return node;
		}

		void Select(params string[] path)
		{
			// A missing path selects null, which clears the selection.
			TestUtil.Get<TreeView>(objects, "treeViewObjects").SelectedNode = Node(path);
		}

		/// <summary>Presses a button once the current answer has returned.</summary>
		static void Later(Form f, string button)
		{
			// BeginInvoke queues the press on f's message loop, so it happens after the current
			// answer has returned and WithDialogs can answer whatever window the press opens.
			f.BeginInvoke((Action)(() => TestUtil.Press(button)(f)));
		}

		static T Ctl<T>(Form f, string name) where T : Control
		{
			return TestUtil.Get<T>(f, name);
		}

		void NewDatabase(string name, string batch = null)
		{
			// The name is bracketed so it is taken as an identifier.
			Sql("master", "CREATE DATABASE [" + name + "]");
			if (batch != null)
				foreach (string s in batch.Split(new[] { "\nGO\n" }, StringSplitOptions.None))
					Sql(name, s);
			TestUtil.Click(objects, "refreshToolStripMenuItem_Click");
		}

		[Test]
		public void AttachPicksTheDetachedFileOnTheServerAndShowsTheDatabase()
		{
			NewDatabase("Sales", "CREATE TABLE t (id int)");
			// fileid 1 is the primary data file; Trim removes padding from the returned path
			// before it is compared and split.
			string mdf = Sql("Sales", "SELECT filename FROM sysfiles WHERE fileid = 1").ToString().Trim();
			Sql("master", "EXEC sp_detach_db N'Sales'");
			// An unrelated file beside the .mdf checks that the default filter hides it and the
			// last filter shows it.
			File.WriteAllText(Path.Combine(Path.GetDirectoryName(mdf), "notes.txt"), "x");
			TestUtil.Click(objects, "refreshToolStripMenuItem_Click");
			Assert.IsNull(Node("Databases", "Sales"));

			string[] listed = null;
			TestUtil.WithDialogs(() => TestUtil.Click(objects, "attachDb_Click"),
				f =>
				{
					// Browse down from the server's drive to the file's folder; Up stays on the drive.
					var list = Ctl<ListView>(f, "listViewFiles");
					// Up is pressed at the start; the asserts require the folder it reaches to
					// equal the selected drive, so Up does not go above the drive.
					TestUtil.Click(f, "buttonUp_Click");
					string dir = TestUtil.Get<string>(f, "SelectedDirectory");
					Assert.AreEqual(Ctl<ComboBox>(f, "comboBoxDrives").SelectedItem, dir);
					Assert.IsTrue(mdf.StartsWith(dir), dir);
					// The part of the .mdf folder below the drive is split on either slash and
					// each folder is opened in turn; for a drive "C:\" and folder "C:\data\x", it
					// opens "data" then "x".
					foreach (string part in Path.GetDirectoryName(mdf).Substring(dir.Length).Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
					{
						list.Items.Cast<ListViewItem>().First(i => i.Text == part).Selected = true;
						TestUtil.Press("Open")(f);
					}
					// Captured under the default filter, which must list the .mdf but not
					// notes.txt.
					listed = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
					var filter = ((SqlOpenFileDialog)f).comboBoxFilter;
					// The last filter must show every file, including notes.txt; the first filter
					// is restored before the .mdf is picked.
					filter.SelectedIndex = filter.Items.Count - 1;
					Assert.IsTrue(list.Items.Cast<ListViewItem>().Any(i => i.Text == "notes.txt"));
					filter.SelectedIndex = 0;
					list.Items.Cast<ListViewItem>().First(i => i.Text == Path.GetFileName(mdf)).Selected = true;
					TestUtil.Press("Open")(f);
				},
				TestUtil.Fill(f =>
				{
					var attach = (FormSqlAttachDb)f;
					// The attach form proposes the detached database's name; it is attached as
					// Sales2 instead.
					Assert.AreEqual("Sales", attach.textBoxDbName.Text);
					CollectionAssert.Contains(attach.ListFiles.Items, mdf);
					attach.textBoxDbName.Text = "Sales2";
				}));
			CollectionAssert.Contains(listed, Path.GetFileName(mdf));
			CollectionAssert.DoesNotContain(listed, "notes.txt");
			Assert.IsNotNull(Node("Databases", "Sales2"));
			// Table t came back with the file, and still holds no rows.
			Assert.AreEqual(0, Convert.ToInt32(Sql("Sales2", "SELECT COUNT(*) FROM t")));
			// Attaching under a blank name is refused; the file dialog opens in the file's folder again.
			var texts = TestUtil.WithDialogs(() => TestUtil.Click(objects, "attachDb_Click"),
				f => { Ctl<ListView>(f, "listViewFiles").Items.Cast<ListViewItem>().First(i => i.Text == Path.GetFileName(mdf)).Selected = true; TestUtil.Press("Open")(f); },
				TestUtil.Fill(f => ((FormSqlAttachDb)f).textBoxDbName.Text = "   "), TestUtil.Press("OK"));
			// texts[2] is the third dialog: the file dialog and the attach form come first, then
			// the error.
			Assert.AreEqual("An object or column name is missing or empty.", texts[2]);
			// A second server window's attach browses through that window's own connection.
			using (var second = (SqlServerObjects)Activator.CreateInstance(typeof(SqlServerObjects), Conn("master")))
			{
				object browsed = null;
				// Captures the file dialog's conn field and cancels; AreSame then requires it to
				// be the second window's own connection object.
				TestUtil.WithDialogs(() => TestUtil.Click(second, "attachDb_Click"), f => { browsed = TestUtil.Get<object>(f, "conn"); TestUtil.Press("Cancel")(f); });
				Assert.AreSame(TestUtil.Get<object>(second, "conn"), browsed);
			}
		}

		[Test]
		public void AddNewDatabaseCreatesItAndKeepsTheDialogOnAnError()
		{
			TestUtil.WithDialogs(() => TestUtil.Click(objects, "addNewDatabase_Click"),
				TestUtil.Fill(f => Ctl<TextBox>(f, "textBoxName").Text = "Fresh", "Create"));
			Assert.IsNotNull(Node("Databases", "Fresh"));

			// A window that opens another one presses its button after the answer returns, so the
			// next window is answered in turn.
			Form add = null;
			// Fresh already exists, so Create shows an error; the error is answered with OK and
			// the add form is cancelled, leaving a single Fresh node.
			TestUtil.WithDialogs(() => TestUtil.Click(objects, "toolAddNewDatabase_Click"),
				f => { add = f; Ctl<TextBox>(f, "textBoxName").Text = "Fresh"; Later(f, "Create"); },
				f => { TestUtil.Press("OK")(f); add.DialogResult = DialogResult.Cancel; });
			Assert.AreEqual(1, Node("Databases").Nodes.Cast<TreeNode>().Count(n => n.Text == "Fresh"));
			var texts = TestUtil.WithDialogs(() => TestUtil.Click(objects, "toolAddNewDatabase_Click"),
				f => { add = f; Ctl<TextBox>(f, "textBoxName").Text = " "; Later(f, "Create"); },
				f => { TestUtil.Press("OK")(f); add.DialogResult = DialogResult.Cancel; });
			StringAssert.StartsWith("An object or column name is missing or empty", texts[1]);
			Assert.IsNull(Node("Databases", ""));
		}

		[Test]
		public void RenameDatabaseShowsTheNewName()
		{
			NewDatabase("OldName");
			Select("Databases", "OldName");
			// An empty name is refused and the dialog stays.
			Form ren = null;
			var texts = TestUtil.WithDialogs(() => TestUtil.Click(objects, "renameToolStripMenuItem_Click"),
				f => { ren = f; TestUtil.Controls(f).OfType<TextBox>().First().Text = ""; Later(f, "OK"); },
				f => { TestUtil.Press("OK")(f); ren.DialogResult = DialogResult.Cancel; });
			Assert.AreEqual("An object or column name is missing or empty.", texts[1]);
			TestUtil.WithDialogs(() => TestUtil.Click(objects, "renameToolStripMenuItem_Click"),
				TestUtil.Fill(f => TestUtil.Controls(f).OfType<TextBox>().First().Text = "NewName"));
			Assert.IsNull(Node("Databases", "OldName"));
			Assert.IsNotNull(Node("Databases", "NewName"));
		}

		[Test]
		public void AddSqlAndWindowsLoginsShowUnderLogins()
		{
			TestUtil.WithDialogs(() => TestUtil.Click(objects, "addLogin_Click"),
				TestUtil.Fill(f =>
				{
					var login = (FormAddUser)f;
					// rbSQL selects a SQL login, which needs the password filled below.
					login.rbSQL.Checked = true;
					login.textBoxUsername.Text = "clerk";
					login.textBoxPwd.Text = "s3cret";
				}));
			Assert.IsNotNull(Node("Logins", "clerk"));

			string picked = null, afterCancel = null;
			FormAddUser login = null;
			TestUtil.WithDialogs(() => TestUtil.Click(objects, "addLogin_Click"),
				f =>
				{
					login = (FormAddUser)f;
					// The radio other than rbSQL chooses a Windows login; "..." then opens the
					// picker once this answer returns.
					TestUtil.Controls(f).OfType<RadioButton>().First(r => r != login.rbSQL).Checked = true;
					login.textBoxUsername.Text = "before";
					Later(f, "...");
				},
				f => { TestUtil.Press("Cancel")(f); afterCancel = login.textBoxUsername.Text; Later(login, "..."); },
				f =>
				{
					var list = TestUtil.Controls(f).OfType<ListView>().First();
					// Whatever account is listed first is taken; its text must become both the
					// name box and the new node under Logins.
					list.Items[0].Selected = true;
					picked = list.Items[0].Text;
					TestUtil.Press("OK")(f);
					Later(login, "OK");
				});
			Assert.AreEqual("before", afterCancel, "a cancelled picker keeps the name");
			Assert.AreEqual(picked, login.textBoxUsername.Text);
			Assert.IsNotNull(Node("Logins", picked));
			Assert.AreNotEqual(5, Node("Logins", picked).ImageIndex, "shown as a Windows account");
		}

		[Test]
		public void MappingGrantsAccessAndRolesAndLoadsThemBack()
		{
			NewDatabase("Shop");
			// sp_addlogin adds a SQL login; the refresh makes it appear under Logins so it can be
			// selected.
			Sql("master", "EXEC sp_addlogin N'seller', N'pw'");
			TestUtil.Click(objects, "refreshToolStripMenuItem_Click");
			Select("Logins", "seller");
			TestUtil.WithDialogs(() => TestUtil.Click(objects, "mapping_Click"),
				TestUtil.Fill(f =>
				{
					var ds = ((FormUserMapping)f).dsUserMapping;
					// A freshly loaded mapping has no pending changes, so only the edits below are
					// written.
					Assert.IsTrue(ds.Database.Rows.Cast<DataRow>().All(r => r.RowState == DataRowState.Unchanged));
					// Rows.Find("Shop") looks up the Database table by its key, the database name.
					var shop = (DataSetUserMapping.DatabaseRow)ds.Database.Rows.Find("Shop");
					Assert.IsFalse(shop.access);
					shop.access = true;
					// Single requires exactly one db_datareader row for Shop.
					ds.Role.Select("dbName = 'Shop' AND roleName = 'db_datareader'").Cast<DataSetUserMapping.RoleRow>().Single().assigned = true;
				}));
			Assert.IsNotNull(Node("Databases", "Shop", "Users", "seller"));

			// A new mapping form loads seller's mapping from the server, so the checks below see
			// what was saved rather than the edited DataSet.
			DataSetUserMapping loaded = ((FormUserMapping)Activator.CreateInstance(typeof(FormUserMapping), Conn("master"), "seller")).dsUserMapping;
			Assert.IsTrue(((DataSetUserMapping.DatabaseRow)loaded.Database.Rows.Find("Shop")).access);
			CollectionAssert.AreEqual(new[] { "db_datareader" }, loaded.Role.Select("dbName = 'Shop' AND assigned = true").Select(r => r["roleName"]).ToArray());
		}

		[Test]
		public void ServerAndDatabaseInfoShowTheirProperties()
		{
			NewDatabase("Facts");
			string[] lines = null;
			TestUtil.WithDialogs(() => TestUtil.Click(objects, "infoToolStripMenuItem1_Click"),
				f => { lines = Lines(f); TestUtil.Press("Close")(f); });
			// The Version line must equal @@VERSION exactly, after Lines trims the value.
			CollectionAssert.Contains(lines, "Version=" + Sql("master", "SELECT @@VERSION"));
			CollectionAssert.Contains(lines, "ServerName=" + server);

			Select("Databases", "Facts");
			int files = 0;
			TestUtil.WithDialogs(() => TestUtil.Click(objects, "databaseInfoToolStripMenuItem_Click"),
				f => { lines = Lines(f); files = Ctl<DataGridView>(f, "gridFiles").Rows.Count; TestUtil.Press("Close")(f); });
			CollectionAssert.Contains(lines, "name=Facts");
			Assert.Greater(files, 0);
		}

		static string[] Lines(Form f)
		{
			// Each row becomes "label=value" with the value trimmed, e.g. "name=Facts".
			return Ctl<ListView>(f, "listViewInfo").Items.Cast<ListViewItem>().Select(i => i.Text + "=" + i.SubItems[1].Text.Trim()).ToArray();
		}

		/// <summary>
		/// Statements are separated by lines holding only GO, as NewDatabase splits them; Tea at
		/// 2.50 falls under the view's price &lt; 3.
		/// </summary>
		const string ShopSchema = "CREATE TABLE Item (id int NOT NULL PRIMARY KEY, name nvarchar(40) NOT NULL, price decimal(10,2) NULL)\nGO\n" +
			"INSERT INTO Item (id, name, price) VALUES (1, N'Tea', 2.50)\nGO\n" +
			"CREATE VIEW Cheap AS SELECT name FROM Item WHERE price < 3\nGO\n" +
			"CREATE PROCEDURE ItemCount AS SELECT COUNT(*) FROM Item";

		/// <summary>
		/// Selects Shop, opens the export window through the given handler, takes the newest export
		/// child, points it at folder and exports.
		/// </summary>
		FormScriptSQLObjects Export(string handler)
		{
			Select("Databases", "Shop");
			TestUtil.Click(objects, handler);
			var export = main.MdiChildren.OfType<FormScriptSQLObjects>().Last();
			Ctl<TextBox>(export, "textBoxFolder").Text = folder;
			TestUtil.Click(export, "buttonExport_Click");
			return export;
		}

		[Test]
		public void ExportStructureWritesScriptsThatRun()
		{
			// Adds a table with a two-column primary key after one more GO separator.
			NewDatabase("Shop", ShopSchema + "\nGO\nCREATE TABLE Line (a int NOT NULL, b int NOT NULL, PRIMARY KEY (a, b))");
			Export("structureToLocalSqlScriptsToolStripMenuItem_Click");
			// Each object is written to a file named after it with a .sql extension.
			string table = File.ReadAllText(Path.Combine(folder, "Item.sql"));
			StringAssert.Contains("CREATE VIEW Cheap", File.ReadAllText(Path.Combine(folder, "Cheap.sql")));
			StringAssert.Contains("CREATE PROCEDURE ItemCount", File.ReadAllText(Path.Combine(folder, "ItemCount.sql")));

			Sql("master", "CREATE DATABASE [Copy]");
			// Running the exported Item script in an empty database checks that the key, NOT NULL
			// and decimal(10,2) survive: 1.25 reads back unchanged.
			Sql("Copy", table);
			Sql("Copy", "INSERT INTO Item (id, name, price) VALUES (7, N'Milk', 1.25)");
			Assert.Catch<DbException>(() => Sql("Copy", "INSERT INTO Item (id, name) VALUES (7, N'Again')"), "primary key");
			Assert.Catch<DbException>(() => Sql("Copy", "INSERT INTO Item (id) VALUES (8)"), "NOT NULL");
			Assert.AreEqual(1.25m, Convert.ToDecimal(Sql("Copy", "SELECT price FROM Item")));
			// A key of two columns holds the pair: the same a with another b is taken, the same pair is not.
			Sql("Copy", File.ReadAllText(Path.Combine(folder, "Line.sql")));
			// Two inserts in one batch, separated by CRLF; (1,1) and (1,2) share a but differ in
			// b.
			Sql("Copy", "INSERT INTO Line (a, b) VALUES (1, 1)\r\nINSERT INTO Line (a, b) VALUES (1, 2)");
			Assert.Catch<DbException>(() => Sql("Copy", "INSERT INTO Line (a, b) VALUES (1, 2)"), "primary key");
		}

		[Test]
		public void ExportDataWritesAnXmlFileATable()
		{
			NewDatabase("Shop", ShopSchema);
			Export("dataToLocalXMLToolStripMenuItem_Click");
			var back = new DataTable();
			back.ReadXml(Path.Combine(folder, "Item.xml"));
			Assert.AreEqual("Tea", back.Rows.Cast<DataRow>().Single()["name"]);
			// The folder must hold exactly Item.xml: the view and procedure write nothing in this
			// export.
			Assert.AreEqual(new[] { "Item.xml" }, Directory.GetFiles(folder).Select(Path.GetFileName).ToArray());
		}

		[Test]
		public void JobsListsTheJobsWithAStepInTheDatabase()
		{
			NewDatabase("Night");
			foreach (string[] job in new[] { new[] { "Cleanup", "Night" }, new[] { "Other", "master" } })
			{
				string id = Guid.NewGuid().ToString();
				// ? placeholders take id and the job name in order through Sql's positional
				// parameters.
				Sql("msdb", "INSERT INTO sysjobs (job_id, name, enabled) VALUES (?, ?, 1)", id, job[0]);
				// Cleanup's step runs in Night and Other's in master, so only Cleanup should be
				// listed for Night.
				Sql("msdb", "INSERT INTO sysjobsteps (job_id, step_id, step_name, subsystem, command, database_name) VALUES (?, 1, N'purge', N'TSQL', N'DELETE FROM t', ?)", id, job[1]);
			}
			Select("Databases", "Night");
			var menu = TestUtil.Get<ContextMenuStrip>(objects, "contextMenuStrip1");
			// Calling the Opening handler directly lets it set the menu items for the selected
			// node; Jobs must then be available.
			TestUtil.Call(objects, "contextMenuStrip1_Opening", menu, new System.ComponentModel.CancelEventArgs());
			var item = menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Jobs");
			Assert.IsTrue(item.Available);
			string[] jobs = null;
			TestUtil.WithDialogs(() => item.PerformClick(),
				f => { jobs = Ctl<DataGridView>(f, "gridJobs").Rows.Cast<DataGridViewRow>().Select(r => r.Cells["job_name"].Value.ToString()).ToArray(); TestUtil.Press("Close")(f); });
			// Exactly Cleanup, in that single row; the job whose step runs in master is left out.
			CollectionAssert.AreEqual(new[] { "Cleanup" }, jobs);
		}
	}
}
