using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Runs through the objects of a manager that the selector selects (in the selector's order);
	/// the collection it reads is released as the enumerator is disposed.
	/// </summary>
	public class HmiObjectQueryEnumerator : IEnumerator, IEnumerable, IDisposable
	{
		private IHmiObjectCollection collection;
		private IEnumerator enumerator;

		public HmiObjectQueryEnumerator(IHmiObjects manager, IHmiObjectMemberSelector selector)
		{
			this.collection = manager == null ? null : manager.GetStaticCollection(null, selector, false);
			this.enumerator = this.collection == null ? null : this.collection.GetEnumerator();
		}

		public object Current
		{
			get { return this.enumerator == null ? null : this.enumerator.Current; }
		}

		public bool MoveNext()
		{
			return this.enumerator != null && this.enumerator.MoveNext();
		}

		public void Reset()
		{
			if (this.enumerator != null)
			{
				this.enumerator.Reset();
			}
		}

		public IEnumerator GetEnumerator()
		{
			return this;
		}

		public void Dispose()
		{
			this.enumerator = null;
			if (this.collection != null)
			{
				this.collection.Dispose();
				this.collection = null;
			}
		}
	}
}
