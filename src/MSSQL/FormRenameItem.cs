// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;
using System.Data.OleDb;
using System.Windows.Forms;

namespace myOleDbExpress.MSSQL
{
	public class FormRenameItem : Form
	{
		public enum ItemType { database, TABLE_VIEW_Procedure }
		public FormRenameItem(OleDbConnection conn, string name, ItemType type) { throw new NotImplementedException(); }
	}
}
