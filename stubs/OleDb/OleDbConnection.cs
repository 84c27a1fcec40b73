// Stand-in for System.Data.OleDb's connection: Mono's throws "not implemented". SQL Server providers go to
// SqlServerStandIn; any other provider is the Jet stand-in, a SQLite file at Data Source (Mono.Data.Sqlite).
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbConnection : DbConnection
	{
		private string connectionString = "";
		private SqliteConnection jet;
		private ConnectionState state;

		public OleDbConnection() { }
		public OleDbConnection(string connectionString) { this.connectionString = connectionString; }

		public event OleDbInfoMessageEventHandler InfoMessage;

		public override string ConnectionString
		{
			get { return connectionString; }
			set { connectionString = value ?? ""; }
		}
		private string Part(string key)
		{
			object v;
			return new DbConnectionStringBuilder { ConnectionString = connectionString }.TryGetValue(key, out v) ? v.ToString() : "";
		}
		public string Provider { get { return Part("Provider"); } }
		public override string DataSource { get { return Part("Data Source"); } }
		public override string Database
		{
			get { return Server != null ? Server.Database : DataSource == "" ? "" : Path.GetFileNameWithoutExtension(DataSource); }
		}
		public override string ServerVersion { get { return Sqlite.ServerVersion; } }
		public override ConnectionState State { get { return state; } }

		internal SqlServerStandIn Server { get; private set; }
		internal SqliteConnection Sqlite { get { return Server != null ? Server.Current : jet; } }

		public override void Open()
		{
			string p = Provider.ToUpperInvariant();
			try
			{
				if (p.StartsWith("SQLOLEDB") || p.StartsWith("SQLNCLI") || p.StartsWith("MSOLEDBSQL"))
				{
					Server = new SqlServerStandIn(this);
					Server.Open(DataSource, Part("Initial Catalog"));
				}
				else
				{
					// Like Jet, a missing file is an error, never a new database.
					if (!File.Exists(DataSource))
						throw new OleDbException("Could not find file '" + DataSource + "'.");
					jet = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = DataSource }.ToString());
					jet.Open();
					using (var cmd = new SqliteCommand("PRAGMA foreign_keys = ON", jet))
						cmd.ExecuteNonQuery();
				}
			}
			catch (OleDbException) { throw; }
			catch (Exception ex) { throw new OleDbException(ex.Message, ex); }
			state = ConnectionState.Open;
		}

		public override void Close()
		{
			if (Server != null) Server.Close();
			if (jet != null) jet.Dispose();
			jet = null;
			state = ConnectionState.Closed;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) Close();
			base.Dispose(disposing);
		}

		/// <summary>Nothing is pooled here.</summary>
		public static void ReleaseObjectPool() { }

		public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
		{
			return (Server != null ? Server.GetSchema(schema, restrictions) : null)
				?? OleDbSchema.Build(Sqlite, schema, Server != null ? "SqlServer" : "Jet");
		}

		internal void RaiseInfoMessage(string message)
		{
			if (InfoMessage != null) InfoMessage(this, new OleDbInfoMessageEventArgs(message));
		}

		public new OleDbCommand CreateCommand() { return new OleDbCommand("", this); }
		protected override DbCommand CreateDbCommand() { return CreateCommand(); }
		/// <summary>
		/// Returns SQLite's own transaction object, not the OleDbTransaction that the real
		/// connection returns.
		/// </summary>
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return Sqlite.BeginTransaction(isolationLevel); }
		/// <summary>
		/// Always throws NotSupportedException, where the real connection switches to the named
		/// database.
		/// </summary>
		public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }
	}
}
