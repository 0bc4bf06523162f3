using System;
using System.Runtime.InteropServices;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
	/// <summary>
	/// The shell's auto-completion of file names in an edit field, and finding the edit child of
	/// a combo box.
	/// </summary>
	internal static class AutoComplete
	{
		[DllImport("shlwapi.dll")]
		public static extern int SHAutoComplete(IntPtr hwndEdit, AutoCompleteFlags flags);

		/// <summary>
		/// A child window by its window class. Off Windows (Mono's Windows Forms on X11) a control's windows have no
		/// Win32 window classes, so there is no such child: none is found.
		/// </summary>
		public static IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, IntPtr lpszWindow)
		{
			return User32.NativeWindows ? FindWindowExNative(hwndParent, hwndChildAfter, lpszClass, lpszWindow) : IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "FindWindowEx", CharSet = CharSet.Auto)]
		static extern IntPtr FindWindowExNative(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, IntPtr lpszWindow);
	}
}
