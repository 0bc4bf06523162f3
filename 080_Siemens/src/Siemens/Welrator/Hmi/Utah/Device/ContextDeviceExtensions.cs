using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// What a context tells of device types.
	/// </summary>
	public static class ContextDeviceExtensions
	{
		/// <summary>
		/// The generation of the device type (its device type info "Device_Generation", read through
		/// the device type's proxy of the context's device type service); Undefined where unknown.
		/// </summary>
		public static DeviceGeneration GetDeviceGeneration(this IContext context, Type deviceType)
		{
			IDeviceTypeService service = context == null ? null : ((IServiceProvider)context).GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
			IPropertyAccess proxy = service?.GetDeviceTypeProxy(deviceType);
			return proxy?["Device_Generation"] is DeviceGeneration generation ? generation : DeviceGeneration.Undefined;
		}
	}
}
