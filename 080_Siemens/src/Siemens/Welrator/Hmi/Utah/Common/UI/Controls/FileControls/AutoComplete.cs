using System;
using System.Runtime.InteropServices;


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

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, IntPtr lpszWindow);
	}
}
