using System;
using System.Runtime.InteropServices;
namespace myOleDbExpress.AD
{
	/// <summary>
	/// One picked account: its name, its ADs path and its class name in lower case.
	/// </summary>
	public struct ADObject
	{
		public string Name;
		public string UPN;
		public string ClassName;
	}

	/// <summary>
	/// The object picker's interface: set up the scopes, then show the dialog, which hands back
	/// the selection list, or null when cancelled.
	/// </summary>
	[ComImport, Guid("0c87e64e-3b7a-11d2-b9e0-00c04fd8dbf7"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IDsObjectPicker
	{
		void Initialize(ref DSOP_INIT_INFO pInitInfo);
		void InvokeDialog(IntPtr hwndParent, out IDataObject lpDataObject);
	}

	/// <summary>
	/// The one member of the data object that the selection list is read through.
	/// </summary>
	[ComImport, Guid("0000010e-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IDataObject
	{
		void GetData(ref FORMATETC pFormatEtc, ref STGMEDIUM b);
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct DSOP_INIT_INFO
	{
		public uint cbSize;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwzTargetComputer;
		public uint cDsScopeInfos;
		public IntPtr aDsScopeInfos;
		public uint flOptions;
		public uint cAttributesToFetch;
		public IntPtr apwzAttributeNames;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct DSOP_SCOPE_INIT_INFO
	{
		public uint cbSize;
		public uint flType;
		public uint flScope;
		public DSOP_FILTER_FLAGS FilterFlags;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwzDcName;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwzADsPath;
		public int hr;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct DSOP_FILTER_FLAGS
	{
		public DSOP_UPLEVEL_FILTER_FLAGS Uplevel;
		public uint flDownlevel;
	}

	/// <summary>
	/// Only flBothModes is set; the two mode-only fields keep the struct's size.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DSOP_UPLEVEL_FILTER_FLAGS
	{
		public uint flBothModes;
		public uint flMixedModeOnly;
		public uint flNativeModeOnly;
	}

	/// <summary>
	/// One entry of the selection list; pvarFetchedAttributes points at the fetched attributes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct DS_SELECTION
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwzName;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwzADsPath;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwzClass;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwzUPN;
		public IntPtr pvarFetchedAttributes;
		public uint flScopeType;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct STGMEDIUM
	{
		public uint tymed;
		public IntPtr hGlobal;
		[MarshalAs(UnmanagedType.IUnknown)]
		public object pUnkForRelease;
	}

	/// <summary>
	/// cfFormat is a 16-bit clipboard format in the native struct; held here as an int, whose
	/// upper half lies in the padding before ptd.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct FORMATETC
	{
		public int cfFormat;
		public IntPtr ptd;
		public uint dwAspect;
		public int lindex;
		public uint tymed;
	}
}
