using System;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
	/// <summary>
	/// The line an XY curve is drawn with (its Line setting). The callers name none of its values: they only carry the setting from one curve
	/// to a copy of it.
	/// </summary>
	public enum XYCurveLine
	{
	}
}
