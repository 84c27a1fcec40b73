/*
 * Tests of opening, creating and compacting database files and .udl data links, and of the
 * database and table windows. Each test gets its own temporary folder and a shown FormMain. NewDb
 * writes the Shop schema into a SQLite file through Query, which opens its own connection on every
 * call, so checks read the file apart from the windows' connections. TearDown closes every MDI
 * child's connection, disposes the main window and deletes the folder.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using NUnit.Framework;

namespace myOleDbExpress.Tests
{
	/// <summary>Access files, data links and the database and table windows on the Jet stand-in.</summary>
	public class OleDbJetTests
	{
		/// <summary>
		/// Customers is the parent of Orders and Orders the parent of Lines. Lines has no primary
		/// key, Notes stays empty, and the view holds only order 10, whose total exceeds 10.
		/// </summary>
		const string Shop =
			"CREATE TABLE Customers (Id Long PRIMARY KEY, Name Text(50) NOT NULL);" +
			"CREATE TABLE Orders (Id Long PRIMARY KEY, CustomerId Long REFERENCES Customers(Id), Total Currency);" +
			"CREATE TABLE Lines (OrderId Long REFERENCES Orders(Id), Item Text(40), Qty Long);" +
			"CREATE TABLE Notes (Body Memo);" +
			"CREATE VIEW BigOrders AS SELECT Id, Total FROM Orders WHERE Total > 10;" +
			"INSERT INTO Customers VALUES (1, 'Ann'), (2, 'Bob');" +
			"INSERT INTO Orders VALUES (10, 1, 25.5), (11, 2, 5);" +
			"INSERT INTO Lines VALUES (10, 'Pen', 2), (10, 'Ink', 1), (11, 'Pad', 3);";

		string dir;
		FormMain main;

		[SetUp]
		public void SetUp()
		{
			dir = Path.Combine(Path.GetTempPath(), "oledbjet-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			main = new FormMain();
			main.Show();
		}

		[TearDown]
		public void TearDown()
		{
			// Database and table windows both have a Conn member, read by name as object, so each
			// connection is closed before the window is disposed and the folder deleted.
			foreach (Form f in main.MdiChildren) ((IDbConnection)TestUtil.Get<object>(f, "Conn")).Close();
			// Mono throws while it activates the next MDI child of a closing main window
			try { main.Dispose(); } catch (ArgumentException) { }
			Directory.Delete(dir, true);
		}

		string NewDb(string name, string sql = Shop)
		{
			string path = Path.Combine(dir, name);
			Query(path, sql);
			return path;
		}

		/// <summary>
		/// Counts come back from SQLite as Int64, which is why checks compare with long values.
		/// </summary>
		static object Query(string path, string sql)
		{
			using (var c = new SqliteConnection("Data Source=" + path))
			{
				c.Open();
				using (var cmd = new SqliteCommand(sql, c)) return cmd.ExecuteScalar();
			}
		}

		FormDatabase Open(string path)
		{
			main.OpenFile(path);
			// The window just opened is taken as the last database child.
			return main.MdiChildren.OfType<FormDatabase>().Last();
		}

		static string[] Items(Form f, string list)
		{
			return TestUtil.Get<ListView>(f, list).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
		}

		static void Select(Form f, params string[] names)
		{
			// Works on the tables list only; names not given are deselected.
			foreach (ListViewItem i in TestUtil.Get<ListView>(f, "listViewTables").Items) i.Selected = names.Contains(i.Text);
		}

		[Test]
		public void CreateOpensTheNewDatabaseAndCompactShrinksIt()
		{
			string f = Path.Combine(dir, "new.mdb");
			TestUtil.WithDialogs(() => TestUtil.Click(main, "tsCreateAccessDb_Click"), TestUtil.FileDialog(f));
			Assert.AreEqual("new.mdb", main.MdiChildren.OfType<FormDatabase>().Single().Text);
			// The save dialog is answered from the message loop so the boxes it raises can be
			// answered in turn; the third dialog's text reports that the file already exists.
			var texts = TestUtil.WithDialogs(() => TestUtil.Click(main, "tsCreateAccessDb_Click"),
				d => d.BeginInvoke(new Action(() => TestUtil.FileDialog(f)(d))), TestUtil.Press("OK"), TestUtil.Press("OK"));
			StringAssert.EndsWith("already exists.", texts[2]);
			// Writes 3000 rows of 100 hex characters each (50 random bytes) and deletes all but
			// 10, leaving free pages that compacting removes.
			Query(f, "CREATE TABLE t (a Memo); WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 3000) INSERT INTO t SELECT hex(randomblob(50)) FROM n; DELETE FROM t WHERE rowid > 10");
			long before = new FileInfo(f).Length;
			TestUtil.WithDialogs(() => TestUtil.Click(main, "tsCompactAccessDb_Click"), TestUtil.FileDialog(f));
			Assert.Less(new FileInfo(f).Length, before);
			// Compacting keeps the 10 remaining rows.
			Assert.AreEqual(10L, Query(f, "SELECT count(*) FROM t"));
		}

		[Test]
		public void OpenAndDropMdbAndUdlFilesEachInItsWindow()
		{
			string mdb = NewDb("shop.mdb");
			string udl = Path.Combine(dir, "shop.udl"), bad = Path.Combine(dir, "bad.udl");
			// A valid data link has the [oledb] header, a comment line and then the connection
			// string; bad.udl lacks the header and is refused with a message.
			File.WriteAllText(udl, "[oledb]\r\n; Everything after this line is an OLE DB initstring\r\nProvider=Microsoft.Jet.OLEDB.4.0;Data Source=" + mdb + "\r\n");
			File.WriteAllText(bad, "Provider=Microsoft.Jet.OLEDB.4.0\r\n");

			FormDatabase fdb = Open(mdb);
			CollectionAssert.AreEqual(new[] { "Customers", "Lines", "Notes", "Orders" }, Items(fdb, "listViewTables"));
			CollectionAssert.AreEqual(new[] { "BigOrders" }, Items(fdb, "listViewViews"));
			// Opening the data link opens a second window whose connection points at the same
			// file.
			Assert.AreEqual(mdb, Open(udl).Conn.DataSource);
			var texts = TestUtil.WithDialogs(() => main.OpenFile(bad), TestUtil.Press("OK"));
			Assert.AreEqual("Unsupported UDL file, [oledb] expected.", texts[0]);

			// Dropping both files opens two more windows, 2 + 2 = 4; bad.udl opened none.
			var drop = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { mdb, udl }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
			TestUtil.Call(main, "FormMain_DragOver", main, drop);
			Assert.AreEqual(DragDropEffects.Copy, drop.Effect);
			TestUtil.Call(main, "FormMain_DragDrop", main, drop);
			Assert.AreEqual(4, main.MdiChildren.OfType<FormDatabase>().Count());
		}

		[Test]
		public void DataLinkConnectsAndAFailedConnectionCanBeEditedAndRetried()
		{
			string mdb = NewDb("shop.mdb");
			// Fills the data link dialog's only text box with a connection string.
			Func<string, Action<Form>> link = s => TestUtil.Fill(f => TestUtil.Controls(f).OfType<TextBox>().Single().Text = s);
			// The missing file fails, Yes asks to edit and retry, and the dialog reopens for the
			// corrected string; texts[1] is the failure message.
			var texts = TestUtil.WithDialogs(() => TestUtil.Click(main, "tsConnOleDb_Click"),
				link("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + mdb + ".missing"),
				TestUtil.Press("Yes"),
				link("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + mdb));
			StringAssert.Contains("Could not find file", texts[1]);
			FormDatabase fdb = main.MdiChildren.OfType<FormDatabase>().Single();
			Assert.AreEqual(ConnectionState.Open, fdb.Conn.State);
			Assert.AreEqual(mdb, fdb.Conn.DataSource);
			// declining the retry gives up: no window
			TestUtil.WithDialogs(() => TestUtil.Click(main, "tsConnOleDb_Click"), link("Data Source=" + mdb + ".missing"), TestUtil.Press("No"), TestUtil.Press("OK"));
			Assert.AreEqual(1, main.MdiChildren.Length);
		}

		[Test]
		public void SqlTabRunsBatchesLogsResultsAndRefreshesLists()
		{
			FormDatabase fdb = Open(NewDb("shop.mdb"));
			// GO lines split the batches whether they use LF or CRLF and either case. The failing
			// UPDATE is logged and the later batches still run; the last batch has no GO after it
			// and still runs, and the lists refresh at the end.
			TestUtil.Get<Control>(fdb, "textBoxSQL").Text =
				"CREATE TABLE Extra (Id Long PRIMARY KEY, Name Text(10))\nGO\nINSERT INTO Extra VALUES (1, 'a')\r\nINSERT INTO Extra VALUES (2, 'b')\r\ngo\r\n" +
				"SELECT TOP 1 * FROM Extra ORDER BY Id DESC\r\ngo\r\nUPDATE Nope SET x = 1\r\ngo\r\nDELETE FROM Extra WHERE Id = 1\r\ngo\r\nCREATE TABLE Other (Id Long)";
			TestUtil.Click(fdb, "tsiExecute_Click");
			string log = TestUtil.Get<TextBox>(fdb, "textBoxSQLresult").Text;
			StringAssert.Contains("Done, 2 rows affected.", log);
			StringAssert.Contains("Error: ", log);
			StringAssert.Contains("no such table: Nope", log);
			StringAssert.Contains("Done, 1 rows affected.\r\nExecuting: CREATE TABLE Other (Id Long)\r\nDone.\r\n", log);
			StringAssert.EndsWith("Database schema refreshed.\r\n", log);
			CollectionAssert.Contains(Items(fdb, "listViewTables"), "Extra");
			// The SELECT opened the only table window; TOP 1 ordered by Id DESC returns Id 2.
			FormTable result = main.MdiChildren.OfType<FormTable>().Single();
			DataTable dt = TestUtil.Get<DataSet>(result, "tmpDS").Tables[0];
			Assert.AreEqual(1, dt.Rows.Count);
			Assert.AreEqual(2, dt.Rows[0]["Id"]);
		}

		[Test]
		public void SelectionMenusThenClearAndDropSeveralTablesInForeignKeyOrder()
		{
			string mdb = NewDb("shop.mdb");
			FormDatabase fdb = Open(mdb);
			// Notes is the one empty table, so it alone is left out and inverting selects it
			// alone.
			TestUtil.Click(fdb, "selectNonemptyItemsToolStripMenuItem_Click");
			CollectionAssert.AreEqual(new[] { "Customers", "Lines", "Orders" }, TestUtil.Get<ListView>(fdb, "listViewTables").SelectedItems.Cast<ListViewItem>().Select(i => i.Text));
			TestUtil.Click(fdb, "invertSelectionToolStripMenuItem_Click");
			Assert.AreEqual("Notes", TestUtil.Get<ListView>(fdb, "listViewTables").SelectedItems.Cast<ListViewItem>().Single().Text);

			// parents listed first: a wrong order breaks the foreign keys
			Select(fdb, "Customers", "Lines", "Orders");
			TestUtil.WithDialogs(() => TestUtil.Click(fdb, "clearToolStripMenuItem_Click"), TestUtil.Press("OK"));
			StringAssert.DoesNotContain("Error", TestUtil.Get<TextBox>(fdb, "textBoxSQLresult").Text);
			// All three counts add up to 0 after the clear.
			Assert.AreEqual(0L, Query(mdb, "SELECT (SELECT count(*) FROM Customers) + (SELECT count(*) FROM Orders) + (SELECT count(*) FROM Lines)"));

			// Rows are inserted again so the drop below meets filled tables linked by foreign
			// keys.
			Query(mdb, "INSERT INTO Customers VALUES (1, 'Ann'); INSERT INTO Orders VALUES (10, 1, 1)");
			// the clear showed the SQL tab; the user goes back to the tables
			TestUtil.Get<TabControl>(fdb, "tabControlMain").SelectedTab = TestUtil.Get<TabPage>(fdb, "tabPageTables");
			TestUtil.Click(fdb, "selectAllToolStripMenuItem_Click");
			TestUtil.WithDialogs(() => TestUtil.Click(fdb, "dropToolStripMenuItem_Click"), TestUtil.Press("OK"));
			CollectionAssert.IsEmpty(Items(fdb, "listViewTables"));
			// Dropping all tables leaves one entry in sqlite_master, the BigOrders view, which the
			// tables list does not show.
			Assert.AreEqual(1L, Query(mdb, "SELECT count(*) FROM sqlite_master"));
		}

		[Test]
		public void SchemasTabAddsEverySchemaTable()
		{
			FormDatabase fdb = Open(NewDb("shop.mdb"));
			TestUtil.Click(fdb, "addAllSchemaTablesToolStripMenuItem_Click");
			CollectionAssert.IsSubsetOf(new[] { "Tables", "Columns", "Primary_Keys", "Foreign_Keys", "Provider_Types", "Procedures", "Procedure_Parameters", "SchemaGuids" },
				fdb.DsSchema.Tables.Cast<DataTable>().Select(t => t.TableName).ToArray());
			// Lines' foreign key points at Orders.Id.
			DataRow fk = fdb.DsSchema.Tables["Foreign_Keys"].Select("FK_TABLE_NAME='Lines'").Single();
			Assert.AreEqual("Orders", fk["PK_TABLE_NAME"]);
			Assert.AreEqual("Id", fk["PK_COLUMN_NAME"]);
			// each column maps back to the type it was made with
			var types = fdb.DsSchema.Tables["Columns"].Select("TABLE_NAME='Orders'", "ORDINAL_POSITION").Select(r =>
			{
				// A column definition row is built for each schema column, and SetTypeAndLength
				// fills in its type and size from the schema row; an unset Size adds no
				// parentheses.
				var cdr = new DataSetStructs().ColumnDef.AddColumnDefRow(r["COLUMN_NAME"].ToString(), "", (bool)r["IS_NULLABLE"], "");
				FormDatabase.SetTypeAndLength(cdr, r, fdb.DsSchema);
				return cdr.DataType + (cdr.IsNull("Size") ? "" : "(" + cdr.Size + ")");
			});
			CollectionAssert.AreEqual(new[] { "Long", "Long", "Currency" }, types);
			// Only Customers has a Name column, so Single finds it; Text(50) keeps its length.
			Assert.AreEqual("Text(50)", fdb.DsSchema.Tables["Columns"].Select("COLUMN_NAME='Name'").Select(r =>
			{
				var cdr = new DataSetStructs().ColumnDef.AddColumnDefRow("Name", "", false, "");
				FormDatabase.SetTypeAndLength(cdr, r, fdb.DsSchema);
				return cdr.DataType + "(" + cdr.Size + ")";
			}).Single());
		}

		FormTable ShowData(FormDatabase fdb, string table)
		{
			Select(fdb, table);
			TestUtil.Click(fdb, "showDataToolStripMenuItem_Click");
			return main.MdiChildren.OfType<FormTable>().Last();
		}

		[Test]
		public void TableWindowAddsEditsDeletesSavesAndRollsBack()
		{
			string mdb = NewDb("shop.mdb");
			FormTable ft = ShowData(Open(mdb), "Customers");
			DataTable t = TestUtil.Get<DataSet>(ft, "tmpDS").Tables["Customers"];
			// Customers has a primary key, so saving is offered.
			Assert.IsTrue(TestUtil.Get<ToolStripMenuItem>(ft, "saveChangesToolStripMenuItem").Visible);
			t.Rows.Add(3, "Cid");
			t.Select("Id=1").Single()["Name"] = "Anna";
			// One save writes both the added row and the edited name.
			TestUtil.Click(ft, "saveChangesToolStripMenuItem_Click");
			Assert.AreEqual("Anna,Bob,Cid", Query(mdb, "SELECT group_concat(Name) FROM (SELECT Name FROM Customers ORDER BY Id)"));
			t.Select("Id=3").Single().Delete();
			TestUtil.Click(ft, "saveChangesToolStripMenuItem_Click");
			Assert.AreEqual(2L, Query(mdb, "SELECT count(*) FROM Customers"));

			t.Select("Id=2").Single()["Name"] = "Rob";
			TestUtil.Click(ft, "rollbackChangesToolStripMenuItem_Click");
			Assert.AreEqual("Bob", t.Select("Id=2").Single()["Name"]);
			TestUtil.Click(ft, "bindingNavigatorMoveLastItem_Click");
			// MoveLast with two rows shows position 2.
			Assert.AreEqual("2", TestUtil.Get<ToolStripTextBox>(ft, "bindingNavigatorPositionItem").Text);
			// Refresh with unsaved changes asks; Cancel keeps them
			t.Select("Id=2").Single()["Name"] = "Rob";
			TestUtil.WithDialogs(() => TestUtil.Click(ft, "refreshToolStripMenuItem_Click"), TestUtil.Press("Cancel"));
			Assert.AreEqual("Rob", t.Select("Id=2").Single()["Name"]);
		}

		static GridColumnStylesCollection Columns(DataGrid grid)
		{
			// Reads the grid's private current table style to get the column styles it draws.
			return TestUtil.Get<DataGridTableStyle>(grid, "CurrentTableStyle").GridColumnStyles;
		}

		[Test]
		public void KeyTypedInTheNewRowThenTabStaysInTheNewRow()
		{
			string mdb = NewDb("shop.mdb");
			DataGrid grid = TestUtil.Get<DataGrid>(ShowData(Open(mdb), "Orders"), "dataGrid");
			TextBox id = ((DataGridTextBoxColumn)Columns(grid)["Id"]).TextBox;
			// Row 2 is the new row after the two orders; column 0 is Id.
			grid.CurrentCell = new DataGridCell(2, 0);
			id.Text = "21";
			// Tab as X11 brings it: the key, then its character to the edit box the key left
			foreach (int msg in new[] { 0x100, 0x102 })
				TestUtil.Call(id, "ProcessKeyMessage", Message.Create(id.Handle, msg, (IntPtr)Keys.Tab, IntPtr.Zero));
			grid.CurrentCell = new DataGridCell(0, 0);
			// Moving to another row and back commits the edit; grid[r, 0] then reads Id for rows 0
			// to 2.
			grid.CurrentCell = new DataGridCell(0, 2);
			Assert.AreEqual("10,11,21", string.Join(",", Enumerable.Range(0, 3).Select(r => grid[r, 0])));
		}

		[Test]
		public void KeyTypedIntoTheLookupComboIsSaved()
		{
			string mdb = NewDb("shop.mdb");
			FormTable ft = ShowData(Open(mdb), "Orders");
			DataGrid grid = TestUtil.Get<DataGrid>(ft, "dataGrid");
			grid.CurrentCell = new DataGridCell(0, 1);
			TestUtil.Call(((DataGridBoundCombo.DataGridComboBoxColumn)Columns(grid)["CustomerId"]).ComboBox, "OnKeyPress", new KeyPressEventArgs('2'));
			// Moving to another row commits the typed key before the save.
			grid.CurrentCell = new DataGridCell(1, 1);
			TestUtil.Click(ft, "saveChangesToolStripMenuItem_Click");
			Assert.AreEqual(2L, Query(mdb, "SELECT CustomerId FROM Orders WHERE Id=10"));
		}

		[Test]
		public void ValueBeingTypedIsKeptWhenAddNewIsClicked()
		{
			string mdb = NewDb("shop.mdb");
			FormTable ft = ShowData(Open(mdb), "Customers");
			DataGrid grid = TestUtil.Get<DataGrid>(ft, "dataGrid");
			grid.CurrentCell = new DataGridCell(1, 1);
			((DataGridTextBoxColumn)Columns(grid)["Name"]).TextBox.Text = "Rob";
			// Clicking AddNew while Name is being edited keeps the typed value and adds no blank
			// row to the saved data.
			TestUtil.Click(ft, "bindingNavigatorAddNewItem_Click");
			TestUtil.Click(ft, "saveChangesToolStripMenuItem_Click");
			Assert.AreEqual("Ann,Rob", Query(mdb, "SELECT group_concat(Name) FROM Customers"));
		}

		[Test]
		public void TableWithoutPrimaryKeySavesThroughTheFallbackCommands()
		{
			string mdb = NewDb("shop.mdb");
			FormTable ft = ShowData(Open(mdb), "Lines");
			DataTable t = TestUtil.Get<DataSet>(ft, "tmpDS").Tables["Lines"];
			Assert.IsFalse(TestUtil.Get<DataGrid>(ft, "dataGrid").ReadOnly);
			t.Select("Item='Pen'").Single()["Qty"] = 5;
			t.Select("Item='Ink'").Single().Delete();
			t.Rows.Add(11, null, 7);
			TestUtil.Click(ft, "saveChangesToolStripMenuItem_Click");
			// The changed quantity and the deletion are saved, and the new row's NULL item becomes
			// '' before 7, giving "Pen5,Pad3,7".
			Assert.AreEqual("Pen5,Pad3,7", Query(mdb, "SELECT group_concat(ifnull(Item, '') || Qty) FROM Lines"));
		}

		[Test]
		public void ParentColumnShowsTheLookupComboOfTheParentTableAlsoAfterRefresh()
		{
			string mdb = NewDb("shop.mdb");
			FormTable ft = ShowData(Open(mdb), "Orders");
			// An order is added behind the window's back; refreshing shows 3 rows.
			Query(mdb, "INSERT INTO Orders VALUES (12, 2, 7)");
			TestUtil.Click(ft, "refreshToolStripMenuItem_Click");
			Assert.AreEqual("/ 3", TestUtil.Get<ToolStripLabel>(ft, "bindingNavigatorCountItem").Text);
			// the columns the grid draws
			GridColumnStylesCollection cols = Columns(TestUtil.Get<DataGrid>(ft, "dataGrid"));
			CollectionAssert.AreEqual(new[] { "Id", "CustomerId", "Total" }, cols.Cast<DataGridColumnStyle>().Select(c => c.MappingName).ToArray());
			var combo = (DataGridBoundCombo.DataGridComboBoxColumn)cols["CustomerId"];
			// CustomerId is drawn as a combo bound to Customers, with Id as the stored value.
			Assert.AreEqual("Customers", ((DataTable)combo.ComboBox.DataSource).TableName);
			Assert.AreEqual("Id", combo.ComboBox.ValueMember);
		}

		[Test]
		public void CustomersRowsExpandToTheirOrders()
		{
			FormTable ft = ShowData(Open(NewDb("shop.mdb")), "Customers");
			DataGrid grid = TestUtil.Get<DataGrid>(ft, "dataGrid");
			// Reads the table style's private Relations list of relation names.
			string[] rels = TestUtil.Get<string[]>(TestUtil.Get<DataGridTableStyle>(grid, "CurrentTableStyle"), "Relations");
			CollectionAssert.AreEqual(new[] { "Customers[Id] = Orders[CustomerId]" }, rels);
			for (int i = 0; i < 2; i++) // and again after Up
			{
				grid.NavigateTo(0, rels[0]);
				// The grid's CurrencyManager gives the rows now shown: the orders of customer 1,
				// just order 10.
				CollectionAssert.AreEqual(new[] { 10 }, ((CurrencyManager)grid.BindingContext[grid.DataSource, grid.DataMember]).List.Cast<DataRowView>().Select(r => r["Id"]));
				TestUtil.Click(ft, "toolStripButtonUp_Click");
			}
		}

		[Test]
		public void ChildRelationsAndUpThenClosingAsksAndClosesTableWindows()
		{
			string mdb = NewDb("shop.mdb");
			FormDatabase fdb = Open(mdb);
			FormTable ft = ShowData(fdb, "Orders");
			DataSet ds = TestUtil.Get<DataSet>(ft, "tmpDS");
			DataRelation rel = ds.Relations.Cast<DataRelation>().Single(r => r.ParentTable.TableName == "Orders");
			Assert.AreEqual("Lines", rel.ChildTable.TableName);
			DataGrid grid = TestUtil.Get<DataGrid>(ft, "dataGrid");
			// a refresh after Up or from the child list paints the reloaded rows, not a parent row left behind
			Action refresh = () =>
			{
				// No answers are given, so any dialog raised by the refresh fails the test;
				// painting into a bitmap then runs OnPaint on the reloaded rows.
				TestUtil.WithDialogs(() => TestUtil.Click(ft, "refreshToolStripMenuItem_Click"));
				using (var g = Graphics.FromImage(new Bitmap(grid.Width, grid.Height)))
					TestUtil.Call(grid, "OnPaint", new PaintEventArgs(g, grid.ClientRectangle));
			};
			grid.NavigateTo(0, rel.RelationName);
			TestUtil.Click(ft, "toolStripButtonUp_Click");
			Assert.AreEqual("Orders", grid.DataMember);
			Query(mdb, "INSERT INTO Orders VALUES (12, 2, 7)");
			refresh();
			grid.NavigateTo(0, rel.RelationName);
			refresh();
			Assert.AreEqual("Orders", grid.DataMember);
			Assert.AreEqual("/ 3", TestUtil.Get<ToolStripLabel>(ft, "bindingNavigatorCountItem").Text);

			// Cancel on the close confirmation keeps the window.
			TestUtil.WithDialogs(() => fdb.Close(), TestUtil.Press("Cancel"));
			Assert.IsFalse(fdb.IsDisposed);
			var conn = fdb.Conn;
			var texts = TestUtil.WithDialogs(() => fdb.Close(), TestUtil.Press("OK"));
			Assert.AreEqual("Close connection to shop.mdb?", texts[0]);
			Assert.AreEqual(ConnectionState.Closed, conn.State);
			// OK closes the connection and the window together with its table window, leaving no
			// MDI children.
			Assert.IsEmpty(main.MdiChildren);
		}
	}
}
