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
	}
}
