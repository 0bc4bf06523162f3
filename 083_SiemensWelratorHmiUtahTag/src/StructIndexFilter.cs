/*
 * Filters HMI objects by the structure index of their underlying entry, passing the base filter
 * that index, a property name, the compare value and the operator.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	public class StructIndexFilter : PropertyFilterBase
	{
		public StructIndexFilter(int compareValue, CompareOperator compareOperator)
			: base(compareValue, compareOperator)
		{
		}

		public override object Clone()
		{
			return new StructIndexFilter(this.compareValue, this.compareOperator);
		}

		protected override int GetPropertyValue(IHmiObject hmiObject)
		{
			// The direct cast requires BaseHmiObject to implement IHmiStructureEntry; any other
			// object throws InvalidCastException.
			return ((IHmiStructureEntry)hmiObject.BaseHmiObject).StructIndex;
		}

		protected override string PropertyName
		{
			get { return "StructIndex"; }
		}
	}
}
