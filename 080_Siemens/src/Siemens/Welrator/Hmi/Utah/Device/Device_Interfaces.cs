using System;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// The interfaces of a device type (its device type info "Device_Interfaces").
	/// </summary>
	[Serializable]
	public class Device_Interfaces
	{
	}
}
