using System;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI
{
	/// <summary>
	/// A grid view took a string (read from the clipboard or typed) to set into its cells.
	/// </summary>
	public class StringSetEventArgs : EventArgs
	{
		public StringSetEventArgs(string value)
		{
			this.Value = value;
		}

		public string Value { get; }
	}
}
