// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;
using System.Data.OleDb;
using System.Windows.Forms;

namespace myOleDbExpress.MSSQL
{
	public class FormDBInfo : Form
	{
		public FormDBInfo(OleDbConnection conn, string dbName) { throw new NotImplementedException(); }
	}
}
