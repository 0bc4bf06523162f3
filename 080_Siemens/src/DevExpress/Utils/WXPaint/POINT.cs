/*
 * Declares a sequential-layout struct of two ints, X then Y, laid out like the Win32 POINT for
 * interop.
 */
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Drawing.Imaging;
namespace DevExpress.Utils.WXPaint {
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	internal struct POINT {
		public int X;
		public int Y;
	}
}
