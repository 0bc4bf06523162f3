using System;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// The installed device types: their type-infos, their property proxies and names, and their
	/// versions.
	/// </summary>
	public interface IDeviceTypeService
	{
		/// <summary>The type-infos of all installed device types.</summary>
		System.Collections.Generic.IEnumerable<IDeviceTypeInfo> DeviceTypeInfoList { get; }

		IDeviceTypeInfo GetDeviceTypeInfo(Type deviceType, bool throwOnError);

		/// <summary>The device type of the given name.</summary>
		Type GetDeviceType(string deviceTypeName, bool throwOnError);

		/// <summary>The properties of a device type (null where the type has none).</summary>
		IPropertyAccess GetDeviceTypeProxy(Type deviceType);

		/// <summary>The proxy of the device type of the name.</summary>
		IPropertyAccess GetDeviceTypeProxy(string deviceTypeName);

		IDeviceTypeInfo GetDeviceTypeInfo(string deviceTypeName, bool throwOnError);

		/// <summary>The device type new devices get (of the given family; any family for null).</summary>
		Type GetDefaultDeviceType(string deviceFamily);

		/// <summary>The name of a device's type as the user sees it.</summary>
		string GetDisplayName(IHmiObject device, bool withVersion);

		string GetDeviceOfficalName(Type deviceType);

		/// <summary>Whether the device type is the newest version of its kind.</summary>
		bool IsNewestDeviceTypeVersion(Type deviceType);

		/// <summary>The device type whose defaults apply to new storage (e.g. structure entries).</summary>
		Type GetStorageDefaultsDeviceType();
	}
}
