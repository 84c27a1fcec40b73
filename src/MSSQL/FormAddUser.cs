// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;
using System.Windows.Forms;

namespace myOleDbExpress.MSSQL
{
	public class FormAddUser : Form
	{
		public RadioButton rbSQL = new RadioButton();
		public TextBox textBoxUsername = new TextBox();
		public TextBox textBoxPwd = new TextBox();
		public FormAddUser() { throw new NotImplementedException(); }
	}
}
