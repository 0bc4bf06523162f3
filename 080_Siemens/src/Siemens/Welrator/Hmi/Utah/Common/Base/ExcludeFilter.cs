using System.Collections.Generic;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Leaves out of a selection the internal objects, the constant objects and the deleted objects,
	/// each where asked to.
	/// </summary>
	public class ExcludeFilter : IMemberSelectorFilter
	{
		private readonly bool excludeInternal;
		private readonly bool excludeConstant;
		private readonly bool excludeDeleted;

		public ExcludeFilter(bool excludeInternal, bool excludeConstant, bool excludeDeleted)
		{
			this.excludeInternal = excludeInternal;
			this.excludeConstant = excludeConstant;
			this.excludeDeleted = excludeDeleted;
		}

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			if (hmiObject == null)
			{
				return false;
			}
			return !(this.excludeInternal && hmiObject.Internal)
				&& !(this.excludeConstant && hmiObject.Constant)
				&& !(this.excludeDeleted && hmiObject is HmiObject each && each.Deleted);
		}

		public string GetFilterAsString()
		{
			List<string> conditions = new List<string>();
			if (this.excludeInternal)
			{
				conditions.Add("Internal = 0");
			}
			if (this.excludeConstant)
			{
				conditions.Add("Constant = 0");
			}
			if (this.excludeDeleted)
			{
				conditions.Add("Deleted = 0");
			}
			return string.Join(" AND ", conditions);
		}

		public object Clone()
		{
			return new ExcludeFilter(this.excludeInternal, this.excludeConstant, this.excludeDeleted) { MemberSelector = this.MemberSelector };
		}
	}
}
