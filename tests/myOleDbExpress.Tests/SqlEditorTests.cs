/*
 * Exercises the SQL tab of a database window end to end. Each test gets a fresh temporary folder
 * holding a SQLite file named shop.mdb, with an Orders table and a BigOrders view. The test opens
 * that file in a new FormMain and switches its one FormDatabase child to the SQL tab. The tests
 * read the RichTextBox colours through ColourAt, press toolbar buttons, and answer file dialogs
 * through TestUtil.WithDialogs. They also drive the visual query builder that ShowBuilder reveals.
 * Teardown closes the window, answering its closing dialog with OK, and then deletes the folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ActiveDatabaseSoftware.ActiveQueryBuilder;
using Mono.Data.Sqlite;
using NUnit.Framework;

namespace myOleDbExpress.Tests
{
	/// <summary>The SQL tab of a database window: the colouring editor, its files and the visual query builder.</summary>
	public class SqlEditorTests
	{
		/// <summary>
		/// Set up again before every test, so no test sees another test's folder, windows or editor
		/// text.
		/// </summary>
		string dir, dbFile;
		FormMain main;
		FormDatabase fdb;
		RichTextBox editor;

		[SetUp]
		public void OpenDatabaseWindow()
		{
			// The random suffix gives each test a folder of its own, so a file left behind by one
			// test cannot reach the next.
			dir = Path.Combine(Path.GetTempPath(), "sqleditor-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			dbFile = Path.Combine(dir, "shop.mdb");
			// The schema must be written and the connection closed before the program opens the
			// file.
			using (var c = new SqliteConnection("Data Source=" + dbFile))
			{
				c.Open();
				using (var cmd = c.CreateCommand())
				{
					// BigOrders is created so the builder test can find a view next to the table.
					cmd.CommandText = "CREATE TABLE Orders (id INTEGER PRIMARY KEY, item TEXT); CREATE VIEW BigOrders AS SELECT * FROM Orders WHERE id > 10;";
					cmd.ExecuteNonQuery();
				}
			}
			main = new FormMain();
			main.Show();
			main.OpenFile(dbFile);
			// Single throws unless opening the file produced exactly one database window.
			fdb = main.MdiChildren.OfType<FormDatabase>().Single();
			// The SQL tab is made current before the editor is fetched, as a user would have it.
			TestUtil.Get<TabControl>(fdb, "tabControlMain").SelectedTab = TestUtil.Get<TabPage>(fdb, "tabPageSQL");
			editor = TestUtil.Get<RichTextBox>(fdb, "textBoxSQL");
		}

		[TearDown]
		public void CloseDatabaseWindow()
		{
			// Closing a database window opens a dialog. WithDialogs presses its OK and fails the
			// test if any other dialog appears.
			TestUtil.WithDialogs(() => fdb.Close(), TestUtil.Press("OK"));
			main.Dispose();
			// Pooled connections are released so nothing keeps shop.mdb open when the folder is
			// deleted.
			SqliteConnection.ClearAllPools();
			Directory.Delete(dir, true);
		}

		/// <summary>The colour of a stretch of the editor, which must be of one colour.</summary>
		int ColourAt(string word, int occurrence = 0)
		{
			int pos = -1;
			// This finds the start of the chosen occurrence. For "selection (select)" with
			// occurrence 1, the first pass finds 0 and the second searches from 1 and finds 11.
			// The word must occur at least occurrence+1 times.
			for (int i = 0; i <= occurrence; i++) pos = editor.Text.IndexOf(word, pos + 1, StringComparison.Ordinal);
			editor.Select(pos, word.Length);
			return editor.SelectionColor.ToArgb();
		}

		ToolStripButton Button(string name)
		{
			return TestUtil.Get<ToolStripButton>(fdb, name);
		}

		[Test]
		public void TypedSqlIsColoured()
		{
			// One text covers every token kind. The strings and comments hold keywords, to show
			// those keep their string or comment colour.
			editor.Text = "select COUNT(id), Avg(x) from Orders where item = 'from here' -- from there\nbegin /* select\nselect */ FROM";
			Assert.AreEqual(Color.Blue.ToArgb(), ColourAt("select"));
			Assert.AreEqual(Color.Blue.ToArgb(), ColourAt("begin"), "keywords are found whatever their case");
			Assert.AreEqual(Color.OrangeRed.ToArgb(), ColourAt("COUNT"));
			Assert.AreEqual(Color.OrangeRed.ToArgb(), ColourAt("Avg"));
			Assert.AreEqual(Color.Blue.ToArgb(), ColourAt("from"));
			Assert.AreEqual(editor.ForeColor.ToArgb(), ColourAt("Orders"));
			Assert.AreEqual(Color.Red.ToArgb(), ColourAt("'from here'"));
			Assert.AreEqual(Color.Green.ToArgb(), ColourAt("-- from there"));
			Assert.AreEqual(Color.Green.ToArgb(), ColourAt("/* select\nselect */"));
			// The FROM after the block comment's close must be blue again.
			Assert.AreEqual(Color.Blue.ToArgb(), ColourAt("FROM"), "colouring goes on after the comment's close");

			editor.Text = "select id from Orders";
			// Text is inserted through the selection, as typing would insert it, and not by
			// replacing Text.
			editor.Select(editor.TextLength, 0);
			editor.SelectedText = " where item = 'a";
			// Inserting "x" at offset 6 turns "select" into "selectx", which must lose its keyword
			// colour.
			editor.Select(6, 0);
			editor.SelectedText = "x";
			Assert.AreEqual(editor.ForeColor.ToArgb(), ColourAt("selectx"), "typing recolours the word it changes");
			Assert.AreEqual(Color.Blue.ToArgb(), ColourAt("where"));
			Assert.AreEqual(Color.Red.ToArgb(), ColourAt("'a"));
		}

		[Test]
		public void ColouringKeepsToWholeWordsAndEnds()
		{
			// The separators "(", ")", "=" and "," sit around keywords and function names. The
			// text also holds a string that is never closed.
			editor.Text = "selection (select)=counts,count(x) 'open\nfrom x -- a\nwhere";
			Assert.AreEqual(editor.ForeColor.ToArgb(), ColourAt("selection"), "a word that only starts with a keyword");
			Assert.AreEqual(Color.Blue.ToArgb(), ColourAt("select", 1), "a keyword between separators");
			Assert.AreEqual(editor.ForeColor.ToArgb(), ColourAt("counts"));
			Assert.AreEqual(Color.OrangeRed.ToArgb(), ColourAt("count", 1));
			// The quote before "open" has no partner, so everything after it is red, the "--" and
			// "where" included.
			Assert.AreEqual(Color.Red.ToArgb(), ColourAt("from x"), "an open string runs to the end");
			// A fresh text is needed because the open string above covered the line comment.
			editor.Text = "x -- a\nwhere";
			Assert.AreEqual(Color.Blue.ToArgb(), ColourAt("where"), "a line comment ends with its line");
		}

		[Test]
		public void HighlightAndWordWrapButtonsSwitch()
		{
			fdb.Activate();
			editor.Text = "select * from Orders";
			// The first press turns colouring off and the second turns it back on. fdb is
			// activated first so its toolbar buttons act on it.
			Button("tsiHighlight").PerformClick();
			Assert.AreEqual(editor.ForeColor.ToArgb(), ColourAt("select"));
			editor.Text = "select 1";
			Assert.AreEqual(editor.ForeColor.ToArgb(), ColourAt("select"), "stays off while typing");
			Button("tsiHighlight").PerformClick();
			Assert.AreEqual(Color.Blue.ToArgb(), ColourAt("select"));

			// Word wrap starts off, and each press flips it.
			Assert.IsFalse(editor.WordWrap);
			Button("tsiWordWrap").PerformClick();
			Assert.IsTrue(editor.WordWrap);
			Button("tsiWordWrap").PerformClick();
			Assert.IsFalse(editor.WordWrap);
		}

		[Test]
		public void LoadDetectsTheEncoding()
		{
			// The non-ASCII letters and the dash change if the file is read with the wrong
			// encoding.
			string text = "SELECT 'Zürich – Łódź' FROM Orders";
			string utf8 = Path.Combine(dir, "a.sql"), unicode = Path.Combine(dir, "b.txt");
			// One file is UTF-8 with a byte order mark and the other is UTF-16. Loading must give
			// back the same text from both.
			File.WriteAllText(utf8, text, new UTF8Encoding(true));
			File.WriteAllText(unicode, text, Encoding.Unicode);
			foreach (string file in new[] { utf8, unicode })
			{
				editor.Clear();
				TestUtil.WithDialogs(() => TestUtil.Click(fdb, "tsiLoad_Click"), TestUtil.FileDialog(file));
				Assert.AreEqual(text, editor.Text, file);
			}
		}

		[Test]
		public void SaveWritesUnicodeOrTheDefaultEncoding()
		{
			string text = "SELECT 'Zürich' FROM Orders";
			string unicode = Path.Combine(dir, "u.sql"), plain = Path.Combine(dir, "d.sql");
			// No answers are given, so any dialog fails the test. An empty editor must neither ask
			// for a file nor write one.
			TestUtil.WithDialogs(() => TestUtil.Click(fdb, "tsiSave_Click"));
			Assert.IsEmpty(Directory.GetFiles(dir, "*.sql"), "an empty editor asks for no file");

			editor.Text = text;
			// Filter 1 must save as UTF-16 and filter 2 in the system default encoding.
			TestUtil.WithDialogs(() => TestUtil.Click(fdb, "tsiSave_Click"), TestUtil.FileDialog(unicode, 1));
			TestUtil.WithDialogs(() => TestUtil.Click(fdb, "tsiSave_Click"), TestUtil.FileDialog(plain, 2));
			byte[] u = File.ReadAllBytes(unicode);
			// FF FE is the little-endian UTF-16 byte order mark, and the text follows from byte 2.
			CollectionAssert.AreEqual(new byte[] { 0xFF, 0xFE }, u.Take(2));
			Assert.AreEqual(text, Encoding.Unicode.GetString(u, 2, u.Length - 2));
			Assert.AreEqual(text, File.ReadAllText(plain, Encoding.Default));
		}

		QueryBuilder ShowBuilder()
		{
			// The builder button shows the builder, and a second press hides it again.
			Button("tsiQueryBuilder").PerformClick();
			return TestUtil.Controls(fdb).OfType<QueryBuilder>().Single();
		}

		[Test]
		public void BuilderListsTablesAndViewsAndPickingOneWritesItsSelect()
		{
			var split = TestUtil.Get<SplitContainer>(fdb, "splitContQuery");
			QueryBuilder qb = ShowBuilder();
			Assert.IsFalse(split.Panel1Collapsed);
			TreeView tree = TestUtil.Controls(qb).OfType<TreeView>().Single();
			// A superset check is used because the tree may hold more nodes than the two objects,
			// such as group nodes.
			CollectionAssert.IsSupersetOf(AllNodes(tree.Nodes).Select(n => n.Text).ToList(), new[] { "Orders", "BigOrders" });

			TreeNode orders = AllNodes(tree.Nodes).First(n => n.Text == "Orders");
			// A double click is imitated by calling the protected handler with a click count of 2.
			TestUtil.Call(tree, "OnNodeMouseDoubleClick", new TreeNodeMouseClickEventArgs(orders, MouseButtons.Left, 2, 0, 0));
			Assert.AreEqual("SELECT * FROM Orders", editor.Text);

			Button("tsiQueryBuilder").PerformClick();
			Assert.IsTrue(split.Panel1Collapsed);
		}

		/// <summary>
		/// Yields every node depth first, each parent before its children.
		/// </summary>
		static System.Collections.Generic.IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
		{
			foreach (TreeNode n in nodes)
			{
				yield return n;
				foreach (TreeNode k in AllNodes(n.Nodes)) yield return k;
			}
		}

		[Test]
		public void SelectTypedInTheEditorGoesIntoTheBuilder()
		{
			QueryBuilder qb = ShowBuilder();
			var log = TestUtil.Get<TextBox>(fdb, "textBoxSQLresult");
			editor.Text = "select item from Orders o\nwhere o.id = 1";
			// Setting Text alone is followed by marking the editor as modified, as a user edit
			// would.
			editor.Modified = true;
			// Leaving the editor sends its text to the builder.
			TestUtil.Click(fdb, "textBoxSQL_Leave");
			Assert.AreEqual(editor.Text, qb.SQL);
			// An accepted SELECT writes nothing to the result log.
			Assert.AreEqual("", log.Text);
			Assert.AreEqual("select item from Orders o\nwhere o.id = 1", editor.Text, "the editor keeps the text as typed");

			// A statement that is not a SELECT clears the builder, leaves the editor text as it
			// was, and logs "SELECT expected".
			editor.Text = "update Orders set item = 'x'";
			editor.Modified = true;
			TestUtil.Click(fdb, "textBoxSQL_Leave");
			Assert.AreEqual("", qb.SQL, "the builder is cleared");
			Assert.AreEqual("update Orders set item = 'x'", editor.Text);
			StringAssert.Contains("SELECT expected", log.Text);
		}
	}
}
