using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Chooses the objects whose parent is the given object: a handle filter on the parent's
	/// handle (the tag manager moves it to the public parent folder through Handles).
	/// </summary>
	public class ParentFilter : HmiObjectHandleFilter
	{
		public ParentFilter(HmiObjectHandle parent)
			: base(new HmiObjectHandleList { parent })
		{
		}

		/// <summary>
		/// The parent the filter chooses the children of (the first of its handles).
		/// </summary>
		public HmiObjectHandle Parent
		{
			get { return this.Handles.Count > 0 ? (HmiObjectHandle)this.Handles[0] : HmiObjectHandle.Empty; }
		}

		/// <summary>
		/// Points the filter at another parent.
		/// </summary>
		public void SetHandle(HmiObjectHandle parent)
		{
			this.Handles = new HmiObjectHandleList { parent };
		}

		protected override HmiObjectHandle GetHandle(IHmiObject hmiObject)
		{
			return hmiObject.Parent;
		}

		protected override string PropertyName
		{
			get { return "Parent.Id"; }
		}

		public override object Clone()
		{
			ParentFilter clone = new ParentFilter(this.Parent);
			clone.Handles = new HmiObjectHandleList(this.Handles);
			return clone;
		}
	}
}
