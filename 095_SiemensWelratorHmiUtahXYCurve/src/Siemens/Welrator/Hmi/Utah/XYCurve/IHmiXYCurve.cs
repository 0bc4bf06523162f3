using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
	/// <summary>A curve of an XY view: the tags or log entries of its two axes, its kind and its place among the view's curves.</summary>
	public interface IHmiXYCurve
	{
		HmiObjectHandle XAxisTrendTag { get; }

		HmiObjectHandle YAxisTrendTag { get; }

		HmiObjectHandle XAxisArchiveEntry { get; }

		HmiObjectHandle YAxisArchiveEntry { get; }

		XYTrendType TrendType { get; }

		/// <summary>The kind of the curve as its trend source tells it.</summary>
		XYTrendType ProxyTrendType { get; }

		int SortIndex { get; set; }

		/// <summary>Sets up the curve's trend source (before ProxyTrendType is read).</summary>
		void InitTrendSource();
	}
}
