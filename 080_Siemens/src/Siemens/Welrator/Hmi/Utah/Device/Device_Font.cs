using System;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// A font set of a device type (its device type info "Device_Fonts"): the character set it is
	/// for and the font families the device has for it.
	/// </summary>
	[Serializable]
	public class Device_Font
	{
		/// <summary>The GDI character set the entry is for.</summary>
		public byte Name { get; set; }

		public string[] FontFamilies { get; set; } = new string[0];
	}
}
