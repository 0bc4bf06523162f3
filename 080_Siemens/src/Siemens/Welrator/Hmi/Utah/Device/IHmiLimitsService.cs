using System;
using System.ComponentModel;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// The limits an object's values are edited within: its minimum, maximum and step, and the limits of
	/// each of its properties.
	/// </summary>
	public interface IHmiLimitsService
	{
		int Increment { get; set; }

		int Maximum { get; set; }

		int Minimum { get; set; }

		Limits this[PropertyDescriptor pd] { get; }
	}
}
