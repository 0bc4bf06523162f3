using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// What the device types allow of the HMI object types: whether a type is valid on a device, and
	/// the proxies that hold a type's device-dependent properties.
	/// </summary>
	public interface IDeviceProxyService
	{
		/// <summary>Whether objects of the named type are valid on the device the folder (or object) belongs to.</summary>
		bool IsHmiTypeValidOnDevice(IHmiObject hmiObject, string hmiTypeName);

		/// <summary>The class of the proxy of the HMI type on the device type (null where there is none).</summary>
		Type GetDeviceProxyType(Type hmiType, Type deviceType);

		/// <summary>A proxy of the HMI type on the device type, with the device's defaults and limits.</summary>
		IHmiObject CreateHmiDeviceProxy(Type hmiType, Type deviceType);
	}
}
