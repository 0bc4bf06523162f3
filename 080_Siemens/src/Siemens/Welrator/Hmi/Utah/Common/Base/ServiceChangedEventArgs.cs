using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A service was added to, removed from or loaded in a service container.
	/// </summary>
	public class ServiceChangedEventArgs : EventArgs
	{
		public ServiceChangedEventArgs(Type serviceType, Type serviceCreatorType, object serviceInstance)
		{
			this.ServiceType = serviceType;
			this.ServiceCreatorType = serviceCreatorType;
			this.ServiceInstance = serviceInstance;
		}

		public Type ServiceType { get; }
		public Type ServiceCreatorType { get; }
		public object ServiceInstance { get; }
	}
}
