using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A list of object handles, as objects keep their references and settings keep their folders.
	/// </summary>
	[Serializable]
	public class HmiObjectHandleList : ArrayList, IHmiObjectHandleList
	{
		public HmiObjectHandleList()
		{
		}

		public HmiObjectHandleList(ICollection handles) : base(handles)
		{
		}

		public HmiObjectHandleList(int capacity) : base(capacity)
		{
		}

		/// <summary>The handles of the objects of the type with the ids (handles in the list are taken as they are).</summary>
		public HmiObjectHandleList(Type hmiType, ICollection ids) : base(ids?.Count ?? 0)
		{
			if (ids != null)
			{
				foreach (object id in ids)
				{
					this.Add(id is Guid guid ? new HmiObjectHandle(hmiType, guid) : id);
				}
			}
		}
	}
}
