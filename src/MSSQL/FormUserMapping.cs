// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;
using System.Data.OleDb;
using System.Windows.Forms;

namespace myOleDbExpress.MSSQL
{
	public class FormUserMapping : Form
	{
		public DataSetUserMapping dsUserMapping;
		public FormUserMapping(OleDbConnection conn, string userName) { throw new NotImplementedException(); }
	}
}
