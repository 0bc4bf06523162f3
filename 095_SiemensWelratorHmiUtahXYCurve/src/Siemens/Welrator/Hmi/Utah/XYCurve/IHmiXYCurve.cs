using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
	/// <summary>A curve of an XY view: the tags or log entries of its two axes, its kind and its place among the view's curves.</summary>
	public interface IHmiXYCurve : IHmiObject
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

		/// <summary>The array tags of the x and y values (trend type array).</summary>
		HmiObjectHandle XAxisArrayTag { get; }

		HmiObjectHandle YAxisArrayTag { get; }

		/// <summary>The archive of the values (trend type archive).</summary>
		HmiObjectHandle Archive { get; }

		/// <summary>The update cycles of the x and y values.</summary>
		decimal XAxisPulse { get; }

		decimal YAxisPulse { get; }

		/// <summary>The texts the axes are shown with.</summary>
		HmiObjectHandle XAxisDisplayName { get; }

		HmiObjectHandle YAxisDisplayName { get; }

		/// <summary>The number of values the curve shows.</summary>
		int Samples { get; }

		int CurveSize { get; }

		/// <summary>How the curve is shown, the line it is drawn with and the dots it marks its values with.</summary>
		XYCurveDisplay Display { get; }

		XYCurveLine Line { get; }

		XYCurveDotsStyle DotsStyle { get; }

		ComplexColor CurveColor { get; }

		/// <summary>The value axis the curve is drawn against.</summary>
		HmiObjectHandle YAxis { get; }

		/// <summary>How many curves the device allows in one trend view.</summary>
		int MaxNumOfCurves { get; }

		string GetLocalizedPropertyName(string name);

		/// <summary>Takes over (or drops) the settings of the trend source edited in the curve's control.</summary>
		void SetTrendSourceProperties(bool save);

		/// <summary>The trend view the curve belongs to.</summary>
		HmiObjectHandle GetOwningTrendViewHandle();
	}
}
