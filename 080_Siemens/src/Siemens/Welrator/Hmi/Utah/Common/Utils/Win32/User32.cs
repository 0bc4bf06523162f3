using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
	/// <summary>
	/// The user32 calls the program makes (messages, window state, focus, capture, window
	/// properties, drawing), and the helpers built on them for edit controls.
	/// </summary>
	public static class User32
	{
		private const int WM_GETTEXT = 0x000D;
		private const int WM_GETTEXTLENGTH = 0x000E;
		private const int EM_EXGETSEL = 0x0434;

		[Flags]
		public enum DrawTextFormatFlags
		{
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

		public enum WindowLongFlags
		{
			GWL_EXSTYLE = -20,
			GWL_STYLE = -16,
			GWL_ID = -12
		}

		public enum ShowWindowCommands
		{
			SW_HIDE = 0,
			SW_SHOWNORMAL = 1,
			SW_SHOWMINIMIZED = 2,
			SW_SHOWMAXIMIZED = 3,
			SW_SHOW = 5,
			SW_RESTORE = 9
		}

		/// <summary>The kind of control an owner-drawn item belongs to (ODT_*).</summary>
		public enum DrawItemTypes
		{
			ODT_MENU = 1,
			ODT_LISTBOX = 2,
			ODT_COMBOBOX = 3,
			ODT_BUTTON = 4,
			ODT_STATIC = 5,
			ODT_LISTVIEW = 102
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;

			public RECT(int left, int top, int right, int bottom)
			{
				this.Left = left;
				this.Top = top;
				this.Right = right;
				this.Bottom = bottom;
			}

			public Rectangle ToRectangle()
			{
				return Rectangle.FromLTRB(this.Left, this.Top, this.Right, this.Bottom);
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct DRAWITEMSTRUCT
		{
			public DrawItemTypes CtlType;
			public int CtlID;
			public int itemID;
			public int itemAction;
			public int itemState;
			public IntPtr hwndItem;
			public IntPtr hDC;
			public RECT rcItem;
			public IntPtr itemData;
		}

		/// <summary>The selection of an edit control: where it starts and how long it is.</summary>
		public struct TextBoxSelectionInfo
		{
			public int SelectionStart;
			public int SelectionLength;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct CHARRANGE
		{
			public int cpMin;
			public int cpMax;
		}

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, WindowsMessages msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, WindowsMessages msg, IntPtr wParam, string lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, WindowsMessages msg, int wParam, IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, WindowsMessages msg, int wParam, int lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, WindowsMessages msg, IntPtr wParam, ref Point lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, WindowsMessages msg, ref int wParam, ref int lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, WindowsMessages msg, ref IntPtr wParam, ref IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, StringBuilder lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref CHARRANGE lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool PostMessage(IntPtr hWnd, WindowsMessages msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern bool SendNotifyMessageA(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "RegisterWindowMessage")]
		private static extern int RegisterWindowMessageNative(string message);

		/// <summary>The messages registered where the windows are no Win32 windows: by name (case-insensitive, as Win32's), in Win32's range from 0xC000.</summary>
		private static readonly System.Collections.Generic.Dictionary<string, int> registeredMessages =
			new System.Collections.Generic.Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The id of the message of the name: the same for each call with the name (off Windows, within this process only).</summary>
		public static int RegisterWindowMessage(string message)
		{
			if (NativeWindows)
			{
				return RegisterWindowMessageNative(message);
			}
			lock (registeredMessages)
			{
				if (!registeredMessages.TryGetValue(message, out int id))
				{
					id = registeredMessages[message] = 0xC000 + registeredMessages.Count;
				}
				return id;
			}
		}

		[DllImport("user32.dll")]
		public static extern bool LockWindowUpdate(IntPtr hWndLock);

		[DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "SetProp")]
		private static extern bool SetPropNative(IntPtr hWnd, string name, IntPtr data);

		[DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "GetProp")]
		private static extern IntPtr GetPropNative(IntPtr hWnd, string name);

		[DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "RemoveProp")]
		private static extern IntPtr RemovePropNative(IntPtr hWnd, string name);

		/// <summary>The windows' properties where the windows are no Win32 windows: by window, by name (case-insensitive, as Win32's atoms).</summary>
		private static readonly System.Collections.Generic.Dictionary<IntPtr, System.Collections.Generic.Dictionary<string, IntPtr>> windowProperties =
			new System.Collections.Generic.Dictionary<IntPtr, System.Collections.Generic.Dictionary<string, IntPtr>>();

		/// <summary>Sets a property of the window (kept until removed).</summary>
		public static bool SetProp(IntPtr hWnd, string name, IntPtr data)
		{
			if (NativeWindows)
			{
				return SetPropNative(hWnd, name, data);
			}
			lock (windowProperties)
			{
				if (!windowProperties.TryGetValue(hWnd, out System.Collections.Generic.Dictionary<string, IntPtr> properties))
				{
					properties = windowProperties[hWnd] = new System.Collections.Generic.Dictionary<string, IntPtr>(StringComparer.OrdinalIgnoreCase);
				}
				properties[name] = data;
				return true;
			}
		}

		/// <summary>A property of the window; zero when it has none of the name.</summary>
		public static IntPtr GetProp(IntPtr hWnd, string name)
		{
			if (NativeWindows)
			{
				return GetPropNative(hWnd, name);
			}
			lock (windowProperties)
			{
				return windowProperties.TryGetValue(hWnd, out System.Collections.Generic.Dictionary<string, IntPtr> properties) && properties.TryGetValue(name, out IntPtr data) ? data : IntPtr.Zero;
			}
		}

		/// <summary>Removes a property of the window and gives its value; zero when it had none of the name.</summary>
		public static IntPtr RemoveProp(IntPtr hWnd, string name)
		{
			if (NativeWindows)
			{
				return RemovePropNative(hWnd, name);
			}
			lock (windowProperties)
			{
				if (!windowProperties.TryGetValue(hWnd, out System.Collections.Generic.Dictionary<string, IntPtr> properties) || !properties.TryGetValue(name, out IntPtr data))
				{
					return IntPtr.Zero;
				}
				properties.Remove(name);
				if (properties.Count == 0)
				{
					windowProperties.Remove(hWnd);
				}
				return data;
			}
		}

		[DllImport("user32.dll")]
		public static extern bool EnableWindow(IntPtr hWnd, int enable);

		[DllImport("user32.dll")]
		public static extern bool IsWindowEnabled(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern IntPtr SetCapture(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetCapture();

		[DllImport("user32.dll")]
		public static extern bool ReleaseCapture();

		[DllImport("user32.dll")]
		public static extern IntPtr GetFocus();

		/// <summary>
		/// The window at a point of the screen. Off Windows (Mono's Windows Forms on X11, which has no such call) the
		/// deepest visible control there of the open forms, the last opened first.
		/// </summary>
		public static IntPtr WindowFromPoint(int x, int y)
		{
			if (NativeWindows)
			{
				return WindowFromPoint(new POINT { x = x, y = y });
			}
			for (int index = Application.OpenForms.Count - 1; index >= 0; index--)
			{
				Control control = Application.OpenForms[index];
				if (!control.Visible || !control.Bounds.Contains(x, y))
				{
					continue;
				}
				for (Control child = control; child != null; child = child.GetChildAtPoint(child.PointToClient(new Point(x, y)), GetChildAtPointSkip.Invisible))
				{
					control = child;
				}
				return control.Handle;
			}
			return IntPtr.Zero;
		}

		[DllImport("user32.dll")]
		static extern IntPtr WindowFromPoint(POINT point);

		[DllImport("user32.dll")]
		public static extern bool ShowWindow(IntPtr hWnd, ShowWindowCommands command);

		[DllImport("user32.dll")]
		public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int GetWindowLong(IntPtr hWnd, WindowLongFlags index);

		[DllImport("user32.dll")]
		public static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);

		[DllImport("user32.dll")]
		public static extern bool GetCursorPos(out POINT point);

		[DllImport("user32.dll")]
		public static extern short GetAsyncKeyState(int virtualKey);

		[DllImport("user32.dll")]
		public static extern int FillRect(IntPtr hdc, ref RECT rect, IntPtr brush);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int DrawText(IntPtr hdc, string text, int length, ref RECT rect, DrawTextFormatFlags format);

		[DllImport("user32.dll", EntryPoint = "keybd_event")]
		public static extern void KeyBoardEvent(byte virtualKey, byte scanCode, uint flags, uint extraInfo);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern int GetClassName(IntPtr hWnd, StringBuilder className, int maxCount);

		/// <summary>The window that has the keyboard focus.</summary>
		public static IntPtr FocusedControlHandle
		{
			get { return GetFocus(); }
		}

		/// <summary>The Windows Forms control that has the keyboard focus (or contains the focused window).</summary>
		public static Control GetFocusedControl()
		{
			IntPtr focused = GetFocus();
			return focused == IntPtr.Zero ? null : Control.FromChildHandle(focused);
		}

		/// <summary>Whether the window is an edit control (plain or rich edit), by its window class.</summary>
		public static bool IsHandleNativeEditOrSimilar(IntPtr hWnd)
		{
			if (hWnd == IntPtr.Zero)
			{
				return false;
			}
			StringBuilder className = new StringBuilder(256);
			GetClassName(hWnd, className, className.Capacity);
			return className.ToString().IndexOf("EDIT", StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>The selection of an edit control.</summary>
		public static TextBoxSelectionInfo TextBoxSelection(IntPtr hWnd)
		{
			int start = 0;
			int end = 0;
			SendMessage(hWnd, WindowsMessages.EM_GETSEL, ref start, ref end);
			return new TextBoxSelectionInfo { SelectionStart = start, SelectionLength = end - start };
		}

		public static void SetTextBoxSelection(IntPtr hWnd, int start, int end)
		{
			SendMessage(hWnd, WindowsMessages.EM_SETSEL, start, end);
		}

		/// <summary>
		/// Whether the control's windows are Win32 windows that take these messages; elsewhere (Mono's Windows Forms
		/// on X11) the rich text box helpers read the control's own lines and selection instead.
		/// </summary>
		internal static bool NativeWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

		/// <summary>The text of a rich text box, read from the window instead of the control's cache.</summary>
		public static string RichTextBoxTextNative(System.Windows.Forms.RichTextBox richTextBox)
		{
			if (!NativeWindows)
			{
				return string.Join("\n", richTextBox.Lines);
			}
			int length = RichTextBoxTextLengthNative(richTextBox);
			StringBuilder text = new StringBuilder(length + 1);
			SendMessage(richTextBox.Handle, WM_GETTEXT, text.Capacity, text);
			return text.ToString();
		}

		public static int RichTextBoxTextLengthNative(System.Windows.Forms.RichTextBox richTextBox)
		{
			if (!NativeWindows)
			{
				return RichTextBoxTextNative(richTextBox).Length;
			}
			return SendMessage(richTextBox.Handle, (uint)WM_GETTEXTLENGTH, IntPtr.Zero, IntPtr.Zero);
		}

		public static int RichTextBoxSelectionLengthNative(System.Windows.Forms.RichTextBox richTextBox)
		{
			if (!NativeWindows)
			{
				return richTextBox.SelectedText.Length;
			}
			CHARRANGE range = new CHARRANGE();
			SendMessage(richTextBox.Handle, EM_EXGETSEL, IntPtr.Zero, ref range);
			return range.cpMax - range.cpMin;
		}
	}
}
