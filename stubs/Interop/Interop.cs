// Stand-ins for the COM interop assemblies: DAO's engine makes and compacts database files (SQLite files, as
// the Jet stand-in reads them); ADODB's connection holds a string; MSDASC's Data Link is a plain dialog.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mono.Data.Sqlite;

namespace Interop.DAO
{
	public enum DatabaseTypeEnum { dbVersion40 = 64 }
	public interface IDatabase { void Close(); }
	public interface IDBEngine
	{
		IDatabase CreateDatabase(string name, string locale, object option);
		void CompactDatabase(string srcName, string dstName, object dstLocale, object options, object srcLocale);
	}

	public class DBEngineClass : IDBEngine
	{
		private class Database : IDatabase
		{
			internal SqliteConnection Connection;
			public void Close() { Connection.Dispose(); }
		}

		private static SqliteConnection Open(string file)
		{
			SqliteConnection c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file }.ToString());
			c.Open();
			return c;
		}

		public IDatabase CreateDatabase(string name, string locale, object option)
		{
			if (File.Exists(name))
				throw new IOException("Database '" + name + "' already exists.");
			Database db = new Database { Connection = Open(name) };
			// Writes the database header, so the new file is a database and not an empty file.
			using (SqliteCommand cmd = new SqliteCommand("VACUUM", db.Connection))
				cmd.ExecuteNonQuery();
			return db;
		}

		public void CompactDatabase(string srcName, string dstName, object dstLocale, object options, object srcLocale)
		{
			if (!File.Exists(srcName))
				throw new FileNotFoundException("Could not find file '" + srcName + "'.");
			if (File.Exists(dstName))
				throw new IOException("Database '" + dstName + "' already exists.");
			using (SqliteConnection c = Open(srcName))
			using (SqliteCommand cmd = new SqliteCommand("VACUUM INTO ?", c))
			{
				cmd.Parameters.Add(new SqliteParameter { Value = dstName });
				cmd.ExecuteNonQuery();
			}
		}
	}
}

namespace Interop.ADODB
{
	public class ConnectionClass
	{
		public string ConnectionString { get; set; }
	}
}

namespace Interop.MSDASC
{
	public class DataLinksClass
	{
		public int hWnd { get; set; }

		/// <summary>Edits the boxed ADODB connection's string in a dialog owned by hWnd; OK returns true.</summary>
		public bool PromptEdit(ref object connection)
		{
			Interop.ADODB.ConnectionClass conn = (Interop.ADODB.ConnectionClass)connection;
			using (Form f = new Form())
			{
				TextBox text = new TextBox { Multiline = true, Text = conn.ConnectionString, Bounds = new Rectangle(12, 30, 410, 60), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
				Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(266, 100) };
				Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(347, 100) };
				f.Text = "Data Link Properties";
				f.ClientSize = new Size(434, 135);
				f.FormBorderStyle = FormBorderStyle.FixedDialog;
				f.StartPosition = FormStartPosition.CenterParent;
				f.MinimizeBox = f.MaximizeBox = false;
				f.Controls.AddRange(new Control[] { new Label { Text = "Connection string:", Location = new Point(12, 10), AutoSize = true }, text, ok, cancel });
				f.AcceptButton = ok;
				f.CancelButton = cancel;
				if (f.ShowDialog(Control.FromHandle(new IntPtr(hWnd))) != DialogResult.OK)
					return false;
				conn.ConnectionString = text.Text;
				return true;
			}
		}
	}
}
