/*
 * Wraps gdi32 entry points for off-screen drawing plus a colour helper: a memory DC and bitmap
 * come from CreateCompatibleDC and CreateCompatibleBitmap, objects are put in with SelectObject,
 * colours are set from ToColorRef values, and each created handle is freed with DeleteObject or
 * DeleteDC.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
	/// <summary>
	/// The GDI calls the program draws with: memory device contexts, bitmaps, brushes, colours and
	/// text metrics.
	/// </summary>
	public static class Gdi32
	{
		[Flags]
		public enum DrawTextFormatFlags
		{
			/// <summary>
			/// DT_TOP and DT_LEFT are zero, so they are the defaults and a bit test can never find
			/// them.
			/// </summary>
			DT_TOP = 0x0000,
			DT_LEFT = 0x0000,
			DT_CENTER = 0x0001,
			DT_RIGHT = 0x0002,
			DT_VCENTER = 0x0004,
			DT_BOTTOM = 0x0008,
			DT_WORDBREAK = 0x0010,
			DT_SINGLELINE = 0x0020,
			DT_NOCLIP = 0x0100,
			DT_NOPREFIX = 0x0800,
			DT_END_ELLIPSIS = 0x8000,
			DT_WORD_ELLIPSIS = 0x40000
		}

		/// <summary>
		/// Field order and sizes must match the native structure, because it is marshalled
		/// sequentially.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct TEXTMETRIC
		{
			public int tmHeight;
			public int tmAscent;
			public int tmDescent;
			public int tmInternalLeading;
			public int tmExternalLeading;
			public int tmAveCharWidth;
			public int tmMaxCharWidth;
			public int tmWeight;
			public int tmOverhang;
			public int tmDigitizedAspectX;
			public int tmDigitizedAspectY;
			public char tmFirstChar;
			public char tmLastChar;
			public char tmDefaultChar;
			public char tmBreakChar;
			public byte tmItalic;
			public byte tmUnderlined;
			public byte tmStruckOut;
			public byte tmPitchAndFamily;
			public byte tmCharSet;
		}

		/// <summary>The COLORREF (0x00BBGGRR) of the colour.</summary>
		public static int ToColorRef(Color color)
		{
			// Red goes to the low byte, green to the next and blue to the third, and alpha is
			// dropped: R 0x12, G 0x34, B 0x56 give 0x563412.
			return color.R | (color.G << 8) | (color.B << 16);
		}

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int width, int height);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateSolidBrush(int colorRef);

		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr gdiObject);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr gdiObject);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern int SetTextColor(IntPtr hdc, int colorRef);

		[DllImport("gdi32.dll")]
		public static extern int SetBkColor(IntPtr hdc, int colorRef);
	}
}
