using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// An HMI object as a device type sees it: its properties with the device's defaults, limits and
	/// ranges.
	/// </summary>
	public interface IHmiDeviceProxy : IHmiObject, IPropertyAccess
	{
		/// <summary>The device's default of the property.</summary>
		object GetDefaultValue(string propertyName, out PropertyResults propertyResult);

		/// <summary>The smallest value the device allows for the property.</summary>
		object GetMinValue(string propertyName, out PropertyResults propertyResult);

		/// <summary>The largest value the device allows for the property.</summary>
		object GetMaxValue(string propertyName, out PropertyResults propertyResult);

		/// <summary>The values (or range) the device allows for the property.</summary>
		IRangeAttribute GetRangeValues(string propertyName);

		/// <summary>Whether the device allows the value for the property.</summary>
		bool IsValid(string propertyName, object value);

		/// <summary>The property's value (a copy of a referenced value, where cloneReference is set).</summary>
		object GetProperty(string propertyName, out PropertyResults propertyResult, bool cloneReference);
	}
}
