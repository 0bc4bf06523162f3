using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
	/// <summary>The source of an XY curve's values: the tags (or array tags) of its axes, their names and pulses.</summary>
	public interface IXYTrendSource
	{
		HmiObjectHandle XAxisTrendTag { get; set; }

		HmiObjectHandle YAxisTrendTag { get; set; }

		HmiObjectHandle XAxisArrayTag { get; set; }

		HmiObjectHandle YAxisArrayTag { get; set; }

		string XAxisDisplayName { get; set; }

		string YAxisDisplayName { get; set; }

		decimal XAxisPulse { get; set; }

		decimal YAxisPulse { get; set; }

		string InfoText { get; set; }
	}
}
