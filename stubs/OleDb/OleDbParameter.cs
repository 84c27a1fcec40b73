// Stand-ins for System.Data.OleDb's parameter, parameter collection and type codes (OLE DB DBTYPE values).
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.OleDb
{
	/// <summary>
	/// Holds only some of the real enum's members; the real one also has, for example, Empty,
	/// TinyInt and BSTR.
	/// </summary>
	public enum OleDbType
	{
		SmallInt = 2, Integer = 3, Single = 4, Double = 5, Currency = 6, Date = 7, Boolean = 11, Decimal = 14,
		UnsignedTinyInt = 17, BigInt = 20, Guid = 72, Binary = 128, Char = 129, WChar = 130, Numeric = 131,
		DBTimeStamp = 135, VarChar = 200, VarWChar = 202, LongVarWChar = 203, VarBinary = 204, LongVarBinary = 205
	}

	public sealed class OleDbParameter : DbParameter
	{
		public OleDbParameter() { SourceVersion = DataRowVersion.Current; Direction = ParameterDirection.Input; }
		public OleDbParameter(string name, OleDbType dataType) : this() { ParameterName = name; OleDbType = dataType; }

		internal static OleDbType TypeOf(Type t)
		{
			switch (Type.GetTypeCode(t))
			{
				case TypeCode.Int16: return OleDbType.SmallInt;
				case TypeCode.Int32: return OleDbType.Integer;
				case TypeCode.Int64: return OleDbType.BigInt;
				case TypeCode.Byte: return OleDbType.UnsignedTinyInt;
				case TypeCode.Single: return OleDbType.Single;
				case TypeCode.Double: return OleDbType.Double;
				case TypeCode.Decimal: return OleDbType.Decimal;
				case TypeCode.DateTime: return OleDbType.Date;
				case TypeCode.Boolean: return OleDbType.Boolean;
				case TypeCode.String: return OleDbType.VarWChar;
			}
			return t == typeof(Guid) ? OleDbType.Guid : OleDbType.VarBinary;
		}

		public OleDbType OleDbType { get; set; }
		/// <summary>
		/// DbType and OleDbType are separate here, where the real parameter sets each one when the
		/// other is set.
		/// </summary>
		public override DbType DbType { get; set; }
		public override ParameterDirection Direction { get; set; }
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; }
		public override int Size { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override DataRowVersion SourceVersion { get; set; }
		public override object Value { get; set; }
		/// <summary>
		/// Does nothing, where the real ResetDbType goes back to the type inferred from Value.
		/// </summary>
		public override void ResetDbType() { }
	}

	public sealed class OleDbParameterCollection : DbParameterCollection
	{
		private readonly List<OleDbParameter> items = new List<OleDbParameter>();

		public OleDbParameter Add(string name, OleDbType type) { return Add(new OleDbParameter(name, type)); }
		public OleDbParameter Add(OleDbParameter p) { items.Add(p); return p; }
		public OleDbParameter AddWithValue(string name, object value) { return Add(new OleDbParameter { ParameterName = name, Value = value }); }
		public new OleDbParameter this[int index] { get { return items[index]; } }

		public override int Add(object value) { items.Add((OleDbParameter)value); return items.Count - 1; }
		public override void AddRange(Array values) { foreach (object v in values) Add(v); }
		public override void Clear() { items.Clear(); }
		public override bool Contains(object value) { return items.Contains((OleDbParameter)value); }
		public override bool Contains(string value) { return IndexOf(value) >= 0; }
		public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
		public override int Count { get { return items.Count; } }
		public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
		public override int IndexOf(object value) { return items.IndexOf((OleDbParameter)value); }
		public override int IndexOf(string parameterName) { return items.FindIndex(p => p.ParameterName == parameterName); }
		public override void Insert(int index, object value) { items.Insert(index, (OleDbParameter)value); }
		public override void Remove(object value) { items.Remove((OleDbParameter)value); }
		public override void RemoveAt(int index) { items.RemoveAt(index); }
		public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
		public override object SyncRoot { get { return items; } }
		protected override DbParameter GetParameter(int index) { return items[index]; }
		protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
		protected override void SetParameter(int index, DbParameter value) { items[index] = (OleDbParameter)value; }
		protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = (OleDbParameter)value; }
	}
}
