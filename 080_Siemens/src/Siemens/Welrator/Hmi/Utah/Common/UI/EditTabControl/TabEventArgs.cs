using System;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.EditTabControl
{
	/// <summary>
	/// A tab of the edit tab control was clicked or closed: what happened, to which tab, and
	/// whether its frame is released.
	/// </summary>
	public class TabEventArgs : EventArgs
	{
		public TabEventArgs(EditTabActions action, string tabID)
			: this(action, tabID, false)
		{
		}

		public TabEventArgs(EditTabActions action, string tabID, bool release)
		{
			this.Action = action;
			this.TabID = tabID;
			this.Release = release;
		}

		public EditTabActions Action { get; }

		public string TabID { get; }

		public bool Release { get; }
	}
}
