using System;
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// What a device type is: its class, internal and official names and versions, and its picture.
	/// </summary>
	public interface IDeviceTypeInfo
	{
		Type DeviceType { get; }

		string InternalName { get; }

		/// <summary>Internal name and version together, as the runtime names the device.</summary>
		string InternalVersionAndName { get; }

		string OfficialDeviceName { get; }

		string OfficialDisplayDeviceName { get; }

		string OfficialVersion { get; }

		/// <summary>The order number of the device type.</summary>
		string MLFBNumber { get; }

		/// <summary>Whether the proxy (the assembly) of the device type is installed.</summary>
		bool ProxyExists();

		string DeliveryVersion { get; }

		Image DeviceImagePreview { get; }
	}
}
