// Stand-in for the Windows object picker (DSObjectPicker): a plain dialog listing this machine's
// users (/etc/passwd) and groups (/etc/group), handing back a DS_SELECTION_LIST in global memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace myOleDbExpress.AD
{
	public class DSObjectPicker : IDsObjectPicker
	{
		private bool multiSelect;
		private bool showUsers;
		private bool showGroups;
		// The builtin, universal, global and domain local group filters, in both kinds.
		private const uint UplevelGroups = 0x3F4u;

		/// <summary>
		/// Of the init info this stub reads only the multiselect option and each scope's filter
		/// flags. The real picker also uses the scope types and the attributes to fetch.
		/// </summary>
		public void Initialize(ref DSOP_INIT_INFO pInitInfo)
		{
			multiSelect = (pInitInfo.flOptions & DSOP_INIT_INFO_FLAGS.DSOP_FLAG_MULTISELECT) != 0;
			showUsers = showGroups = false;
			int size = Marshal.SizeOf(typeof(DSOP_SCOPE_INIT_INFO));
			for (int i = 0; i < pInitInfo.cDsScopeInfos; i++)
			{
				var scope = (DSOP_SCOPE_INIT_INFO)Marshal.PtrToStructure(pInitInfo.aDsScopeInfos + i * size, typeof(DSOP_SCOPE_INIT_INFO));
				uint up = scope.FilterFlags.Uplevel.flBothModes;
				// Downlevel filters carry the high bit; the low bits 1, 2 and 4 are users, local
				// and global groups.
				uint down = scope.FilterFlags.flDownlevel & 0x7FFFFFFFu;
				showUsers |= (up & DSOP_FILTER_FLAGS_FLAGS.DSOP_FILTER_USERS) != 0 || (down & 1u) != 0;
				showGroups |= (up & UplevelGroups) != 0 || (down & 6u) != 0;
			}
		}

		public void InvokeDialog(IntPtr hwndParent, out IDataObject lpDataObject)
		{
			lpDataObject = null;
			using (var dlg = new PickerDialog(multiSelect))
			{
				if (showUsers) AddAccounts(dlg.listAccounts, "/etc/passwd", "user");
				if (showGroups) AddAccounts(dlg.listAccounts, "/etc/group", "group");
				IWin32Window owner = hwndParent == IntPtr.Zero ? null : Control.FromHandle(hwndParent);
				if (dlg.ShowDialog(owner) != DialogResult.OK || dlg.listAccounts.SelectedItems.Count == 0)
					return;
				var picked = new List<DS_SELECTION>();
				foreach (ListViewItem item in dlg.listAccounts.SelectedItems)
				{
					var sel = new DS_SELECTION();
					sel.pwzName = item.Text;
					sel.pwzADsPath = "WinNT://" + Environment.MachineName + "/" + item.Text;
					sel.pwzClass = (string)item.Tag;
					sel.flScopeType = DSOP_SCOPE_TYPE_FLAGS.DSOP_SCOPE_TYPE_TARGET_COMPUTER;
					picked.Add(sel);
				}
				lpDataObject = new SelectionData(picked);
			}
		}

		// Each line is "name:..." in both files; blank and comment lines are skipped.
		private static void AddAccounts(ListView list, string file, string className)
		{
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				int colon = line.IndexOf(':');
				if (colon <= 0 || line.StartsWith("#")) continue;
				var item = list.Items.Add(line.Substring(0, colon));
				item.SubItems.Add(className);
				item.Tag = className;
			}
		}

		/// <summary>
		/// The selection list as one global block: the item count, the fetched-attribute count
		/// (none), then the DS_SELECTION entries.
		/// </summary>
		private class SelectionData : IDataObject
		{
			private readonly IntPtr hGlobal;

			public SelectionData(List<DS_SELECTION> picked)
			{
				int entry = Marshal.SizeOf(typeof(DS_SELECTION));
				int head = sizeof(uint) * 2;
				hGlobal = Marshal.AllocHGlobal(head + entry * picked.Count);
				Marshal.WriteInt32(hGlobal, picked.Count);
				// The fetched-attribute count is always 0 here, whereas the real picker reports
				// the attributes requested in the init info.
				Marshal.WriteInt32(hGlobal, sizeof(uint), 0);
				for (int i = 0; i < picked.Count; i++)
					Marshal.StructureToPtr(picked[i], hGlobal + head + i * entry, false);
			}

			/// <summary>
			/// This stub hands back the same global block for any requested format. The real
			/// picker's data object answers only for its selection-list clipboard format.
			/// </summary>
			public void GetData(ref FORMATETC pFormatEtc, ref STGMEDIUM b)
			{
				b.tymed = 1u;
				b.hGlobal = hGlobal;
				b.pUnkForRelease = null;
			}
		}

		private class PickerDialog : Form
		{
			public ListView listAccounts;
			private Button buttonOK;
			private Button buttonCancel;

			public PickerDialog(bool multiSelect)
			{
				listAccounts = new ListView();
				buttonOK = new Button();
				buttonCancel = new Button();
				SuspendLayout();
				listAccounts.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				listAccounts.Location = new System.Drawing.Point(12, 12);
				listAccounts.Size = new System.Drawing.Size(360, 300);
				listAccounts.View = View.Details;
				listAccounts.FullRowSelect = true;
				listAccounts.HideSelection = false;
				listAccounts.MultiSelect = multiSelect;
				listAccounts.Columns.Add("Name", 220);
				listAccounts.Columns.Add("Type", 110);
				listAccounts.DoubleClick += (s, e) => { if (listAccounts.SelectedItems.Count > 0) DialogResult = DialogResult.OK; };
				buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				buttonOK.Location = new System.Drawing.Point(216, 322);
				buttonOK.Size = new System.Drawing.Size(75, 23);
				buttonOK.Text = "OK";
				buttonOK.DialogResult = DialogResult.OK;
				buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				buttonCancel.Location = new System.Drawing.Point(297, 322);
				buttonCancel.Size = new System.Drawing.Size(75, 23);
				buttonCancel.Text = "Cancel";
				buttonCancel.DialogResult = DialogResult.Cancel;
				AcceptButton = buttonOK;
				CancelButton = buttonCancel;
				ClientSize = new System.Drawing.Size(384, 357);
				Controls.Add(listAccounts);
				Controls.Add(buttonOK);
				Controls.Add(buttonCancel);
				FormBorderStyle = FormBorderStyle.SizableToolWindow;
				MinimizeBox = MaximizeBox = false;
				ShowInTaskbar = false;
				StartPosition = FormStartPosition.CenterScreen;
				Text = "Select Users or Groups";
				ResumeLayout(false);
			}
		}
	}
}
