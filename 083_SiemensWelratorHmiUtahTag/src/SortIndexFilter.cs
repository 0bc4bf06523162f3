using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>Chooses the objects whose sort index compares to the value as the operator says (is equal to it by default).</summary>
	public class SortIndexFilter : PropertyFilterBase
	{
		public SortIndexFilter(int compareValue, CompareOperator compareOperator)
			: base(compareValue, compareOperator)
		{
		}

		public SortIndexFilter(int compareValue)
			: this(compareValue, CompareOperator.Equal)
		{
		}

		public override object Clone()
		{
			return new SortIndexFilter(this.compareValue, this.compareOperator);
		}

		protected override int GetPropertyValue(IHmiObject hmiObject)
		{
			return (hmiObject.BaseHmiObject as ISortedObject)?.SortIndex ?? -1;
		}

		protected override string PropertyName
		{
			get { return "SortIndex"; }
		}
	}
}
