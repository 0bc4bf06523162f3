/*
 * Holds the objects of a manager that the member selector matches, loaded lazily and kept in one
 * ArrayList. Count, the indexers, IndexOf and enumeration call EnsureLoaded, which loads page 0
 * whenever construction or Reload left the items unloaded. A dynamic collection subscribes to the
 * manager's events in the constructor. Its handlers pass Follows, then TakeIn or TakeOut change
 * the items and raise ObjectAddedEvent or ObjectRemovedEvent. Insert raises
 * ObjectPositionChangedEvent when it moves an object, and Dispose unhooks the events and makes
 * Follows refuse every later one.
 */
using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The objects of a manager that a member selector chooses, loaded a page at a time. A dynamic
	/// collection follows the manager's events: objects created or added that match come in,
	/// deleted or removed ones go out.
	/// </summary>
	public partial class HmiObjectCollection : IHmiObjectCollection, IHmiObjectCollectionEvents, IHmiObjectCollection2
	{
		private readonly IHmiObjectManagerDataAccess dataAccess;
		private readonly ArrayList items = new ArrayList();
		private IHmiObjectMemberSelector memberSelector;
		/// <summary>
		/// False until a page is loaded; Reload clears it so the next read loads again.
		/// </summary>
		private bool loaded;
		/// <summary>
		/// Once set, Follows returns false, so any event handler still reached does nothing.
		/// </summary>
		private bool disposed;

		public HmiObjectCollection(IHmiObjectManagerDataAccess manager, IHmiObjectCollectionEventFilter eventFilter, IHmiObjectMemberSelector memberSelector, bool dynamic)
		{
			this.dataAccess = manager;
			this.EventFilter = eventFilter;
			this.memberSelector = memberSelector;
			this.Dynamic = dynamic;
			this.PageSize = -1;
			// Only a dynamic collection over a manager with events follows them, and an undeleted
			// object is taken in like an added one.
			if (dynamic && manager is IHmiObjectEvents events)
			{
				events.ObjectCreatedEvent += this.HandleObjectCreated;
				events.ObjectAddedEvent += this.HandleObjectAdded;
				events.ObjectUnDeletedEvent += this.HandleObjectAdded;
				events.ObjectDeletedEvent += this.HandleObjectDeleted;
				events.ObjectRemovedEvent += this.HandleObjectRemoved;
			}
		}

		/// <summary>The collection loads its objects from its manager's data access itself: no adapter.</summary>
		public virtual HmiObjectCollectionAdapter Adapter
		{
			get { return null; }
		}

		/// <summary>The event filter a dynamic collection applies; null follows every event.</summary>
		public IHmiObjectCollectionEventFilter EventFilter { get; set; }

		public IHmiObjects Manager
		{
			get { return this.dataAccess as IHmiObjects; }
		}

		public Type HmiType
		{
			get { return this.memberSelector?.HmiType ?? this.Manager?.HmiType; }
		}

		public virtual IHmiObjectMemberSelector MemberSelector
		{
			get { return this.memberSelector; }
			set
			{
				this.memberSelector = value;
				this.Reload();
			}
		}

		public bool Dynamic { get; }

		public bool LoadContainedChildren { get; set; }

		/// <summary>How many objects a page loads; -1 loads all at once.</summary>
		public int PageSize { get; set; }

		public int Count
		{
			get
			{
				this.EnsureLoaded();
				return this.items.Count;
			}
		}

		public IHmiObject this[int index]
		{
			get
			{
				this.EnsureLoaded();
				return (IHmiObject)this.items[index];
			}
		}

		public IHmiObject this[Guid id]
		{
			get
			{
				int index = this.IndexOf(id);
				// An unknown id gives null instead of throwing.
				return index < 0 ? null : this[index];
			}
		}

		/// <summary>Loads the page (all objects when the page size is -1) into the collection.</summary>
		public void LoadPage(int page)
		{
			// With a page size of 50, page 2 starts at 100; a negative page size always starts at
			// 0, so every call reloads from scratch.
			int start = this.PageSize < 0 ? 0 : page * this.PageSize;
			// Only a load from the start clears the items; later pages are appended.
			if (start == 0)
			{
				this.items.Clear();
			}
			IList loadedObjects = this.LoadObjects(start);
			if (loadedObjects != null)
			{
				foreach (IHmiObject each in loadedObjects)
				{
					// Skips objects already held, such as ones taken in from events since the
					// previous page.
					if (this.IndexOf(each.Id, false) < 0)
					{
						this.items.Add(each);
					}
				}
			}
			// Set even when the data access returned nothing, so an empty result is not reloaded
			// on every read.
			this.loaded = true;
		}

		/// <summary>The objects of the page from the start on, as the manager's data access gives them.</summary>
		protected virtual IList LoadObjects(int start)
		{
			return this.dataAccess?.GetObjects(this.memberSelector, null, start, this.PageSize, true, true);
		}

		public void Reload()
		{
			// Marks the items stale only; the load happens on the next read, so a new member
			// selector costs nothing until used.
			this.loaded = false;
		}

		private void EnsureLoaded()
		{
			if (!this.loaded)
			{
				this.LoadPage(0);
			}
		}

		public int Add(IHmiObject hmiObject)
		{
			this.EnsureLoaded();
			int index = this.IndexOf(hmiObject.Id);
			// An object already present is not added again; its current index is returned.
			return index >= 0 ? index : this.items.Add(hmiObject);
		}

		public void Insert(int index, IHmiObjectCollection hmiObjects)
		{
			foreach (IHmiObject hmiObject in hmiObjects)
			{
				// Advancing the index keeps the inserted objects in their source order.
				this.Insert(index++, hmiObject);
			}
		}

		/// <summary>Puts the object at the index; an object already in the collection moves there.</summary>
		public void Insert(int index, IHmiObject hmiObject)
		{
			this.EnsureLoaded();
			int oldIndex = this.IndexOf(hmiObject.Id);
			// A new object goes straight to the index, and ArrayList.Insert throws for an index
			// past Count.
			if (oldIndex < 0)
			{
				this.items.Insert(index, hmiObject);
				return;
			}
			if (oldIndex != index)
			{
				this.items.RemoveAt(oldIndex);
				// After the removal the list is one shorter, so the target is clamped: with A, B,
				// C, moving A to 3 removes it (B, C), inserts at 2 and reports new 2, old 0.
				int newIndex = Math.Min(index, this.items.Count);
				this.items.Insert(newIndex, hmiObject);
				this.ObjectPositionChangedEvent?.Invoke(this, new HmiObjectCollectionEventArgs(hmiObject, newIndex, oldIndex));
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
			return this.IndexOf(id, true);
		}

		public void RemoveRange(object[] rowIdents)
		{
			foreach (object rowIdent in rowIdents)
			{
				// Accepts handles or objects; anything else maps to Guid.Empty and is skipped.
				Guid id = rowIdent is HmiObjectHandle handle ? handle.Id : (rowIdent as IHmiObject)?.Id ?? Guid.Empty;
				int index = id == Guid.Empty ? -1 : this.IndexOf(id);
				if (index >= 0)
				{
					this.items.RemoveAt(index);
				}
			}
		}

		/// <summary>The objects with the value of the selector's first sort property (their name where it sorts by none).</summary>
		public IEnumerator GetPropertyEnumerator()
		{
			string sorter = this.memberSelector?.Sorter;
			// Takes the first term of the sort list without its direction, so "Text DESC, Id"
			// gives "Text".
			string property = string.IsNullOrEmpty(sorter) ? "Name" : sorter.Split(',')[0].Trim().Split(' ')[0];
			ArrayList sortedItems = new ArrayList();
			foreach (IHmiObject hmiObject in this)
			{
				System.ComponentModel.PropertyDescriptor descriptor = System.ComponentModel.TypeDescriptor.GetProperties(hmiObject)[property];
				// Objects lacking that property pair their id with their name instead.
				sortedItems.Add(new StaticCollectionModelSortedItem(hmiObject.Id, descriptor != null ? descriptor.GetValue(hmiObject) : hmiObject.Name));
			}
			return sortedItems.GetEnumerator();
		}

		/// <summary>
		/// Linear scan by id; passing load as false lets event handlers check membership without
		/// loading the items.
		/// </summary>
		private int IndexOf(Guid id, bool load)
		{
			if (load)
			{
				this.EnsureLoaded();
			}
			for (int i = 0; i < this.items.Count; i++)
			{
				if (((IHmiObject)this.items[i]).Id == id)
				{
					return i;
				}
			}
			return -1;
		}

		public IEnumerator GetEnumerator()
		{
			this.EnsureLoaded();
			// Enumerates a copy, so the collection may change while a caller loops over it.
			return new ArrayList(this.items).GetEnumerator();
		}

		private void HandleObjectCreated(object sender, HmiObjectEventArgs args)
		{
			if (this.Follows(EventTypes.ObjectCreated))
			{
				this.TakeIn(args);
			}
		}

		private void HandleObjectAdded(object sender, HmiObjectEventArgs args)
		{
			if (this.Follows(EventTypes.ObjectAdded))
			{
				this.TakeIn(args);
			}
		}

		private void HandleObjectDeleted(object sender, HmiObjectEventArgs args)
		{
			if (this.Follows(EventTypes.ObjectDeleted))
			{
				this.TakeOut(args);
			}
		}

		private void HandleObjectRemoved(object sender, HmiObjectEventArgs args)
		{
			// Removal is governed by the same ObjectDeleted flag as deletion.
			if (this.Follows(EventTypes.ObjectDeleted))
			{
				this.TakeOut(args);
			}
		}

		private void TakeIn(HmiObjectEventArgs args)
		{
			IHmiObject hmiObject = args.Object;
			if (hmiObject != null && (this.memberSelector == null || this.memberSelector.MatchesFilter(hmiObject))
				&& this.IndexOf(hmiObject.Id, false) < 0)
			{
				int position = -1;
				// Before the first load the object is not stored, because that load clears the
				// items and fills them from the data access; the event then reports position -1.
				if (this.loaded)
				{
					position = this.items.Add(hmiObject);
				}
				this.OnObjectAdded(new HmiObjectCollectionEventArgs(hmiObject, position, -1));
			}
		}

		private void TakeOut(HmiObjectEventArgs args)
		{
			IHmiObject hmiObject = args.Object;
			if (hmiObject != null)
			{
				int index = this.IndexOf(hmiObject.Id, false);
				if (index >= 0)
				{
					this.items.RemoveAt(index);
					this.OnObjectRemoved(new HmiObjectCollectionEventArgs(hmiObject, -1, index));
				}
			}
		}

		/// <summary>Whether the collection follows the event: always without a filter, else as the filter says.</summary>
		private bool Follows(EventTypes eventType)
		{
			return !this.disposed && (this.EventFilter == null || this.EventFilter.Follows(eventType));
		}

		public event HmiObjectEventHandler ObjectAddedEvent;
		public event HmiObjectEventHandler ObjectRemovedEvent;
		public event HmiObjectEventHandler ObjectPositionChangedEvent;

		protected virtual void OnObjectAdded(HmiObjectEventArgs args)
		{
			this.ObjectAddedEvent?.Invoke(this, args);
		}

		protected virtual void OnObjectRemoved(HmiObjectEventArgs args)
		{
			this.ObjectRemovedEvent?.Invoke(this, args);
		}

		public void DisposeIfNoListener()
		{
			// Disposes only when no handler is attached to any of the three events.
			if (this.ObjectAddedEvent == null && this.ObjectRemovedEvent == null && this.ObjectPositionChangedEvent == null)
			{
				this.Dispose();
			}
		}

		/// <summary>Stops following the manager's events and drops the objects.</summary>
		public virtual void Dispose()
		{
			// Repeated calls return here, so the events are unhooked only once.
			if (this.disposed)
			{
				return;
			}
			this.disposed = true;
			if (this.Dynamic && this.dataAccess is IHmiObjectEvents events)
			{
				events.ObjectCreatedEvent -= this.HandleObjectCreated;
				events.ObjectAddedEvent -= this.HandleObjectAdded;
				events.ObjectUnDeletedEvent -= this.HandleObjectAdded;
				events.ObjectDeletedEvent -= this.HandleObjectDeleted;
				events.ObjectRemovedEvent -= this.HandleObjectRemoved;
			}
			this.items.Clear();
		}
	}
}
