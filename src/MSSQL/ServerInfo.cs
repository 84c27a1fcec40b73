using System;
using System.Data;

namespace myOleDbExpress.MSSQL.ServerInfo
{
	/// <summary>
	/// The SQL servers found on the network, with the columns that SqlDataSourceEnumerator returns,
	/// so Merge fills them.
	/// </summary>
	public class SQlServerNamesDataTable : DataTable
	{
		public SQlServerNamesDataTable()
			: base("SQlServerNames")
		{
			Columns.Add("ServerName", typeof(string));
			Columns.Add("InstanceName", typeof(string));
			Columns.Add("IsClustered", typeof(string));
			Columns.Add("Version", typeof(string));
		}
	}
}
