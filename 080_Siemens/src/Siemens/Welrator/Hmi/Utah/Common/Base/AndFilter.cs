/*
 * Combines filters by logical AND: an object passes only when every non-null filter accepts it,
 * and the query text nests each part in brackets.
 */
using System.Linq;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Chooses the objects all of its filters choose.</summary>
	public class AndFilter : IMemberSelectorFilter
	{
		public AndFilter(params IMemberSelectorFilter[] filters)
		{
			this.Filters = filters ?? new IMemberSelectorFilter[0];
		}

		public IMemberSelectorFilter[] Filters { get; }

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			// A null object fails; with no filters, All yields true.
			return hmiObject != null && this.Filters.All(filter => filter == null || filter.MatchesFilter(hmiObject));
		}

		public string GetFilterAsString()
		{
			// Filters with texts "A" and "B" give "((A) AND (B))".
			return "(" + string.Join(" AND ", this.Filters.Where(filter => filter != null).Select(filter => "(" + filter.GetFilterAsString() + ")")) + ")";
		}

		public object Clone()
		{
			return new AndFilter(this.Filters.Select(filter => (IMemberSelectorFilter)filter?.Clone()).ToArray());
		}
	}
}
