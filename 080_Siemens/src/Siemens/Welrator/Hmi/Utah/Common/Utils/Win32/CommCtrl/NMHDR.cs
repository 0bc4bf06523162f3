using System;
using System.Runtime.InteropServices;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.CommCtrl
{
	/// <summary>
	/// The header of a WM_NOTIFY message: the sending control and the notification code.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct NMHDR
	{
		public IntPtr hwndFrom;
		public IntPtr idFrom;
		public int codeNotify;
	}
}
