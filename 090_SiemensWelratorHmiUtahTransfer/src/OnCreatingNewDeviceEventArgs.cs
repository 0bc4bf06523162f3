using System;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
	/// <summary>
	/// The arguments of the event "OnCreatingNewDevice": the device type a new device is to get; a
	/// handler may name another type for it in NewDeviceType.
	/// </summary>
	public class OnCreatingNewDeviceEventArgs : EventArgs
	{
		public OnCreatingNewDeviceEventArgs(Type deviceType)
		{
			this.DeviceType = deviceType;
		}

		public Type DeviceType { get; }

		/// <summary>The device type the device gets instead; null to keep DeviceType.</summary>
		public Type NewDeviceType { get; set; }
	}
}
