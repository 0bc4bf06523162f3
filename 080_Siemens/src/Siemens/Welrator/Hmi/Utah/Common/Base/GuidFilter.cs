using System;
using System.Collections;
using System.Text;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Chooses the objects whose id of some reference (e.g. their connection or their data log) is
	/// one of the given ids. A derived filter says which id of an object it looks at and under
	/// which property name.
	/// </summary>
	public abstract class GuidFilter : IMemberSelectorFilter
	{
		protected GuidFilter(Guid id)
			: this(new GuidList { id })
		{
		}

		protected GuidFilter(IList ids)
		{
			this.Guids = ids as GuidList ?? (ids == null ? new GuidList() : new GuidList(ids));
		}

		public GuidList Guids { get; }

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		/// <summary>The id of the object that the filter compares.</summary>
		protected abstract Guid GetGuid(IHmiObject hmiObject);

		/// <summary>The property path of that id (e.g. "Connection.Id").</summary>
		protected abstract string PropertyName { get; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			return hmiObject != null && this.Guids.Contains(this.GetGuid(hmiObject));
		}

		public string GetFilterAsString()
		{
			StringBuilder filter = new StringBuilder(this.PropertyName).Append(" IN (");
			for (int i = 0; i < this.Guids.Count; i++)
			{
				filter.Append(i == 0 ? "'" : ", '").Append(this.Guids[i]).Append('\'');
			}
			return filter.Append(')').ToString();
		}

		public abstract object Clone();
	}
}
