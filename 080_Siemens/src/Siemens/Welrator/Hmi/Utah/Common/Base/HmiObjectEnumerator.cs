using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Runs through a list of objects given as objects or as handles; a handle is resolved through
	/// the manager host as it is reached.
	/// </summary>
	public class HmiObjectEnumerator : IEnumerator
	{
		private readonly IManagerHost managerHost;
		private readonly ArrayList items;
		private int index = -1;

		public HmiObjectEnumerator(IManagerHost managerHost, ICollection items)
		{
			this.managerHost = managerHost;
			this.items = items == null ? new ArrayList() : new ArrayList(items);
		}

		public void AddRange(ICollection items)
		{
			this.items.AddRange(items);
		}

		/// <summary>The object at the position (the handle's object for a handle).</summary>
		public object Current
		{
			get
			{
				object item = this.items[this.index];
				return item is HmiObjectHandle handle ? handle.GetHmiObject(this.managerHost) : item;
			}
		}

		public bool MoveNext()
		{
			return ++this.index < this.items.Count;
		}

		public void Reset()
		{
			this.index = -1;
		}
	}
}
