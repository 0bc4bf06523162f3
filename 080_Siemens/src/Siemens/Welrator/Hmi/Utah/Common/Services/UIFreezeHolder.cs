using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// Freezes the user interface while it lives (a using block); the interface is unfrozen as the
	/// last holder is disposed.
	/// </summary>
	public sealed class UIFreezeHolder : IDisposable
	{
		private bool frozen;

		public UIFreezeHolder()
		{
			UIFreezeHandler.FreezeUI();
			this.frozen = true;
		}

		public void Dispose()
		{
			if (this.frozen)
			{
				this.frozen = false;
				UIFreezeHandler.UnFreezeUI();
			}
		}
	}
}
