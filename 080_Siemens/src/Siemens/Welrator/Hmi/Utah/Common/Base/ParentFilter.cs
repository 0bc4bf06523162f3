using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Chooses the objects whose parent is the given object.
	/// </summary>
	public class ParentFilter : IMemberSelectorFilter
	{
		public ParentFilter(HmiObjectHandle parent)
		{
			this.Parent = parent;
		}

		public HmiObjectHandle Parent { get; }

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			return hmiObject != null && hmiObject.Parent == this.Parent;
		}

		public string GetFilterAsString()
		{
			return "Parent = '" + this.Parent.Id + "'";
		}

		public object Clone()
		{
			return new ParentFilter(this.Parent);
		}
	}
}
