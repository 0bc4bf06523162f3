using System.Runtime.InteropServices;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.CommCtrl
{
	/// <summary>
	/// The range of items a virtual list view is about to show, so that they can be cached.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct NMLVCACHEHINT
	{
		public NMHDR hdr;
		public int iFrom;
		public int iTo;
	}
}
