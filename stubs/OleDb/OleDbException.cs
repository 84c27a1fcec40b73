// Stand-ins for System.Data.OleDb's exception and info-message types (Mono's OLE DB is not implemented).
using System.Data.Common;

namespace System.Data.OleDb
{
	/// <summary>
	/// Unlike the real exception, there is no Errors collection of provider error records.
	/// </summary>
	public sealed class OleDbException : DbException
	{
		internal OleDbException(string message, Exception inner = null) : base(message, inner)
		{
			Source = "Microsoft OLE DB Provider";
		}
	}

	public sealed class OleDbInfoMessageEventArgs : EventArgs
	{
		internal OleDbInfoMessageEventArgs(string message) { Message = message; }
		public string Message { get; private set; }
	}

	public delegate void OleDbInfoMessageEventHandler(object sender, OleDbInfoMessageEventArgs e);

	public sealed class OleDbConnectionStringBuilder : DbConnectionStringBuilder
	{
		public OleDbConnectionStringBuilder(string connectionString) { ConnectionString = connectionString; }
	}
}
