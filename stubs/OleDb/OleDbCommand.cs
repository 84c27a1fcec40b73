// Stand-in for System.Data.OleDb's command: SQL Server connections go to SqlServerStandIn, Jet runs on SQLite
// with ? parameters bound by position and the few Jet forms SQLite lacks translated.
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbCommand : DbCommand
	{
		private static readonly Regex selectTop = new Regex(@"^(\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);
		private static readonly Regex statementStart = new Regex(@"\G(DELETE|DROP|INSERT|UPDATE|CREATE|ALTER)\b", RegexOptions.IgnoreCase);
		private static readonly Regex blankName = new Regex(@"\G\[\s*\](?!\])");
		private static readonly Regex counted = new Regex(@"^(\s|--[^\n]*|/\*.*?\*/)*(INSERT|UPDATE|DELETE)\b", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();
		private OleDbDataReader reader;

		public OleDbCommand() : this("", null) { }
		public OleDbCommand(string cmdText) : this(cmdText, null) { }
		public OleDbCommand(string cmdText, OleDbConnection connection)
		{
			CommandText = cmdText;
			Connection = connection;
			CommandTimeout = 30;
		}

		public override string CommandText { get; set; }
		public override int CommandTimeout { get; set; }
		/// <summary>
		/// CommandType is stored but never read, so the text always runs as SQL; the real command
		/// also runs StoredProcedure and TableDirect, and defaults to Text where this one starts at
		/// 0.
		/// </summary>
		public override CommandType CommandType { get; set; }
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }
		public new OleDbConnection Connection { get; set; }
		protected override DbConnection DbConnection
		{
			get { return Connection; }
			set { Connection = (OleDbConnection)value; }
		}
		protected override DbTransaction DbTransaction { get; set; }
		public new OleDbParameterCollection Parameters { get { return parameters; } }
		protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
		protected override DbParameter CreateDbParameter() { return new OleDbParameter(); }
		/// <summary>
		/// Does nothing, where the real Cancel tries to stop a running command.
		/// </summary>
		public override void Cancel() { }
		/// <summary>
		/// Does nothing, where the real Prepare prepares the command on the provider.
		/// </summary>
		public override void Prepare() { }

		public new OleDbDataReader ExecuteReader() { return ExecuteReader(CommandBehavior.Default); }
		public new OleDbDataReader ExecuteReader(CommandBehavior behavior) { return (OleDbDataReader)ExecuteDbDataReader(behavior); }

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			if (Connection == null || Connection.State != ConnectionState.Open)
				throw new InvalidOperationException("ExecuteReader requires an open and available Connection.");
			if (reader != null && !reader.IsClosed)
				throw new InvalidOperationException("There is already an open DataReader associated with this Command which must be closed first.");
			try
			{
				DbDataReader r = Connection.Server != null
					? Connection.Server.ExecuteReader(this, behavior)
					: ExecuteOnSqlite(Connection.Sqlite, CommandText, behavior);
				return reader = r as OleDbDataReader ?? new OleDbDataReader(r);
			}
			catch (OleDbException) { throw; }
			catch (Exception ex) { throw new OleDbException(ex.Message, ex) { Source = Connection.Provider }; }
		}

		public override int ExecuteNonQuery()
		{
			using (DbDataReader r = ExecuteReader())
			{
				while (r.NextResult()) { }
				return r.RecordsAffected;
			}
		}

		public override object ExecuteScalar()
		{
			using (DbDataReader r = ExecuteReader())
				return r.Read() ? r.GetValue(0) : null;
		}

		/// <summary>
		/// Runs plain SQL on SQLite, binding this command's ? parameters by position. SELECT TOP n becomes LIMIT n,
		/// and statements that start a new line without a ";" between them (DELETE ... / DROP ...) are separated.
		/// A blank [] name is refused; only INSERT, UPDATE and DELETE report rows affected.
		/// </summary>
		internal DbDataReader ExecuteOnSqlite(SqliteConnection c, string sql, CommandBehavior behavior)
		{
			Match top = selectTop.Match(sql);
			if (top.Success)
				sql = top.Groups[1].Value + sql.Substring(top.Length).TrimEnd(' ', '\t', '\r', '\n', ';') + " LIMIT " + top.Groups[2].Value;
			SqliteCommand cmd = new SqliteCommand(SeparateStatements(sql), c);
			cmd.CommandTimeout = CommandTimeout;
			// Only Value is passed on, and Direction, OleDbType and Size are ignored, so output
			// and return-value parameters are never filled in as the real command fills them.
			foreach (OleDbParameter p in parameters)
				cmd.Parameters.Add(new SqliteParameter { Value = p.Value ?? DBNull.Value });
			return new OleDbDataReader(cmd.ExecuteReader(behavior)) { NoCount = !counted.IsMatch(sql) };
		}

		private static string SeparateStatements(string sql)
		{
			StringBuilder sb = new StringBuilder();
			int depth = 0;
			char quote = '\0';
			bool lineStart = false, pending = false;
			for (int i = 0; i < sql.Length; i++)
			{
				char ch = sql[i];
				if (quote != '\0') { if (ch == quote) quote = '\0'; }
				else if (ch == '\n') lineStart = true;
				else if (!char.IsWhiteSpace(ch))
				{
					if (lineStart && pending && depth == 0 && statementStart.IsMatch(sql, i))
						sb.Append(';');
					lineStart = false;
					pending = ch != ';';
					if (ch == '\'' || ch == '"') quote = ch;
					else if (ch == '[' && blankName.IsMatch(sql, i))
						throw new OleDbException("An object or column name is missing or empty.");
					else if (ch == '[') quote = ']';
					else if (ch == '(') depth++;
					else if (ch == ')') depth--;
				}
				sb.Append(ch);
			}
			return sb.ToString();
		}
	}
}
