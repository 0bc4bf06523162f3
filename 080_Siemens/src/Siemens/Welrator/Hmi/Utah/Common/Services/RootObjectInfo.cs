using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// A root object of a data object as a merger reads it: its handle, its copied data and the
	/// handles of other types that stand for the same object.
	/// </summary>
	public class RootObjectInfo
	{
		private readonly HmiObjectHandle handle;
		private readonly object data;
		private readonly IList alternates;

		public RootObjectInfo(HmiObjectHandle handle, object data, IList alternates)
		{
			this.handle = handle;
			this.data = data;
			this.alternates = alternates;
		}

		public HmiObjectHandle Handle { get { return this.handle; } }

		public object Data { get { return this.data; } }

		/// <summary>The alternate handles; null where there are none.</summary>
		public IList Alternates { get { return this.alternates; } }
	}
}
