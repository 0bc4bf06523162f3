using System;

namespace Siemens.Welrator.Hmi.Utah.Curve
{
	/// <summary>The manager of the trend views' curves.</summary>
	public interface ICurveManager
	{
		/// <summary>The names of the curve's settings that differ from the defaults, e.g. "Color, Style" (empty where none does).</summary>
		string GetChangedPropertyString(IHmiCurve curve);
	}
}
