using System;

namespace Siemens.Welrator.Hmi.Utah.Communication
{
	/// <summary>The range of numbers an address part may take on a controller (as the address service hands it out).</summary>
	public interface INumericRange
	{
	}
}
