using System;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// A panel's state (e.g. collapsed or expanded) changed.
	/// </summary>
	public class PanelEventArgs : EventArgs
	{
	}
}
