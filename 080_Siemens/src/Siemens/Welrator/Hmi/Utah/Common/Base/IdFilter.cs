using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Chooses the object of the id, or the objects of any of several ids.</summary>
	public class IdFilter : IMemberSelectorFilter
	{
		private readonly Guid[] ids;

		public IdFilter(Guid id)
		{
			this.Id = id;
			this.ids = new[] { id };
		}

		/// <summary>Chooses the objects of the ids (a list of Guid values).</summary>
		public IdFilter(IEnumerable ids)
		{
			this.ids = ids == null ? new Guid[0] : ids.OfType<Guid>().Distinct().ToArray();
			this.Id = this.ids.Length > 0 ? this.ids[0] : Guid.Empty;
		}

		/// <summary>The (first) id.</summary>
		public Guid Id { get; }

		/// <summary>All ids the filter chooses.</summary>
		public IList<Guid> Ids
		{
			get { return this.ids; }
		}

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			return hmiObject != null && Array.IndexOf(this.ids, hmiObject.Id) >= 0;
		}

		public string GetFilterAsString()
		{
			if (this.ids.Length == 1)
			{
				return "Id = '" + this.Id + "'";
			}
			if (this.ids.Length == 0)
			{
				// No id: chooses nothing.
				return "1 = 0";
			}
			return "Id IN (" + string.Join(", ", this.ids.Select(id => "'" + id + "'")) + ")";
		}

		public object Clone()
		{
			return new IdFilter((IEnumerable)this.ids);
		}
	}
}
