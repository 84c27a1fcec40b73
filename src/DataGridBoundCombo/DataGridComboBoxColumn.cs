using System.Data;
using System.Windows.Forms;
using System.Drawing;
namespace myOleDbExpress.DataGridBoundCombo
{
	/// <summary>
	/// A combo box column for use in a DataGrid.
	/// </summary>
	public class DataGridComboBoxColumn : DataGridTextBoxColumn 
	{
		private CurrencyManager cm; // one per column so we can do multiple comboboxes
		private int iCurrentRow;
		private NoKeyUpComboBox comboBox;
		private ContextMenu comboCmenu;
		public ComboBox ComboBox { get { return comboBox; }}

		/// <summary>
		/// Initializes a new instance of the DataGridComboBoxColumn class.
		/// </summary>
		public DataGridComboBoxColumn()
		{
			cm = null;
			comboBox = new NoKeyUpComboBox();
			comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			comboCmenu = new ContextMenu();
			comboCmenu.Popup += new System.EventHandler(cmenu_Popup);
			comboBox.ContextMenu = comboCmenu;
			comboBox.Leave += new System.EventHandler(comboBox_Leave);
			comboBox.SelectionChangeCommitted += new System.EventHandler(comboBox_SelectionChangeCommitted);
			// A key typed into the list picks an item too; Mono raises SelectionChangeCommitted only for the mouse.
			comboBox.KeyPress += new KeyPressEventHandler(comboBox_SelectionChangeCommitted);
		}
		private void cmenu_Popup(object sender, System.EventArgs e)
		{
			comboCmenu.MenuItems.Clear();
			try
			{
				// The column menu is built only when DataSource is a DataTable. Any other source
				// throws the cast, and the catch leaves the menu empty.
				System.Data.DataTable dt1 = (System.Data.DataTable)comboBox.DataSource;
				MenuItem m1;
				foreach(System.Data.DataColumn dc1 in dt1.Columns)
				{
					m1 = comboCmenu.MenuItems.Add(dc1.ColumnName);
					m1.Click += new System.EventHandler(comboCmenuItem_Click);
					if(dc1.ColumnName == comboBox.DisplayMember){m1.Checked = true;}
				}
			}
			catch{}
		}
		private void comboCmenuItem_Click(object sender, System.EventArgs e)
		{
			// Changing DisplayMember changes what every cell in this column shows, so the whole
			// grid is repainted.
			comboBox.DisplayMember = ((MenuItem)sender).Text;
			this.DataGridTableStyle.DataGrid.Refresh();
		}
		/// <summary>
		/// Prepare the drop-down list for editing purposes and display it over the current cell.
		/// </summary>
		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
			base.Edit(source, rowNum, bounds, readOnly, instantText, cellIsVisible);

			if(!readOnly)
			{
				if (cellIsVisible)
				{
					iCurrentRow = rowNum;
					cm = source;
					// These handlers are added on every editable, visible edit and removed in
					// comboBox_Leave. Each Edit call without a Leave in between adds one more
					// subscription.
					this.DataGridTableStyle.DataGrid.Scroll += new System.EventHandler(DataGrid_Scroll_or_DataSourceChanged);
					this.DataGridTableStyle.DataGrid.DataSourceChanged += new System.EventHandler(DataGrid_Scroll_or_DataSourceChanged);
			
					comboBox.Parent = TextBox.Parent;

					Rectangle r = this.DataGridTableStyle.DataGrid.GetCurrentCellBounds();
					comboBox.Location = r.Location;
					// Two pixels wider than the text box so the combo covers the whole cell
					// border.
					comboBox.Size = new Size(TextBox.Size.Width + 2, comboBox.Size.Height);
					// Selects the item whose text matches the cell's display text. The result is
					// -1, meaning no selection, when nothing matches.
					comboBox.SelectedIndex = comboBox.FindStringExact(TextBox.Text);

					comboBox.Show();
					comboBox.BringToFront();
					comboBox.Focus();
				}
			}
		}

		/// <summary>
		/// Gets the value of the cell. Needed to display the value in the grid.
		/// </summary>
		protected override object GetColumnValueAtRow(CurrencyManager source, int rowNum)
		{	//get the linking ValueMember value from the base class's grid
			object baseobject = base.GetColumnValueAtRow(source, rowNum);
			// then use it to get the DisplayMember value.
			CurrencyManager cm = (CurrencyManager)this.DataGridTableStyle.DataGrid.BindingContext[comboBox.DataSource];

			DataView dv = (DataView)cm.List;
			int n=0;
			for(n=0;n<dv.Count;n++){
				// Searches the lookup list for the row whose ValueMember equals the stored key.
				// The search is linear, so it runs once per cell paint, and baseobject must not be
				// null.
				if(baseobject.Equals(dv[n][comboBox.ValueMember])) break;
			}
			if(n<dv.Count){
				return dv[n][comboBox.DisplayMember];}
			else{
				// A key with no matching lookup row is shown as an empty cell.
				return System.DBNull.Value;
			}
		}

		/// <summary>
		/// Needed to set the height of the cell.
		/// </summary>
		protected override int GetMinimumHeight()
		{
			return System.Math.Max(base.GetMinimumHeight(), comboBox.Height);
		}

		/// <summary>
		/// Necessary to set the height of the cell.
		/// </summary>
		protected override int GetPreferredHeight(Graphics g, object value)
		{
			return System.Math.Max(base.GetPreferredHeight(g, value), comboBox.Height);
		}

		/// <summary>
		/// Set the value of the cell.
		/// </summary>
		protected override void SetColumnValueAtRow(CurrencyManager source, int rowNum, object value)
		{	// first save the DisplayMember value
			object baseobject = value;
			// then use it to get the lined ValueMember value
			CurrencyManager cm = (CurrencyManager)this.DataGridTableStyle.DataGrid.BindingContext[comboBox.DataSource];
			DataView dv = (DataView)cm.List;
			int n=0;
			for(n=0;n<dv.Count;n++){
				// Maps the chosen display text back to its key. If two lookup rows share a display
				// value, the first one wins.
				if(baseobject.Equals(dv[n][comboBox.DisplayMember])) break;
			}
			if(n<dv.Count){baseobject = dv[n][comboBox.ValueMember];}
			else{baseobject = System.DBNull.Value;}
			
			// The write to the grid's source is done inside a try, so a failure such as a
			// constraint violation leaves the cell value unchanged.
			try{// then set the linked grid value to it.
				base.SetColumnValueAtRow(source, rowNum, baseobject);}
			catch{}
		}

		/// <summary>
		/// Set the column value when the cell is empty.
		/// </summary>
		protected override void EnterNullValue()
		{
			comboBox.SelectedItem = null;
			base.EnterNullValue();
		}

		/// <summary>
		/// Hides the combo, because it is placed by absolute cell bounds and would be left over the
		/// wrong cell after a scroll or a rebind.
		/// </summary>
		private void DataGrid_Scroll_or_DataSourceChanged(object sender, System.EventArgs e)
		{
			comboBox.Hide();
		}

		private void comboBox_Leave(object sender, System.EventArgs e)
		{
			this.Invalidate();
			comboBox.Hide();
			this.DataGridTableStyle.DataGrid.Scroll -= new System.EventHandler(DataGrid_Scroll_or_DataSourceChanged);
			this.DataGridTableStyle.DataGrid.DataSourceChanged -= new System.EventHandler(DataGrid_Scroll_or_DataSourceChanged);
		}

		private void comboBox_SelectionChangeCommitted(object sender, System.EventArgs e)
		{//when user makes cmbox selection, call event handler in grid to commit the edit to the grid's value source.
			System.Data.DataRowView drv = (System.Data.DataRowView)comboBox.SelectedItem;
			// Marks the cell as being edited first, so the grid treats the new value as a pending
			// edit to commit.
			base.ColumnStartedEditing((Control)sender);
			if(drv != null)
			{
				object o = drv.Row[comboBox.DisplayMember];
				SetColumnValueAtRow(cm,iCurrentRow, o);
				// Restores the selection after SetColumnValueAtRow, keeping the picked row shown
				// in the combo.
				comboBox.SelectedItem = drv;
			}
		}
	}// end of class
}
