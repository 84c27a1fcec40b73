// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal sealed class SqlServerStandIn
	{
		internal SqlServerStandIn(OleDbConnection owner) { throw new NotImplementedException(); }
		internal void Open(string dataSource, string initialCatalog) { throw new NotImplementedException(); }
		internal SqliteConnection Current { get { throw new NotImplementedException(); } }
		internal string Database { get { throw new NotImplementedException(); } }
		internal DbDataReader ExecuteReader(OleDbCommand cmd, CommandBehavior behavior) { throw new NotImplementedException(); }
		internal DataTable GetSchema(Guid schema, object[] restrictions) { throw new NotImplementedException(); }
		internal void Close() { throw new NotImplementedException(); }
	}
}
