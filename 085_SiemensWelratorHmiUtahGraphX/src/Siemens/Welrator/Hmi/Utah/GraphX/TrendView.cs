using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Screen;

namespace Siemens.Welrator.Hmi.Utah.GraphX
{
	/// <summary>
	/// The trend view screen item: the handles of its curves, in the order it shows them (the project's
	/// repair renumbers their sort indexes to that order).
	/// </summary>
	public class TrendView : HmiScreenItem
	{
		private HmiObjectHandleList curves = new HmiObjectHandleList();

		/// <summary>The item is of the sub type of its own where its manager gives none.</summary>
		public override void Create(IHmiObjects manager, HmiObjectHandle parent, Guid id, string name, Type subType)
		{
			base.Create(manager, parent, id, name, subType ?? typeof(TrendView));
		}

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
	}
}
