// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;

namespace Interop.DAO
{
	public enum DatabaseTypeEnum { dbVersion40 = 64 }
	public interface IDatabase { void Close(); }
	public interface IDBEngine
	{
		IDatabase CreateDatabase(string name, string locale, object option);
		void CompactDatabase(string srcName, string dstName, object dstLocale, object options, object srcLocale);
	}
	public class DBEngineClass : IDBEngine
	{
		public DBEngineClass() { throw new NotImplementedException(); }
		public IDatabase CreateDatabase(string name, string locale, object option) { throw new NotImplementedException(); }
		public void CompactDatabase(string srcName, string dstName, object dstLocale, object options, object srcLocale) { throw new NotImplementedException(); }
	}
}

namespace Interop.ADODB
{
	public class ConnectionClass
	{
		public ConnectionClass() { throw new NotImplementedException(); }
		public string ConnectionString { get; set; }
	}
}

namespace Interop.MSDASC
{
	public class DataLinksClass
	{
		public DataLinksClass() { throw new NotImplementedException(); }
		public int hWnd { get; set; }
		public bool PromptEdit(ref object connection) { throw new NotImplementedException(); }
	}
}
