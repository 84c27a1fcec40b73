// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;
using System.Runtime.InteropServices;

namespace myOleDbExpress.AD
{
	public struct ADObject { public string Name; public string UPN; public string ClassName; }
	public struct DSOP_UPLEVEL_FILTER_FLAGS { public uint flBothModes; public uint flMixedModeOnly; public uint flNativeModeOnly; }
	public struct DSOP_FILTER_FLAGS { public DSOP_UPLEVEL_FILTER_FLAGS Uplevel; public uint flDownlevel; }
	public struct DSOP_SCOPE_INIT_INFO { public uint cbSize; public uint flType; public uint flScope; public DSOP_FILTER_FLAGS FilterFlags; public string pwzDcName; public string pwzADsPath; public uint hr; }
	public struct DSOP_INIT_INFO { public uint cbSize; public string pwzTargetComputer; public uint cDsScopeInfos; public IntPtr aDsScopeInfos; public uint flOptions; public uint cAttributesToFetch; public IntPtr apwzAttributeNames; }
	public struct DS_SELECTION { public string pwzName; public string pwzADsPath; public string pwzClass; public string pwzUPN; public IntPtr pvarFetchedAttributes; public uint flScopeType; }
	public struct STGMEDIUM { public uint tymed; public IntPtr hGlobal; public object pUnkForRelease; }
	public struct FORMATETC { public int cfFormat; public IntPtr ptd; public uint dwAspect; public int lindex; public uint tymed; }
	public interface IDataObject { void GetData(ref FORMATETC pFormatEtc, ref STGMEDIUM b); }
	public interface IDsObjectPicker
	{
		void Initialize(ref DSOP_INIT_INFO pInitInfo);
		void InvokeDialog(IntPtr HWND, out IDataObject lpDataObject);
	}
}
