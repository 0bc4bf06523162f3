using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Screen;

namespace Siemens.Welrator.Hmi.Utah.GraphX
{
	/// <summary>
	/// The trend view screen item: the handles of its curves, in the order it shows them (the project's
	/// repair renumbers their sort indexes to that order), its button bar and the begin and end of its first value
	/// axis (a tag or a constant); the property grid shows and takes them through the converters they carry.
	/// </summary>
	public class TrendView : HmiScreenItem
	{
		private HmiObjectHandleList curves = new HmiObjectHandleList();
		private short buttonBarStyle;
		private short[] buttonBarElements = new short[0];
		private HmiObjectHandle valueAxis1Begin = HmiObjectHandle.Empty;
		private HmiObjectHandle valueAxis1End = HmiObjectHandle.Empty;

		[TypeConverter(typeof(TrendViewCurvesTypeConverter))]
		public HmiObjectHandleList Curves
		{
			get { return this.curves; }
			set
			{
				HmiObjectHandleList oldCurves = this.curves;
				this.curves = value ?? new HmiObjectHandleList();
				this.OnObjectChanged("Curves", oldCurves);
			}
		}

		/// <summary>The button bar's style: at 32 it shows the buttons of <see cref="ButtonBarElements"/>.</summary>
		public short ButtonBarStyle
		{
			get { return this.buttonBarStyle; }
			set
			{
				short oldStyle = this.buttonBarStyle;
				this.buttonBarStyle = value;
				this.OnObjectChanged("ButtonBarStyle", oldStyle);
			}
		}

		/// <summary>The ids of the button bar's buttons in their order (-1: a separator).</summary>
		[TypeConverter(typeof(TrendViewButtonBarElementsTypeConverter))]
		public short[] ButtonBarElements
		{
			get { return this.buttonBarElements; }
			set
			{
				short[] oldElements = this.buttonBarElements;
				this.buttonBarElements = value ?? new short[0];
				this.OnObjectChanged("ButtonBarElements", oldElements);
			}
		}

		[TypeConverter(typeof(TrendViewAxisValueTypeConverter))]
		public HmiObjectHandle ValueAxis1Begin
		{
			get { return this.valueAxis1Begin; }
			set
			{
				HmiObjectHandle oldBegin = this.valueAxis1Begin;
				this.valueAxis1Begin = value;
				this.OnObjectChanged("ValueAxis1Begin", oldBegin);
			}
		}

		[TypeConverter(typeof(TrendViewAxisValueTypeConverter))]
		public HmiObjectHandle ValueAxis1End
		{
			get { return this.valueAxis1End; }
			set
			{
				HmiObjectHandle oldEnd = this.valueAxis1End;
				this.valueAxis1End = value;
				this.OnObjectChanged("ValueAxis1End", oldEnd);
			}
		}
	}
}
