using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>Chooses the tags whose number of children compares to the value as the operator says.</summary>
	public class ChildCountFilter : PropertyFilterBase
	{
		public ChildCountFilter(int compareValue, CompareOperator compareOperator)
			: base(compareValue, compareOperator)
		{
		}

		public override object Clone()
		{
			return new ChildCountFilter(this.compareValue, this.compareOperator);
		}

		protected override int GetPropertyValue(IHmiObject hmiObject)
		{
			return (hmiObject.BaseHmiObject as IHmiTagInternal)?.ChildCount ?? 0;
		}

		protected override string PropertyName
		{
			get { return "ChildCount"; }
		}
	}
}
