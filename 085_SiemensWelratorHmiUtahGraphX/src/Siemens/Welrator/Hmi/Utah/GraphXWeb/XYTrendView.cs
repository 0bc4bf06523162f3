using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.XYCurve;

namespace Siemens.Welrator.Hmi.Utah.GraphXWeb
{
	/// <summary>
	/// The XY trend view of a screen: its curves and its value axes (lists of their handles, shared
	/// with the curve and axis list editors), and where its curves take their values from.
	/// </summary>
	public class XYTrendView : HmiObject
	{
		private IHmiObjectHandleList curves = new HmiObjectHandleList();
		private IHmiObjectHandleList yAxes = new HmiObjectHandleList();
		private XYTrendType dataSourceType = XYTrendType.Tag;

		public IHmiObjectHandleList Curves
		{
			get { return this.curves; }
			set
			{
				IHmiObjectHandleList oldCurves = this.curves;
				this.curves = value ?? new HmiObjectHandleList();
				this.OnObjectChanged("Curves", oldCurves);
			}
		}

		public IHmiObjectHandleList YAxes
		{
			get { return this.yAxes; }
			set
			{
				IHmiObjectHandleList oldAxes = this.yAxes;
				this.yAxes = value ?? new HmiObjectHandleList();
				this.OnObjectChanged("YAxes", oldAxes);
			}
		}

		/// <summary>Where the view's curves take their values from (a new curve follows it).</summary>
		public XYTrendType DataSourceType
		{
			get { return this.dataSourceType; }
			set
			{
				XYTrendType oldType = this.dataSourceType;
				this.dataSourceType = value;
				this.OnObjectChanged("DataSourceType", oldType);
			}
		}
	}
}
