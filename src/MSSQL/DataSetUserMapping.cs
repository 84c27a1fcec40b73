// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;
using System.Data;

namespace myOleDbExpress.MSSQL
{
	public class DataSetUserMapping : DataSet
	{
		public DataTable Database { get { throw new NotImplementedException(); } }
		public DataTable Role { get { throw new NotImplementedException(); } }
		public class DatabaseRow : DataRow
		{
			internal DatabaseRow(DataRowBuilder b) : base(b) { }
			public string dbName { get { throw new NotImplementedException(); } }
			public bool access { get { throw new NotImplementedException(); } }
		}
		public class RoleRow : DataRow
		{
			internal RoleRow(DataRowBuilder b) : base(b) { }
			public string roleName { get { throw new NotImplementedException(); } }
			public bool assigned { get { throw new NotImplementedException(); } }
		}
	}
}
