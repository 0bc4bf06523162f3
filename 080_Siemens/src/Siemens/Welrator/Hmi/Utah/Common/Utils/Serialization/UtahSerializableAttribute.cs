using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization
{
	/// <summary>
	/// Objects of the type are written and read by the engineering's serializer.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
	public sealed class UtahSerializableAttribute : Attribute
	{
	}
}
