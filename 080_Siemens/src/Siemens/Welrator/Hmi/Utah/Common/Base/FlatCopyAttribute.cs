using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Marks a class whose objects are copied flat: their references are kept, the referred
	/// objects are not copied along.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	public class FlatCopyAttribute : Attribute
	{
	}
}
