using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// Holds the refresh of the commands' enabled states back while it lives (a using block around a
	/// command); the refresh runs when the last holder is disposed.
	/// </summary>
	public sealed class FreezeCommandUpdateUIHolder : IDisposable
	{
		private bool frozen;

		public FreezeCommandUpdateUIHolder(bool freeze)
		{
			if (freeze)
			{
				UIFreezeHandler.FreezeCommandUpdateUI();
				this.frozen = true;
			}
		}

		public void Dispose()
		{
			if (this.frozen)
			{
				this.frozen = false;
				UIFreezeHandler.UnFreezeCommandUpdateUI();
			}
		}
	}
}
