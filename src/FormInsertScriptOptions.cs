// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace myOleDbExpress
{
	public enum IdentityHandling { GenerateIdentityInsert, SkipIdentityColumns, AsIs }

	public class FormInsertScriptOptions : Form
	{
		public static FormInsertScriptOptions PublicInstance { get { throw new NotImplementedException(); } }
		public CheckBox chbTrim = new CheckBox();
		public void SetupSortForTable(DataRow[] columns) { throw new NotImplementedException(); }
		public string OrderByClausule { get { throw new NotImplementedException(); } }
		public Encoding SelectedEncoding { get { throw new NotImplementedException(); } }
		public bool TopXDefined { get { throw new NotImplementedException(); } }
		public int TopXItems { get { throw new NotImplementedException(); } }
		public IdentityHandling SelectedIdentityHandling { get { throw new NotImplementedException(); } }
		public bool SelectedColDef { get { throw new NotImplementedException(); } }
	}
}
