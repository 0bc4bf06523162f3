using System;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
	/// <summary>Where the values of an XY curve come from; MaxId ends the list.</summary>
	public enum XYTrendType
	{
		Tag,
		Expression,
		Array,
		Archive,
		Archivevalue,
		MaxId
	}
}
