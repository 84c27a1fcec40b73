// Stand-in part: the system procedures, DBCC commands, database statements, kept procedures and the Procedures
// schemas of the SQL Server stand-in (see SqlServerStandIn.cs for the list of what it answers).
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal sealed partial class SqlServerStandIn
	{
		private const string NamePattern = @"(?:\[(?:[^\]]|\]\])*\]|""[^""]*""|[\w@#$]+)(?:\s*\.\s*(?:\[(?:[^\]]|\]\])*\]|""[^""]*""|[\w@#$]*))*";

		/// <summary>
		/// sp_attach_db takes eight file names here, where SQL Server takes up to sixteen.
		/// </summary>
		private static readonly Dictionary<string, string[]> procArgs = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase) {
			{ "sp_attach_db", new[] { "dbname", "filename1", "filename2", "filename3", "filename4", "filename5", "filename6", "filename7", "filename8" } },
			{ "sp_detach_db", new[] { "dbname", "skipchecks", "keepfulltextindexfile" } },
			{ "sp_addlogin", new[] { "loginame", "passwd", "defdb" } },
			{ "sp_grantlogin", new[] { "loginame" } },
			{ "sp_droplogin", new[] { "loginame" } },
			{ "sp_revokelogin", new[] { "loginame" } },
			{ "sp_grantdbaccess", new[] { "loginame", "name_in_db" } },
			{ "sp_revokedbaccess", new[] { "name_in_db" } },
			{ "sp_addrolemember", new[] { "rolename", "membername" } },
			{ "sp_droprolemember", new[] { "rolename", "membername" } },
			{ "sp_helptext", new[] { "objname", "columnname" } },
			{ "sp_rename", new[] { "objname", "newname", "objtype" } },
			{ "sp_helpdb", new[] { "dbname" } },
			{ "xp_fixeddrives", new string[0] },
			{ "xp_dirtree", new[] { "directory", "depth", "file" } },
		};

		#region EXEC
		/// <summary>
		/// Runs only the system procedures listed in procArgs. A procedure kept by CREATE PROCEDURE
		/// gives an error here instead of having its body run, as SQL Server would do.
		/// </summary>
		private DbDataReader ExecProcedure(OleDbCommand cmd, string text, ref int paramIndex)
		{
			Match m = Regex.Match(text, @"^(@\w+\s*=\s*)?(" + NamePattern + ")");
			string proc = Ident(m.Groups[2].Value);
			string[] names;
			if (!procArgs.TryGetValue(proc, out names))
			{
				if (Scalar(Current, "SELECT count(*) FROM main.syscomments WHERE name = @p0", proc).ToString() != "0")
					throw new OleDbException("The SQL Server stand-in keeps procedure '" + proc + "' but does not run procedure bodies.");
				throw new OleDbException("Could not find stored procedure '" + proc + "'.");
			}
			object[] a = new object[names.Length];
			List<string> items = SplitTopLevel(text.Substring(m.Length));
			for (int i = 0; i < items.Count; i++)
			{
				string item = items[i].Trim();
				int pos = i;
				Match named = Regex.Match(item, @"^@(\w+)\s*=\s*(.*)$", RegexOptions.Singleline);
				if (named.Success)
				{
					pos = Array.FindIndex(names, n => n.Equals(named.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
					if (pos < 0)
						throw new OleDbException("@" + named.Groups[1].Value + " is not a parameter for procedure " + proc + ".");
					item = named.Groups[2].Value.Trim();
				}
				if (pos >= names.Length)
					throw new OleDbException("Procedure or function " + proc + " has too many arguments specified.");
				a[pos] = ArgValue(cmd, item, ref paramIndex);
			}
			switch (proc.ToLowerInvariant())
			{
				case "sp_attach_db": AttachDatabase(Str(a, 0, proc), a.Skip(1).Where(f => f != null).Select(f => f.ToString()).ToList()); return null;
				case "sp_detach_db": RemoveDatabase(Str(a, 0, proc), false); return null;
				case "sp_addlogin": AddLogin(Str(a, 0, proc), a[1] as string, a[2] as string, false); return null;
				case "sp_grantlogin": AddLogin(Str(a, 0, proc), null, null, true); return null;
				case "sp_droplogin": DropLogin(Str(a, 0, proc), false); return null;
				case "sp_revokelogin": DropLogin(Str(a, 0, proc), true); return null;
				case "sp_grantdbaccess": GrantDbAccess(Str(a, 0, proc), a[1] as string); return null;
				case "sp_revokedbaccess": RevokeDbAccess(Str(a, 0, proc)); return null;
				case "sp_addrolemember": RoleMember(Str(a, 0, proc), Str(a, 1, proc), true); return null;
				case "sp_droprolemember": RoleMember(Str(a, 0, proc), Str(a, 1, proc), false); return null;
				case "sp_helptext": return Results(HelpText(Str(a, 0, proc)));
				case "sp_rename": Rename(Str(a, 0, proc), Str(a, 1, proc), a[2] as string); return null;
				case "sp_helpdb": return HelpDb(a[0] as string);
				case "xp_fixeddrives": return FixedDrives();
				default: return DirTree(Str(a, 0, proc), a[1] == null ? 0 : Convert.ToInt32(a[1]), a[2] != null && Convert.ToInt32(a[2]) != 0);
			}
		}

		private static string Str(object[] a, int i, string proc)
		{
			if (a[i] == null)
				throw new OleDbException("Procedure '" + proc + "' expects parameter number " + (i + 1) + ", which was not supplied.");
			if (a[i].ToString().Trim().Length == 0)
				throw new OleDbException("An object or column name is missing or empty.");
			return a[i].ToString();
		}

		private static List<string> SplitTopLevel(string s)
		{
			List<string> list = new List<string>();
			if (s.Trim().Length == 0) return list;
			int depth = 0, start = 0;
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\'')
				{
					for (i++; i < s.Length; i++)
					{
						if (s[i] != '\'') continue;
						if (i + 1 < s.Length && s[i + 1] == '\'') i++;
						else break;
					}
				}
				else if (s[i] == '(') depth++;
				else if (s[i] == ')') depth--;
				else if (s[i] == ',' && depth == 0)
				{
					list.Add(s.Substring(start, i - start));
					start = i + 1;
				}
			}
			list.Add(s.Substring(start));
			return list;
		}

		private static object ArgValue(OleDbCommand cmd, string item, ref int paramIndex)
		{
			Match str = Regex.Match(item, @"^N?'((?:[^']|'')*)'$", RegexOptions.Singleline);
			if (str.Success) return str.Groups[1].Value.Replace("''", "'");
			if (item == "?")
			{
				if (cmd == null || paramIndex >= cmd.Parameters.Count)
					throw new OleDbException("No value given for one or more required parameters.");
				object v = cmd.Parameters[paramIndex++].Value;
				return v is DBNull ? null : v;
			}
			if (Regex.IsMatch(item, "^(NULL|DEFAULT)$", RegexOptions.IgnoreCase)) return null;
			if (Regex.IsMatch(item, @"^[-+]?\d+(\.\d+)?$")) return item;
			if (Regex.IsMatch(item, @"^\[[^\]]*\]$|^\w+$")) return Ident(item);
			throw new OleDbException("Incorrect syntax near '" + item + "'.");
		}
		#endregion

		#region databases
		private int ExclusiveCheck(string db, string action)
		{
			List<SqlServerStandIn> all;
			lock (live) all = live.Where(s => s.folder == folder).ToList();
			if (all.Any(s => s.IsCurrent(db)))
				throw new OleDbException("Cannot " + action + " database \"" + db + "\" because it is currently in use.");
			return all.Count;
		}

		private void CreateDatabase(string code)
		{
			Match m = Regex.Match(code, @"^CREATE\s+DATABASE\s+(" + NamePattern + @")\s*$", RegexOptions.IgnoreCase);
			if (!m.Success)
				throw new OleDbException("The SQL Server stand-in takes CREATE DATABASE with a name only.");
			string name = Ident(m.Groups[1].Value);
			if (Scalar(Current, "SELECT count(*) FROM " + M + ".sysdatabases WHERE name = @p0", name).ToString() != "0")
				throw new OleDbException("Database '" + name + "' already exists. Choose a different database name.");
			string file = Path.Combine(folder, name + ".mdf");
			if (File.Exists(file))
				throw new OleDbException("Cannot create file '" + file + "' because it already exists.");
			using (SqliteConnection c = OpenFile(file, true))
			{
				CreateDatabaseTables(c, name);
				Exec(c, "INSERT INTO sysproperties VALUES ('Owner', @p0)", login);
			}
			Exec(Current, "INSERT INTO " + M + ".sysdatabases SELECT max(max(dbid) + 1, 5), @p0, @p1, @p2 FROM " + M + ".sysdatabases", name, file, DateTime.Now);
		}

		/// <summary>DROP DATABASE (drop: the file is deleted too) or sp_detach_db (the file stays).</summary>
		private void RemoveDatabase(string db, bool drop)
		{
			string file = FileOf(db);
			if (db.Equals("master", StringComparison.OrdinalIgnoreCase) || db.Equals("msdb", StringComparison.OrdinalIgnoreCase))
				throw new OleDbException("Cannot " + (drop ? "drop" : "detach") + " the " + db + " database because it is a system database.");
			ExclusiveCheck(db, drop ? "drop" : "detach");
			if (attached.Remove(db))
				Exec(Current, "DETACH DATABASE \"" + db.Replace("\"", "\"\"") + "\"");
			Exec(Current, "DELETE FROM " + M + ".sysdatabases WHERE name = @p0", db);
			if (drop)
			{
				SqliteConnection.ClearAllPools();
				File.Delete(file);
			}
		}

		private void AttachDatabase(string name, List<string> files)
		{
			if (Scalar(Current, "SELECT count(*) FROM " + M + ".sysdatabases WHERE name = @p0", name).ToString() != "0")
				throw new OleDbException("Database '" + name + "' already exists. Choose a different database name.");
			foreach (string f in files)
				if (!File.Exists(f))
					throw new OleDbException("Unable to open the physical file \"" + f + "\".");
			if (files.Count == 0 || Scalar(Current, "SELECT count(*) FROM " + M + ".sysdatabases WHERE filename = @p0", files[0]).ToString() != "0")
				throw new OleDbException("The primary file is missing or already used by another database.");
			// Only the first file is opened, renamed and recorded as the database; the other names
			// are only checked to exist.
			using (SqliteConnection c = OpenPrimary(files[0]))
				Exec(c, "UPDATE sysproperties SET value = @p0 WHERE property = 'Database name'", name);
			Exec(Current, "INSERT INTO " + M + ".sysdatabases SELECT max(max(dbid) + 1, 5), @p0, @p1, @p2 FROM " + M + ".sysdatabases", name, files[0], DateTime.Now);
		}

		/// <summary>A database file of this stand-in (it holds sysproperties), else an error.</summary>
		private static SqliteConnection OpenPrimary(string file)
		{
			SqliteConnection c = OpenFile(file, false);
			try
			{
				if (Scalar(c, "SELECT count(*) FROM sqlite_master WHERE name = 'sysproperties'").ToString() == "0")
					throw new OleDbException("The header for file '" + file + "' is not a valid database file header.");
			}
			catch (SqliteException ex)
			{
				c.Dispose();
				throw new OleDbException("The header for file '" + file + "' is not a valid database file header.", ex);
			}
			catch
			{
				c.Dispose();
				throw;
			}
			return c;
		}

		private void AlterDatabase(string code)
		{
			Match m = Regex.Match(code, @"^ALTER\s+DATABASE\s+(" + NamePattern + @")\s+MODIFY\s+NAME\s*=\s*(" + NamePattern + @")\s*$", RegexOptions.IgnoreCase);
			if (m.Success)
			{
				string db = Ident(m.Groups[1].Value), name = Ident(m.Groups[2].Value);
				string file = FileOf(db);
				if (Scalar(Current, "SELECT count(*) FROM " + M + ".sysdatabases WHERE name = @p0", name).ToString() != "0")
					throw new OleDbException("The database name '" + name + "' already exists.");
				ExclusiveCheck(db, "rename");
				if (attached.Remove(db))
					Exec(Current, "DETACH DATABASE \"" + db.Replace("\"", "\"\"") + "\"");
				Exec(Current, "UPDATE " + M + ".sysdatabases SET name = @p0 WHERE name = @p1", name, db);
				using (SqliteConnection c = OpenPrimary(file))
					Exec(c, "UPDATE sysproperties SET value = @p0 WHERE property = 'Database name'", name);
				return;
			}
			m = Regex.Match(code, @"^ALTER\s+DATABASE\s+(" + NamePattern + @")\s+SET\s+RECOVERY\s+(FULL|SIMPLE|BULK_LOGGED)(\s+WITH\s+NO_WAIT)?\s*$", RegexOptions.IgnoreCase);
			if (!m.Success)
				throw new OleDbException("The SQL Server stand-in takes ALTER DATABASE ... MODIFY NAME and SET RECOVERY only.");
			// SET RECOVERY only records the model in sysproperties, where sp_helpdb shows it;
			// nothing else about the file changes, and NO_WAIT has no effect.
			using (SqliteConnection c = OpenPrimary(FileOf(Ident(m.Groups[1].Value))))
				Exec(c, "INSERT OR REPLACE INTO sysproperties VALUES ('Recovery', @p0)", m.Groups[2].Value.ToUpperInvariant());
		}

		private DbDataReader HelpDb(string db)
		{
			DataTable t = new DataTable();
			foreach (string c in new[] { "name", "db_size", "owner" }) t.Columns.Add(c, typeof(string));
			t.Columns.Add("dbid", typeof(short));
			t.Columns.Add("created", typeof(string));
			t.Columns.Add("status", typeof(string));
			t.Columns.Add("compatibility_level", typeof(byte));
			DataTable files = new DataTable();
			foreach (string c in new[] { "name", "fileid", "filename", "filegroup", "size", "maxsize", "growth", "usage" })
				files.Columns.Add(c, c == "fileid" ? typeof(short) : typeof(string));
			DataTable dbs = Query(Current, "SELECT name, filename, dbid, crdate FROM " + M + ".sysdatabases" + (db == null ? "" : " WHERE name = @p0") + " ORDER BY name", db);
			if (dbs.Rows.Count == 0)
				throw new OleDbException("The database '" + db + "' does not exist. Supply a valid database name.");
			foreach (DataRow r in dbs.Rows)
			{
				string file = r["filename"].ToString();
				long len = File.Exists(file) ? new FileInfo(file).Length : 0;
				string owner = "sa", recovery = "";
				if (File.Exists(file))
				{
					using (SqliteConnection c = OpenPrimary(file))
					{
						owner = (Scalar(c, "SELECT value FROM sysproperties WHERE property = 'Owner'") ?? owner).ToString();
						recovery = (Scalar(c, "SELECT value FROM sysproperties WHERE property = 'Recovery'") ?? "").ToString();
					}
				}
				// db_size is the file's length and compatibility_level is always 90. Status gives
				// only online or offline and the recorded recovery model, where SQL Server reports
				// the database's own values.
				t.Rows.Add(r["name"], string.Format(CultureInfo.InvariantCulture, "{0,10:0.00} MB", len / 1048576.0), owner, Convert.ToInt16(r["dbid"]),
					Convert.ToDateTime(r["crdate"]).ToString("MMM d yyyy", CultureInfo.InvariantCulture),
					(File.Exists(file) ? "Status=ONLINE" : "Status=OFFLINE") + ", Recovery=" + recovery, (byte)90);
				files.Rows.Add(r["name"], (short)1, file, "PRIMARY", (len + 1023) / 1024 + " KB", "Unlimited", "10%", "data only");
			}
			return db == null ? Results(t) : Results(t, files);
		}
		#endregion

		#region logins and users
		private void AddLogin(string name, string password, string defdb, bool windows)
		{
			if (Scalar(Current, "SELECT count(*) FROM " + M + ".syslogins WHERE name = @p0", name).ToString() != "0")
				throw new OleDbException("The login '" + name + "' already exists.");
			bool group = false;
			byte[] sid = Guid.NewGuid().ToByteArray();
			// Windows logins are looked up in /etc/passwd and /etc/group, not among Windows
			// accounts, and an unknown name is refused only when /etc/passwd exists. The SID is
			// built from the name and that account id.
			if (windows)
			{
				string account = name.Substring(name.IndexOf('\\') + 1);
				long user = AccountId("/etc/passwd", account), grp = AccountId("/etc/group", account);
				if (user < 0 && grp < 0 && File.Exists("/etc/passwd"))
					throw new OleDbException("'" + name + "' is not a valid Windows NT name. Give the complete name: <domain\\username>.");
				group = user < 0 && grp >= 0;
				byte[] h = new SHA1Managed().ComputeHash(Encoding.UTF8.GetBytes(name.Remove(Math.Max(name.IndexOf('\\'), 0)).ToUpperInvariant()));
				List<byte> b = new List<byte> { 1, 5, 0, 0, 0, 0, 0, 5 };
				b.AddRange(BitConverter.GetBytes(21));
				b.AddRange(h.Take(12));
				b.AddRange(BitConverter.GetBytes((int)(1000 + Math.Max(group ? grp : user, 0))));
				sid = b.ToArray();
			}
			// The password is kept as the hex SHA-256 of its UTF-8 bytes, not in SQL Server's own
			// password hash format.
			string hash = password == null ? null : BitConverter.ToString(new SHA256Managed().ComputeHash(Encoding.UTF8.GetBytes(password))).Replace("-", "");
			Exec(Current, "INSERT INTO " + M + ".syslogins VALUES (@p0, @p1, @p1, @p2, @p3, @p4, @p5, @p6, 1, 0, @p7)",
				sid, name, hash, defdb ?? "master", windows ? 1 : 0, group ? 1 : 0, windows && !group ? 1 : 0, DateTime.Now);
		}

		/// <summary>The id of an account in /etc/passwd or /etc/group, -1 when it is not there.</summary>
		private static long AccountId(string file, string account)
		{
			if (!File.Exists(file)) return -1;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] f = line.Split(':');
				long id;
				if (f.Length > 2 && f[0].Equals(account, StringComparison.OrdinalIgnoreCase) && long.TryParse(f[2], out id))
					return id;
			}
			return -1;
		}

		private void DropLogin(string name, bool windows)
		{
			if (name.Equals("sa", StringComparison.OrdinalIgnoreCase))
				throw new OleDbException("Cannot drop the login 'sa', because it does not exist or you do not have permission.");
			if (Exec(Current, "DELETE FROM " + M + ".syslogins WHERE name = @p0 AND isntname = @p1", name, windows ? 1 : 0) == 0)
				throw new OleDbException(windows ? "'" + name + "' is not a Windows login of this server." : "'" + name + "' is not a SQL Server login of this server.");
		}

		private void GrantDbAccess(string loginName, string nameInDb)
		{
			DataTable l = Query(Current, "SELECT sid, name, isntgroup, isntuser FROM " + M + ".syslogins WHERE name = @p0", loginName);
			if (l.Rows.Count == 0)
				throw new OleDbException("'" + loginName + "' is not a valid login or you do not have permission.");
			string name = nameInDb ?? l.Rows[0]["name"].ToString();
			if (Scalar(Current, "SELECT count(*) FROM main.sysusers WHERE name = @p0 OR SID = @p1", name, l.Rows[0]["sid"]).ToString() != "0")
				throw new OleDbException("User, group, or role '" + name + "' already exists in the current database.");
			Exec(Current, "INSERT INTO main.sysusers SELECT max(max(uid) + 1, 5), @p0, @p1, @p2, 0, @p3, 1 FROM main.sysusers WHERE uid < 16384",
				name, l.Rows[0]["isntuser"], l.Rows[0]["isntgroup"], l.Rows[0]["sid"]);
		}

		private void RevokeDbAccess(string name)
		{
			if (name.Equals("dbo", StringComparison.OrdinalIgnoreCase))
				throw new OleDbException("Cannot drop the user 'dbo'.");
			object uid = Scalar(Current, "SELECT uid FROM main.sysusers WHERE name = @p0 AND issqlrole = 0 AND hasdbaccess = 1", name);
			if (uid == null)
				throw new OleDbException("User '" + name + "' does not exist in the current database.");
			Exec(Current, "DELETE FROM main.sysmembers WHERE memberuid = @p0", uid);
			Exec(Current, "DELETE FROM main.sysusers WHERE uid = @p0", uid);
		}

		private void RoleMember(string role, string member, bool add)
		{
			object r = Scalar(Current, "SELECT uid FROM main.sysusers WHERE name = @p0 AND issqlrole = 1", role);
			if (r == null)
				throw new OleDbException("The role '" + role + "' does not exist in the current database.");
			object u = Scalar(Current, "SELECT uid FROM main.sysusers WHERE name = @p0", member);
			if (u == null)
				throw new OleDbException("User or role '" + member + "' does not exist in this database.");
			Exec(Current, "DELETE FROM main.sysmembers WHERE memberuid = @p0 AND groupuid = @p1", u, r);
			if (add)
				Exec(Current, "INSERT INTO main.sysmembers VALUES (@p0, @p1)", u, r);
		}
		#endregion

		#region objects
		private DataTable HelpText(string name)
		{
			string text = (string)Scalar(Current, "SELECT text FROM main.syscomments WHERE name = @p0", name)
				?? (string)Scalar(Current, "SELECT sql FROM main.sqlite_master WHERE type IN ('view', 'trigger') AND name = @p0 COLLATE NOCASE", name);
			if (text == null)
			{
				if (Scalar(Current, "SELECT count(*) FROM main.sqlite_master WHERE name = @p0 COLLATE NOCASE", name).ToString() != "0")
					throw new OleDbException("There is no text for object '" + name + "'.");
				throw new OleDbException("The object '" + name + "' does not exist in database '" + Database + "' or is invalid for this operation.");
			}
			DataTable t = new DataTable();
			t.Columns.Add("Text", typeof(string));
			foreach (Match line in Regex.Matches(text, @"[^\n]*\n|[^\n]+$"))
				t.Rows.Add(line.Value);
			return t;
		}

		private void Rename(string objname, string newname, string objtype)
		{
			string type = (objtype ?? "").ToUpperInvariant();
			if (type == "DATABASE")
			{
				AlterDatabase("ALTER DATABASE [" + objname.Replace("]", "]]") + "] MODIFY NAME = [" + newname.Replace("]", "]]") + "]");
				return;
			}
			string q = "\"" + newname.Replace("\"", "\"\"") + "\"";
			if (type == "COLUMN")
			{
				int dot = objname.LastIndexOf('.');
				if (dot < 0) throw new OleDbException("Either the parameter @objname is ambiguous or the claimed @objtype (COLUMN) is wrong.");
				Exec(Current, "ALTER TABLE main.\"" + Ident(objname.Remove(dot)).Replace("\"", "\"\"") + "\" RENAME COLUMN \"" + Ident(objname.Substring(dot + 1)).Replace("\"", "\"\"") + "\" TO " + q);
			}
			else
			{
				string name = Ident(objname);
				DataTable o = Query(Current, "SELECT type, sql, name FROM main.sqlite_master WHERE name = @p0 COLLATE NOCASE AND type IN ('table', 'view')", name);
				string text = (string)Scalar(Current, "SELECT text FROM main.syscomments WHERE name = @p0", name);
				if (o.Rows.Count > 0 && o.Rows[0][0].ToString() == "table")
					Exec(Current, "ALTER TABLE main.\"" + name.Replace("\"", "\"\"") + "\" RENAME TO " + q);
				else if (o.Rows.Count > 0)
				{
					Exec(Current, "DROP VIEW main.\"" + name.Replace("\"", "\"\"") + "\"");
					Exec(Current, Regex.Replace(o.Rows[0][1].ToString(), @"^(\s*CREATE\s+VIEW\s+)" + NamePattern, "$1" + q, RegexOptions.IgnoreCase));
				}
				else if (text != null)
				{
					// The kept text is rewritten with the new name too, where SQL Server leaves a
					// renamed procedure's definition text unchanged.
					text = Regex.Replace(text, @"^(\s*CREATE\s+PROC(?:EDURE)?\s+)" + NamePattern, "$1[" + newname.Replace("]", "]]") + "]", RegexOptions.IgnoreCase);
					Exec(Current, "UPDATE main.syscomments SET name = @p0, text = @p1 WHERE name = @p2", newname, text, name);
				}
				else
					throw new OleDbException("No item by the name of '" + objname + "' could be found in the current database '" + Database + "'.");
			}
			owner.RaiseInfoMessage("Caution: Changing any part of an object name could break scripts and stored procedures.");
		}

		/// <summary>CREATE or ALTER PROCEDURE: the text is kept (an ALTER's as CREATE) for sp_helptext and the schemas.</summary>
		private void KeepProcedure(string text, bool alter)
		{
			Match m = Regex.Match(text, @"^\s*(CREATE|ALTER)\s+PROC(?:EDURE)?\s+(" + NamePattern + @")(;\d+)?", RegexOptions.IgnoreCase);
			string name = Ident(m.Groups[2].Value);
			ProcedureParameters(text.Substring(m.Length));
			bool exists = Scalar(Current, "SELECT count(*) FROM main.syscomments WHERE name = @p0", name).ToString() != "0";
			if (alter && !exists)
				throw new OleDbException("Invalid object name '" + name + "'.");
			if (!alter && (exists || Scalar(Current, "SELECT count(*) FROM main.sqlite_master WHERE name = @p0 COLLATE NOCASE", name).ToString() != "0"))
				throw new OleDbException("There is already an object named '" + name + "' in the database.");
			if (alter)
				Exec(Current, "UPDATE main.syscomments SET text = @p0 WHERE name = @p1", "CREATE" + text.TrimStart().Substring(5), name);
			else
				Exec(Current, "INSERT INTO main.syscomments VALUES (@p0, @p1, @p2)", name, text, DateTime.Now);
		}

		/// <summary>The parameters declared after a procedure's name: name, type, length, precision, scale, default, output.</summary>
		private static List<string[]> ProcedureParameters(string afterName)
		{
			int depth = 0, asPos = -1;
			for (int i = 0; i < afterName.Length && asPos < 0; i++)
			{
				char ch = afterName[i];
				if (ch == '\'') i = afterName.IndexOf('\'', i + 1) < 0 ? afterName.Length : afterName.IndexOf('\'', i + 1);
				else if (ch == '(') depth++;
				else if (ch == ')') depth--;
				else if (depth == 0 && Regex.IsMatch(afterName.Substring(i), @"^AS\b", RegexOptions.IgnoreCase)
					&& (i == 0 || !char.IsLetterOrDigit(afterName[i - 1]) && afterName[i - 1] != '_' && afterName[i - 1] != '@'))
					asPos = i;
			}
			if (asPos < 0)
				throw new OleDbException("Incorrect syntax: AS expected in the procedure.");
			string list = Regex.Replace(afterName.Remove(asPos), @"\bWITH\s+(RECOMPILE|ENCRYPTION)\s*$", "", RegexOptions.IgnoreCase).Trim();
			if (list.StartsWith("(") && list.EndsWith(")"))
				list = list.Substring(1, list.Length - 2);
			List<string[]> ps = new List<string[]>();
			foreach (string item in SplitTopLevel(list))
			{
				Match p = Regex.Match(item.Trim(), @"^(@\w+)\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?\s*(?:\(\s*(\w+)\s*(?:,\s*(\d+)\s*)?\))?\s*(?:=\s*(.+?))?\s*(OUT|OUTPUT)?\s*(READONLY)?$",
					RegexOptions.IgnoreCase | RegexOptions.Singleline);
				if (!p.Success)
					throw new OleDbException("Incorrect syntax near '" + item.Trim() + "'.");
				ps.Add(new[] { p.Groups[1].Value, p.Groups[2].Value.ToLowerInvariant(), p.Groups[3].Value, p.Groups[4].Value,
					p.Groups[5].Success ? p.Groups[5].Value : null, p.Groups[6].Success ? "1" : "" });
			}
			return ps;
		}

		private static int OleDbTypeCode(string type)
		{
			switch (type)
			{
				case "int": return 3;
				case "smallint": return 2;
				case "tinyint": return 17;
				case "bigint": return 20;
				case "bit": return 11;
				case "decimal": case "numeric": return 131;
				case "money": case "smallmoney": return 6;
				case "float": return 5;
				case "real": return 4;
				case "datetime": case "smalldatetime": case "date": case "datetime2": return 135;
				case "char": case "varchar": case "text": return 129;
				case "nchar": case "nvarchar": case "ntext": case "sysname": return 130;
				case "uniqueidentifier": return 72;
				case "binary": case "varbinary": case "image": case "timestamp": return 128;
				default: return 12;
			}
		}

		internal DataTable GetSchema(Guid schema, object[] restrictions)
		{
			string only = restrictions != null && restrictions.Length > 2 && restrictions[2] != null ? Regex.Replace(restrictions[2].ToString(), @";\d+$", "") : null;
			if (schema == OleDbSchemaGuid.Tables)
			{
				DataTable t = OleDbSchema.Build(Current, schema, "SqlServer");
				foreach (DataRow r in t.Rows)
					if (systemTables.Contains(r["TABLE_NAME"].ToString().ToLowerInvariant()))
						r["TABLE_TYPE"] = "SYSTEM TABLE";
				t.AcceptChanges();
				return t;
			}
			bool procs = schema == OleDbSchemaGuid.Procedures;
			// Only Tables, Procedures and Procedure_Parameters are answered here; any other schema
			// gives null instead of the wider set the OLE DB provider serves.
			if (!procs && schema != OleDbSchemaGuid.Procedure_Parameters)
				return null;
			DataTable p = new DataTable(procs ? "Procedures" : "Procedure_Parameters");
			foreach (string c in new[] { "PROCEDURE_CATALOG", "PROCEDURE_SCHEMA", "PROCEDURE_NAME" })
				p.Columns.Add(c, typeof(string));
			if (procs)
			{
				p.Columns.Add("PROCEDURE_TYPE", typeof(short));
				p.Columns.Add("PROCEDURE_DEFINITION", typeof(string));
				p.Columns.Add("DESCRIPTION", typeof(string));
				p.Columns.Add("DATE_CREATED", typeof(DateTime));
				p.Columns.Add("DATE_MODIFIED", typeof(DateTime));
			}
			else
			{
				p.Columns.Add("PARAMETER_NAME", typeof(string));
				p.Columns.Add("ORDINAL_POSITION", typeof(int));
				p.Columns.Add("PARAMETER_TYPE", typeof(int));
				p.Columns.Add("PARAMETER_HASDEFAULT", typeof(bool));
				p.Columns.Add("PARAMETER_DEFAULT", typeof(string));
				p.Columns.Add("IS_NULLABLE", typeof(bool));
				p.Columns.Add("DATA_TYPE", typeof(int));
				p.Columns.Add("CHARACTER_MAXIMUM_LENGTH", typeof(long));
				p.Columns.Add("CHARACTER_OCTET_LENGTH", typeof(long));
				p.Columns.Add("NUMERIC_PRECISION", typeof(int));
				p.Columns.Add("NUMERIC_SCALE", typeof(short));
				p.Columns.Add("DESCRIPTION", typeof(string));
				p.Columns.Add("TYPE_NAME", typeof(string));
				p.Columns.Add("LOCAL_TYPE_NAME", typeof(string));
			}
			foreach (DataRow r in Query(Current, "SELECT name, text, crdate FROM main.syscomments ORDER BY name").Rows)
			{
				string name = r["name"].ToString();
				if (only != null && !only.Equals(name, StringComparison.OrdinalIgnoreCase)) continue;
				string text = r["text"].ToString();
				object created = r["crdate"] is DBNull ? (object)DBNull.Value : Convert.ToDateTime(r["crdate"]);
				if (procs)
				{
					// Every procedure is listed under schema dbo with version ;1, type 2 and no
					// description. DATE_MODIFIED repeats the creation time, so an ALTER does not
					// change it.
					p.Rows.Add(Database, "dbo", name + ";1", (short)2, text, null, created, created);
					continue;
				}
				// Each procedure's parameter rows start with a fixed int @RETURN_VALUE row at
				// ordinal 0, and every declared parameter after it is reported as nullable.
				p.Rows.Add(Database, "dbo", name + ";1", "@RETURN_VALUE", 0, 4, false, null, false, 3, null, null, 10, null, null, "int", "int");
				Match m = Regex.Match(text, @"^\s*CREATE\s+PROC(?:EDURE)?\s+" + NamePattern + @"(;\d+)?", RegexOptions.IgnoreCase);
				int pos = 1;
				foreach (string[] a in ProcedureParameters(text.Substring(m.Length)))
				{
					bool chars = a[1].Contains("char") || a[1].Contains("binary");
					bool exact = a[1] == "decimal" || a[1] == "numeric";
					object length = chars ? (object)(a[2].Equals("max", StringComparison.OrdinalIgnoreCase) ? 2147483647L : a[2].Length > 0 ? long.Parse(a[2]) : 1L) : DBNull.Value;
					p.Rows.Add(Database, "dbo", name + ";1", a[0], pos++, a[5].Length > 0 ? 2 : 1, a[4] != null, a[4],
						true, OleDbTypeCode(a[1]),
						length, length is long && a[1].StartsWith("n") ? (object)((long)length * 2) : length,
						exact ? (object)(a[2].Length > 0 ? int.Parse(a[2]) : 18) : DBNull.Value,
						exact ? (object)(a[3].Length > 0 ? short.Parse(a[3]) : (short)0) : DBNull.Value, null, a[1], a[1]);
				}
			}
			return p;
		}
		#endregion

		#region DBCC and server file system
		/// <summary>
		/// Only CHECKPRIMARYFILE with option 0, 2 or 3, SHRINKFILE and SHRINKDATABASE are answered;
		/// any other DBCC command gives an error, and a WITH clause is matched but not used.
		/// </summary>
		private DbDataReader Dbcc(string text)
		{
			Match m = Regex.Match(text, @"^(\w+)\s*(?:\((.*)\))?\s*(WITH\s+.*)?$", RegexOptions.Singleline);
			string command = m.Groups[1].Value.ToUpperInvariant();
			int none = 0;
			List<object> a = SplitTopLevel(m.Groups[2].Value).Select(x => ArgValue(null, x.Trim(), ref none)).ToList();
			if (command == "CHECKPRIMARYFILE" && a.Count > 0 && a[0] != null)
			{
				string file = a[0].ToString();
				int option = a.Count > 1 && a[1] != null ? Convert.ToInt32(a[1]) : 0;
				DataTable t = new DataTable();
				using (SqliteConnection c = option == 0 ? null : OpenPrimary(file))
				{
					if (option == 0)
					{
						t.Columns.Add("IsMDF", typeof(int));
						bool ok;
						try { using (OpenPrimary(file)) ok = true; }
						catch (OleDbException) { ok = false; }
						t.Rows.Add(ok ? 1 : 0);
					}
					else if (option == 2)
					{
						t.Columns.Add("property", typeof(string));
						t.Columns.Add("value", typeof(string));
						t.Rows.Add("Database name", Scalar(c, "SELECT value FROM sysproperties WHERE property = 'Database name'"));
						t.Rows.Add("Database version", Scalar(c, "PRAGMA user_version").ToString());
						// Collation is always reported as BINARY, whatever the file holds.
						t.Rows.Add("Collation", "BINARY");
					}
					else if (option == 3)
					{
						t.Columns.Add("status", typeof(int));
						t.Columns.Add("fileid", typeof(short));
						t.Columns.Add("name", typeof(string));
						t.Columns.Add("filename", typeof(string));
						t.Rows.Add(2, (short)1, Scalar(c, "SELECT value FROM sysproperties WHERE property = 'Database name'"), file);
					}
					else
						throw new OleDbException("DBCC CHECKPRIMARYFILE option " + option + " is not answered by the SQL Server stand-in.");
				}
				return Results(t);
			}
			if (command == "SHRINKFILE" && a.Count > 0 && a[0] != null)
			{
				// The file can be named only by the database's name or as file 1.
				if (!Database.Equals(a[0].ToString(), StringComparison.OrdinalIgnoreCase) && a[0].ToString() != "1")
					throw new OleDbException("Could not locate file '" + a[0] + "' for database '" + Database + "'.");
				// Shrinking runs a SQLite VACUUM and ignores any target size or option. It returns
				// no result set, where SQL Server returns a row of file sizes.
				Exec(Current, "VACUUM main");
				return null;
			}
			if (command == "SHRINKDATABASE" && a.Count > 0 && a[0] != null)
			{
				string db = a[0].ToString();
				if (IsCurrent(db) || db == "0")
					Exec(Current, "VACUUM main");
				else
					using (SqliteConnection c = OpenPrimary(FileOf(db)))
						Exec(c, "VACUUM");
				return null;
			}
			throw new OleDbException("DBCC " + text + " is not answered by the SQL Server stand-in.");
		}

		private static DbDataReader FixedDrives()
		{
			DataTable t = new DataTable();
			t.Columns.Add("drive", typeof(string));
			t.Columns.Add("MB free", typeof(int));
			foreach (DriveInfo d in DriveInfo.GetDrives())
				if (d.DriveType == DriveType.Fixed && d.IsReady)
					t.Rows.Add(d.Name.TrimEnd('\\', ':').Length == 0 ? d.Name : d.Name.TrimEnd('\\', ':'), (int)(d.AvailableFreeSpace / 1048576));
			return Results(t);
		}

		private static DbDataReader DirTree(string dir, int depth, bool files)
		{
			DataTable t = new DataTable();
			t.Columns.Add("subdirectory", typeof(string));
			t.Columns.Add("depth", typeof(int));
			if (files) t.Columns.Add("file", typeof(int));
			DirTree(t, dir, 1, depth, files);
			return Results(t);
		}

		private static void DirTree(DataTable t, string dir, int level, int depth, bool files)
		{
			if (depth > 0 && level > depth) return;
			try
			{
				foreach (string d in Directory.GetDirectories(dir).OrderBy(x => x, StringComparer.OrdinalIgnoreCase))
				{
					if (files) t.Rows.Add(Path.GetFileName(d), level, 0);
					else t.Rows.Add(Path.GetFileName(d), level);
					DirTree(t, d, level + 1, depth, files);
				}
				if (files)
					foreach (string f in Directory.GetFiles(dir).OrderBy(x => x, StringComparer.OrdinalIgnoreCase))
						t.Rows.Add(Path.GetFileName(f), level, 1);
			}
			catch (UnauthorizedAccessException) { }
			catch (IOException) { }
		}
		#endregion

		private void KillSpid(string arg)
		{
			int id;
			if (!int.TryParse(arg, out id))
				throw new OleDbException("Incorrect syntax near '" + arg + "'.");
			if (id == spid)
				throw new OleDbException("Cannot use KILL to kill your own process.");
			SqlServerStandIn target;
			lock (live) target = live.FirstOrDefault(s => s.spid == id && s.folder == folder);
			if (target == null)
				throw new OleDbException("Process ID " + id + " is not an active process ID.");
			target.Kill();
		}
	}
}
