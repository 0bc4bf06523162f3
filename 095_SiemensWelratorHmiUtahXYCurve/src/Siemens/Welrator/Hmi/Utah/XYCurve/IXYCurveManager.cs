using System;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
	/// <summary>The manager of the XY views' curves.</summary>
	public interface IXYCurveManager
	{
		/// <summary>The names of the curve's settings that differ from the defaults (empty where none does).</summary>
		string GetChangedPropertyString(IHmiXYCurve curve);
	}
}
