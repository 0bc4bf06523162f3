using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers
{
	/// <summary>
	/// A list of object ids.
	/// </summary>
	[Serializable]
	public class GuidList : ArrayList, IGuidList
	{
		public GuidList()
		{
		}

		public GuidList(int capacity) : base(capacity)
		{
		}

		public GuidList(ICollection ids) : base(ids)
		{
		}
	}
}
