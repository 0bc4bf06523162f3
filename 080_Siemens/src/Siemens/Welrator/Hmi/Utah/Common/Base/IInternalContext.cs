using System;

using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A manager's context for internal use: the project context it is attached to, the host of
	/// the other managers, the name service and the device proxies of its objects.
	/// </summary>
	public interface IInternalContext
	{
		IContext Context { get; }
		IManagerHost ManagerHost { get; }
		INameService NameService { get; }

		/// <summary>The proxy holding the device-dependent properties of the object on the device type.</summary>
		IHmiObject GetDeviceProxy(IHmiObject hmiObject, Type deviceType);
	}
}
