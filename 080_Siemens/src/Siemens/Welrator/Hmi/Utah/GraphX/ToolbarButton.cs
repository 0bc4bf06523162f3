using System;

namespace Siemens.Welrator.Hmi.Utah.GraphX
{
	/// <summary>
	/// A button of a screen item's tool bar (e.g. of a trend view): its id (-1 for a separator) and
	/// whether it is shown. A value: a list of buttons holds copies.
	/// </summary>
	[Serializable]
	public struct ToolbarButton
	{
		public int Id { get; set; }

		public bool IsVisible { get; set; }
	}
}
