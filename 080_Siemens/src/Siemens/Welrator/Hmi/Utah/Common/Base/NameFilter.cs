using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Chooses the objects of the name (compared without case).</summary>
	public class NameFilter : IMemberSelectorFilter
	{
		public NameFilter(string name)
		{
			this.Name = name;
		}

		public string Name { get; }

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			return hmiObject != null && string.Equals(hmiObject.Name, this.Name, StringComparison.OrdinalIgnoreCase);
		}

		public string GetFilterAsString()
		{
			return "Name = '" + (this.Name ?? string.Empty).Replace("'", "''") + "'";
		}

		public object Clone()
		{
			return new NameFilter(this.Name);
		}
	}
}
