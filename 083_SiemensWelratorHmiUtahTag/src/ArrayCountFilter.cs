using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>Chooses the tags whose array count compares to the value as the operator says.</summary>
	public class ArrayCountFilter : PropertyFilterBase
	{
		public ArrayCountFilter(int compareValue, CompareOperator compareOperator)
			: base(compareValue, compareOperator)
		{
		}

		public override object Clone()
		{
			return new ArrayCountFilter(this.compareValue, this.compareOperator);
		}

		protected override int GetPropertyValue(IHmiObject hmiObject)
		{
			return (hmiObject.BaseHmiObject as IHmiTagBase)?.ArrayCount ?? 0;
		}

		protected override string PropertyName
		{
			get { return "ArrayCount"; }
		}
	}
}
