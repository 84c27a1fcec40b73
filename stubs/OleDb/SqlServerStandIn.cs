// Stand-in for a SQL Server reached through SQLOLEDB: a server is a folder under a root folder (appSettings
// "SqlServerStandInRoot" in the exe's .config, default <local application data>/myOleDbExpress/SqlServers) named by
// Data Source; master.mdf, msdb.mdf and each database are SQLite files; Initial Catalog picks one. Sign-in is not checked.
// A batch is run statement by statement (a new statement starts at ";" or on a line that starts with a statement
// word; CREATE/ALTER PROCEDURE takes the rest of the batch). Answered here, from the server's own state:
//   USE db; PRINT expr (InfoMessage); KILL spid (ends that connection of this process);
//   CREATE DATABASE name; DROP DATABASE name; ALTER DATABASE name MODIFY NAME = new;
//   ALTER DATABASE name SET RECOVERY FULL|SIMPLE|BULK_LOGGED [WITH NO_WAIT];
//   DBCC CHECKPRIMARYFILE (file, 0|2|3); DBCC SHRINKFILE (name [, size]); DBCC SHRINKDATABASE (name) (SQLite VACUUM);
//   CREATE/ALTER/DROP PROCEDURE (text kept in syscomments, parameters parsed for the Procedures schemas as "name;1");
//   SET IDENTITY_INSERT table ON|OFF (a table of the current database; SQLite takes explicit keys anyway);
//   ALTER VIEW (the view made again); CREATE TABLE's "int IDENTITY PRIMARY KEY" made an SQLite AUTOINCREMENT key;
//   EXEC sp_attach_db, sp_detach_db, sp_addlogin, sp_grantlogin, sp_droplogin, sp_revokelogin, sp_grantdbaccess,
//   sp_revokedbaccess, sp_addrolemember, sp_droprolemember, sp_helptext, sp_rename, sp_helpdb, xp_fixeddrives,
//   xp_dirtree (arguments as N'..', '..', numbers, NULL or ? parameters, by position or by @name =);
//   in all other statements: N'..' strings, db.dbo.name / db..name / dbo.name (other databases attached by name),
//   db_id(), db_id('name'), db_name(), @@VERSION, @@SERVERNAME, @@SPID, SERVERPROPERTY('..'), convert(type, expr)
//   (dec/decimal/numeric columns read back as decimal), and the tables master.dbo.sysdatabases, syslogins,
//   spt_values, msdb.dbo.sysjobs, sysjobsteps, each database's sysusers, sysmembers, syscomments (kept in the
//   files), and sysprocesses, sysfiles, sysobjects, syscolumns (status & 128 = identity) made from the live state.
//   EXEC of any other procedure fails: procedure bodies are not run. Everything else goes to SQLite as it is.
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal sealed partial class SqlServerStandIn
	{
		/// <summary>Page size in bytes of sysfiles.size, as spt_values (type 'E', number 1) holds it.</summary>
		private const int PageSize = 8192;
		private static readonly List<SqlServerStandIn> live = new List<SqlServerStandIn>();
		private static int nextSpid = 51;
		private static readonly string[] systemTables = { "sysusers", "sysmembers", "syscomments", "sysproperties",
			"sysdatabases", "syslogins", "spt_values", "sysjobs", "sysjobsteps" };

		private readonly OleDbConnection owner;
		private string folder;
		private string serverName;
		private string login;
		private bool killed;
		private readonly HashSet<string> attached = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		private readonly int spid;
		private readonly DateTime loginTime = DateTime.Now;

		internal SqlServerStandIn(OleDbConnection owner)
		{
			this.owner = owner;
			lock (live) spid = nextSpid++;
		}

		/// <summary>The folder that holds one folder per server.</summary>
		internal static string Root
		{
			get
			{
				string root = ConfigurationManager.AppSettings["SqlServerStandInRoot"];
				if (string.IsNullOrEmpty(root))
					root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Path.Combine("myOleDbExpress", "SqlServers"));
				return root;
			}
		}

		internal SqliteConnection Current { get; private set; }
		internal string Database { get; private set; }
		private int DbId { get; set; }

		/// <summary>Schema name of master on the current connection.</summary>
		private string M { get { return IsCurrent("master") ? "main" : "master"; } }

		private bool IsCurrent(string db)
		{
			return string.Equals(Database, db, StringComparison.OrdinalIgnoreCase);
		}

		internal void Open(string dataSource, string initialCatalog)
		{
			serverName = dataSource ?? "";
			folder = Path.Combine(Root, serverName);
			if (serverName.Trim().Length == 0 || !Directory.Exists(folder))
				throw new OleDbException("[DBNETLIB][ConnectionOpen (Connect()).]SQL Server does not exist or access denied. (no server folder " + folder + ")");
			DbConnectionStringBuilder csb = new DbConnectionStringBuilder();
			csb.ConnectionString = owner.ConnectionString;
			object user;
			// The password in the connection string is never read and no sign-in is refused,
			// unlike SQL Server. A missing or empty User ID falls back to the domain and user name
			// of this process.
			login = csb.TryGetValue("User ID", out user) && user.ToString().Length > 0 ? user.ToString()
				: Environment.UserDomainName + "\\" + Environment.UserName;
			CreateServerFiles();
			SwitchTo(string.IsNullOrEmpty(initialCatalog) ? "master" : initialCatalog);
			killed = false;
			lock (live) live.Add(this);
		}

		internal void Close()
		{
			lock (live) live.Remove(this);
			if (Current != null)
				Current.Dispose();
			Current = null;
		}

		/// <summary>Ends this connection from another one (KILL).</summary>
		private void Kill()
		{
			Close();
			killed = true;
		}

		private void CreateServerFiles()
		{
			string master = Path.Combine(folder, "master.mdf");
			if (File.Exists(master)) return;
			string msdb = Path.Combine(folder, "msdb.mdf");
			using (SqliteConnection c = OpenFile(master, true))
			{
				CreateDatabaseTables(c, "master");
				Exec(c, "CREATE TABLE sysdatabases (dbid int PRIMARY KEY, name nvarchar(128) COLLATE NOCASE UNIQUE, filename nvarchar(260), crdate datetime)");
				Exec(c, "CREATE TABLE syslogins (sid image, name nvarchar(128) COLLATE NOCASE UNIQUE, loginname nvarchar(128) COLLATE NOCASE, password nvarchar(128), " +
					"dbname nvarchar(128), isntname int, isntgroup int, isntuser int, hasaccess int, sysadmin int, createdate datetime)");
				Exec(c, "CREATE TABLE spt_values (name nvarchar(35), number int, type nchar(3), low int, high int, status int)");
				Exec(c, "INSERT INTO spt_values VALUES ('PAGESIZE', 1, 'E', @p0, NULL, 0)", PageSize);
				// Only master (dbid 1) and msdb (dbid 4) are registered. There is no tempdb or
				// model, which SQL Server lists as dbid 2 and 3, so db_id('tempdb') gives NULL
				// here.
				Exec(c, "INSERT INTO sysdatabases VALUES (1, 'master', @p0, @p1)", master, DateTime.Now);
				Exec(c, "INSERT INTO sysdatabases VALUES (4, 'msdb', @p0, @p1)", msdb, DateTime.Now);
				Exec(c, "INSERT INTO syslogins VALUES (x'01', 'sa', 'sa', NULL, 'master', 0, 0, 0, 1, 1, @p0)", DateTime.Now);
			}
			using (SqliteConnection c = OpenFile(msdb, true))
			{
				CreateDatabaseTables(c, "msdb");
				Exec(c, "CREATE TABLE sysjobs (job_id uniqueidentifier PRIMARY KEY, name nvarchar(128), enabled int, description nvarchar(512), date_created datetime, date_modified datetime)");
				Exec(c, "CREATE TABLE sysjobsteps (job_id uniqueidentifier, step_id int, step_name nvarchar(128), subsystem nvarchar(40), command ntext, database_name nvarchar(128))");
			}
		}

		/// <summary>The tables every database file keeps: users and roles, role members, procedure texts, properties.</summary>
		private static void CreateDatabaseTables(SqliteConnection c, string name)
		{
			Exec(c, "CREATE TABLE sysusers (uid int PRIMARY KEY, name nvarchar(128) COLLATE NOCASE UNIQUE, isntuser int, isntgroup int, issqlrole int, SID image, hasdbaccess int)");
			Exec(c, "CREATE TABLE sysmembers (memberuid int, groupuid int)");
			Exec(c, "CREATE TABLE syscomments (name nvarchar(128) COLLATE NOCASE UNIQUE, text ntext, crdate datetime)");
			Exec(c, "CREATE TABLE sysproperties (property nvarchar(128) PRIMARY KEY, value nvarchar(260))");
			Exec(c, "INSERT INTO sysproperties VALUES ('Database name', @p0)", name);
			Exec(c, "INSERT INTO sysproperties VALUES ('Recovery', 'SIMPLE')");
			Exec(c, "INSERT INTO sysusers VALUES (1, 'dbo', 0, 0, 0, x'01', 1)");
			Exec(c, "INSERT INTO sysusers VALUES (2, 'guest', 0, 0, 0, x'00', 0)");
			Exec(c, "INSERT INTO sysusers VALUES (0, 'public', 0, 0, 1, NULL, 0)");
			string[] roles = { "db_owner", "db_accessadmin", "db_securityadmin", "db_ddladmin", "db_backupoperator",
				"db_datareader", "db_datawriter", "db_denydatareader", "db_denydatawriter" };
			for (int i = 0; i < roles.Length; i++)
				Exec(c, "INSERT INTO sysusers VALUES (@p0, @p1, 0, 0, 1, NULL, 0)", 16384 + i, roles[i]);
			Exec(c, "INSERT INTO sysmembers VALUES (1, 16384)");
		}

		private static SqliteConnection OpenFile(string path, bool create)
		{
			if (!create && !File.Exists(path))
				throw new OleDbException("Database file '" + path + "' does not exist.");
			SqliteConnection c = new SqliteConnection("Data Source=" + path);
			c.Open();
			return c;
		}

		private string FileOf(string db)
		{
			object file = Scalar(Current, "SELECT filename FROM " + M + ".sysdatabases WHERE name = @p0", db);
			if (file == null)
				throw new OleDbException("Could not locate entry in sysdatabases for database '" + db + "'. No entry found with that name. Make sure that the name is entered correctly.");
			return file.ToString();
		}

		private void SwitchTo(string db)
		{
			string file;
			int dbid;
			using (SqliteConnection m = OpenFile(Path.Combine(folder, "master.mdf"), false))
			{
				DataTable t = Query(m, "SELECT name, filename, dbid FROM sysdatabases WHERE name = @p0", db);
				if (t.Rows.Count == 0)
					throw new OleDbException("Cannot open database \"" + db + "\" requested by the login. The login failed.");
				db = t.Rows[0][0].ToString();
				file = t.Rows[0][1].ToString();
				dbid = Convert.ToInt32(t.Rows[0][2]);
			}
			SqliteConnection c = OpenFile(file, false);
			if (Current != null)
				Current.Dispose();
			Current = c;
			Database = db;
			DbId = dbid;
			attached.Clear();
			if (!IsCurrent("master"))
				Attach("master", Path.Combine(folder, "master.mdf"));
			if (!IsCurrent("msdb"))
				Attach("msdb", FileOf("msdb"));
		}

		private void Attach(string alias, string file)
		{
			Exec(Current, "ATTACH DATABASE @p0 AS \"" + alias.Replace("\"", "\"\"") + "\"", file);
			attached.Add(alias);
		}

		/// <summary>Schema name on the current connection for a database named in the SQL.</summary>
		private string SchemaOf(string db)
		{
			if (IsCurrent(db)) return "";
			if (!attached.Contains(db))
				Attach(db, FileOf(db));
			return "\"" + db.Replace("\"", "\"\"") + "\".";
		}

		#region batch
		internal DbDataReader ExecuteReader(OleDbCommand cmd, CommandBehavior behavior)
		{
			if (killed || Current == null)
				throw new OleDbException("[DBNETLIB][ConnectionWrite (send()).]General network error. The connection was ended (KILL).");
			List<string> statements = SplitBatch(cmd.CommandText ?? "");
			List<KeyValuePair<DataTable, int>> results = new List<KeyValuePair<DataTable, int>>();
			int paramIndex = 0;
			for (int i = 0; i < statements.Count; i++)
			{
				DbDataReader rd = Execute(cmd, statements[i], i == statements.Count - 1 ? behavior : CommandBehavior.Default, ref paramIndex);
				if (rd == null) continue;
				if (i == statements.Count - 1)
					return new SqlServerBatchReader(results, rd);
				using (rd)
				{
					do
					{
						DataTable t = rd.FieldCount > 0 ? ToTable(rd, new HashSet<int>()) : null;
						if (t != null || rd.RecordsAffected >= 0)
							results.Add(new KeyValuePair<DataTable, int>(t, t != null ? -1 : rd.RecordsAffected));
					} while (!rd.IsClosed && rd.NextResult());
				}
			}
			return new SqlServerBatchReader(results, null);
		}

		/// <summary>Runs one statement; null when it returns no result.</summary>
		private DbDataReader Execute(OleDbCommand cmd, string stmt, CommandBehavior behavior, ref int paramIndex)
		{
			string code = StripComments(stmt).Trim();
			if (code.Length == 0) return null;
			Match m;
			string word = FirstWords(code, 1);
			string two = FirstWords(code, 2);
			if (word == "USE")
			{
				SwitchTo(Ident(code.Substring(3)));
				return null;
			}
			if (word == "PRINT")
			{
				string expr = code.Substring(5).Trim();
				object v = ScalarOf(cmd, "SELECT " + expr);
				owner.RaiseInfoMessage(v == null || v is DBNull ? "" : Convert.ToString(v, CultureInfo.InvariantCulture));
				return null;
			}
			if (word == "KILL")
			{
				KillSpid(code.Substring(4).Trim());
				return null;
			}
			if (word == "EXEC" || word == "EXECUTE" || word.StartsWith("SP_") || word.StartsWith("XP_"))
				return ExecProcedure(cmd, word.StartsWith("EXEC") ? code.Substring(word.Length).Trim() : code, ref paramIndex);
			if (word == "DBCC")
				return Dbcc(code.Substring(4).Trim());
			if (two == "CREATE DATABASE")
			{
				CreateDatabase(code);
				return null;
			}
			if (two == "DROP DATABASE")
			{
				foreach (string db in IdentList(code.Substring(13)))
					RemoveDatabase(db, true);
				return null;
			}
			if (two == "ALTER DATABASE")
			{
				AlterDatabase(code);
				return null;
			}
			if (two == "CREATE PROCEDURE" || two == "CREATE PROC" || two == "ALTER PROCEDURE" || two == "ALTER PROC")
			{
				KeepProcedure(stmt.Trim(), word == "ALTER");
				return null;
			}
			if (two == "DROP PROCEDURE" || two == "DROP PROC")
			{
				foreach (string p in IdentList(code.Substring(two.Length)))
				{
					if (Exec(Current, "DELETE FROM syscomments WHERE name = @p0", p) == 0)
						throw new OleDbException("Cannot drop the procedure '" + p + "', because it does not exist or you do not have permission.");
				}
				return null;
			}
			if (two == "SET IDENTITY_INSERT")
			{
				string table = Ident(Regex.Replace(code.Substring(two.Length), @"\s+(ON|OFF)$", "", RegexOptions.IgnoreCase));
				if (Scalar(Current, "SELECT count(*) FROM main.sqlite_master WHERE type = 'table' AND name = @p0 COLLATE NOCASE", table).ToString() == "0")
					throw new OleDbException("Cannot find the object \"" + table + "\" because it does not exist or you do not have permissions.");
				return null;
			}
			string sql = Translate(stmt.Trim());
			if (two == "ALTER VIEW")
			{
				m = Regex.Match(sql, @"^\s*ALTER\s+VIEW\s+(\[[^\]]+\]|""[^""]+""|\w+)", RegexOptions.IgnoreCase);
				Exec(Current, "DROP VIEW " + m.Groups[1].Value);
				sql = "CREATE" + sql.TrimStart().Substring(5);
			}
			// The seed and increment of IDENTITY(seed, increment) are dropped, so keys start at 1
			// and step by 1 whatever was asked, unlike SQL Server. An IDENTITY column that is not
			// written as an integer primary key is passed to SQLite unchanged.
			if (two == "CREATE TABLE")
				sql = Regex.Replace(sql, @"\b(?:int|bigint|smallint|tinyint|integer)\s+IDENTITY\s*(?:\(\s*\d+\s*,\s*\d+\s*\))?(\s+NOT\s+NULL)?\s+PRIMARY\s+KEY(?:\s+(?:NON)?CLUSTERED)?",
					"INTEGER PRIMARY KEY AUTOINCREMENT$1", RegexOptions.IgnoreCase);
			MakeLiveTables(sql);
			HashSet<int> decimals = DecimalColumns(code);
			DbDataReader rd = cmd.ExecuteOnSqlite(Current, sql, behavior);
			if (word == "CREATE" || word == "ALTER" || word == "DROP")
			{
				// changes no rows; SQLite's count would still be the statement's before
				rd.Dispose();
				return null;
			}
			if (decimals.Count == 0) return rd;
			using (rd)
				return Results(ToTable(rd, decimals));
		}

		private object ScalarOf(OleDbCommand cmd, string select)
		{
			MakeLiveTables(select);
			using (DbDataReader rd = cmd.ExecuteOnSqlite(Current, Translate(select), CommandBehavior.Default))
				return rd.Read() ? rd.GetValue(0) : null;
		}

		private static readonly HashSet<string> statementWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
			"USE", "EXEC", "EXECUTE", "DBCC", "KILL", "PRINT", "DROP", "ALTER", "CREATE", "INSERT", "UPDATE", "DELETE",
			"DECLARE", "TRUNCATE", "GRANT", "REVOKE", "SELECT", "SET" };

		/// <summary>Splits a batch at ";" and before lines that start a statement, outside strings, names,
		/// comments and parentheses. CREATE/ALTER PROCEDURE, FUNCTION and TRIGGER take the rest of the batch.</summary>
		internal static List<string> SplitBatch(string batch)
		{
			List<string> list = new List<string>();
			int start = 0, depth = 0;
			for (int i = 0; i < batch.Length; i++)
			{
				char ch = batch[i];
				if (ch == '\'' || ch == '[' || ch == '"')
				{
					char end = ch == '[' ? ']' : ch;
					for (i++; i < batch.Length; i++)
					{
						if (batch[i] == end)
						{
							if (i + 1 < batch.Length && batch[i + 1] == end) i++;
							else break;
						}
					}
				}
				else if (ch == '-' && i + 1 < batch.Length && batch[i + 1] == '-')
				{
					while (i < batch.Length && batch[i] != '\n') i++;
					i--;
				}
				else if (ch == '/' && i + 1 < batch.Length && batch[i + 1] == '*')
				{
					int e = batch.IndexOf("*/", i + 2);
					i = e < 0 ? batch.Length : e + 1;
				}
				else if (ch == '(') depth++;
				else if (ch == ')') depth--;
				else if (depth <= 0 && (ch == ';' || ch == '\n'))
				{
					string cur = StripComments(batch.Substring(start, i - start)).Trim();
					string two = FirstWords(cur, 2);
					if (Regex.IsMatch(two, @"^(CREATE|ALTER) (PROC|PROCEDURE|FUNCTION|TRIGGER)$"))
						break;
					bool split = ch == ';';
					if (!split && cur.Length > 0)
					{
						string next = FirstWords(StripComments(batch.Substring(i + 1)).TrimStart(), 1);
						split = statementWords.Contains(next) || next.StartsWith("SP_") || next.StartsWith("XP_");
						if (next == "SELECT" && (FirstWords(cur, 1) == "INSERT" || two.EndsWith(" VIEW") || Regex.IsMatch(cur, @"\b(UNION(\s+ALL)?|EXCEPT|INTERSECT)$", RegexOptions.IgnoreCase)))
							split = false;
						if (next == "SET" && FirstWords(cur, 1) == "UPDATE")
							split = false;
					}
					if (split)
					{
						list.Add(batch.Substring(start, i - start));
						start = i + 1;
					}
				}
			}
			if (start < batch.Length)
				list.Add(batch.Substring(start));
			return list;
		}

		private static string StripComments(string s)
		{
			return Regex.Replace(s, @"('([^']|'')*'?)|(\[[^\]]*\]?)|(--[^\n]*)|(/\*.*?(\*/|$))", mm => mm.Value.StartsWith("--") || mm.Value.StartsWith("/*") ? " " : mm.Value, RegexOptions.Singleline);
		}

		/// <summary>The first n words, upper-case, one space apart.</summary>
		private static string FirstWords(string code, int n)
		{
			MatchCollection mc = Regex.Matches(code, @"[^\s(\[',]+");
			return string.Join(" ", mc.Cast<Match>().Take(n).Select(x => x.Value.ToUpperInvariant()).ToArray());
		}

		/// <summary>A name as written ([a]]b], "a", dbo.a, a;1), without brackets, schema and ";1"; a blank one is refused.</summary>
		private static string Ident(string s)
		{
			s = s.Trim().TrimEnd(';').Trim();
			MatchCollection parts = Regex.Matches(s, @"\[((?:[^\]]|\]\])*)\]|""([^""]*)""|([^.\s\[""]+)");
			if (parts.Count == 0) return s;
			Match last = parts[parts.Count - 1];
			string name = last.Groups[1].Success ? last.Groups[1].Value.Replace("]]", "]") : last.Groups[2].Success ? last.Groups[2].Value : last.Groups[3].Value;
			if (name.Trim().Length == 0)
				throw new OleDbException("An object or column name is missing or empty.");
			return Regex.Replace(name, @";\d+$", "");
		}

		private static List<string> IdentList(string s)
		{
			List<string> list = new List<string>();
			foreach (Match m in Regex.Matches(s, @"(?:\[(?:[^\]]|\]\])*\]|[^,\[]+)+"))
				if (m.Value.Trim().Length > 0)
					list.Add(Ident(m.Value));
			return list;
		}
		#endregion

		#region translation
		/// <summary>T-SQL to SQLite outside strings: N'' strings, database and dbo prefixes, db_id/db_name, @@ values,
		/// SERVERPROPERTY and convert.</summary>
		private string Translate(string sql)
		{
			sql = Regex.Replace(sql, @"\bSERVERPROPERTY\s*\(\s*N?'([^']*)'\s*\)", m => Literal(ServerProperty(m.Groups[1].Value)), RegexOptions.IgnoreCase);
			sql = ConvertToCast(sql);
			StringBuilder sb = new StringBuilder();
			foreach (Match m in Regex.Matches(sql, @"'([^']|'')*'|(--[^\n]*)|(/\*.*?(\*/|$))|((?!'|--|/\*).)+", RegexOptions.Singleline))
			{
				string part = m.Value;
				if (part.StartsWith("'"))
				{
					if (sb.Length > 0 && (sb[sb.Length - 1] == 'N' || sb[sb.Length - 1] == 'n')
						&& (sb.Length == 1 || !char.IsLetterOrDigit(sb[sb.Length - 2]) && sb[sb.Length - 2] != '_'))
						sb.Length--;
					sb.Append(part);
				}
				else if (part.StartsWith("--") || part.StartsWith("/*"))
					sb.Append(part);
				else
					sb.Append(TranslateCode(part));
			}
			return sb.ToString();
		}

		private string TranslateCode(string code)
		{
			code = Regex.Replace(code, @"(\[[^\]]+\]|\b[A-Za-z_]\w*)\s*\.\s*(?:\[dbo\]|dbo)?\s*\.\s*(?=\[|\w)", m =>
			{
				string db = m.Groups[1].Value.Trim('[', ']');
				string rest = code.Substring(m.Index + m.Length);
				if (Regex.IsMatch(rest, @"^\[?(sysprocesses|sysfiles|sysobjects|syscolumns)\b", RegexOptions.IgnoreCase))
					return "";
				return SchemaOf(db);
			}, RegexOptions.IgnoreCase);
			code = Regex.Replace(code, @"(?<![\w\].])(?:\[dbo\]|dbo)\s*\.\s*", "", RegexOptions.IgnoreCase);
			code = Regex.Replace(code, @"\bdb_id\s*\(\s*\)", DbId.ToString(), RegexOptions.IgnoreCase);
			code = Regex.Replace(code, @"\bdb_id\s*\(", "(SELECT dbid FROM " + M + ".sysdatabases WHERE name = ", RegexOptions.IgnoreCase);
			code = Regex.Replace(code, @"\bdb_name\s*\(\s*\)", Literal(Database), RegexOptions.IgnoreCase);
			code = Regex.Replace(code, @"@@VERSION\b", Literal(Version), RegexOptions.IgnoreCase);
			code = Regex.Replace(code, @"@@SERVERNAME\b", Literal(serverName), RegexOptions.IgnoreCase);
			code = Regex.Replace(code, @"@@SPID\b", spid.ToString(), RegexOptions.IgnoreCase);
			return code;
		}

		private static string Literal(object v)
		{
			if (v == null) return "NULL";
			if (v is int) return v.ToString();
			return "'" + v.ToString().Replace("'", "''") + "'";
		}

		private static string Version
		{
			get { return "SQL Server stand-in on SQLite " + SqliteConnection.SQLiteVersion + " (" + Environment.OSVersion + ")"; }
		}

		private object ServerProperty(string name)
		{
			int bs = serverName.IndexOf('\\');
			switch (name.ToLowerInvariant())
			{
				case "servername": return serverName;
				case "machinename": return bs < 0 ? serverName : serverName.Remove(bs);
				case "instancename": return bs < 0 ? null : serverName.Substring(bs + 1);
				// ProductVersion gives the SQLite library version and Collation gives "BINARY",
				// not a SQL Server build number and collation name.
				case "productversion": return SqliteConnection.SQLiteVersion;
				case "productlevel": return "SQLite";
				case "edition": return "Stand-in on SQLite";
				case "collation": return "BINARY";
				case "isclustered": return 0;
				case "isintegratedsecurityonly": return 0;
				case "isfulltextinstalled": return 0;
				case "processid": return Diagnostics.Process.GetCurrentProcess().Id;
				default: return null;
			}
		}

		/// <summary>convert(type, expr) becomes CAST(expr AS sqlite type).</summary>
		private static string ConvertToCast(string sql)
		{
			Regex re = new Regex(@"\bconvert\s*\(\s*(\w+)\s*(?:\([^)]*\))?\s*,", RegexOptions.IgnoreCase);
			Match m;
			while ((m = re.Match(sql)).Success)
			{
				int depth = 1, i = m.Index + m.Length;
				for (; i < sql.Length && depth > 0; i++)
				{
					if (sql[i] == '(') depth++;
					else if (sql[i] == ')') depth--;
					else if (sql[i] == '\'') i = sql.IndexOf('\'', i + 1);
					if (i < 0) return sql;
				}
				string type = m.Groups[1].Value.ToLowerInvariant();
				// Decimal and money types become SQLite REAL, a double, so exact decimal precision
				// and scale are lost, unlike SQL Server. DecimalColumns and ToTable restore only
				// the .NET type, not the lost digits.
				string target = Regex.IsMatch(type, "^(dec|decimal|numeric|money|smallmoney|float|real)$") ? "REAL"
					: Regex.IsMatch(type, "int|bit") ? "INTEGER" : Regex.IsMatch(type, "char|text") ? "TEXT" : type;
				sql = sql.Substring(0, m.Index) + "CAST(" + sql.Substring(m.Index + m.Length, i - 1 - m.Index - m.Length) + " AS " + target + ")" + sql.Substring(i);
			}
			return sql;
		}

		/// <summary>Indexes of the select-list items that convert or cast to dec/decimal/numeric/money.</summary>
		private static HashSet<int> DecimalColumns(string code)
		{
			HashSet<int> set = new HashSet<int>();
			Match m = Regex.Match(code, @"^\s*SELECT\s+(DISTINCT\s+)?", RegexOptions.IgnoreCase);
			if (!m.Success) return set;
			int depth = 0, item = 0, start = m.Length;
			for (int i = m.Length; i <= code.Length; i++)
			{
				bool end = i == code.Length || (depth == 0 && (code[i] == ',' || Regex.IsMatch(code.Substring(i), @"^\s+FROM\b", RegexOptions.IgnoreCase)));
				if (end)
				{
					if (Regex.IsMatch(code.Substring(start, i - start), @"^\s*(convert\s*\(\s*(dec|decimal|numeric|money)\b|cast\s*\(.*\bas\s+(dec|decimal|numeric|money)\b)", RegexOptions.IgnoreCase | RegexOptions.Singleline))
						set.Add(item);
					if (i == code.Length || code[i] != ',') break;
					item++;
					start = i + 1;
				}
				else if (code[i] == '(') depth++;
				else if (code[i] == ')') depth--;
				else if (code[i] == '\'') i = Math.Max(i, code.IndexOf('\'', i + 1));
			}
			return set;
		}
		#endregion

		#region live tables
		/// <summary>Makes the temporary tables sysprocesses, sysfiles, sysobjects and syscolumns that the SQL names,
		/// from the open connections and the current database.</summary>
		private void MakeLiveTables(string sql)
		{
			if (Regex.IsMatch(sql, @"\bsysprocesses\b", RegexOptions.IgnoreCase))
			{
				Exec(Current, "DROP TABLE IF EXISTS temp.sysprocesses");
				Exec(Current, "CREATE TEMP TABLE sysprocesses (spid int, dbid int, status nvarchar(30), hostname nvarchar(128), program_name nvarchar(128), " +
					"loginame nvarchar(128), cmd nvarchar(16), login_time datetime)");
				List<SqlServerStandIn> all;
				// Only connections opened by this process on the same server folder are listed,
				// since live is a static list in this process. SQL Server lists the sessions of
				// every client.
				lock (live) all = live.Where(s => s.folder == folder).ToList();
				foreach (SqlServerStandIn s in all)
					Exec(Current, "INSERT INTO temp.sysprocesses VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)", s.spid, s.DbId,
						s == this ? "runnable" : "sleeping", Environment.MachineName,
						Diagnostics.Process.GetCurrentProcess().ProcessName, s.login, s == this ? "SELECT" : "AWAITING COMMAND", s.loginTime);
			}
			if (Regex.IsMatch(sql, @"\bsysfiles\b", RegexOptions.IgnoreCase))
			{
				Exec(Current, "DROP TABLE IF EXISTS temp.sysfiles");
				Exec(Current, "CREATE TEMP TABLE sysfiles (fileid int, groupid int, size int, maxsize int, growth int, status int, name nchar(128), filename nchar(260))");
				string file = FileOf(Database);
				long len = new FileInfo(file).Length;
				// One row is made for the data file only, with a fixed maxsize of -1 and growth of
				// 10. SQL Server also lists the log file. The size is rounded up to whole pages: a
				// 20,000-byte file gives (20000 + 8191) / 8192 = 3.
				Exec(Current, "INSERT INTO temp.sysfiles VALUES (1, 1, @p0, -1, 10, 2, @p1, @p2)", (int)((len + PageSize - 1) / PageSize), Database, file);
			}
			bool objects = Regex.IsMatch(sql, @"\bsysobjects\b", RegexOptions.IgnoreCase);
			bool columns = Regex.IsMatch(sql, @"\bsyscolumns\b", RegexOptions.IgnoreCase);
			if (!objects && !columns) return;
			Exec(Current, "DROP TABLE IF EXISTS temp.sysobjects");
			Exec(Current, "DROP TABLE IF EXISTS temp.syscolumns");
			Exec(Current, "CREATE TEMP TABLE sysobjects (id int, name nvarchar(128), xtype nchar(2), type nchar(2), uid int, crdate datetime)");
			// xtype holds the declared type name as text, and length holds the first number in its
			// parentheses (0 for int). SQL Server keeps a numeric type code there and the length
			// in bytes, for example 4 for int.
			Exec(Current, "CREATE TEMP TABLE syscolumns (id int, name nvarchar(128), colid int, xtype nvarchar(128), length int, isnullable int, status int)");
			foreach (DataRow r in Query(Current, "SELECT rowid, name, type, sql FROM main.sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite%'").Rows)
			{
				int id = Convert.ToInt32(r[0]);
				string name = r[1].ToString();
				string type = r[2].ToString() == "view" ? "V" : systemTables.Contains(name.ToLowerInvariant()) ? "S" : "U";
				// uid is always 1 and crdate is NULL for tables and views, where SQL Server keeps
				// the owner and the creation time.
				Exec(Current, "INSERT INTO temp.sysobjects VALUES (@p0, @p1, @p2, @p2, 1, NULL)", id, name, type);
				bool autoinc = Regex.IsMatch(r[3].ToString(), @"\bAUTOINCREMENT\b", RegexOptions.IgnoreCase);
				foreach (DataRow c in Query(Current, "PRAGMA main.table_info(\"" + name.Replace("\"", "\"\"") + "\")").Rows)
				{
					string ctype = c["type"].ToString();
					bool identity = ctype.IndexOf("IDENTITY", StringComparison.OrdinalIgnoreCase) >= 0
						|| autoinc && Convert.ToInt32(c["pk"]) > 0 && ctype.Equals("INTEGER", StringComparison.OrdinalIgnoreCase);
					bool notnull = Convert.ToInt32(c["notnull"]) != 0 || identity;
					Match len = Regex.Match(ctype, @"\((\d+)");
					Exec(Current, "INSERT INTO temp.syscolumns VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", id, c["name"], Convert.ToInt32(c["cid"]) + 1,
						Regex.Replace(ctype, @"\s*(IDENTITY|\().*$", "", RegexOptions.IgnoreCase), len.Success ? int.Parse(len.Groups[1].Value) : 0,
						notnull ? 0 : 1, (notnull ? 0 : 8) | (identity ? 128 : 0));
				}
			}
			foreach (DataRow r in Query(Current, "SELECT rowid, name, crdate FROM main.syscomments").Rows)
				Exec(Current, "INSERT INTO temp.sysobjects VALUES (@p0, @p1, 'P', 'P', 1, @p2)", 1000000 + Convert.ToInt32(r[0]), r[1], r[2]);
		}
		#endregion

		#region sqlite helpers
		private static SqliteCommand Command(SqliteConnection c, string sql, object[] args)
		{
			SqliteCommand cmd = c.CreateCommand();
			cmd.CommandText = sql;
			for (int i = 0; i < args.Length; i++)
				cmd.Parameters.Add(new SqliteParameter("@p" + i, args[i] ?? DBNull.Value));
			return cmd;
		}

		private static int Exec(SqliteConnection c, string sql, params object[] args)
		{
			try
			{
				using (SqliteCommand cmd = Command(c, sql, args))
					return cmd.ExecuteNonQuery();
			}
			catch (SqliteException ex)
			{
				throw new OleDbException(ex.Message, ex);
			}
		}

		private static object Scalar(SqliteConnection c, string sql, params object[] args)
		{
			using (SqliteCommand cmd = Command(c, sql, args))
			{
				object v = cmd.ExecuteScalar();
				return v is DBNull ? null : v;
			}
		}

		private static DataTable Query(SqliteConnection c, string sql, params object[] args)
		{
			DataTable t = new DataTable();
			using (SqliteCommand cmd = Command(c, sql, args))
			using (SqliteDataReader rd = cmd.ExecuteReader())
				t.Load(rd);
			return t;
		}

		/// <summary>The current result of a reader as a table, with decimal columns where asked.</summary>
		private static DataTable ToTable(DbDataReader rd, HashSet<int> decimals)
		{
			DataTable t = new DataTable();
			for (int i = 0; i < rd.FieldCount; i++)
			{
				Type type = decimals.Contains(i) ? typeof(decimal) : rd.GetFieldType(i);
				string name = rd.GetName(i);
				while (t.Columns.Contains(name)) name += "1";
				t.Columns.Add(name, type == null || type == typeof(DBNull) ? typeof(object) : type);
			}
			while (rd.Read())
			{
				object[] v = new object[rd.FieldCount];
				rd.GetValues(v);
				for (int i = 0; i < v.Length; i++)
					if (!(v[i] is DBNull) && t.Columns[i].DataType != typeof(object) && v[i].GetType() != t.Columns[i].DataType)
						v[i] = Convert.ChangeType(v[i], t.Columns[i].DataType, CultureInfo.InvariantCulture);
				t.Rows.Add(v);
			}
			return t;
		}

		/// <summary>A reader over tables that the stand-in made itself.</summary>
		private static DbDataReader Results(params DataTable[] tables)
		{
			return new SqlServerBatchReader(tables.Select(t => new KeyValuePair<DataTable, int>(t, -1)).ToList(), null);
		}
		#endregion
	}
}
