// Stand-in for System.Data.Sql.SqlDataSourceEnumerator (Mono's throws): lists the SQL Server stand-in's servers,
// the folders under its root folder (see stubs/OleDb/SqlServerStandIn.cs); a folder "HOST\INSTANCE" is an instance.
using System.Data.OleDb;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.Sql
{
	public sealed class SqlDataSourceEnumerator
	{
		private static readonly SqlDataSourceEnumerator instance = new SqlDataSourceEnumerator();

		private SqlDataSourceEnumerator() { }

		public static SqlDataSourceEnumerator Instance { get { return instance; } }

		public DataTable GetDataSources()
		{
			DataTable t = new DataTable("SqlDataSources");
			t.Columns.Add("ServerName", typeof(string));
			t.Columns.Add("InstanceName", typeof(string));
			t.Columns.Add("IsClustered", typeof(string));
			t.Columns.Add("Version", typeof(string));
			string root = SqlServerStandIn.Root;
			if (!Directory.Exists(root)) return t;
			foreach (string dir in Directory.GetDirectories(root))
			{
				string name = Path.GetFileName(dir);
				int bs = name.IndexOf('\\');
				t.Rows.Add(bs < 0 ? name : name.Remove(bs), bs < 0 ? null : name.Substring(bs + 1), "No", SqliteConnection.SQLiteVersion);
			}
			return t;
		}
	}
}
