using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A service container asks its listeners to construct a service of the given type.
	/// </summary>
	public class ConstructServiceEventArgs : EventArgs
	{
		public ConstructServiceEventArgs(Type serviceType)
		{
			this.ServiceType = serviceType;
		}

		public Type ServiceType { get; }

		/// <summary>The service a handler built; with DefaultCreation off, the container takes it as it is.</summary>
		public object ServiceInstance { get; set; }

		/// <summary>Whether the container builds the service itself (after the handlers).</summary>
		public bool DefaultCreation { get; set; } = true;
	}
}
