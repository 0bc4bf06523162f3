using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>Is told where the mouse is (screen coordinates) on every mouse message.</summary>
	public delegate void MouseNotifyEventHandler(Point ptMouse);

	/// <summary>
	/// A mouse hook of the program's UI thread (WH_MOUSE): every mouse message the thread gets is
	/// reported to the attached handlers, e.g. so a tool tip closes on a click elsewhere. The
	/// hook is set while a handler is attached and taken away when the last one detaches.
	/// </summary>
	public sealed class MouseHook
	{
		private const int WH_MOUSE = 7;

		private static readonly MouseHook mouseHookObject = new MouseHook();

		private readonly HookProc hookProc;
		private IntPtr hook = IntPtr.Zero;
		private MouseNotifyEventHandler handlers;

		private MouseHook()
		{
			// The delegate is kept in a field so the collector does not take it while the hook lives.
			this.hookProc = this.OnHook;
		}

		/// <summary>The one hook of the program.</summary>
		public static MouseHook MouseHookObject
		{
			get { return mouseHookObject; }
		}

		/// <summary>Whether the hook is set now.</summary>
		public bool IsHooked
		{
			get { return this.hook != IntPtr.Zero; }
		}

		public void Attach(MouseNotifyEventHandler handler)
		{
			if (handler == null)
			{
				return;
			}
			// A handler is attached once, however often it is asked.
			this.handlers -= handler;
			this.handlers += handler;
			if (this.hook == IntPtr.Zero)
			{
				this.hook = SetWindowsHookEx(WH_MOUSE, this.hookProc, IntPtr.Zero, GetCurrentThreadId());
			}
		}

		public void Detach(MouseNotifyEventHandler handler)
		{
			this.handlers -= handler;
			if (this.handlers == null && this.hook != IntPtr.Zero)
			{
				UnhookWindowsHookEx(this.hook);
				this.hook = IntPtr.Zero;
			}
		}

		private IntPtr OnHook(int code, IntPtr wParam, IntPtr lParam)
		{
			if (code >= 0 && lParam != IntPtr.Zero)
			{
				MOUSEHOOKSTRUCT data = (MOUSEHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(MOUSEHOOKSTRUCT));
				this.handlers?.Invoke(new Point(data.pt.x, data.pt.y));
			}
			return CallNextHookEx(this.hook, code, wParam, lParam);
		}

		private delegate IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam);

		[StructLayout(LayoutKind.Sequential)]
		private struct POINT
		{
			public int x;
			public int y;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct MOUSEHOOKSTRUCT
		{
			public POINT pt;
			public IntPtr hwnd;
			public uint wHitTestCode;
			public IntPtr dwExtraInfo;
		}

		[DllImport("user32.dll", SetLastError = true)]
		private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

		[DllImport("user32.dll", SetLastError = true)]
		private static extern bool UnhookWindowsHookEx(IntPtr hhk);

		[DllImport("user32.dll")]
		private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

		[DllImport("kernel32.dll")]
		private static extern int GetCurrentThreadId();
	}
}
