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
	}
}
