// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;
using System.Data.OleDb;
using System.Windows.Forms;

namespace myOleDbExpress.MSSQL
{
	public class SqlOpenFileDialog : Form
	{
		public ComboBox comboBoxFilter = new ComboBox();
		public SqlOpenFileDialog(OleDbConnection conn, int mode) { throw new NotImplementedException(); }
		public string SelectedDirectory { get { throw new NotImplementedException(); } }
		public string SelectedFile { get { throw new NotImplementedException(); } }
	}
}
