using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// The receiver of the automation notifications the helper window (AnyWindow) gets: it is
	/// told the window the notification came to.
	/// </summary>
	public interface IDaemon
	{
		void Notification(IntPtr windowHandle);
	}
}
