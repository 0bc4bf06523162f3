using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Chooses the object of the id.</summary>
	public class IdFilter : IMemberSelectorFilter
	{
		public IdFilter(Guid id)
		{
			this.Id = id;
		}

		public Guid Id { get; }

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			return hmiObject != null && hmiObject.Id == this.Id;
		}

		public string GetFilterAsString()
		{
			return "Id = '" + this.Id + "'";
		}

		public object Clone()
		{
			return new IdFilter(this.Id);
		}
	}
}
