using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The values of the enumeration property are offered in their declared order, not sorted.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class UnsortedEnumDisplay : Attribute
	{
	}
}
