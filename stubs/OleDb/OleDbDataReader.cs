// Stand-in for System.Data.OleDb's data reader: wraps any reader. Over SQLite it gives each column the CLR
// type its declared (Jet or T-SQL) type names, e.g. Long => Int32, Short => Int16, where SQLite would say Int64.
using System.Collections;
using System.Data.Common;
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbDataReader : DbDataReader
	{
		private readonly DbDataReader inner;
		private Type[] types;
		/// <summary>Set when the SQL is not an INSERT, UPDATE or DELETE: SQLite's count would be an earlier statement's.</summary>
		internal bool NoCount;

		internal OleDbDataReader(DbDataReader inner)
		{
			this.inner = inner;
		}

		/// <summary>CLR type of a declared column type; null when nothing is declared (expressions).</summary>
		internal static Type ClrType(string declared)
		{
			string t = Regex.Replace(declared ?? "", @"[\s(].*$", "").ToUpperInvariant();
			switch (t)
			{
				case "": return null;
				case "COUNTER": case "AUTOINCREMENT": case "IDENTITY": case "LONG": case "INT": case "INTEGER": return typeof(int);
				case "SHORT": case "SMALLINT": return typeof(short);
				case "BYTE": case "TINYINT": return typeof(byte);
				case "BIGINT": return typeof(long);
				case "SINGLE": case "REAL": return typeof(float);
				case "DOUBLE": case "FLOAT": return typeof(double);
				case "CURRENCY": case "MONEY": case "SMALLMONEY": case "DECIMAL": case "NUMERIC": return typeof(decimal);
				case "DATETIME": case "DATE": case "TIME": case "SMALLDATETIME": return typeof(DateTime);
				case "BIT": case "YESNO": case "BOOLEAN": case "LOGICAL": return typeof(bool);
				case "GUID": case "UNIQUEIDENTIFIER": return typeof(Guid);
				case "BINARY": case "VARBINARY": case "LONGBINARY": case "IMAGE": case "BLOB": case "OLEOBJECT": return typeof(byte[]);
				default: return typeof(string);
			}
		}

		private Type Mapped(int i)
		{
			if (!(inner is SqliteDataReader)) return null;
			if (types == null || types.Length != inner.FieldCount)
			{
				types = new Type[inner.FieldCount];
				for (int f = 0; f < types.Length; f++)
					types[f] = ClrType(inner.GetDataTypeName(f));
			}
			return types[i];
		}

		public override Type GetFieldType(int i) { return Mapped(i) ?? inner.GetFieldType(i); }

		public override object GetValue(int i)
		{
			object v = inner.GetValue(i);
			Type t = Mapped(i);
			if (t == null || v is DBNull || t.IsInstanceOfType(v)) return v;
			if (t == typeof(Guid)) return v is byte[] ? new Guid((byte[])v) : new Guid(v.ToString());
			if (t == typeof(byte[])) return v;
			return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
		}

		public override DataTable GetSchemaTable()
		{
			DataTable t = inner.GetSchemaTable();
			if (t != null && inner is SqliteDataReader)
			{
				foreach (DataRow r in t.Rows)
				{
					int i = Convert.ToInt32(r["ColumnOrdinal"]);
					r["DataType"] = GetFieldType(i);
					r["ProviderType"] = (int)OleDbParameter.TypeOf(GetFieldType(i));
					r["BaseCatalogName"] = DBNull.Value;
				}
			}
			return t;
		}

		public override bool NextResult() { types = null; return inner.NextResult(); }
		public override bool Read() { return inner.Read(); }
		public override void Close() { inner.Close(); }
		public override int Depth { get { return inner.Depth; } }
		public override int FieldCount { get { return inner.FieldCount; } }
		public override bool HasRows { get { return inner.HasRows; } }
		public override bool IsClosed { get { return inner.IsClosed; } }
		public override int RecordsAffected { get { return NoCount ? -1 : inner.RecordsAffected; } }
		public override object this[int i] { get { return GetValue(i); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
		public override string GetName(int i) { return inner.GetName(i); }
		public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
		public override string GetDataTypeName(int i) { return inner.GetDataTypeName(i); }
		public override bool IsDBNull(int i) { return inner.IsDBNull(i); }
		public override int GetValues(object[] values)
		{
			int n = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < n; i++) values[i] = GetValue(i);
			return n;
		}
		public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
		/// <summary>
		/// These getters go through Convert, so GetInt32 on a Short column gives a value here,
		/// where the real reader throws InvalidCastException when the column type does not match.
		/// </summary>
		public override bool GetBoolean(int i) { return Convert.ToBoolean(GetValue(i)); }
		public override byte GetByte(int i) { return Convert.ToByte(GetValue(i)); }
		public override char GetChar(int i) { return Convert.ToChar(GetValue(i)); }
		public override DateTime GetDateTime(int i) { return Convert.ToDateTime(GetValue(i)); }
		public override decimal GetDecimal(int i) { return Convert.ToDecimal(GetValue(i)); }
		// As the real provider's, GetDouble takes a Double column only: on a Single (REAL) column it throws.
		public override double GetDouble(int i) { return (double)GetValue(i); }
		public override float GetFloat(int i) { return Convert.ToSingle(GetValue(i)); }
		public override Guid GetGuid(int i) { return (Guid)GetValue(i); }
		public override short GetInt16(int i) { return Convert.ToInt16(GetValue(i)); }
		public override int GetInt32(int i) { return Convert.ToInt32(GetValue(i)); }
		public override long GetInt64(int i) { return Convert.ToInt64(GetValue(i)); }
		/// <summary>
		/// On a NULL column Convert.ToString gives an empty string here, where the real GetString
		/// throws InvalidCastException.
		/// </summary>
		public override string GetString(int i) { return Convert.ToString(GetValue(i)); }
		public override long GetBytes(int i, long dataOffset, byte[] buffer, int bufferOffset, int length) { return inner.GetBytes(i, dataOffset, buffer, bufferOffset, length); }
		public override long GetChars(int i, long dataOffset, char[] buffer, int bufferOffset, int length) { return inner.GetChars(i, dataOffset, buffer, bufferOffset, length); }
	}
}
