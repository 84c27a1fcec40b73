// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
// StaticFunctions imports myOleDbExpress.MSSQL.ServerInfo as a namespace.
using System;
using System.Data;

namespace myOleDbExpress.MSSQL.ServerInfo
{
	public class SQlServerNamesDataTable : DataTable
	{
	}
}
