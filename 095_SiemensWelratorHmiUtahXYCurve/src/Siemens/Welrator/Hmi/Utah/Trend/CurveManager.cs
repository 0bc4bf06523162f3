using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Curve;

namespace Siemens.Welrator.Hmi.Utah.Trend
{
	/// <summary>
	/// The manager of the trend views' curves: it keeps the property changed last on a curve, which the trend
	/// view's curve list shows beside that curve (as the XY curve and table column managers do for theirs).
	/// </summary>
	public class CurveManager : HmiObjectManager, ICurveManager
	{
		private IHmiObject changedCurve;
		private string strChangeLog = string.Empty;

		public CurveManager()
			: base(TypeResolver.Curve)
		{
		}

		public override void ObjectChanged(AffectedCategories affectedCategory, IInternalHmiObject o, ObjectChangedEventArgsCreator creator, bool sendManagerEvents)
		{
			base.ObjectChanged(affectedCategory, o, creator, sendManagerEvents);
			if (o != null && creator != null)
			{
				// A change on an object that is not a curve clears the log.
				this.changedCurve = o is IHmiCurve ? o as IHmiObject : null;
				this.strChangeLog = this.changedCurve != null ? creator.PropertyName : string.Empty;
			}
		}

		/// <summary>The property changed last, for the curve it was changed on (else empty).</summary>
		public string GetChangedPropertyString(IHmiCurve curve)
		{
			IHmiObject hmiObject = curve as IHmiObject;
			if (this.changedCurve != null && hmiObject != null && this.changedCurve.Id == hmiObject.Id)
			{
				return this.strChangeLog;
			}
			return string.Empty;
		}
	}
}
