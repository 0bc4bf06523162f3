using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// The font families a device offers changed.
	/// </summary>
	public class FontFamiliesChangedEventArgs : EventArgs
	{
		public FontFamiliesChangedEventArgs(IHmiObject device)
		{
			this.Device = device;
		}

		public IHmiObject Device { get; }
	}
}
