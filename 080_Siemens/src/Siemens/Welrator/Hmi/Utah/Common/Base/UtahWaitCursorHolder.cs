using System;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Shows the wait cursor while it lives; the cursor before comes back as it is disposed.</summary>
	public sealed class UtahWaitCursorHolder : IDisposable
	{
		private readonly Cursor previous;

		public UtahWaitCursorHolder()
		{
			this.previous = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
		}

		public void Dispose()
		{
			Cursor.Current = this.previous;
		}
	}
}
