using System;
using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// Tells of a device whose type (and so its screen size) changes or has changed.
	/// </summary>
	public class DeviceTypeChangeEventArgs : EventArgs
	{
		public DeviceTypeChangeEventArgs(IHmiObject deviceHmiObject, IDeviceTypeInfo newDeviceTypeInfo, Size oldScreenSize)
		{
			DeviceHmiObject = deviceHmiObject;
			NewDeviceTypeInfo = newDeviceTypeInfo;
			OldScreenSize = oldScreenSize;
		}

		/// <summary>The device whose type changes.</summary>
		public IHmiObject DeviceHmiObject { get; }

		/// <summary>The type-info of the device's new type.</summary>
		public IDeviceTypeInfo NewDeviceTypeInfo { get; }

		/// <summary>The device's screen size before the change.</summary>
		public Size OldScreenSize { get; }
	}
}
