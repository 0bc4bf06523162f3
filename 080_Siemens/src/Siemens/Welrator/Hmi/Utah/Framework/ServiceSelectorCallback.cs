using System;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Decides while assemblies are scanned whether a type is taken as a service.
	/// </summary>
	public delegate bool ServiceSelectorCallback(Type type);
}
