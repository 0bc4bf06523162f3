namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
	/// <summary>
	/// The Windows messages the program sends and handles (window, edit, rich edit and list view
	/// messages).
	/// </summary>
	public enum WindowsMessages
	{
		SETFOCUS = 0x0007,
		KILLFOCUS = 0x0008,
		SETREDRAW = 0x000B,
		WM_PAINT = 0x000F,
		WM_QUERYENDSESSION = 0x0011,
		WM_ENDSESSION = 0x0016,
		WM_ACTIVATEAPP = 0x001C,
		MOUSEACTIVATE = 0x0021,
		WM_SETCURSOR = 0x0020,
		WM_DRAWITEM = 0x002B,
		WM_NOTIFY = 0x004E,
		GETSEL = 0x00B0,
		EM_GETSEL = 0x00B0,
		EM_SETSEL = 0x00B1,
		EM_LINELENGTH = 0x00C1,
		EM_LINEFROMCHAR = 0x00C9,
		KEYFIRST = 0x0100,
		KEYDOWN = 0x0100,
		WM_KEYUP = 0x0101,
		WM_SYSCOMMAND = 0x0112,
		WM_HSCROLL = 0x0114,
		WM_VSCROLL = 0x0115,
		WM_TIMER = 0x0113,
		WM_MOUSEWHEEL = 0x020A,
		WM_CHAR = 0x0102,
		MOUSEMOVE = 0x0200,
		IME_SETCONTEXT = 0x0281,
		CUT = 0x0300,
		COPY = 0x0301,
		PASTE = 0x0302,
		CLEAR = 0x0303,
		USER = 0x0400,
		EM_GETEVENTMASK = 0x043B,
		EM_SETEVENTMASK = 0x0445,
		/// <summary>EM_GETSCROLLPOS: the scroll position of a rich edit control.</summary>
		RICHEDIT_HSCROLL_POS = 0x04DD,
		LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1036,
		EM_SHOWBALLOONTIP = 0x1503,
		WM_REFLECT = 0x2000
	}
}
