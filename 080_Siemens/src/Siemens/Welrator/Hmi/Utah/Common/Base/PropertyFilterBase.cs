namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Chooses the objects whose integer property (e.g. the index of a structure entry) compares to a
	/// value as the operator says. A derived filter says which property of an object it reads and
	/// under which name.
	/// </summary>
	public abstract class PropertyFilterBase : IMemberSelectorFilter
	{
		protected readonly int compareValue;
		protected readonly CompareOperator compareOperator;

		protected PropertyFilterBase(int compareValue, CompareOperator compareOperator)
		{
			this.compareValue = compareValue;
			this.compareOperator = compareOperator;
		}

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		protected abstract int GetPropertyValue(IHmiObject hmiObject);

		protected abstract string PropertyName { get; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			if (hmiObject == null)
			{
				return false;
			}
			int value = this.GetPropertyValue(hmiObject);
			switch (this.compareOperator)
			{
				case CompareOperator.Greater:
					return value > this.compareValue;
				case CompareOperator.GreaterOrEqual:
					return value >= this.compareValue;
				default:
					return value == this.compareValue;
			}
		}

		public string GetFilterAsString()
		{
			string op = this.compareOperator == CompareOperator.Greater ? ">" : this.compareOperator == CompareOperator.GreaterOrEqual ? ">=" : "=";
			return this.PropertyName + " " + op + " " + this.compareValue;
		}

		public abstract object Clone();
	}
}
