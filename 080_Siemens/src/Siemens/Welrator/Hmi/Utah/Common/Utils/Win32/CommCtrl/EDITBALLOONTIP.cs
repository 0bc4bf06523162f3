using System.Runtime.InteropServices;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.CommCtrl
{
	/// <summary>
	/// The balloon tip an edit control shows (EM_SHOWBALLOONTIP).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct EDITBALLOONTIP
	{
		public int cbStruct;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pszTitle;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pszText;
		public int ttiIcon;
	}
}
