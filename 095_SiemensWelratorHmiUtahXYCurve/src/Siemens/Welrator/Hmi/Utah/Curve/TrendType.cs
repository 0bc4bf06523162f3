using System;

namespace Siemens.Welrator.Hmi.Utah.Curve
{
	/// <summary>Where the values of a trend curve come from.</summary>
	public enum TrendType
	{
		/// <summary>Computed from the trend tag (an expression).</summary>
		Expression
	}
}
