/*
 * Drives the program's Compare Database window and its Windows account picker end to end through
 * their forms, against a server created for each test. SetUp makes a server folder with a random
 * name and snapshots six Compare_* settings, and TearDown writes them back, saves them and deletes
 * the folder, so logins saved by the compare window do not carry into other tests. Helpers open
 * connections through the program's own OleDbConnection type found by reflection, create two
 * databases that share a table T, fill one side of the compare form's login rows, and read its
 * result list as space-joined lines. Tests invoke handlers by name through TestUtil and answer
 * modal dialogs in order with TestUtil.WithDialogs.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using myOleDbExpress.MSSQL;
using NUnit.Framework;

namespace myOleDbExpress.Tests
{
	public class PickerAndCompareTests
	{
		/// <summary>
		/// Random server name, used both as Data Source and as the folder name under
		/// TestUtil.StandInRoot.
		/// </summary>
		string server;
		/// <summary>
		/// Values of SettingNames, read in SetUp in the same order and written back by index in
		/// TearDown.
		/// </summary>
		object[] settings;

		static readonly string[] SettingNames = { "Compare_Server1", "Compare_Server2", "Compare_Method1", "Compare_Method2", "Compare_DB1", "Compare_DB2" };

		[SetUp]
		public void SetUp()
		{
			// "picker" plus the first 8 hex digits of a new GUID gives each run its own server, so
			// databases named db1 and db2 never collide between tests.
			server = "picker" + Guid.NewGuid().ToString("N").Substring(0, 8);
			// Connections to this server keep their data in this folder, so it must exist before
			// the first Run.
			Directory.CreateDirectory(Path.Combine(TestUtil.StandInRoot, server));
			var s = Settings;
			// Taken before any test runs, so it holds the values the compare window is about to
			// overwrite and save.
			settings = SettingNames.Select(n => s[n]).ToArray();
		}

		[TearDown]
		public void TearDown()
		{
			var s = Settings;
			// Save is needed as well as the assignment because the compare test reloads from the
			// saved store.
			for (int i = 0; i < SettingNames.Length; i++) s[SettingNames[i]] = settings[i];
			s.Save();
			string dir = Path.Combine(TestUtil.StandInRoot, server);
			// Recursive delete removes every database the test created on the server.
			if (Directory.Exists(dir)) Directory.Delete(dir, true);
		}

		// The program's Properties.Settings.Default (internal to it).
		static System.Configuration.ApplicationSettingsBase Settings
		{
			// Reflection reads the static Default property with a null target; casting to
			// ApplicationSettingsBase gives the indexer, Save and Reload used by these tests.
			get { return (System.Configuration.ApplicationSettingsBase)typeof(FormMain).Assembly.GetType("myOleDbExpress.Properties.Settings").GetProperty("Default").GetValue(null); }
		}

		// The program's own OleDbConnection (the stand-in), not System.Data's.
		DbConnection Connect(string db = null)
		{
			// With no db the string has no Initial Catalog, which Run(null, ...) uses for CREATE
			// DATABASE; Connect("db1") ends the string with "Initial Catalog=db1;".
			return (DbConnection)Activator.CreateInstance(typeof(FormMain).Assembly.GetType("System.Data.OleDb.OleDbConnection"), "Provider=SQLOLEDB.1;Data Source=" + server + ";Integrated security=SSPI;" + (db == null ? "" : "Initial Catalog=" + db + ";"));
		}

		/// <summary>
		/// Opens one connection and runs each statement as its own command in the given order,
		/// discarding any results; an exception stops the remaining statements.
		/// </summary>
		void Run(string db, params string[] sql)
		{
			using (var conn = Connect(db))
			{
				conn.Open();
				foreach (string s in sql)
					using (var cmd = conn.CreateCommand())
					{
						cmd.CommandText = s;
						cmd.ExecuteNonQuery();
					}
			}
		}

		// Two databases holding the same table T; each sql pair is run in one, then the other.
		void CreateDatabases(string[] sql1, string[] sql2)
		{
			// Both databases are created at server level before either is opened by name.
			Run(null, "CREATE DATABASE db1", "CREATE DATABASE db2");
			// T is created first so that views written in sql1, such as V1 over T, can refer to
			// it.
			Run("db1", new[] { "CREATE TABLE T (id int NOT NULL PRIMARY KEY, name varchar(20) NULL)" }.Concat(sql1).ToArray());
			Run("db2", new[] { "CREATE TABLE T (id int NOT NULL PRIMARY KEY, name varchar(20) NULL)" }.Concat(sql2).ToArray());
		}

		FormCompareLogin OpenCompare(FormMain main)
		{
			// Single fails unless exactly one compare window is open, so a test must close the
			// previous one before opening another.
			TestUtil.Click(main, "compareDatabaseToolStripMenuItem_Click");
			return main.MdiChildren.OfType<FormCompareLogin>().Single();
		}

		/// <summary>
		/// i selects the side, 0 or 1, in the form's parallel control arrays; windows false checks
		/// rbSql instead. User and password boxes are left untouched.
		/// </summary>
		static void Login(FormCompareLogin form, int i, string server, string db, bool windows = true)
		{
			TestUtil.Get<TextBox[]>(form, "textBoxServer")[i].Text = server;
			TestUtil.Get<RadioButton[]>(form, windows ? "rbWindows" : "rbSql")[i].Checked = true;
			TestUtil.Get<TextBox[]>(form, "textBoxDb")[i].Text = db;
		}

		/// <summary>
		/// Each row joins the item text and all subitems with spaces, e.g. "Column type C.b
		/// varchar(10) varchar(30)": kind, object, then the value in the first and second database.
		/// </summary>
		static string[] Differences(FormCompareLogin form)
		{
			return TestUtil.Get<ListView>(form, "listViewResult").Items.Cast<ListViewItem>()
				.Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();
		}

		[Test]
		public void CompareListsEachKindOfDifference()
		{
			// Column d has the same definition on both sides, so it must yield no row; a, b, c and
			// e each differ in one way.
			CreateDatabases(new[] {
				"CREATE TABLE OnlyIn1 (a int)",
				"CREATE VIEW V1 AS SELECT id FROM T",
				"CREATE PROCEDURE P1 AS SELECT 1",
				"CREATE TABLE C (a int NOT NULL, b varchar(10) NULL, c int NULL, d int)",
			}, new[] {
				"CREATE VIEW V2 AS SELECT name FROM T",
				"CREATE PROCEDURE P2 AS SELECT 2",
				"CREATE TABLE C (a int NULL, b varchar(30) NULL, d int, e datetime)",
			});
			using (var main = new FormMain())
			{
				var form = OpenCompare(main);
				Login(form, 0, server, "db1");
				// The second side uses SQL authentication, which the reopened window must restore
				// on that side only.
				Login(form, 1, server, "db2", false);
				TestUtil.WithDialogs(() => TestUtil.Click(form, "buttonCompare_Click"));
				// AreEquivalent ignores order. Traced from the tables: C.a is NOT NULL only in
				// db1, C.b is wider in db2, C.c exists only in db1, C.e only in db2.
				CollectionAssert.AreEquivalent(new[] {
					"Table OnlyIn1 exists missing",
					"View V1 exists missing",
					"View V2 missing exists",
					"Procedure P1 exists missing",
					"Procedure P2 missing exists",
					"Column C.c exists missing",
					"Column C.e missing exists",
					"Column nullability C.a NOT NULL NULL",
					"Column type C.b varchar(10) varchar(30)",
				}, Differences(form));

				// The next window shows the last logins, read again from the saved settings.
				form.Close();
				// Reload drops in-memory values, so the new window can only show the logins if the
				// compare saved them.
				Settings.Reload();
				form = OpenCompare(main);
				Assert.AreEqual(new[] { server, server }, TestUtil.Get<TextBox[]>(form, "textBoxServer").Select(t => t.Text).ToArray());
				Assert.AreEqual(new[] { "db1", "db2" }, TestUtil.Get<TextBox[]>(form, "textBoxDb").Select(t => t.Text).ToArray());
				Assert.AreEqual(new[] { true, false }, TestUtil.Get<RadioButton[]>(form, "rbWindows").Select(r => r.Checked).ToArray());
				Assert.IsTrue(TestUtil.Get<RadioButton[]>(form, "rbSql")[1].Checked);
				// Each database's user and password boxes follow its own choice.
				foreach (string box in new[] { "textBoxUser", "textBoxPwd" })
					Assert.AreEqual(new[] { false, true }, TestUtil.Get<TextBox[]>(form, box).Select(t => t.Enabled).ToArray(), box);
			}
		}

		[Test]
		public void IdenticalDatabasesShowNoDifferenceAndAFailedLoginItsError()
		{
			CreateDatabases(new[] { "CREATE VIEW V AS SELECT id FROM T" }, new[] { "CREATE VIEW V AS SELECT id FROM T" });
			using (var main = new FormMain())
			{
				var form = OpenCompare(main);
				Login(form, 0, server, "db1");
				Login(form, 1, server, "db2");
				TestUtil.WithDialogs(() => TestUtil.Click(form, "buttonCompare_Click"));
				CollectionAssert.IsEmpty(Differences(form));

				// Pointing the second side at a database that does not exist makes the compare
				// fail; the single error dialog is answered with OK and its text is texts[0].
				Login(form, 1, server, "nosuchdb");
				var texts = TestUtil.WithDialogs(() => TestUtil.Click(form, "buttonCompare_Click"), TestUtil.Press("OK"));
				StringAssert.Contains("nosuchdb", texts[0]);
				CollectionAssert.IsEmpty(Differences(form));
			}
		}

		// Runs a on the owner's message loop once the window waitFor has closed.
		static void Later(Form waitFor, Action a)
		{
			// A WinForms timer ticks on the UI thread, so a runs on the same message loop that
			// shows the dialogs.
			var t = new Timer { Interval = 100 };
			// With waitFor null, a runs at the first tick; otherwise each tick returns until the
			// window is hidden. The timer is stopped and disposed before a runs, so a runs once.
			t.Tick += (s, e) => { if (waitFor != null && waitFor.Visible) return; t.Stop(); t.Dispose(); a(); };
			t.Start();
		}

		// Logins > Add > Windows login > the picker button: the picked account goes into the name
		// box, a cancelled picker leaves the name as it was, and OK grants the login.
		[Test]
		public void PickedWindowsAccountIsGrantedAsLogin()
		{
			// The name box text read after the first picker was cancelled.
			string before = null;
			using (var conn = Connect())
			using (var sso = (SqlServerObjects)Activator.CreateInstance(typeof(SqlServerObjects), conn))
			{
				Form addUser = null;
				Button pick = null;
				// Three answers in order: the add-login form, the first picker (cancelled), then
				// the second picker.
				TestUtil.WithDialogs(() => TestUtil.Click(sso, "addLogin_Click"),
					f =>
					{
						addUser = f;
						((FormAddUser)f).textBoxUsername.Text = "nobody-yet";
						// Single asserts exactly one radio button other than rbSQL; checking it
						// selects the Windows login path that the picker button serves.
						TestUtil.Controls(f).OfType<RadioButton>().Single(r => r != ((FormAddUser)f).rbSQL).Checked = true;
						pick = TestUtil.Controls(f).OfType<Button>().Single(b => b.Text == "...");
						// The picker is modal, so clicking it inside this answer would block; the
						// timer clicks it after this answer returns so the next answer can handle
						// it.
						Later(null, () => pick.PerformClick());
					},
					f =>
					{
						TestUtil.Press("Cancel")(f);
						// Waits for the cancelled picker to close, records the name box, and only
						// then opens the picker again.
						Later(f, () => { before = ((FormAddUser)addUser).textBoxUsername.Text; pick.PerformClick(); });
					},
					f =>
					{
						var list = TestUtil.Controls(f).OfType<ListView>().Single();
						// Picks the account named root listed as a user; the next line also
						// requires at least one group in the same list.
						var root = list.Items.Cast<ListViewItem>().First(i => i.Text == "root" && i.SubItems[1].Text == "user");
						Assert.IsTrue(list.Items.Cast<ListViewItem>().Any(i => i.SubItems[1].Text == "group"));
						root.Selected = true;
						TestUtil.Press("OK")(f);
						// Once the picker has closed, OK on the add-login form creates the login
						// checked below.
						Later(f, () => TestUtil.Press("OK")(addUser));
					});
				Assert.AreEqual("nobody-yet", before);
				Assert.AreEqual("root", ((FormAddUser)addUser).textBoxUsername.Text);
			}
			using (var conn = Connect())
			using (var cmd = conn.CreateCommand())
			{
				cmd.CommandText = "SELECT COUNT(*) FROM master.dbo.syslogins WHERE name = 'root'";
				conn.Open();
				// Exactly one syslogins row named root proves the picked account was granted once.
				Assert.AreEqual(1, Convert.ToInt32(cmd.ExecuteScalar()));
			}
		}
	}
}
