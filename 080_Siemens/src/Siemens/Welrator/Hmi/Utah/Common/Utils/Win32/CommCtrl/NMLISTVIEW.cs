using System;
using System.Drawing;
using System.Runtime.InteropServices;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.CommCtrl
{
	/// <summary>
	/// A list view notification about an item (e.g. the start of a drag).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct NMLISTVIEW
	{
		public NMHDR hdr;
		public int iItem;
		public int iSubItem;
		public uint uNewState;
		public uint uOldState;
		public uint uChanged;
		public Point ptAction;
		public IntPtr lParam;
	}
}
