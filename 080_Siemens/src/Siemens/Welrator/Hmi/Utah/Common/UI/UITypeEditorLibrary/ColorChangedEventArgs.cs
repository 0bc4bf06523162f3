using System;
using System.Drawing;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	/// <summary>
	/// The colour picked in a colour control changed.
	/// </summary>
	public class ColorChangedEventArgs : EventArgs
	{
		public ColorChangedEventArgs(Color color)
		{
			this.Color = color;
		}

		public Color Color { get; }
	}
}
