// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;
using System.Windows.Forms;

namespace myOleDbExpress.MSSQL
{
	public class FormCompareLogin : Form
	{
		public FormCompareLogin() { throw new NotImplementedException(); }
	}
}
