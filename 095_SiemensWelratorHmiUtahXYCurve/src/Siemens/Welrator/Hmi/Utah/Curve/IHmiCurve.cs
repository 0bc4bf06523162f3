using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Curve
{
	/// <summary>A curve of a trend view: the tag or log entry it shows and its place among the view's curves.</summary>
	public interface IHmiCurve
	{
		/// <summary>The log entry the curve shows.</summary>
		HmiObjectHandle ArchiveEntry { get; }

		/// <summary>The tag the curve shows.</summary>
		HmiObjectHandle TrendTag { get; }

		TrendType TrendType { get; }

		int SortIndex { get; set; }
	}
}
