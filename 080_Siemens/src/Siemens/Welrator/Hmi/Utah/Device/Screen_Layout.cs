using System;
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// A screen layout of a device type (its device type info "Screen_Layouts"): the screen's
	/// resolution, the size of the device and where its display sits on it, and the size of its
	/// keys and key pictograms.
	/// </summary>
	[Serializable]
	public class Screen_Layout
	{
		public Size Resolution { get; set; }

		public Size DeviceSize { get; set; }

		public Point DisplayPosition { get; set; }

		public Size DisplaySize { get; set; }

		public Size ButtonSize { get; set; }

		public Size PictogramSize { get; set; }
	}
}
