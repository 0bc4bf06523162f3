using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Marks a service that is not loaded on demand (when first asked for) but only when the
	/// container starts its services.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class DoNotLoadOnDemandAttribute : Attribute
	{
	}
}
