using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
	/// <summary>
	/// A curve of an XY trend view: where its x and y values come from (tags, array tags or log
	/// entries, by its trend type), their update cycles, the axes' display names, how it is drawn, the
	/// value axis it is drawn against and its place among the view's curves. The trend source edited in
	/// the curve's control is taken over when it is saved.
	/// </summary>
	public class HmiXYCurve : HmiObject, IHmiXYCurve
	{
		private HmiObjectHandle xAxisTrendTag = HmiObjectHandle.Empty;
		private HmiObjectHandle yAxisTrendTag = HmiObjectHandle.Empty;
		private HmiObjectHandle xAxisArchiveEntry = HmiObjectHandle.Empty;
		private HmiObjectHandle yAxisArchiveEntry = HmiObjectHandle.Empty;
		private HmiObjectHandle xAxisArrayTag = HmiObjectHandle.Empty;
		private HmiObjectHandle yAxisArrayTag = HmiObjectHandle.Empty;
		private HmiObjectHandle archive = HmiObjectHandle.Empty;
		private HmiObjectHandle xAxisDisplayName = HmiObjectHandle.Empty;
		private HmiObjectHandle yAxisDisplayName = HmiObjectHandle.Empty;
		private HmiObjectHandle yAxis = HmiObjectHandle.Empty;
		private XYTrendType trendType = XYTrendType.Tag;
		private decimal xAxisPulse = 1m;
		private decimal yAxisPulse = 1m;
		private int sortIndex = -1;
		private int samples;
		private int curveSize;
		private ComplexColor curveColor;
		private XYCurveDisplay display;
		private XYCurveLine line;
		private XYCurveDotsStyle dotsStyle;
		private XYTrendSource trendSource;

		[TypeConverter(typeof(HmiObjectHandleTypeConverter))]
		public HmiObjectHandle XAxisTrendTag { get { return xAxisTrendTag; } set { Set(ref xAxisTrendTag, value, "XAxisTrendTag"); } }

		[TypeConverter(typeof(HmiObjectHandleTypeConverter))]
		public HmiObjectHandle YAxisTrendTag { get { return yAxisTrendTag; } set { Set(ref yAxisTrendTag, value, "YAxisTrendTag"); } }

		[TypeConverter(typeof(HmiObjectHandleTypeConverter))]
		public HmiObjectHandle XAxisArchiveEntry { get { return xAxisArchiveEntry; } set { Set(ref xAxisArchiveEntry, value, "XAxisArchiveEntry"); } }

		[TypeConverter(typeof(HmiObjectHandleTypeConverter))]
		public HmiObjectHandle YAxisArchiveEntry { get { return yAxisArchiveEntry; } set { Set(ref yAxisArchiveEntry, value, "YAxisArchiveEntry"); } }

		[TypeConverter(typeof(HmiObjectHandleTypeConverter))]
		public HmiObjectHandle XAxisArrayTag { get { return xAxisArrayTag; } set { Set(ref xAxisArrayTag, value, "XAxisArrayTag"); } }

		[TypeConverter(typeof(HmiObjectHandleTypeConverter))]
		public HmiObjectHandle YAxisArrayTag { get { return yAxisArrayTag; } set { Set(ref yAxisArrayTag, value, "YAxisArrayTag"); } }

		[TypeConverter(typeof(HmiObjectHandleTypeConverter))]
		public HmiObjectHandle Archive { get { return archive; } set { Set(ref archive, value, "Archive"); } }

		[TypeConverter(typeof(HmiObjectHandleTypeConverter))]
		public HmiObjectHandle XAxisDisplayName { get { return xAxisDisplayName; } set { Set(ref xAxisDisplayName, value, "XAxisDisplayName"); } }

		[TypeConverter(typeof(HmiObjectHandleTypeConverter))]
		public HmiObjectHandle YAxisDisplayName { get { return yAxisDisplayName; } set { Set(ref yAxisDisplayName, value, "YAxisDisplayName"); } }

		[TypeConverter(typeof(HmiObjectHandleTypeConverter))]
		public HmiObjectHandle YAxis { get { return yAxis; } set { Set(ref yAxis, value, "YAxis"); } }

		public XYTrendType TrendType { get { return trendType; } set { Set(ref trendType, value, "TrendType"); } }

		public decimal XAxisPulse { get { return xAxisPulse; } set { Set(ref xAxisPulse, value, "XAxisPulse"); } }

		public decimal YAxisPulse { get { return yAxisPulse; } set { Set(ref yAxisPulse, value, "YAxisPulse"); } }

		public int SortIndex { get { return sortIndex; } set { Set(ref sortIndex, value, "SortIndex"); } }

		public int Samples { get { return samples; } set { Set(ref samples, value, "Samples"); } }

		public int CurveSize { get { return curveSize; } set { Set(ref curveSize, value, "CurveSize"); } }

		public ComplexColor CurveColor { get { return curveColor; } set { Set(ref curveColor, value, "CurveColor"); } }

		public XYCurveDisplay Display { get { return display; } set { Set(ref display, value, "Display"); } }

		public XYCurveLine Line { get { return line; } set { Set(ref line, value, "Line"); } }

		public XYCurveDotsStyle DotsStyle { get { return dotsStyle; } set { Set(ref dotsStyle, value, "DotsStyle"); } }

		/// <summary>
		/// The curve's source as the curve list's SourceProp column shows it, edited in the curve's control (UIXYCurveEditor).
		/// Guess: the trend source's placeholder info text; the control takes no value back (its Value is a dummy).
		/// </summary>
		[Editor(typeof(UIXYCurveEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string SourceProp
		{
			get { return "[...]"; }
		}

		/// <summary>The kind of the curve as its device proxy tells it; the curve's own where the proxy tells none.</summary>
		[Browsable(false)]
		public XYTrendType ProxyTrendType
		{
			get { return GetProxyValue("TrendType") is XYTrendType proxyType ? proxyType : trendType; }
		}

		/// <summary>How many curves the device allows in one trend view; 16 where the device tells none (as the curve manager takes it).</summary>
		[Browsable(false)]
		public int MaxNumOfCurves
		{
			get { return GetProxyValue("MaxNumOfCurves") is int maximum ? maximum : 16; }
		}

		/// <summary>The longest display name of an axis the device allows.</summary>
		[Browsable(false)]
		public int MaxLenOfDisplayName
		{
			get { return GetProxyValue("MaxLenOfDisplayName") is int maximum ? maximum : CurveXAxisDisplayName.MAX_LEN_OF_CURVEDISPLAYNAME; }
		}

		/// <summary>The value of the property as the device proxy tells it, else the curve's own.</summary>
		internal object GetProxyProperty(string propertyName)
		{
			return GetProxyValue(propertyName) ?? GetProperty(propertyName);
		}

		/// <summary>Sets up the trend source the curve's control edits, from the curve's values.</summary>
		public void InitTrendSource()
		{
			trendSource = new XYTrendSource(this)
			{
				XAxisTrendTag = xAxisTrendTag,
				YAxisTrendTag = yAxisTrendTag,
				XAxisArrayTag = xAxisArrayTag,
				YAxisArrayTag = yAxisArrayTag,
				Archive = archive,
				XAxisArchiveEntry = xAxisArchiveEntry,
				YAxisArchiveEntry = yAxisArchiveEntry,
				XAxisPulse = xAxisPulse,
				YAxisPulse = yAxisPulse
			};
		}

		/// <summary>Takes over the settings of the edited trend source (save), or drops them.</summary>
		public void SetTrendSourceProperties(bool save)
		{
			if (trendSource == null)
			{
				return;
			}
			if (save)
			{
				XAxisTrendTag = trendSource.XAxisTrendTag;
				YAxisTrendTag = trendSource.YAxisTrendTag;
				XAxisArrayTag = trendSource.XAxisArrayTag;
				YAxisArrayTag = trendSource.YAxisArrayTag;
				Archive = trendSource.Archive;
				XAxisArchiveEntry = trendSource.XAxisArchiveEntry;
				YAxisArchiveEntry = trendSource.YAxisArchiveEntry;
				XAxisPulse = trendSource.XAxisPulse;
				YAxisPulse = trendSource.YAxisPulse;
			}
			trendSource.Saved = save;
			trendSource = null;
		}

		/// <summary>The trend view the curve belongs to: the object it stands below.</summary>
		public HmiObjectHandle GetOwningTrendViewHandle()
		{
			return Parent;
		}

		/// <summary>The localized name of the property (its "_Name" resource of the curve type); empty where there is none.</summary>
		public string GetLocalizedPropertyName(string name)
		{
			try
			{
				return new ResourceManager(HmiType).GetString(name + "_Name") ?? string.Empty;
			}
			catch (MissingManifestResourceException)
			{
				return string.Empty;
			}
		}

		private object GetProxyValue(string propertyName)
		{
			if (Proxy is IPropertyAccess proxyAccess && !ReferenceEquals(Proxy, this))
			{
				object value = proxyAccess.GetProperty(propertyName, out PropertyResults result);
				if (result == PropertyResults.GetOk)
				{
					return value;
				}
			}
			return null;
		}

		private void Set<T>(ref T field, T value, string propertyName)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return;
			}
			T oldValue = field;
			field = value;
			OnObjectChanged(propertyName, oldValue);
		}
	}
}
