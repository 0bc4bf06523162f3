using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Marks a class or reference property that is copied in depth (with the objects it refers to) rather than by reference.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	public class DeepCopyAttribute : Attribute
	{
	}
}
