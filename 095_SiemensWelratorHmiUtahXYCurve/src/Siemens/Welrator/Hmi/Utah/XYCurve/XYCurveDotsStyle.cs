using System;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
	/// <summary>
	/// The dots an XY curve marks its values with (its DotsStyle setting). The callers name none of its values: they only carry the setting from one curve
	/// to a copy of it.
	/// </summary>
	public enum XYCurveDotsStyle
	{
	}
}
