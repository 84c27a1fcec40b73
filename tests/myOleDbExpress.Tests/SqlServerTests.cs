/*
 * Runs the SQL connection dialog, SQL Server database windows and the server objects window
 * against a server folder made for each test. SetUp creates a server under TestUtil.StandInRoot
 * and builds a shop database in it with a login bob, an Items table, a Cheap view and two
 * procedures. It also points FormSqlConnection.cfgFile at a file in the test's own temporary
 * folder. Run executes scripts directly to prepare or check data, while Connection fills the
 * connection dialog. WithDialogs answers the confirmations that handlers open, and the tests
 * compare the texts those confirmations return. TearDown closes every window, pressing OK for
 * database windows, and restores the config path even if a close throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using myOleDbExpress.MSSQL;
using NUnit.Framework;

namespace myOleDbExpress.Tests
{
	/// <summary>The SQL connection dialog, SQL Server database windows and the server window, on the SQL Server stand-in.</summary>
	public class SqlServerTests
	{
		/// <summary>
		/// Statements are separated by CRLF. Items starts with one row, 'Pen', whose identity Id is
		/// 1.
		/// </summary>
		const string Shop =
			"CREATE TABLE [Items] ([Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [Name] nvarchar(50))\r\n" +
			"INSERT INTO Items (Name) VALUES (N'Pen')\r\n" +
			"CREATE VIEW [Cheap] AS SELECT Name FROM Items";
		/// <summary>
		/// The {0} placeholder takes the procedure name. Its three parameters, one with a default
		/// and one OUTPUT, are what the parameter dialog test expects.
		/// </summary>
		const string Proc =
			"CREATE PROCEDURE [dbo].[{0}] @id int, @name nvarchar(50) = NULL, @cnt int OUTPUT\r\nAS\r\nSELECT @cnt = count(*) FROM Items WHERE Id = @id";

		string server, serverDir, oldCfg, dir;
		FormMain main;
		readonly List<IDbConnection> conns = new List<IDbConnection>();

		[SetUp]
		public void SetUp()
		{
			// Eight hex characters make a server name of its own for each test. The same name is
			// used for the temporary folder.
			server = "sqltest-" + Guid.NewGuid().ToString("N").Substring(0, 8);
			serverDir = Path.Combine(TestUtil.StandInRoot, server);
			Directory.CreateDirectory(serverDir);
			dir = Path.Combine(Path.GetTempPath(), server);
			Directory.CreateDirectory(dir);
			// The old path is kept so the finally block can put it back.
			oldCfg = FormSqlConnection.cfgFile;
			FormSqlConnection.cfgFile = Path.Combine(dir, "cfg.xml");
			// Login bob with password pw is what the dialog fills in when SQL authentication is
			// chosen.
			Run("master", "CREATE DATABASE [shop]\r\nEXEC master.dbo.sp_addlogin N'bob', N'pw'");
			Run("shop", Shop + "\r\nEXEC sp_grantdbaccess N'bob'");
			Run("shop", string.Format(Proc, "CountItems"));
			Run("shop", string.Format(Proc, "Second"));
			main = new FormMain();
			main.Show();
		}

		[TearDown]
		public void TearDown()
		{
			try
			{
				if (main != null)
				{
					foreach (Form f in main.MdiChildren)
					{
						if (f is FormDatabase) TestUtil.WithDialogs(f.Close, TestUtil.Press("OK"));
						else f.Close();
					}
					main.Dispose();
				}
				foreach (IDbConnection c in conns) c.Close();
			}
			finally
			{
				FormSqlConnection.cfgFile = oldCfg;
				Directory.Delete(serverDir, true);
				Directory.Delete(dir, true);
			}
		}

		IDbConnection Connect(string db)
		{
			// The connection type is looked up in the program's own assembly, so these checks go
			// through the same class the program uses.
			Type t = typeof(FormMain).Assembly.GetType("System.Data.OleDb.OleDbConnection");
			IDbConnection c = (IDbConnection)Activator.CreateInstance(t, "Provider=SQLOLEDB.1;Data Source=" + server + ";Integrated Security=SSPI;Initial Catalog=" + db + ";");
			c.Open();
			// Every connection is recorded so TearDown closes any a failing test left open.
			conns.Add(c);
			return c;
		}

		/// <summary>
		/// Returns one string per row, with the fields joined by "|". For example, a single count
		/// of 2 comes back as "2".
		/// </summary>
		List<string> Run(string db, string sql)
		{
			var rows = new List<string>();
			IDbConnection c = Connect(db);
			using (IDbCommand cmd = c.CreateCommand())
			{
				cmd.CommandText = sql;
				using (IDataReader rd = cmd.ExecuteReader())
					while (rd.Read()) rows.Add(string.Join("|", Enumerable.Range(0, rd.FieldCount).Select(i => Convert.ToString(rd[i]))));
			}
			c.Close();
			return rows;
		}

		/// <summary>
		/// The user and password are always filled in, but only the SQL authentication choice uses
		/// them. An empty db is used for the server window.
		/// </summary>
		static Action<Form> Connection(string server, string db, bool sqlAuth, bool atStartup)
		{
			return TestUtil.Fill(f =>
			{
				TestUtil.Get<ComboBox>(f, "comboBoxServer").Text = server;
				TestUtil.Get<RadioButton>(f, sqlAuth ? "rbSql" : "rbWindows").Checked = true;
				TestUtil.Get<TextBox>(f, "textBoxUser").Text = "bob";
				TestUtil.Get<TextBox>(f, "textBoxPwd").Text = "pw";
				TestUtil.Get<ComboBox>(f, "comboBoxDatabase").Text = db;
				TestUtil.Get<CheckBox>(f, "checkBoxAutoConnect").Checked = atStartup;
			});
		}

		/// <summary>
		/// Uses Windows authentication without connect at startup, and expects exactly one database
		/// window to open.
		/// </summary>
		FormDatabase OpenShop()
		{
			TestUtil.WithDialogs(() => TestUtil.Click(main, "tsConnSql_Click"), Connection(server, "shop", false, false));
			return main.MdiChildren.OfType<FormDatabase>().Single();
		}

		static string[] Items(ListView lv) { return lv.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); }

		[Test]
		public void ConnectDialogListsServersAndOpensTheChosenDatabase()
		{
			string title = null;
			string[] servers = null;
			TestUtil.WithDialogs(() => TestUtil.Click(main, "tsConnSql_Click"), f =>
			{
				servers = TestUtil.Get<ComboBox>(f, "comboBoxServer").Items.Cast<string>().ToArray();
				Connection(server, "shop", true, false)(f);
			});
			CollectionAssert.Contains(servers, server);
			FormDatabase db = main.MdiChildren.OfType<FormDatabase>().Single();
			title = db.Text;
			Assert.AreEqual(server + "\\shop", title);
			// Choosing SQL authentication puts the user into the window's connection string.
			StringAssert.Contains("User ID=bob;", ((IDbConnection)db.Conn).ConnectionString);
			CollectionAssert.AreEqual(new[] { "Items" }, Items(TestUtil.Get<ListView>(db, "listViewTables")));
		}

		[Test]
		public void ConnectionStringFollowsTheAuthenticationAndDatabaseChoice()
		{
			using (FormSqlConnection f = new FormSqlConnection())
			{
				// With database choice off, the filled database name is left out of the string.
				// With it on and SQL authentication chosen, the user, an empty password and
				// Initial Catalog appear.
				f.AllowSelectDatabase = false;
				TestUtil.Get<ComboBox>(f, "comboBoxServer").Text = "HOST\\INST";
				TestUtil.Get<ComboBox>(f, "comboBoxDatabase").Text = "shop";
				Assert.AreEqual("Provider=SQLOLEDB.1;Data Source=HOST\\INST;Integrated Security=SSPI;", f.ConnectionString);
				f.AllowSelectDatabase = true;
				TestUtil.Get<RadioButton>(f, "rbSql").Checked = true;
				TestUtil.Get<TextBox>(f, "textBoxUser").Text = "sa";
				Assert.AreEqual("Provider=SQLOLEDB.1;Data Source=HOST\\INST;User ID=sa;Password=;Initial Catalog=shop;", f.ConnectionString);
			}
		}

		[Test]
		public void ConnectAtStartupOpensTheServerWindowOnTheNextStart()
		{
			// With connect at startup checked, the choice is saved in cfgFile. A new FormMain
			// reads it and opens the server window while being constructed, without being shown.
			TestUtil.WithDialogs(() => TestUtil.Click(main, "tsManageSql_Click"), Connection(server, "", false, true));
			Assert.AreEqual(1, main.MdiChildren.OfType<SqlServerObjects>().Count());
			using (FormMain next = new FormMain())
			{
				SqlServerObjects so = next.MdiChildren.OfType<SqlServerObjects>().Single();
				StringAssert.EndsWith("[" + server + "]", so.Text);
				so.Dispose();
			}
		}

		[Test]
		public void UdlWithSqlOleDbOpensTheDatabase()
		{
			string udl = Path.Combine(dir, "shop.udl");
			// A UDL file has an [oledb] header and a comment line, and then the connection string.
			File.WriteAllText(udl, "[oledb]\r\n; Everything after this line is an OLE DB initstring\r\nProvider=SQLOLEDB.1;Integrated Security=SSPI;Data Source=" + server + ";Initial Catalog=shop\r\n");
			main.OpenFile(udl);
			FormDatabase db = main.MdiChildren.OfType<FormDatabase>().Single();
			CollectionAssert.AreEqual(new[] { "Cheap" }, Items(TestUtil.Get<ListView>(db, "listViewViews")));
		}

		[Test]
		public void DatabaseWindowListsObjectsIdentityColumnsAndPrintOutput()
		{
			FormDatabase db = OpenShop();
			// Procedures are listed by name in this order.
			CollectionAssert.AreEqual(new[] { "CountItems", "Second" }, Items(TestUtil.Get<ListView>(db, "listViewProcedures")));
			DataTable identity = TestUtil.Get<DataSet>(db, "dsSchema").Tables["Identity_Columns"];
			// The schema data set must hold exactly one identity column, Items.Id.
			Assert.AreEqual("Items.Id", identity.Rows.Cast<DataRow>().Select(r => r["TABLE_NAME"] + "." + r["COLUMN_NAME"]).Single());
			// The lines holding only "go" split the text into three batches. The log shows each
			// batch's output in order, and PRINT text and the affected row count come from the
			// middle batch.
			TestUtil.Get<Control>(db, "textBoxSQL").Text = "BEGIN TRANSACTION\r\ngo\r\nPRINT N'hello from the server'\r\nINSERT INTO Items (Name) VALUES ('Ink')\r\ngo\r\nCOMMIT";
			TestUtil.Click(db, "tsiExecute_Click");
			string log = TestUtil.Get<TextBox>(db, "textBoxSQLresult").Text;
			StringAssert.Contains("hello from the server\r\n", log);
			StringAssert.Contains("Done, 1 rows affected.", log);
			StringAssert.StartsWith("Executing: BEGIN TRANSACTION\r\nDone.\r\n", log);
			StringAssert.EndsWith("Executing: COMMIT\r\nDone.\r\n", log);
			// 'Pen' has Id 1, so the committed 'Ink' has Id 2.
			Assert.AreEqual("2", Run("shop", "SELECT max(Id) FROM Items").Single());
		}

		[Test]
		public void DefinitionsAndExecuteScriptOfViewsAndProcedures()
		{
			FormDatabase db = OpenShop();
			Control sql = TestUtil.Get<Control>(db, "textBoxSQL");
			TestUtil.Get<TabControl>(db, "tabControlMain").SelectedTab = TestUtil.Get<TabPage>(db, "tabPageViews");
			TestUtil.Get<ListView>(db, "listViewViews").Items[0].Selected = true;
			TestUtil.Click(db, "openDefinitionToolStripMenuItem_Click");
			// The stored CREATE VIEW comes back as "alter view", so it can be run again without an
			// error.
			Assert.AreEqual("alter view [Cheap] AS SELECT Name FROM Items", sql.Text);
			TestUtil.Click(db, "tsiExecute_Click");
			StringAssert.DoesNotContain("Error", TestUtil.Get<TextBox>(db, "textBoxSQLresult").Text);

			TestUtil.Get<TabControl>(db, "tabControlMain").SelectedTab = TestUtil.Get<TabPage>(db, "tabPageProcedures");
			ListView procs = TestUtil.Get<ListView>(db, "listViewProcedures");
			procs.Items[0].Selected = true;
			TestUtil.Click(db, "tsmiSpModify_Click");
			StringAssert.StartsWith("alter procedure [dbo].[CountItems] @id int,", sql.Text);

			var rows = new List<string>();
			// The execute dialog lists each parameter as a row of name, type, nullable and output
			// flags. Pressing OK writes an EXEC script that passes null to inputs and a variable
			// to the OUTPUT parameter.
			TestUtil.WithDialogs(() => TestUtil.Click(db, "tsmiSpExec_Click"), f =>
			{
				foreach (DataRow r in ((FormSPparams)f).Table.Rows)
					rows.Add(r["ParamName"] + " " + r["DataType"] + " " + r["Nullable"] + " " + r["Output"]);
				TestUtil.Press("OK")(f);
			});
			CollectionAssert.AreEqual(new[] { "@id int True False", "@name nvarchar(50) True False", "@cnt int True True" }, rows);
			// Line endings are normalised so the expected script can use \n alone.
			StringAssert.Contains("EXEC @result = CountItems\n\t@id = null,\n\t@name = null,\n\t@cnt = @cnt OUTPUT\n", sql.Text.Replace("\r\n", "\n"));
		}

		[Test]
		public void DropOfSeveralProceduresAndRefresh()
		{
			FormDatabase db = OpenShop();
			TestUtil.Get<TabControl>(db, "tabControlMain").SelectedTab = TestUtil.Get<TabPage>(db, "tabPageProcedures");
			ListView procs = TestUtil.Get<ListView>(db, "listViewProcedures");
			foreach (ListViewItem i in procs.Items) i.Selected = true;
			// A single confirmation covers both selected procedures, and its message gives their
			// count.
			var texts = TestUtil.WithDialogs(() => TestUtil.Click(db, "tsmiSpDrop_Click"), TestUtil.Press("OK"));
			Assert.AreEqual("DROP ALL 2 SELECTED PROCEDURES?", texts[0]);
			Assert.AreEqual(0, procs.Items.Count);
			// A procedure created behind the window's back must appear only after Refresh.
			Run("shop", string.Format(Proc, "Third") + "\r\n");
			TestUtil.Click(db, "refreshToolStripMenuItem_Click");
			CollectionAssert.AreEqual(new[] { "Third" }, Items(procs));
		}

		/// <summary>
		/// An empty database name opens the server objects window rather than a database window.
		/// </summary>
		SqlServerObjects Manage()
		{
			TestUtil.WithDialogs(() => TestUtil.Click(main, "tsManageSql_Click"), Connection(server, "", false, false));
			return main.MdiChildren.OfType<SqlServerObjects>().Single();
		}

		/// <summary>
		/// Follows the node texts level by level from the root. It returns null as soon as one step
		/// has no match.
		/// </summary>
		static TreeNode Node(SqlServerObjects so, params string[] path)
		{
			TreeNodeCollection nodes = TestUtil.Get<TreeView>(so, "treeViewObjects").Nodes;
			TreeNode n = null;
			foreach (string p in path) { n = nodes.Cast<TreeNode>().FirstOrDefault(x => x.Text == p); if (n == null) return null; nodes = n.Nodes; }
			return n;
		}

		static void Select(SqlServerObjects so, params string[] path)
		{
			TestUtil.Get<TreeView>(so, "treeViewObjects").SelectedNode = Node(so, path);
		}

		[Test]
		public void ServerTreeShowsDatabasesUsersAndLoginsAndOpensADatabase()
		{
			// A Windows login for the current user gives the Logins branch one more entry. The
			// broken database gets the row below.
			Run("master", "EXEC master.dbo.sp_grantlogin N'" + Environment.UserName + "'\r\nCREATE DATABASE [broken]");
			// A user without a SID makes its database's users unreadable: that database is marked, the rest still loads.
			Run("broken", "INSERT INTO sysusers (uid, name, isntuser, isntgroup, issqlrole, SID, hasdbaccess) VALUES (7, N'nosid', 0, 0, 0, NULL, 1)");
			SqlServerObjects so = Manage();
			// Only these two nodes sit at the top, in this order.
			Assert.AreEqual(new[] { "Databases", "Logins" }, TestUtil.Get<TreeView>(so, "treeViewObjects").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
			Assert.AreEqual(1, Node(so, "Databases", "shop").ImageIndex);
			Assert.AreEqual(7, Node(so, "Databases", "broken").ImageIndex);
			// The master database is not listed.
			Assert.IsNull(Node(so, "Databases", "master"));
			Assert.AreEqual(5, Node(so, "Databases", "shop", "Users", "bob").ImageIndex);
			Assert.IsInstanceOf<SqlDbUser>(Node(so, "Databases", "shop", "Users", "bob").Tag);
			Assert.AreEqual(4, Node(so, "Logins", Environment.UserName).ImageIndex);
			Assert.AreEqual(5, Node(so, "Logins", "sa").ImageIndex);

			Run("master", "CREATE DATABASE [second]");
			TestUtil.Click(so, "refreshToolStripMenuItem_Click");
			Assert.IsNotNull(Node(so, "Databases", "second"));
			Select(so, "Databases", "shop");
			TestUtil.Click(so, "Open_Click");
			// Opening a database from the tree gives a database window titled server\database.
			Assert.AreEqual(server + "\\shop", main.MdiChildren.OfType<FormDatabase>().Single().Text);
		}

		[Test]
		public void DropKillsTheOtherConnectionsAndDetachKeepsTheFile()
		{
			FormDatabase db = OpenShop();
			SqlServerObjects so = Manage();
			Select(so, "Databases", "shop");
			// The handler is called with the detach item as sender. Because the open database
			// window holds a connection, the first dialog lists connections to kill, and the
			// second confirms the detach.
			var texts = TestUtil.WithDialogs(() => TestUtil.Call(so, "detach_drop_Click", TestUtil.Get<object>(so, "mainDetach"), EventArgs.Empty), TestUtil.Press("OK"), TestUtil.Press("OK"));
			StringAssert.StartsWith("Following connections will be killed:\r\nHost: ", texts[0]);
			Assert.AreEqual("DETACH DATABASE [shop] ?", texts[1]);
			Assert.IsNull(Node(so, "Databases", "shop"));
			// Detaching keeps the data file, but the database window's connection no longer works.
			Assert.IsTrue(File.Exists(Path.Combine(serverDir, "shop.mdf")));
			Assert.Throws(Is.InstanceOf<Exception>(), () => { using (IDbCommand c = ((IDbConnection)db.Conn).CreateCommand()) { c.CommandText = "SELECT 1"; c.ExecuteScalar(); } });

			// shop is attached again from its file. The gone database has no other connections, so
			// dropping it asks only once and deletes its file.
			Run("master", "EXEC sp_attach_db N'shop', N'" + Path.Combine(serverDir, "shop.mdf") + "'\r\nCREATE DATABASE [gone]");
			TestUtil.Click(so, "refreshToolStripMenuItem_Click");
			Select(so, "Databases", "gone");
			texts = TestUtil.WithDialogs(() => TestUtil.Call(so, "detach_drop_Click", TestUtil.Get<object>(so, "ctxDrop"), EventArgs.Empty), TestUtil.Press("OK"));
			Assert.AreEqual("DROP DATABASE [gone] ?", texts[0]);
			Assert.IsNull(Node(so, "Databases", "gone"));
			Assert.IsNotNull(Node(so, "Databases", "shop"));
			Assert.IsFalse(File.Exists(Path.Combine(serverDir, "gone.mdf")));
		}

		[Test]
		public void ShrinkWithAndWithoutBackupOption()
		{
			// A 300000-byte blob is written and its table dropped, so the file grows and holds
			// space a shrink can give back.
			Run("shop", "CREATE TABLE Big (b image)\r\nINSERT INTO Big VALUES (randomblob(300000))\r\nDROP TABLE Big");
			long before = new FileInfo(Path.Combine(serverDir, "shop.mdf")).Length;
			SqlServerObjects so = Manage();
			Select(so, "Databases", "shop");
			var texts = TestUtil.WithDialogs(() => TestUtil.Click(so, "mainShrink_Click"), TestUtil.Press("OK"));
			// The report starts with the size before the shrink, and the file must end up smaller.
			StringAssert.StartsWith("Database size before shrink 0.", texts[0]);
			Assert.Less(new FileInfo(Path.Combine(serverDir, "shop.mdf")).Length, before);

			// With the backup option checked, the shrink still reports, and the database's
			// recovery model is then FULL.
			TestUtil.Get<ToolStripMenuItem>(so, "mainOptShrinkBackup").Checked = true;
			texts = TestUtil.WithDialogs(() => TestUtil.Click(so, "mainShrink_Click"), TestUtil.Press("OK"));
			StringAssert.StartsWith("Database size before shrink", texts[0]);
			StringAssert.Contains("Recovery=FULL", string.Join(" ", Run("shop", "EXEC sp_helpdb N'shop'")));
		}

		[Test]
		public void RemoveOfADatabaseUserAndOfALogin()
		{
			// This gives a Windows login to remove next to the SQL login bob.
			Run("master", "EXEC master.dbo.sp_grantlogin N'" + Environment.UserName + "'");
			SqlServerObjects so = Manage();
			Select(so, "Databases", "shop", "Users", "bob");
			// Removing the user from shop comes first. Then the bob login and the Windows login
			// are removed, each after one OK.
			var texts = TestUtil.WithDialogs(() => TestUtil.Click(so, "removeLogin_Click"), TestUtil.Press("OK"));
			Assert.AreEqual("Remove user 'bob'?", texts[0]);
			Assert.IsNull(Node(so, "Databases", "shop", "Users", "bob"));
			Select(so, "Logins", "bob");
			TestUtil.WithDialogs(() => TestUtil.Click(so, "removeLogin_Click"), TestUtil.Press("OK"));
			Select(so, "Logins", Environment.UserName);
			TestUtil.WithDialogs(() => TestUtil.Click(so, "removeLogin_Click"), TestUtil.Press("OK"));
			Assert.IsNull(Node(so, "Logins", "bob"));
			Assert.IsNull(Node(so, "Logins", Environment.UserName));
			// Of all the logins, only sa is left on the server.
			CollectionAssert.AreEqual(new[] { "sa" }, Run("master", "SELECT loginname FROM master.dbo.syslogins"));
		}
	}
}
