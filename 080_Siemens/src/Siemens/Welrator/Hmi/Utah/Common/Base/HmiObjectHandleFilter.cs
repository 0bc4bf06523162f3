using System.Text;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Chooses the objects whose handle of some reference (their own, their parent's ...) is one
	/// of the given handles. A derived filter says which handle of an object it looks at and under
	/// which property name.
	/// </summary>
	public abstract class HmiObjectHandleFilter : IMemberSelectorFilter
	{
		protected HmiObjectHandleFilter(IHmiObjectHandleList handles)
		{
			this.Handles = handles ?? new HmiObjectHandleList();
		}

		/// <summary>
		/// The handles an object's handle is compared with.
		/// </summary>
		public IHmiObjectHandleList Handles { get; set; }

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		/// <summary>The handle of the object that the filter compares.</summary>
		protected abstract HmiObjectHandle GetHandle(IHmiObject hmiObject);

		/// <summary>The property path of that handle's id (e.g. "Handle.Id").</summary>
		protected abstract string PropertyName { get; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			return hmiObject != null && this.Handles.Contains(this.GetHandle(hmiObject));
		}

		public string GetFilterAsString()
		{
			StringBuilder filter = new StringBuilder(this.PropertyName).Append(" IN (");
			for (int i = 0; i < this.Handles.Count; i++)
			{
				filter.Append(i == 0 ? "'" : ", '").Append(((HmiObjectHandle)this.Handles[i]).Id).Append('\'');
			}
			return filter.Append(')').ToString();
		}

		public abstract object Clone();
	}
}
