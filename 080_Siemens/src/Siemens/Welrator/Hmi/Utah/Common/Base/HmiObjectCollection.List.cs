/*
 * Adapts the collection to the non-generic IList and ICollection interfaces by passing each call
 * to the typed members by object or id, so list callers get the same loading and duplicate rules.
 */
using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>The collection read as a list of its objects (callers hand it on as an IList).</summary>
	public partial class HmiObjectCollection
	{
		bool IList.IsFixedSize
		{
			get { return false; }
		}

		bool IList.IsReadOnly
		{
			get { return false; }
		}

		object IList.this[int index]
		{
			get { return this[index]; }
			// Positions are set only through Insert, which moves an object already present instead
			// of overwriting a slot.
			set { throw new NotSupportedException(); }
		}

		int IList.Add(object value)
		{
			return this.Add((IHmiObject)value);
		}

		void IList.Clear()
		{
			this.items.Clear();
		}

		bool IList.Contains(object value)
		{
			// Anything that is not an IHmiObject is never contained; the check loads the items
			// first.
			return value is IHmiObject hmiObject && this.IndexOf(hmiObject.Id) >= 0;
		}

		int IList.IndexOf(object value)
		{
			return value is IHmiObject hmiObject ? this.IndexOf(hmiObject.Id) : -1;
		}

		void IList.Insert(int index, object value)
		{
			this.Insert(index, (IHmiObject)value);
		}

		void IList.Remove(object value)
		{
			if (value is IHmiObject hmiObject)
			{
				this.Remove(hmiObject);
			}
		}

		void IList.RemoveAt(int index)
		{
			// Looks up the object at the position, then removes it by its id.
			this.Remove(this[index]);
		}

		void ICollection.CopyTo(Array array, int index)
		{
			for (int i = 0; i < this.Count; i++)
			{
				array.SetValue(this[i], index + i);
			}
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return this; }
		}
	}
}
