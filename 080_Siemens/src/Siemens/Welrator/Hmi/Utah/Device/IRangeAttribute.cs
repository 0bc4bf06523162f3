using System;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>The smallest and largest value a property may take (null where it has no bound).</summary>
	public interface IRangeAttribute
	{
		object MinValue { get; }

		object MaxValue { get; }
	}
}
