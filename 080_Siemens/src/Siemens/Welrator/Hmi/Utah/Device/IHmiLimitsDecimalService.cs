using System;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// The service of an object whose values are edited within decimal limits (a value axis's start,
	/// end and intervals) rather than the whole-number limits of IHmiLimitsService; the object serves
	/// it itself.
	/// </summary>
	public interface IHmiLimitsDecimalService
	{
	}
}
