using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Marks a property or field that holds a reference to another HMI object.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class UtahReferenceAttribute : Attribute
	{
	}
}
