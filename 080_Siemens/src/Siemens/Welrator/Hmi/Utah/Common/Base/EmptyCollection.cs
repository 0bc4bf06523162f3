using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A collection of a manager that starts without objects (the view of nothing selected); objects
	/// may be put into it.
	/// </summary>
	public partial class EmptyCollection : IHmiObjectCollection
	{
		private readonly ArrayList items = new ArrayList();

		public EmptyCollection(IHmiObjects manager)
		{
			this.Manager = manager;
			this.PageSize = -1;
		}

		/// <summary>The collection loads nothing, so it has no adapter.</summary>
		public HmiObjectCollectionAdapter Adapter
		{
			get { return null; }
		}

		public int Count
		{
			get { return this.items.Count; }
		}

		public IHmiObject this[int index]
		{
			get { return (IHmiObject)this.items[index]; }
		}

		public IHmiObject this[Guid id]
		{
			get
			{
				int index = this.IndexOf(id);
				return index < 0 ? null : this[index];
			}
		}

		public IHmiObjects Manager { get; }

		public Type HmiType
		{
			get { return this.Manager == null ? null : this.Manager.HmiType; }
		}

		/// <summary>The selector the collection was given; it selects nothing from the manager.</summary>
		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool Dynamic
		{
			get { return false; }
		}

		public bool LoadContainedChildren { get; set; }

		public int PageSize { get; set; }

		public int Add(IHmiObject hmiObject)
		{
			int index = this.IndexOf(hmiObject.Id);
			return index >= 0 ? index : this.items.Add(hmiObject);
		}

		public void Insert(int index, IHmiObject hmiObject)
		{
			if (this.IndexOf(hmiObject.Id) < 0)
			{
				this.items.Insert(index, hmiObject);
			}
		}

		public void Insert(int index, IHmiObjectCollection hmiObjects)
		{
			foreach (IHmiObject hmiObject in hmiObjects)
			{
				this.Insert(index++, hmiObject);
			}
		}

		public void Remove(IHmiObject hmiObject)
		{
			int index = this.IndexOf(hmiObject.Id);
			if (index >= 0)
			{
				this.items.RemoveAt(index);
			}
		}

		public int IndexOf(Guid id)
		{
			for (int i = 0; i < this.items.Count; i++)
			{
				if (((IHmiObject)this.items[i]).Id == id)
				{
					return i;
				}
			}
			return -1;
		}

		public void DisposeIfNoListener()
		{
			this.Dispose();
		}

		public IEnumerator GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		public void Dispose()
		{
			this.items.Clear();
		}
	}
}
