using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization
{
	/// <summary>
	/// Marks a class whose objects are stored in the project database by the HMI serializer.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public class UtahDatabaseSerializableAttribute : Attribute
	{
	}
}
