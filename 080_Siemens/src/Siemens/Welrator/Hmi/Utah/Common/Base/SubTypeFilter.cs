/*
 * A member selector filter that keeps objects whose sub type's full name equals the given one, and
 * shows itself as a query condition.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Chooses the objects of the sub type (by its full name).</summary>
	public class SubTypeFilter : IMemberSelectorFilter
	{
		public SubTypeFilter(string subTypeFullName)
		{
			this.SubTypeFullName = subTypeFullName;
		}

		public string SubTypeFullName { get; }

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			// An object without a sub type never matches, even when the wanted name is null.
			return hmiObject?.SubType != null && hmiObject.SubType.FullName == this.SubTypeFullName;
		}

		public string GetFilterAsString()
		{
			return "HmiSubType = '" + this.SubTypeFullName + "'";
		}

		public object Clone()
		{
			return new SubTypeFilter(this.SubTypeFullName);
		}
	}
}
