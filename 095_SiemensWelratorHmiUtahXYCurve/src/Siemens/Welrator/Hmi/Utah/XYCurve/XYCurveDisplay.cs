using System;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
	/// <summary>
	/// How an XY curve is shown (its Display setting). The callers name none of its values: they only carry the setting from one curve
	/// to a copy of it.
	/// </summary>
	public enum XYCurveDisplay
	{
	}
}
