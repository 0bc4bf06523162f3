using System;
using System.Runtime.InteropServices;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.CommCtrl
{
	/// <summary>
	/// A list view item as the list view messages take it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct LVITEM
	{
		public int mask;
		public int iItem;
		public int iSubItem;
		public int state;
		public int stateMask;
		public string pszText;
		public int cchTextMax;
		public int iImage;
		public IntPtr lParam;
		public int iIndent;
		public int iGroupId;
		public int cColumns;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public uint[] puColumns;
	}
}
