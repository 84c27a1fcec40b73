using System.Windows.Forms;

namespace myOleDbExpress.DataGridBoundCombo
{
	/// <summary>
	/// The combo box of DataGridComboBoxColumn: its key-up messages are not passed on to the grid,
	/// which would otherwise act on them (e.g. move to another cell) while the list is in use.
	/// </summary>
	public class NoKeyUpComboBox : ComboBox
	{
		private const int WM_KEYUP = 0x101;

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_KEYUP)
				return;
			base.WndProc(ref m);
		}
	}
}
