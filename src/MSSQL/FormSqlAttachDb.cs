// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;
using System.Windows.Forms;

namespace myOleDbExpress.MSSQL
{
	public class FormSqlAttachDb : Form
	{
		public SqlOpenFileDialog sfod;
		public TextBox textBoxDbName = new TextBox();
		public ListBox ListFiles = new ListBox();
		public FormSqlAttachDb() { throw new NotImplementedException(); }
	}
}
