/*
 * Event data telling handlers whether the connection is now online, a flag fixed when the event is
 * created.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
	public class OnlineChangedEventArgs : EventArgs
	{
	    private readonly bool m_IsOnline;

	    public OnlineChangedEventArgs(bool isOnline)
		{
			m_IsOnline = isOnline;
		}

		public bool IsOnline
		{
			get
			{
				return m_IsOnline;
			}
		}
	}
}
