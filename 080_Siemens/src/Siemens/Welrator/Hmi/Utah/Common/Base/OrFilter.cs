using System.Collections;
using System.Linq;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Chooses the objects any of its filters chooses.</summary>
	public class OrFilter : IMemberSelectorFilter
	{
		public OrFilter(params IMemberSelectorFilter[] filters)
		{
			this.Filters = filters ?? new IMemberSelectorFilter[0];
		}

		/// <summary>The filters of the list (items that are no filter are left out).</summary>
		public OrFilter(IList filters)
			: this(filters?.OfType<IMemberSelectorFilter>().ToArray())
		{
		}

		public IMemberSelectorFilter[] Filters { get; }

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			return this.Filters.Any(filter => filter != null && filter.MatchesFilter(hmiObject));
		}

		public string GetFilterAsString()
		{
			return "(" + string.Join(" OR ", this.Filters.Where(filter => filter != null).Select(filter => "(" + filter.GetFilterAsString() + ")")) + ")";
		}

		public object Clone()
		{
			return new OrFilter(this.Filters.Select(filter => (IMemberSelectorFilter)filter?.Clone()).ToArray());
		}
	}
}
