/*
 * Shows the Windows Active Directory object picker dialog and turns what the user picked into
 * ADObject values. ShowObjectPicker builds and initializes the picker, runs it modally and hands
 * the returned data object to ProcessSelections. That method reads a DS_SELECTION_LIST out of an
 * HGLOBAL and copies each entry's name, path and lower-cased class. The flag classes name the bits
 * that the hex literals in Initialize combine.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace myOleDbExpress.AD
{
	public class ObjectPickerWrapper
	{
		/// <summary>
		/// Calls Initialize, InvokeDialog and ProcessSelections in that order. If InvokeDialog
		/// leaves ppdoSelections null, the result is null rather than an empty array.
		/// </summary>
		public myOleDbExpress.AD.ADObject[] ShowObjectPicker(IntPtr parentHandle)
		{
			IDataObject ppdoSelections = null;
			IDsObjectPicker objectPicker = this.Initialize();
			objectPicker.InvokeDialog(parentHandle, out ppdoSelections);
			return this.ProcessSelections(ppdoSelections);
		}
		private IDsObjectPicker Initialize()
		{
			var dsObjectPicker = new myOleDbExpress.AD.DSObjectPicker();
			var objectPicker = (IDsObjectPicker)dsObjectPicker;
			// Two scopes are set up: the enterprise domain with the global catalog, and the local
			// target computer. Both offer users and groups.
			var objScopes = new myOleDbExpress.AD.DSOP_SCOPE_INIT_INFO[2];
			// setup for the enterprise domain and global catalog scope
			objScopes[0].cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(myOleDbExpress.AD.DSOP_SCOPE_INIT_INFO));
			// Matches the constants below: ENTERPRISE_DOMAIN 8 | GLOBAL_CATALOG 16 = 24 = 0x18.
			objScopes[0].flType = 0x18U;// =DSOP_SCOPE_TYPE_ENTERPRISE_DOMAIN | DSOP_SCOPE_TYPE_GLOBAL_CATALOG
			objScopes[0].flScope = 0xC1U;//DSOP_SCOPE_FLAG_DEFAULT_FILTER_USERS | DSOP_SCOPE_FLAG_DEFAULT_FILTER_GROUPS |
							//DSOP_SCOPE_FLAG_STARTING_SCOPE
			objScopes[0].FilterFlags.Uplevel.flBothModes = 0xC3u;
					// DSOP_FILTER_INCLUDE_ADVANCED_VIEW | DSOP_FILTER_USERS | DSOP_FILTER_GLOBAL_GROUPS_DL | DSOP_FILTER_GLOBAL_GROUPS_SE
			objScopes[0].FilterFlags.flDownlevel = 0x80000005u;
					// DSOP_DOWNLEVEL_FILTER_GLOBAL_GROUPS | DSOP_DOWNLEVEL_FILTER_USERS
			objScopes[0].pwzADsPath = null;
			objScopes[0].pwzDcName = null;
			// hr is an output the picker fills in for each scope, so it starts at zero.
			objScopes[0].hr = 0;

			// setup for the target computer scope
			objScopes[1].cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(myOleDbExpress.AD.DSOP_SCOPE_INIT_INFO));
			objScopes[1].flType = 0x00000001U;
						// DSOP_SCOPE_TYPE_TARGET_COMPUTER
			objScopes[1].flScope = 0x000000C0U;
						// DSOP_SCOPE_FLAG_DEFAULT_FILTER_USERS | DSOP_SCOPE_FLAG_DEFAULT_FILTER_GROUPS
			objScopes[1].FilterFlags.Uplevel.flBothModes = 0x000000C3U;
						// DSOP_FILTER_INCLUDE_ADVANCED_VIEW | DSOP_FILTER_USERS | DSOP_FILTER_GLOBAL_GROUPS_DL | DSOP_FILTER_GLOBAL_GROUPS_SE
			objScopes[1].FilterFlags.flDownlevel = 0x80000005U;
						// DSOP_DOWNLEVEL_FILTER_GLOBAL_GROUPS | DSOP_DOWNLEVEL_FILTER_USERS
			objScopes[1].pwzADsPath = null;
			objScopes[1].pwzDcName = null;
			objScopes[1].hr = 0;

			// The picker expects aDsScopeInfos to point at one contiguous array, so room for both
			// structures is taken in one block.
			System.IntPtr pScopes = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(myOleDbExpress.AD.DSOP_SCOPE_INIT_INFO)) * 2);
			// The last argument is false: the block comes fresh from AllocHGlobal, not cleared, so
			// there is nothing in it to destroy before copying.
			System.Runtime.InteropServices.Marshal.StructureToPtr(objScopes[0], pScopes, false);
			// The second structure goes exactly one marshaled structure size past the first, as an
			// element in that array.
			System.Runtime.InteropServices.Marshal.StructureToPtr(objScopes[1], pScopes + System.Runtime.InteropServices.Marshal.SizeOf(typeof(myOleDbExpress.AD.DSOP_SCOPE_INIT_INFO)), false);
			DSOP_INIT_INFO iInfo = new DSOP_INIT_INFO();
			iInfo.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(iInfo);
			iInfo.pwzTargetComputer = null;
			// The count given here must equal the number of structures written into pScopes.
			iInfo.cDsScopeInfos = 2U;
			iInfo.aDsScopeInfos = pScopes;
			// DSOP_FLAG_MULTISELECT (1) is not included, so the dialog lets the user pick a single
			// object.
			iInfo.flOptions = 2U; // DSOP_FLAG_SKIP_TARGET_COMPUTER_DC_CHECK;
			// No extra attributes are requested, so each selection carries only its name, path and
			// class.
			iInfo.cAttributesToFetch = 0U;
			iInfo.apwzAttributeNames = System.IntPtr.Zero;

			objectPicker.Initialize(ref iInfo);
			// Initialize keeps its own copy of the scopes, so their block is freed here.
			System.Runtime.InteropServices.Marshal.FreeHGlobal(pScopes);
			return objectPicker;
		}
		private myOleDbExpress.AD.ADObject[] ProcessSelections(IDataObject dataObj)
		{
			if (dataObj == null)
			{
				return null;
			}
			myOleDbExpress.AD.ADObject[] data = null;
			STGMEDIUM stg = default(STGMEDIUM);
			stg.tymed = 1u;
			stg.hGlobal = System.IntPtr.Zero;
			stg.pUnkForRelease = null;
			FORMATETC formatetc = default(FORMATETC);
			// GetFormat registers the named clipboard format, or looks it up, and returns its id.
			// The picker's data object answers to that id.
			formatetc.cfFormat = System.Windows.Forms.DataFormats.GetFormat("CFSTR_DSOP_DS_SELECTION_LIST").Id;
			formatetc.ptd = System.IntPtr.Zero;
			formatetc.dwAspect = 1u;
			formatetc.lindex = -1;
			formatetc.tymed = 1u;
			// The selection list is read from stg.hGlobal below, so the medium asked for and
			// returned is an HGLOBAL.
			dataObj.GetData(ref formatetc, ref stg);
			// The selection list arrives as an HGLOBAL. It must be locked to get a readable
			// pointer, and the finally block unlocks and releases it even if a read throws.
			IntPtr hGlobal = myOleDbExpress.AD.PInvoke.GlobalLock(stg.hGlobal);
			try
			{
				IntPtr ptr = hGlobal;
				// The list starts with the item count, which decides the size of the result array.
				// A count of zero or less leaves data null.
				int count = Marshal.ReadInt32(ptr);
				if (count > 0)
				{
					data = new myOleDbExpress.AD.ADObject[count];
					// Skips the list header: the item count and the fetched-attribute count, two
					// 32-bit values. The first DS_SELECTION entry follows them.
					ptr = ptr + Marshal.SizeOf(typeof(uint)) * 2;
					for (int i = 0; i < count; i++)
					{
						myOleDbExpress.AD.DS_SELECTION sel = (myOleDbExpress.AD.DS_SELECTION)Marshal.PtrToStructure(ptr, typeof(myOleDbExpress.AD.DS_SELECTION));
						// The entry's strings lie inside the selection list's block, so none is
						// freed on its own.
						ptr = ptr + Marshal.SizeOf(typeof(myOleDbExpress.AD.DS_SELECTION));
						data[i] = default(myOleDbExpress.AD.ADObject);
						data[i].Name = sel.pwzName;
						// The UPN field receives the entry's ADsPath, not a separately fetched
						// user principal name.
						data[i].UPN = sel.pwzADsPath;
						data[i].ClassName = sel.pwzClass.ToLower();
					}
				}
			}
			finally
			{
				// Unlock comes before ReleaseStgMedium, because the release frees the HGLOBAL that
				// the lock refers to.
				myOleDbExpress.AD.PInvoke.GlobalUnlock(hGlobal);
				myOleDbExpress.AD.PInvoke.ReleaseStgMedium(ref stg);
			}
			return data;
		}
	}
	/// <summary>
	/// Lock, unlock and release calls for the HGLOBAL that holds the picker's selection list.
	/// </summary>
	public class PInvoke
	{
		[System.Runtime.InteropServices.DllImport("ole32.dll")]
		public static extern void ReleaseStgMedium(ref STGMEDIUM pmedium);
		[System.Runtime.InteropServices.DllImport("Kernel32.dll")]
		public static extern IntPtr GlobalLock(IntPtr hMem);
		[System.Runtime.InteropServices.DllImport("Kernel32.dll")]
		public static extern bool GlobalUnlock(IntPtr hMem);
	}
	/// <summary>
	/// Scope type bits for flType. Each one is a single power of two, so scopes are combined with
	/// OR.
	/// </summary>
	public class DSOP_SCOPE_TYPE_FLAGS
	{
		public const uint DSOP_SCOPE_TYPE_TARGET_COMPUTER = 1u;
		public const uint DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN = 2u;
		public const uint DSOP_SCOPE_TYPE_DOWNLEVEL_JOINED_DOMAIN = 4u;
		public const uint DSOP_SCOPE_TYPE_ENTERPRISE_DOMAIN = 8u;
		public const uint DSOP_SCOPE_TYPE_GLOBAL_CATALOG = 16u;
		public const uint DSOP_SCOPE_TYPE_EXTERNAL_UPLEVEL_DOMAIN = 32u;
		public const uint DSOP_SCOPE_TYPE_EXTERNAL_DOWNLEVEL_DOMAIN = 64u;
		public const uint DSOP_SCOPE_TYPE_WORKGROUP = 128u;
		public const uint DSOP_SCOPE_TYPE_USER_ENTERED_UPLEVEL_SCOPE = 256u;
		public const uint DSOP_SCOPE_TYPE_USER_ENTERED_DOWNLEVEL_SCOPE = 512u;
	}
	/// <summary>
	/// Bits for DSOP_INIT_INFO.flOptions. Initialize uses 2, which skips the domain-controller
	/// check on the target computer.
	/// </summary>
	public class DSOP_INIT_INFO_FLAGS
	{
		public const uint DSOP_FLAG_MULTISELECT = 1u;
		public const uint DSOP_FLAG_SKIP_TARGET_COMPUTER_DC_CHECK = 2u;
	}
	/// <summary>
	/// Bits for flScope. Initialize's 0xC1 is DEFAULT_FILTER_USERS 64 | DEFAULT_FILTER_GROUPS 128 |
	/// STARTING_SCOPE 1.
	/// </summary>
	public class DSOP_SCOPE_INIT_INFO_FLAGS
	{
		public const uint DSOP_SCOPE_FLAG_STARTING_SCOPE = 1u;
		public const uint DSOP_SCOPE_FLAG_WANT_PROVIDER_WINNT = 2u;
		public const uint DSOP_SCOPE_FLAG_WANT_PROVIDER_LDAP = 4u;
		public const uint DSOP_SCOPE_FLAG_WANT_PROVIDER_GC = 8u;
		public const uint DSOP_SCOPE_FLAG_WANT_SID_PATH = 16u;
		public const uint DSOP_SCOPE_FLAG_WANT_DOWNLEVEL_BUILTIN_PATH = 32u;
		public const uint DSOP_SCOPE_FLAG_DEFAULT_FILTER_USERS = 64u;
		public const uint DSOP_SCOPE_FLAG_DEFAULT_FILTER_GROUPS = 128u;
		public const uint DSOP_SCOPE_FLAG_DEFAULT_FILTER_COMPUTERS = 256u;
		public const uint DSOP_SCOPE_FLAG_DEFAULT_FILTER_CONTACTS = 512u;
	}
	/// <summary>
	/// Uplevel filter bits. Initialize's 0xC3 is INCLUDE_ADVANCED_VIEW 1 | USERS 2 |
	/// GLOBAL_GROUPS_DL 64 | GLOBAL_GROUPS_SE 128.
	/// </summary>
	public class DSOP_FILTER_FLAGS_FLAGS
	{
		public const uint DSOP_FILTER_INCLUDE_ADVANCED_VIEW = 1u;
		public const uint DSOP_FILTER_USERS = 2u;
		public const uint DSOP_FILTER_BUILTIN_GROUPS = 4u;
		public const uint DSOP_FILTER_WELL_KNOWN_PRINCIPALS = 8u;
		public const uint DSOP_FILTER_UNIVERSAL_GROUPS_DL = 16u;
		public const uint DSOP_FILTER_UNIVERSAL_GROUPS_SE = 32u;
		public const uint DSOP_FILTER_GLOBAL_GROUPS_DL = 64u;
		public const uint DSOP_FILTER_GLOBAL_GROUPS_SE = 128u;
		public const uint DSOP_FILTER_DOMAIN_LOCAL_GROUPS_DL = 256u;
		public const uint DSOP_FILTER_DOMAIN_LOCAL_GROUPS_SE = 512u;
		public const uint DSOP_FILTER_CONTACTS = 1024u;
		public const uint DSOP_FILTER_COMPUTERS = 2048u;
	}
	/// <summary>
	/// Every downlevel value sets the top bit 0x80000000 plus one lower bit, so OR-ing several
	/// keeps that top bit. For example, USERS 0x80000001 | GLOBAL_GROUPS 0x80000004 gives the
	/// 0x80000005 used in Initialize.
	/// </summary>
	public class DSOP_DOWNLEVEL_FLAGS
	{
		public const uint DSOP_DOWNLEVEL_FILTER_USERS = 2147483649u;
		public const uint DSOP_DOWNLEVEL_FILTER_LOCAL_GROUPS = 2147483650u;
		public const uint DSOP_DOWNLEVEL_FILTER_GLOBAL_GROUPS = 2147483652u;
		public const uint DSOP_DOWNLEVEL_FILTER_COMPUTERS = 2147483656u;
		public const uint DSOP_DOWNLEVEL_FILTER_WORLD = 2147483664u;
		public const uint DSOP_DOWNLEVEL_FILTER_AUTHENTICATED_USER = 2147483680u;
		public const uint DSOP_DOWNLEVEL_FILTER_ANONYMOUS = 2147483712u;
		public const uint DSOP_DOWNLEVEL_FILTER_BATCH = 2147483776u;
		public const uint DSOP_DOWNLEVEL_FILTER_CREATOR_OWNER = 2147483904u;
		public const uint DSOP_DOWNLEVEL_FILTER_CREATOR_GROUP = 2147484160u;
		public const uint DSOP_DOWNLEVEL_FILTER_DIALUP = 2147484672u;
		public const uint DSOP_DOWNLEVEL_FILTER_INTERACTIVE = 2147485696u;
		public const uint DSOP_DOWNLEVEL_FILTER_NETWORK = 2147487744u;
		public const uint DSOP_DOWNLEVEL_FILTER_SERVICE = 2147491840u;
		public const uint DSOP_DOWNLEVEL_FILTER_SYSTEM = 2147500032u;
		public const uint DSOP_DOWNLEVEL_FILTER_EXCLUDE_BUILTIN_GROUPS = 2147516416u;
		public const uint DSOP_DOWNLEVEL_FILTER_TERMINAL_SERVER = 2147549184u;
		public const uint DSOP_DOWNLEVEL_FILTER_ALL_WELLKNOWN_SIDS = 2147614720u;
		public const uint DSOP_DOWNLEVEL_FILTER_LOCAL_SERVICE = 2147745792u;
		public const uint DSOP_DOWNLEVEL_FILTER_NETWORK_SERVICE = 2148007936u;
		public const uint DSOP_DOWNLEVEL_FILTER_REMOTE_LOGON = 2148532224u;
	}
	/// <summary>
	/// Named COM result codes: zero for success, one for success with a false outcome, and a
	/// negative value for not implemented.
	/// </summary>
	public class HRESULT
	{
		public const int S_OK = 0;
		public const int S_FALSE = 1;
		public const int E_NOTIMPL = -2147467263;
	}
	public class CLIPBOARD_FORMAT
	{
		/// <summary>
		/// The same format name that ProcessSelections passes to DataFormats.GetFormat.
		/// </summary>
		public const string CFSTR_DSOP_DS_SELECTION_LIST = "CFSTR_DSOP_DS_SELECTION_LIST";
	}
}
