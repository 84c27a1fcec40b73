// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;

namespace myOleDbExpress.AD
{
	public class DSObjectPicker : IDsObjectPicker
	{
		public void Initialize(ref DSOP_INIT_INFO pInitInfo) { throw new NotImplementedException(); }
		public void InvokeDialog(IntPtr HWND, out IDataObject lpDataObject) { throw new NotImplementedException(); }
	}
}
