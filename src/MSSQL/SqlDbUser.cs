// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;

namespace myOleDbExpress.MSSQL
{
	public class SqlDbUser
	{
		public SqlDbUser(string name, bool isNtUser, bool isNtGroup, byte[] sid) { throw new NotImplementedException(); }
		public string SqlUserName { get { throw new NotImplementedException(); } }
		public bool IsNtUser { get { throw new NotImplementedException(); } }
		public bool IsNtGroup { get { throw new NotImplementedException(); } }
		public bool IsValid { get { throw new NotImplementedException(); } }
	}
}
