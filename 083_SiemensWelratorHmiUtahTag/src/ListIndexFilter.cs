using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>Chooses the multiplex entries whose index in the list compares to the value as the operator says.</summary>
	public class ListIndexFilter : PropertyFilterBase
	{
		public ListIndexFilter(int compareValue, CompareOperator compareOperator)
			: base(compareValue, compareOperator)
		{
		}

		public override object Clone()
		{
			return new ListIndexFilter(this.compareValue, this.compareOperator);
		}

		protected override int GetPropertyValue(IHmiObject hmiObject)
		{
			return (hmiObject.BaseHmiObject as IHmiMultiplexEntry)?.ListIndex ?? -1;
		}

		protected override string PropertyName
		{
			get { return "ListIndex"; }
		}
	}
}
