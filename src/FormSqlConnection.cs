// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;
using System.Windows.Forms;

namespace myOleDbExpress
{
	public class FormSqlConnection : Form
	{
		public static string cfgFile { get { throw new NotImplementedException(); } }
		public bool AllowSelectDatabase { get; set; }
		public string ConnectionString { get { throw new NotImplementedException(); } }
		public FormSqlConnection() { throw new NotImplementedException(); }
	}
}
