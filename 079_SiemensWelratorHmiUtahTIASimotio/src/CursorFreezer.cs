/*
 * Captures the mouse to the given window and remembers the current cursor; Dispose releases the
 * capture and restores that cursor, so a using block scopes both.
 */
using System;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	public class CursorFreezer : IDisposable
	{
		Cursor currentCursor;

		private bool disposed;

		public CursorFreezer(IntPtr hWnd)
		{
			currentCursor = Cursor.Current;
			User32.SetCapture(hWnd);
		}

		protected bool Disposed
		{
			get { return disposed; }
		}


		public void Dispose()
		{
			Dispose(true);			
		}

		protected virtual void Dispose(bool disposing)
		{
			// Dispose() passes true, which sets the flag, so later calls do nothing.
			if (!Disposed)
			{
				User32.ReleaseCapture();
				Cursor.Current= currentCursor;
			
				if (disposing)
				{
					if (currentCursor != null)
					{
						currentCursor = null;
					}
					disposed = true;
				}
			}
		}

	}
}
