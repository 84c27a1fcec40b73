// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System.Windows.Forms;

namespace myOleDbExpress.DataGridBoundCombo
{
	public class NoKeyUpComboBox : ComboBox
	{
	}
}
