// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;
using System.Windows.Forms;

namespace myOleDbExpress
{
	public class FormInputText : Form
	{
		public TextBox tbInput = new TextBox();
		public FormInputText() { throw new NotImplementedException(); }
	}
}
