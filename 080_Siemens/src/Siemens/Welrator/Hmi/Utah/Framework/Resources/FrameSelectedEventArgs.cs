using System;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>The frame (window or view) selected; null where none is.</summary>
	public class FrameSelectedEventArgs : EventArgs
	{
		public FrameSelectedEventArgs(object frame)
		{
			this.SelectedFrame = frame;
		}

		public object SelectedFrame { get; set; }
	}
}
