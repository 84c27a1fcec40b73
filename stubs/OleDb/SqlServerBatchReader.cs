// Stand-in part: the reader that the SQL Server stand-in returns for a T-SQL batch: one result per statement that
// gives a table or a count of rows affected, the last statement's SQLite reader passed through as it is.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.OleDb
{
	/// <summary>
	/// Serves a batch's results one after another: each earlier statement's buffered table goes out
	/// through a DataTable reader, with an empty table where a statement gave none. The last
	/// statement's own reader comes after them, and its further results are passed on. Rows
	/// affected come from the list or from that reader. Closing closes the current reader and the
	/// last one.
	/// </summary>
	internal sealed class SqlServerBatchReader : DbDataReader
	{
		private readonly List<KeyValuePair<DataTable, int>> results;
		private readonly DbDataReader last;
		private int index = -1;
		private DbDataReader cur;
		private bool closed;

		/// <summary>results: a table (null when the statement returned none) and its rows affected (-1 for none);
		/// last: the reader of the batch's last statement, or null.</summary>
		internal SqlServerBatchReader(List<KeyValuePair<DataTable, int>> results, DbDataReader last)
		{
			this.results = results;
			this.last = last;
			if (results.Count == 0 && last == null)
				results.Add(new KeyValuePair<DataTable, int>(null, -1));
			NextResult();
		}

		public override bool NextResult()
		{
			if (cur != null && cur == last)
				return last.NextResult();
			if (cur != null)
				cur.Close();
			index++;
			if (index < results.Count)
			{
				cur = (results[index].Key ?? new DataTable()).CreateDataReader();
				return true;
			}
			if (index == results.Count && last != null)
			{
				cur = last;
				return true;
			}
			cur = null;
			return false;
		}

		public override int RecordsAffected
		{
			get
			{
				if (cur != null && cur == last)
					return last.RecordsAffected;
				return index < results.Count ? results[index].Value : -1;
			}
		}

		public override void Close()
		{
			if (closed) return;
			closed = true;
			if (cur != null && cur != last) cur.Close();
			if (last != null) last.Close();
		}

		private DbDataReader R
		{
			get
			{
				if (cur == null) throw new InvalidOperationException("No more results.");
				return cur;
			}
		}

		public override bool IsClosed { get { return closed; } }
		public override int Depth { get { return 0; } }
		public override int FieldCount { get { return cur == null ? 0 : cur.FieldCount; } }
		public override bool HasRows { get { return cur != null && cur.HasRows; } }
		public override object this[int ordinal] { get { return R[ordinal]; } }
		public override object this[string name] { get { return R[name]; } }
		public override bool Read() { return cur != null && cur.Read(); }
		public override DataTable GetSchemaTable() { return R.GetSchemaTable(); }
		public override bool GetBoolean(int ordinal) { return R.GetBoolean(ordinal); }
		public override byte GetByte(int ordinal) { return R.GetByte(ordinal); }
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return R.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
		public override char GetChar(int ordinal) { return R.GetChar(ordinal); }
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return R.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
		public override string GetDataTypeName(int ordinal) { return R.GetDataTypeName(ordinal); }
		public override DateTime GetDateTime(int ordinal) { return R.GetDateTime(ordinal); }
		public override decimal GetDecimal(int ordinal) { return R.GetDecimal(ordinal); }
		public override double GetDouble(int ordinal) { return R.GetDouble(ordinal); }
		public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
		public override Type GetFieldType(int ordinal) { return R.GetFieldType(ordinal); }
		public override float GetFloat(int ordinal) { return R.GetFloat(ordinal); }
		public override Guid GetGuid(int ordinal) { return R.GetGuid(ordinal); }
		public override short GetInt16(int ordinal) { return R.GetInt16(ordinal); }
		public override int GetInt32(int ordinal) { return R.GetInt32(ordinal); }
		public override long GetInt64(int ordinal) { return R.GetInt64(ordinal); }
		public override string GetName(int ordinal) { return R.GetName(ordinal); }
		public override int GetOrdinal(string name) { return R.GetOrdinal(name); }
		public override string GetString(int ordinal) { return R.GetString(ordinal); }
		public override object GetValue(int ordinal) { return R.GetValue(ordinal); }
		public override int GetValues(object[] values) { return R.GetValues(values); }
		public override bool IsDBNull(int ordinal) { return R.IsDBNull(ordinal); }
	}
}
