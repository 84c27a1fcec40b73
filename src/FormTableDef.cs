// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;
using System.Data;
using System.Windows.Forms;

namespace myOleDbExpress
{
	public class FormTableDef : Form
	{
		public enum CreateType { Table, View }
		public TextBox tbTableName = new TextBox();
		public ComboBox comboBoxPK = new ComboBox();
		public TextBox textBoxScript = new TextBox();
		public DataSetStructs DataSetTableDef = new DataSetStructs();
		public FormTableDef(DataSet dsSchema, CreateType type) { throw new NotImplementedException(); }
	}
}
