using System;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// A frame became visible to the user or stopped being so.
	/// </summary>
	public class UserVisibleChangedEventArgs : EventArgs
	{
		public UserVisibleChangedEventArgs(bool userVisible)
		{
			this.UserVisible = userVisible;
		}

		public bool UserVisible { get; }
	}
}
