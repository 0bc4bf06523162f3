/*
 * Gathers Win32 constants as enums, P/Invoke declarations for window, GDI, theme, clipboard and
 * color calls, and helpers that split a COLORREF into its red, green and blue bytes. The enums'
 * underlying types differ from the native parameter types, so callers cast them, for example to
 * uint for SetWindowPos flags or for a raster operation.
 */
using System;
using System.Runtime.InteropServices;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	/// <summary>
	/// Summary description for WindowsAPI.
	/// </summary>
	public class WindowsAPI
	{
		public enum Message : int 
		{
			WM_PAINT			= 0x000F,
			WM_MOUSEMOVE 		= 0x0200,
			WM_LBUTTONDOWN      = 0x0201,
			WM_LBUTTONUP      	= 0x0202,
			WM_ACTIVATE 		= 0x0006,
			WM_SETFOCUS 		= 0x0007,
			WM_SHOWWINDOW		= 0x18,
			WM_NCHITTEST		= 0x84,
			WM_SETCURSOR		= 0x0020,
			WM_ERASEBKGND		= 0x14
		};
		public enum Style : uint
		{
			WS_POPUP		= 0x80000000	// Background style
		};

		public enum ExStyle : uint
		{
			WS_EX_TOPMOST	= 0x00000008,
			WS_EX_TRANSPARENT = 0x00000020
		};

		/// <summary>
		/// SetWindowPos takes hWndInsertAfter as an IntPtr, so these values must be wrapped, for
		/// example new IntPtr((int)InsertAfter.HWND_TOPMOST).
		/// </summary>
		public enum InsertAfter : int
		{
			HWND_TOP		= 0,
			HWND_BOTTOM		= 1,
			HWND_TOPMOST	= -1,
			HWND_NOTOPMOST	= -2
		};

		/// <summary>
		/// These are bit flags meant to be OR-ed together, for example SWP_NOSIZE | SWP_NOMOVE =
		/// 0x0003, and then cast to uint for SetWindowPos.
		/// </summary>
		public enum SWP : int
		{
			SWP_NOSIZE          = 0x0001,
			SWP_NOMOVE          = 0x0002,
			SWP_NOZORDER        = 0x0004,
			SWP_NOREDRAW        = 0x0008,
			SWP_NOACTIVATE      = 0x0010,
			SWP_FRAMECHANGED    = 0x0020,  /* The frame changed: send WM_NCCALCSIZE */
			SWP_SHOWWINDOW      = 0x0040,
			SWP_HIDEWINDOW      = 0x0080,
			SWP_NOCOPYBITS      = 0x0100,
			SWP_NOOWNERZORDER   = 0x0200,  /* Don't do owner Z ordering */
			SWP_NOSENDCHANGING  = 0x0400,  /* Don't send WM_WINDOWPOSCHANGING */
			SWP_DEFERERASE      = 0x2000,
			SWP_ASYNCWINDOWPOS  = 0x4000
		};

		public enum SW : int
		{
			SW_HIDE				= 0,
			SW_NORMAL			= 1,
			SW_MAXIMIZE			= 3
		}

		/// <summary>
		/// Raster operation codes for the Rop argument of PatBlt and BitBlt, passed as uint.
		/// </summary>
		public enum PatBltConstants : int
		{		
			DSTINVERT	= 0x00550009,	/* dest = ~dest                         */
			SRCCOPY     = 0x00CC0020	/* dest = source                        */
		}

		public enum ClipboardFormats : uint
		{
			CF_BITMAP           =  2
		}

		#region DllImports

		[DllImport("uxtheme.dll", EntryPoint="SetWindowTheme", CharSet=CharSet.Unicode)]
		public static extern IntPtr SetWindowTheme(IntPtr hWnd, string AppID, string ClassID);

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern bool ShowWindow(IntPtr hWnd, int State);

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern bool UpdateWindow(IntPtr hWnd);

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int Width, int Height, uint flags);

		/// <summary>
		/// Handles from CreateCompatibleDC and CreateCompatibleBitmap are native GDI resources that
		/// must be released with DeleteDC and DeleteObject. SelectObject returns the object that
		/// was selected before.
		/// </summary>
		[DllImport("gdi32.dll", CharSet=CharSet.Auto)]
		public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

		[DllImport("gdi32.dll", CharSet=CharSet.Auto)]
		public static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, int Width, int Heigth);


		[DllImport("gdi32.dll", CharSet=CharSet.Auto)]
		public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

		[DllImport("gdi32.dll", CharSet=CharSet.Auto)]
		public static extern bool BitBlt(IntPtr hDCDest, int XOriginDest, int YOriginDest, int WidthDest, int HeightDest, IntPtr hDCSrc, int XOriginScr, int YOriginSrc, uint Rop);

		[DllImport("gdi32.dll", CharSet=CharSet.Auto)]
		public static extern IntPtr DeleteDC(IntPtr hDC);

		[DllImport("gdi32.dll", CharSet=CharSet.Auto)]
		public static extern bool PatBlt(IntPtr hDC, int XLeft, int YLeft, int Width, int Height, uint Rop);

		/// <summary>
		/// In Win32 the clipboard is opened with OpenClipboard and cleared with EmptyClipboard
		/// before SetClipboardData, then released with CloseClipboard.
		/// </summary>
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern bool OpenClipboard(IntPtr hWndNewOwner); 

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern bool CloseClipboard();
	
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern bool EmptyClipboard();

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern IntPtr SetClipboardData(uint Format, IntPtr hData); 

		[DllImport("gdi32.Dll", CharSet=CharSet.Auto)]
		public static extern bool DeleteObject(IntPtr hObject);

		/// <summary>
		/// Returns a COLORREF laid out as 0x00BBGGRR, which the helpers below split.
		/// </summary>
		[DllImport("gdi32.Dll", CharSet=CharSet.Auto)]
		public static extern uint GetPixel(IntPtr hDC, int XPos, int YPos);

		[DllImport("shlwapi.Dll", CharSet=CharSet.Auto)]
		public static extern void ColorRGBToHLS(uint color, out short pHue, out short pLum, out short pSat);

		#endregion

		#region Color convert

		public static byte GetRValue(uint Color) 
		{
			return (byte) (Color);
		}

		public static byte GetGValue(uint Color) 
		{
			// The short cast keeps the low 16 bits. The shift then moves green down, and the byte
			// cast drops any sign bits, so 0x00336699 gives 0x66.
			return (byte) ((short) (Color) >> 8);
		}

		public static byte GetBValue(uint Color) 
		{
			// Shifting by 16 brings blue to the low byte, so 0x00336699 gives 0x33.
			return (byte) ((Color) >> 16);
		}
		#endregion
	}
}
