/*
 * Tests of the database window's dialogs and the table window's exports. They call the forms'
 * private handlers through TestUtil and answer each modal dialog with the callbacks given to
 * TestUtil.WithDialogs, in the order the dialogs appear. DatabaseDialogsTests writes a fresh
 * SQLite file, shop.mdb, holding Customers, Orders (which references Customers) and OrderLines,
 * and opens it in a FormMain. DatabaseDialogsSqlServerTests instead builds a server folder under
 * TestUtil.StandInRoot with .udl data links, creates the shop database from master's window and
 * adds a table, a view and a procedure. Checks read the generated script text, the window's
 * DsSchema, or query the window's own connection.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using NUnit.Framework;
using myOleDbExpress.MSSQL;

namespace myOleDbExpress.Tests
{
	/// <summary>The database window's dialogs and the table window's exports on a Jet stand-in database.</summary>
	public class DatabaseDialogsTests
	{
		/// <summary>
		/// Per-test temporary folder; TearDown deletes it recursively with everything the tests
		/// write into it.
		/// </summary>
		string dir;
		FormMain main;
		FormDatabase fdb;

		[SetUp]
		public void SetUp()
		{
			// A GUID in "N" format is 32 hex digits with no hyphens, so each test's folder name is
			// unique.
			dir = Path.Combine(Path.GetTempPath(), "dlgtest" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string mdb = Path.Combine(dir, "shop.mdb");
			using (var c = new SqliteConnection("Data Source=" + mdb))
			{
				c.Open();
				using (var cmd = c.CreateCommand())
				{
					// The rows are chosen for later checks: 'Ann  ' has trailing spaces for the
					// trim option, 'O''Neil' tests quote doubling in scripts, 'a;b' tests CSV
					// quoting, the NULL note tests empty fields, and the single-precision Qty
					// tests number formatting.
					cmd.CommandText = "CREATE TABLE Customers (Id integer NOT NULL PRIMARY KEY, Name varchar(50) NULL);"
						+ "INSERT INTO Customers VALUES (1, 'Bob'), (2, 'Ann  '), (3, 'O''Neil');"
						+ "CREATE TABLE Orders (Id integer NOT NULL PRIMARY KEY, CustomerId integer REFERENCES Customers(Id), Note varchar(20));"
						+ "INSERT INTO Orders VALUES (10, 1, 'a;b'), (11, 2, NULL);"
						+ "CREATE TABLE OrderLines (Id integer PRIMARY KEY, OrderId integer, Qty single);"
						+ "INSERT INTO OrderLines VALUES (1, 10, 1.5);";
					cmd.ExecuteNonQuery();
				}
			}
			main = new FormMain();
			main.Show();
			main.OpenFile(mdb);
			// Single throws unless opening the file added exactly one database window, so a failed
			// open stops the test here.
			fdb = main.MdiChildren.OfType<FormDatabase>().Single();
		}

		[TearDown]
		public void TearDown()
		{
			// ToList copies the open table windows first, because disposing a form removes it from
			// Application.OpenForms while the loop would still be enumerating it.
			foreach (Form f in Application.OpenForms.OfType<FormTable>().ToList()) f.Dispose();
			// Closing the database window asks for confirmation, which is answered with OK.
			TestUtil.WithDialogs(() => fdb.Close(), TestUtil.Press("OK"));
			main.Dispose();
			// Pooled SQLite connections are released so that none still holds the database file
			// when the folder is deleted next.
			SqliteConnection.ClearAllPools();
			Directory.Delete(dir, true);
		}

		/// <summary>
		/// Reads a private member of the database window by its field name.
		/// </summary>
		T Field<T>(string name) { return TestUtil.Get<T>(fdb, name); }
		ListView Tables { get { return Field<ListView>("listViewTables"); } }
		/// <summary>
		/// The texts are sorted so comparisons don't depend on the list's item order.
		/// </summary>
		string[] Selected(ListView lv) { return lv.SelectedItems.Cast<ListViewItem>().Select(i => i.Text).OrderBy(s => s).ToArray(); }

		void Tab(string page) { Field<TabControl>("tabControlMain").SelectedTab = Field<TabPage>(page); }

		/// <summary>
		/// Each item is selected exactly when its text is among the names, so a call with no names
		/// clears the whole selection.
		/// </summary>
		void Select(ListView lv, params string[] names) { foreach (ListViewItem lvi in lv.Items) lvi.Selected = names.Contains(lvi.Text); }

		object Scalar(string sql)
		{
			// Runs on the window's own connection, so it sees the objects the window's scripts
			// created; errors propagate to the caller, which the NOT NULL check relies on.
			using (var cmd = fdb.Conn.CreateCommand())
			{
				cmd.CommandText = sql;
				return cmd.ExecuteScalar();
			}
		}

		/// <summary>A provider type of this data type: the one that takes a size, or the one that does not.</summary>
		string TypeName(int dataType, bool withSize)
		{
			// Filters Provider_Types by DATA_TYPE and takes the first row whose CREATE_PARAMS
			// being null differs from withSize. With withSize true that is the first type that has
			// CREATE_PARAMS. First throws if no row fits.
			return fdb.DsSchema.Tables["Provider_Types"].Select("DATA_TYPE=" + dataType).First(r => r.IsNull("CREATE_PARAMS") != withSize)["TYPE_NAME"].ToString();
		}

		[Test]
		public void CreateTableWizardScriptCreatesTheTable()
		{
			// Switches to the SQL tab before the wizard opens; the wizard's script is then read
			// from textBoxSQL.
			Tab("tabPageSQL");
			// The answer types after it has returned, so a grid error's message box is an unexpected dialog.
			TestUtil.WithDialogs(() => TestUtil.Click(fdb, "butCreateTable_Click"), f => f.BeginInvoke(new Action(() => TestUtil.Fill(_ =>
			{
				var td = (FormTableDef)f;
				td.tbTableName.Text = "Items";
				// Three column names typed row by row into the grid, as a user types them.
				var grid = TestUtil.Get<DataGridView>(f, "dataGridViewColumns");
				grid.Focus();
				// Editing starts at the first cell of the first row; each Enter below moves one
				// row down.
				grid.CurrentCell = grid.Rows[0].Cells[0];
				foreach (string name in new[] { "Code", "Title", "Price" })
				{
					grid.BeginEdit(true);
					grid.EditingControl.Text = name;
					// Enter ends the edit and moves down to the next row.
					TestUtil.Call(grid, "ProcessDialogKey", Keys.Enter);
				}
				// The type, size and nullability are set on the data rows behind the grid, not
				// through its cells. Only Code's Nullable is changed, so Title keeps the default
				// that gives "(30) NULL" below, and Price keeps the default type.
				var rows = td.DataSetTableDef.ColumnDef.Rows.Cast<DataSetStructs.ColumnDefRow>().ToArray();
				rows[0].DataType = TypeName(3, false);
				rows[0].Nullable = false;
				rows[1].DataType = TypeName(130, true);
				rows[1].Size = "30";
				td.comboBoxPK.Text = "Code";
			})(f))));
			var sql = Field<RichTextBox>("textBoxSQL");
			StringAssert.StartsWith("CREATE TABLE [Items] (", sql.Text);
			StringAssert.Contains("(30) NULL", sql.Text);
			TestUtil.Click(fdb, "tsiExecute_Click");
			Assert.That(Tables.Items.Cast<ListViewItem>().Select(i => i.Text), Has.Member("Items"));
			Assert.AreEqual("Code Title Price", Scalar("SELECT group_concat(name, ' ') FROM pragma_table_info('Items')"));
			// SQLite returns integers as Int64, hence 1L.
			Assert.AreEqual(1L, Scalar("SELECT pk FROM pragma_table_info('Items') WHERE name = 'Code'"));
			// NOT NULL holds: a row without a code is refused.
			Assert.Catch(() => Scalar("INSERT INTO Items (Title) VALUES ('x')"));
			// With the Name left empty the script says [], which is refused.
			sql.Text = sql.Text.Replace("[Items]", "[]");
			// The renamed script is run again; the window logs the refusal in textBoxSQLresult.
			TestUtil.Click(fdb, "tsiExecute_Click");
			StringAssert.Contains("Error: An object or column name is missing or empty.", Field<TextBox>("textBoxSQLresult").Text);
		}

		[Test]
		public void CreateOnViewsTabGivesAViewOfTheChosenColumns()
		{
			Tab("tabPageViews");
			// On the Views tab, the create handler opens the definition dialog with a source table
			// combo and a column list; one column of Customers is picked.
			TestUtil.WithDialogs(() => TestUtil.Click(fdb, "createToolStripMenuItem_Click"), TestUtil.Fill(f =>
			{
				var td = (FormTableDef)f;
				td.tbTableName.Text = "CustomerNames";
				TestUtil.Get<ComboBox>(f, "comboBoxSource").SelectedItem = "Customers";
				TestUtil.Get<ListBox>(f, "listBoxColumns").SelectedItem = "Name";
			}));
			// CRLF is first turned into LF and then every LF into CRLF, so the script compares
			// equal whichever line ending it was built with.
			Assert.AreEqual("CREATE VIEW [CustomerNames] AS\r\nSELECT [Name]\r\nFROM [Customers]", Field<RichTextBox>("textBoxSQL").Text.Replace("\r\n", "\n").Replace("\n", "\r\n"));
			TestUtil.Click(fdb, "tsiExecute_Click");
			Assert.That(Field<ListView>("listViewViews").Items.Cast<ListViewItem>().Select(i => i.Text), Has.Member("CustomerNames"));
			// The view passes the value through untouched, trailing spaces included.
			Assert.AreEqual("Ann  ", Scalar("SELECT Name FROM CustomerNames WHERE Name LIKE 'A%'"));
		}

		[Test]
		public void OpenDefinitionShowsColumnsSizesAndKeyAndItsScriptRuns()
		{
			Select(Tables, "Customers");
			string[] shown = null;
			string pk = null;
			TestUtil.WithDialogs(() => TestUtil.Click(fdb, "openDefinitionToolStripMenuItem_Click"), f =>
			{
				var td = (FormTableDef)f;
				// Each entry reads "name nullable size"; Id has an empty size, which leaves a
				// trailing space in "Id False ".
				shown = td.DataSetTableDef.ColumnDef.Rows.Cast<DataSetStructs.ColumnDefRow>().Select(r => r.ColumnName + " " + r.Nullable + " " + r.Size).ToArray();
				pk = td.comboBoxPK.Text;
				TestUtil.Press("OK")(f);
			});
			CollectionAssert.AreEqual(new[] { "Id False ", "Name True 50" }, shown);
			Assert.AreEqual("Id", pk);
			// After OK the definition's script is placed on the SQL tab, which becomes the
			// selected tab.
			Assert.AreSame(Field<TabPage>("tabPageSQL"), Field<TabControl>("tabControlMain").SelectedTab);
			var sql = Field<RichTextBox>("textBoxSQL");
			StringAssert.Contains("[Name] ", sql.Text);
			// The script is pointed at a new name so running it creates a second table instead of
			// clashing with Customers.
			sql.Text = sql.Text.Replace("[Customers]", "[Customers2]");
			TestUtil.Click(fdb, "tsiExecute_Click");
			// Executing refreshes DsSchema; ordering by ORDINAL_POSITION makes the column order
			// comparable.
			var cols = fdb.DsSchema.Tables["Columns"].Select("TABLE_NAME='Customers2'", "ORDINAL_POSITION");
			CollectionAssert.AreEqual(new[] { "Id", "Name" }, cols.Select(r => r["COLUMN_NAME"].ToString()).ToArray());
			Assert.AreEqual(50, Convert.ToInt32(cols[1]["CHARACTER_MAXIMUM_LENGTH"]));
		}

		[Test]
		public void SelectAndDeselectByMask()
		{
			// All tables are deselected first. The mask "Order*" then selects Orders and
			// OrderLines, and deselecting "*Lines" leaves only Orders.
			Select(Tables);
			TestUtil.WithDialogs(() => Field<ToolStripMenuItem>("selectByMaskToolStripMenuItem").PerformClick(),
				TestUtil.Fill(f => ((FormInputText)f).tbInput.Text = "Order*"));
			CollectionAssert.AreEqual(new[] { "OrderLines", "Orders" }, Selected(Tables));
			TestUtil.WithDialogs(() => Field<ToolStripMenuItem>("deselectByMaskToolStripMenuItem").PerformClick(),
				TestUtil.Fill(f => ((FormInputText)f).tbInput.Text = "*Lines"));
			CollectionAssert.AreEqual(new[] { "Orders" }, Selected(Tables));
		}

		[Test]
		public void SaveAndLoadSelectionAddsAMenuItemThatReselects()
		{
			string file = Path.Combine(dir, "mine.txt");
			Select(Tables, "Customers", "OrderLines");
			// The save dialog is answered with the file path; the selected names are written
			// there.
			TestUtil.WithDialogs(() => TestUtil.Click(fdb, "saveSelectionToolStripMenuItem_Click"), TestUtil.FileDialog(file));
			var menu = Field<ToolStripMenuItem>("selectionToolStripMenuItem");
			// The count is taken after saving, so the growth checked below comes only from the
			// loads.
			int before = menu.DropDownItems.Count;
			for (int i = 0; i < 2; i++)
			{
				// Orders is selected before each load, so the load must replace the selection, not
				// add to it; the second pass also checks that loading the same file again adds no
				// second menu entry.
				Select(Tables, "Orders");
				TestUtil.WithDialogs(() => TestUtil.Click(fdb, "loadSelectionToolStripMenuItem_Click"), TestUtil.FileDialog(file));
				CollectionAssert.AreEqual(new[] { "Customers", "OrderLines" }, Selected(Tables));
			}
			// One separator and one item, however often the file is loaded.
			Assert.AreEqual(before + 2, menu.DropDownItems.Count);
			// The first added entry is the separator, so the loaded file's item follows it; its
			// text is the file name without the extension.
			ToolStripItem item = menu.DropDownItems[before + 1];
			Assert.AreEqual("mine", item.Text);
			Select(Tables);
			// Clicking the remembered item reselects the saved tables after everything has been
			// deselected.
			item.PerformClick();
			CollectionAssert.AreEqual(new[] { "Customers", "OrderLines" }, Selected(Tables));
		}

		/// <summary>
		/// Fills the insert-script options dialog: encoding index, column names, trimming, sort
		/// column, a row limit and the identity choice. A top of 0 leaves the limit unchecked and
		/// its number untouched.
		/// </summary>
		static void Options(Form f, int encoding, bool colNames, bool trim, string orderBy, int top, string identity = "rbIdentityAsIs")
		{
			TestUtil.Get<ComboBox>(f, "comboBoxEncoding").SelectedIndex = encoding;
			TestUtil.Get<CheckBox>(f, "chbColDef").Checked = colNames;
			((FormInsertScriptOptions)f).chbTrim.Checked = trim;
			TestUtil.Get<ComboBox>(f, "comboBoxSort").SelectedItem = orderBy;
			TestUtil.Get<CheckBox>(f, "chbTopX").Checked = top > 0;
			if (top > 0) TestUtil.Get<NumericUpDown>(f, "numericTopX").Value = top;
			TestUtil.Get<RadioButton>(f, identity).Checked = true;
		}

		/// <summary>
		/// Raw bytes of the last export, kept so that the byte order mark can be checked;
		/// ReadAllLines consumes it.
		/// </summary>
		byte[] exported;

		/// <summary>Exports the selected tables to a new file (the save dialog would ask about overwriting).</summary>
		string[] ExportData(Action<Form> options)
		{
			string file = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".sql");
			// Dialog order here is options, save-file dialog, then OK on the message box shown
			// afterwards.
			TestUtil.WithDialogs(() => TestUtil.Click(fdb, "exportDataToolStripMenuItem_Click"),
				TestUtil.Fill(options), TestUtil.FileDialog(file), TestUtil.Press("OK"));
			exported = File.ReadAllBytes(file);
			return File.ReadAllLines(file);
		}

		[Test]
		public void ExportDataOptionsShapeTheScript()
		{
			Select(Tables, "Customers");
			// Encoding index 1 writes a UTF-8 mark (EF BB BF); trimming turns 'Ann  ' into 'Ann',
			// sorting by Name puts it first, and a top of 2 leaves out the third row.
			CollectionAssert.AreEqual(new[] {
				"INSERT INTO [Customers] ([Id],[Name]) VALUES (2,'Ann')",
				"INSERT INTO [Customers] ([Id],[Name]) VALUES (1,'Bob')" },
				ExportData(f => Options(f, 1, true, true, "Name", 2)));
			CollectionAssert.AreEqual(new byte[] { 0xEF, 0xBB, 0xBF }, exported.Take(3).ToArray());
			Assert.AreEqual(3, Field<ProgressBar>("progressBar1").Maximum);
			// The shared options dialog keeps the choices; Unicode, no names, no trim, all rows.
			Assert.AreEqual("Name", FormInsertScriptOptions.PublicInstance.OrderByClausule);
			string[] lines = ExportData(f => Options(f, 0, false, false, "", 0));
			// Encoding index 0 writes FF FE. Without a sort column the order isn't fixed, hence
			// AreEquivalent; the names and the untrimmed value are back.
			CollectionAssert.AreEqual(new byte[] { 0xFF, 0xFE }, exported.Take(2).ToArray());
			CollectionAssert.AreEquivalent(new[] {
				"INSERT INTO [Customers] VALUES (1,'Bob')",
				"INSERT INTO [Customers] VALUES (2,'Ann  ')",
				"INSERT INTO [Customers] VALUES (3,'O''Neil')" }, lines);
			// Several tables: no sort column is offered, and a parent table comes before its child.
			Select(Tables, "Orders", "Customers");
			bool sortOffered = true;
			// The callback changes nothing and only records whether the sort combo is enabled, so
			// this export runs with the options left from the previous one.
			lines = ExportData(f => sortOffered = TestUtil.Get<ComboBox>(f, "comboBoxSort").Enabled);
			Assert.IsFalse(sortOffered);
			Assert.That(lines[0], Does.StartWith("INSERT INTO [Customers]"));
			Assert.That(lines.Last(), Does.StartWith("INSERT INTO [Orders]"));
			// A single-precision column is written as its decimal number.
			Select(Tables, "OrderLines");
			// Index 2 writes no byte order mark checked here; the single-precision 1.5 is written
			// with a dot.
			CollectionAssert.AreEqual(new[] { "INSERT INTO [OrderLines] VALUES (1,10,1.5)" }, ExportData(f => Options(f, 2, false, false, "", 0)));
		}

		FormTable OpenTable(string name)
		{
			Select(Tables, name);
			TestUtil.Click(fdb, "showDataToolStripMenuItem_Click");
			// The newest table window is taken as the last open FormTable.
			return Application.OpenForms.OfType<FormTable>().Last();
		}

		[Test]
		public void TableWindowSqlExportFollowsTheOptions()
		{
			FormTable ft = OpenTable("Customers");
			string file = Path.Combine(dir, "t.sql");
			// FileDialog's second argument picks the file type; type 4 writes an INSERT script.
			// Unlike the database window's export, the file dialog comes first and the options
			// dialog second.
			TestUtil.WithDialogs(() => TestUtil.Click(ft, "exportToolStripMenuItem_Click"),
				TestUtil.FileDialog(file, 4), TestUtil.Fill(f => Options(f, 2, true, true, "Name", 0)));
			// With trimming, sorting by Name and no row limit, all three rows come out in name
			// order.
			CollectionAssert.AreEqual(new[] {
				"INSERT INTO [Customers] ([Id],[Name]) VALUES (2,'Ann')",
				"INSERT INTO [Customers] ([Id],[Name]) VALUES (1,'Bob')",
				"INSERT INTO [Customers] ([Id],[Name]) VALUES (3,'O''Neil')" }, File.ReadAllLines(file));
			// The window of a query's result exports its rows the same way.
			Field<RichTextBox>("textBoxSQL").Text = "SELECT Id, Name FROM Customers WHERE Id = 1";
			// Executing a SELECT opens a table window with the result; its script uses the name
			// selected_data_from_query as the table.
			TestUtil.Click(fdb, "tsiExecute_Click");
			FormTable query = Application.OpenForms.OfType<FormTable>().Last();
			TestUtil.WithDialogs(() => TestUtil.Click(query, "exportToolStripMenuItem_Click"),
				TestUtil.FileDialog(file = Path.Combine(dir, "q.sql"), 4), TestUtil.Fill(f => Options(f, 2, true, false, "", 0)));
			CollectionAssert.AreEqual(new[] { "INSERT INTO [selected_data_from_query] ([Id],[Name]) VALUES (1,'Bob')" }, File.ReadAllLines(file));
		}

		[Test]
		public void TableWindowXmlAndCsvExports()
		{
			FormTable ft = OpenTable("Orders");
			// Seven slots let a file type's index serve directly as the slot; slots 0 and 4 stay
			// empty.
			string[] outs = new string[7];
			for (int i = 1; i <= 6; i++)
			{
				if (i == 4) continue;
				// Types 1 to 3 write XML and types 5 and 6 write text; type 4, the SQL script, is
				// skipped because it would open the options dialog.
				string file = Path.Combine(dir, "o" + i + (i < 4 ? ".xml" : ".csv"));
				TestUtil.WithDialogs(() => TestUtil.Click(ft, "exportToolStripMenuItem_Click"), TestUtil.FileDialog(file, i));
				outs[i] = File.ReadAllText(file);
			}
			StringAssert.Contains("<Orders>", outs[1]);
			StringAssert.Contains("<Id>10</Id>", outs[1]);
			// Type 2 writes each row as attributes; type 3 writes Id as an attribute and the other
			// columns as elements.
			StringAssert.Contains("<Orders Id=\"10\" CustomerId=\"1\" Note=\"a;b\" />", outs[2]);
			StringAssert.Contains("<Orders Id=\"10\">", outs[3]);
			StringAssert.Contains("<CustomerId>1</CustomerId>", outs[3]);
			// Type 5 separates fields with semicolons and quotes the field that contains one; type
			// 6 uses tabs without quoting. In both, the NULL note becomes an empty field and each
			// row ends in CRLF.
			Assert.AreEqual("10;1;\"a;b\"\r\n11;2;\r\n", outs[5]);
			Assert.AreEqual("10\t1\ta;b\r\n11\t2\t\r\n", outs[6]);
		}

		[Test]
		public void PasteAddsTabOrCsvRowsAndReportsAWrongValue()
		{
			FormTable ft = OpenTable("Customers");
			// Pasted rows land in the grid's DataSet, read here by its private field name.
			DataTable dt = TestUtil.Get<DataSet>(ft, "tmpDS").Tables["Customers"];
			var ctrlV = new KeyEventArgs(Keys.Control | Keys.V);
			Clipboard.SetText("4\tDan\r\n5\tEve\r\n");
			// Ctrl+V is sent straight to the grid's private KeyDown handler; the first paste is
			// tab-separated text.
			TestUtil.Call(ft, "dataGrid_KeyDown", ft, ctrlV);
			var data = new DataObject();
			// The second paste is a "Csv" clipboard entry given as a stream of semicolon-separated
			// bytes in the default encoding.
			data.SetData("Csv", new MemoryStream(Encoding.Default.GetBytes("6;Fay\r\n")));
			Clipboard.SetDataObject(data);
			TestUtil.Call(ft, "dataGrid_KeyDown", ft, ctrlV);
			CollectionAssert.AreEqual(new[] { "Dan", "Eve", "Fay" }, dt.Select("Id > 3", "Id").Select(r => r["Name"]).ToArray());
			// A row with fewer fields leaves the rest empty, not the row before's values.
			Clipboard.SetText("8\tIda\r\n9\r\n");
			TestUtil.Call(ft, "dataGrid_KeyDown", ft, ctrlV);
			Assert.IsTrue(dt.Select("Id = 9").Single().IsNull("Name"));
			// "seven" can't be stored as Id, so the paste stops with a message naming the line and
			// column, counted from 1; the message box is answered with OK and its text returned.
			Clipboard.SetText("7\tGus\r\nseven\tHal\r\n");
			var msgs = TestUtil.WithDialogs(() => TestUtil.Call(ft, "dataGrid_KeyDown", ft, ctrlV), TestUtil.Press("OK"));
			StringAssert.StartsWith("Unable to import data [line 2, column 1]", msgs[0]);
		}

		[Test]
		public void RenameOnJetShowsTheErrorAndKeepsTheDialog()
		{
			Select(Tables, "Orders");
			Form rename = null;
			bool stayed = false;
			// OK is pressed from the message loop, so the error box it opens can be answered.
			var msgs = TestUtil.WithDialogs(() => TestUtil.Click(fdb, "renameToolStripMenuItem_Click"),
				f => { rename = f; TestUtil.Get<TextBox>(f, "textBoxNewName").Text = "Orders2"; f.BeginInvoke((Action)(() => TestUtil.Press("OK")(f))); },
				f => { TestUtil.Press("OK")(f); stayed = rename.Visible; rename.DialogResult = DialogResult.Cancel; });
			Assert.IsTrue(stayed);
			// The first dialog text collected is the rename dialog's own title.
			Assert.AreEqual("Rename Orders", msgs[0]);
			Assert.That(Tables.Items.Cast<ListViewItem>().Select(i => i.Text), Has.Member("Orders"));
		}
	}

	/// <summary>Renames, identity handling and open definition on a SQL Server stand-in database.</summary>
	public class DatabaseDialogsSqlServerTests
	{
		/// <summary>
		/// serverDir is the server's folder under the shared root; udl is left holding the path of
		/// the last data link written, shop.udl.
		/// </summary>
		string serverDir, udl;
		FormMain main;
		FormDatabase fdb;

		[SetUp]
		public void SetUp()
		{
			// Eight hex digits of a GUID give each test its own server name.
			string server = "dlgtest-" + Guid.NewGuid().ToString("N").Substring(0, 8);
			serverDir = Path.Combine(TestUtil.StandInRoot, server);
			Directory.CreateDirectory(serverDir);
			main = new FormMain();
			main.Show();
			// Data link files name the server and database, as a user would open them.
			foreach (string db in new[] { "master", "shop" })
				File.WriteAllText(udl = Path.Combine(serverDir, db + ".udl"), "[oledb]\r\n; test\r\nProvider=SQLOLEDB.1;Data Source=" + server + ";Initial Catalog=" + db + ";\r\n");
			// The shop database is created from a window on master, that window is closed with OK,
			// and shop.udl is opened instead, leaving one database window.
			main.OpenFile(Path.Combine(serverDir, "master.udl"));
			Run("CREATE DATABASE [shop]");
			TestUtil.WithDialogs(() => main.MdiChildren.OfType<FormDatabase>().Single().Close(), TestUtil.Press("OK"));
			main.OpenFile(udl);
			fdb = main.MdiChildren.OfType<FormDatabase>().Single();
			// One batch with statements on separate lines: a table with an identity key holding
			// one row, a view and a procedure with an output parameter.
			Run("CREATE TABLE [Items] ([Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [Name] nvarchar(50))\r\n"
				+ "INSERT INTO Items (Name) VALUES (N'Pen')\r\nCREATE VIEW [Cheap] AS SELECT Name FROM Items\r\n"
				+ "CREATE PROCEDURE [CountItems] @n int OUTPUT AS SELECT @n = count(*) FROM Items");
		}

		[TearDown]
		public void TearDown()
		{
			// Closing a database window closes its table windows.
			foreach (Form f in main.MdiChildren.OfType<FormDatabase>()) TestUtil.WithDialogs(f.Close, TestUtil.Press("OK"));
			main.Dispose();
			SqliteConnection.ClearAllPools();
			Directory.Delete(serverDir, true);
		}

		void Run(string sql)
		{
			// Runs on whichever single database window is open, so it also serves the master
			// window during SetUp; a result log containing "Error" fails the test.
			FormDatabase db = main.MdiChildren.OfType<FormDatabase>().Single();
			TestUtil.Get<RichTextBox>(db, "textBoxSQL").Text = sql;
			TestUtil.Click(db, "tsiExecute_Click");
			StringAssert.DoesNotContain("Error", TestUtil.Get<TextBox>(db, "textBoxSQLresult").Text);
		}

		string[] Items(string list) { return TestUtil.Get<ListView>(fdb, list).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); }

		void Rename(string tab, string list, string name, string handler, string newName)
		{
			TestUtil.Get<TabControl>(fdb, "tabControlMain").SelectedTab = TestUtil.Get<TabPage>(fdb, tab);
			// Single selects the item with exactly this name and throws if it is missing;
			// procedures use a different rename handler than tables and views.
			TestUtil.Get<ListView>(fdb, list).Items.Cast<ListViewItem>().Single(i => i.Text == name).Selected = true;
			TestUtil.WithDialogs(() => TestUtil.Click(fdb, handler),
				TestUtil.Fill(f => TestUtil.Get<TextBox>(f, "textBoxNewName").Text = newName));
		}

		[Test]
		public void RenameTableViewAndProcedure()
		{
			Rename("tabPageTables", "listViewTables", "Items", "renameToolStripMenuItem_Click", "Goods");
			CollectionAssert.AreEqual(new[] { "Goods" }, Items("listViewTables"));
			Rename("tabPageViews", "listViewViews", "Cheap", "renameToolStripMenuItem_Click", "Cheapest");
			CollectionAssert.AreEqual(new[] { "Cheapest" }, Items("listViewViews"));
			Rename("tabPageProcedures", "listViewProcedures", "CountItems", "renameToolStripMenuItem1_Click", "Counter");
			CollectionAssert.AreEqual(new[] { "Counter" }, Items("listViewProcedures"));
			// A blank name is refused and the dialog stays.
			Form ren = null;
			// The only procedure, now named Counter, is selected again.
			TestUtil.Get<ListView>(fdb, "listViewProcedures").Items[0].Selected = true;
			var msgs = TestUtil.WithDialogs(() => TestUtil.Click(fdb, "renameToolStripMenuItem1_Click"),
				f => { ren = f; TestUtil.Get<TextBox>(f, "textBoxNewName").Text = "   "; f.BeginInvoke((Action)(() => TestUtil.Press("OK")(f))); },
				f => { TestUtil.Press("OK")(f); ren.DialogResult = DialogResult.Cancel; });
			// msgs[0] is the rename dialog and msgs[1] the error box raised by OK.
			Assert.AreEqual("An object or column name is missing or empty.", msgs[1]);
		}

		string Export(string identity)
		{
			string file = Path.Combine(serverDir, identity + ".sql");
			// Items is the only table; column names are switched off, and the chosen identity
			// radio button also names the file.
			TestUtil.Get<ListView>(fdb, "listViewTables").Items[0].Selected = true;
			TestUtil.WithDialogs(() => TestUtil.Click(fdb, "exportDataToolStripMenuItem_Click"), TestUtil.Fill(f =>
			{
				TestUtil.Get<CheckBox>(f, "chbColDef").Checked = false;
				TestUtil.Get<RadioButton>(f, identity).Checked = true;
			}), TestUtil.FileDialog(file), TestUtil.Press("OK"));
			// Trim drops the final line break so the scripts compare exactly.
			return File.ReadAllText(file).Trim();
		}

		[Test]
		public void ExportKeepsOrSkipsIdentityValues()
		{
			// As is, the identity value is written like any other column. With identity insert,
			// the script lists the columns and is wrapped in SET IDENTITY_INSERT ON and OFF
			// although column names are off; skipping leaves the identity column out.
			Assert.AreEqual("INSERT INTO [Items] VALUES (1,'Pen')", Export("rbIdentityAsIs"));
			string keep = Export("rbIdentityInsert");
			Assert.AreEqual(string.Join(Environment.NewLine, "SET IDENTITY_INSERT [Items] ON", "INSERT INTO [Items] ([Id],[Name]) VALUES (1,'Pen')", "SET IDENTITY_INSERT [Items] OFF"), keep);
			string skip = Export("rbIdentitySkip");
			Assert.AreEqual("INSERT INTO [Items] ([Name]) VALUES ('Pen')", skip);
			// The skipping script runs, and the server numbers the new row.
			Run(skip);
			Run("SELECT max(Id) AS m FROM Items");
			// The SELECT opened the only table window; its first cell holds the maximum.
			FormTable ft = main.MdiChildren.OfType<FormTable>().Single();
			Assert.AreEqual(2, Convert.ToInt32(TestUtil.Get<DataSet>(ft, "tmpDS").Tables[0].Rows[0][0]));
			// The keeping script runs after the rows are gone and brings the row back with its own value.
			Run("DELETE FROM Items\r\n" + keep);
			using (var cmd = fdb.Conn.CreateCommand())
			{
				// SQLite's || joins count, minimum Id and minimum Name into "1 1 Pen" on the
				// window's connection.
				cmd.CommandText = "SELECT count(*) || ' ' || min(Id) || ' ' || min(Name) FROM Items";
				Assert.AreEqual("1 1 Pen", cmd.ExecuteScalar());
			}
		}

		[Test]
		public void OpenDefinitionScriptRunsOnTheServer()
		{
			TestUtil.Get<ListView>(fdb, "listViewTables").Items[0].Selected = true;
			string shown = null;
			TestUtil.WithDialogs(() => TestUtil.Click(fdb, "openDefinitionToolStripMenuItem_Click"), TestUtil.Fill(f =>
			{
				var td = (FormTableDef)f;
				// The primary key combo's text is combined with the script shown in the dialog.
				shown = td.comboBoxPK.Text + " " + td.textBoxScript.Text;
				// The renamed table makes the script create Items2 next to Items instead of
				// clashing with it.
				td.tbTableName.Text = "Items2";
			}));
			StringAssert.StartsWith("Id CREATE TABLE [Items]", shown);
			StringAssert.Contains("(50) NULL", shown);
			Run(TestUtil.Get<RichTextBox>(fdb, "textBoxSQL").Text);
			CollectionAssert.AreEqual(new[] { "Items", "Items2" }, Items("listViewTables"));
		}
	}
}
