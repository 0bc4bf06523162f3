/*
 * Keeps a filtered, optionally sorted view over a source sequence of browsables and raises
 * CollectionChangedEvent with per-item hints whenever that view changes. The constructor copies
 * the whole source and then filters and sorts it through Refresh. After that, source list
 * notifications and property changes of hosted items drive incremental AddItem and RemoveItem
 * calls. Every add or remove records the item's earlier index in m_ChangedObjects, and
 * InvokeCollectionChanged turns those records into hints with the current index before clearing
 * them. Behavior gates everything: None disables filters, sorters and subscriptions, and only
 * INeedsSorting accepts a sorter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Siemens.Automation.Basics.Browsing;
using Siemens.TechTrace.Editor.Common.DataBinding;

namespace Siemens.TechTrace.Editor.Common.Browsing
{
	/// <summary>
	/// Central class for BrowsableCollection
	/// </summary>
	internal partial class BrowsableCollection
		: IBrowsableCollection, IBrowsableCollectionEvents
	{
		#region Fields
		private readonly IEnumerable<IBrowsable> m_SourceList;
		private readonly string[] m_RelevantProperties;
		/// <summary>
		/// The view behind Count, the indexer, enumeration and lookups; it starts as a full copy of
		/// the source and only filter matches stay in it.
		/// </summary>
		private readonly List<IBrowsable> m_FilteredList;

		/// <summary>
		/// Maps each item to its index before its first change since the last event, with -1 for
		/// items that were added; GetHints pairs this with the current index.
		/// </summary>
		private readonly Dictionary<IBrowsable, int> m_ChangedObjects;

		private IBrowsingFilter m_Filter;
		private IBrowsingSorter m_Sorter;

		private string[] m_PreLoadAttributes;

		#endregion

		#region Properties
		/// <summary>
		/// Counts the filtered view, not the source.
		/// </summary>
		public int Count
		{
			get
			{
				return m_FilteredList.Count;
			}
		}

		public object SyncRoot
		{
			get
			{
				return null;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		public IBrowsable this[int index]
		{
			get
			{
				return m_FilteredList[index];
			}
		}

		/// <summary>
		/// Paging is not supported: reads give 0 and writes are ignored.
		/// </summary>
		public int PageSize
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		public BrowsableCollectionBehavior Behavior { get; }

		#endregion

		#region events
		public event BrowsableCollectionChangedEventHandler CollectionChangedEvent;
		#endregion

		#region Constructor & Dispose
		public BrowsableCollection(IEnumerable<IBrowsable> sourceList,
			BrowsableCollectionBehavior behavior,
			IBrowsingFilter filter = null,
			IBrowsingSorter sorter = null,
			string[] relevantProperties = null)
		{
			this.m_SourceList = sourceList;


			m_RelevantProperties = relevantProperties ?? Array.Empty<string>();

			// The copy comes first so that a null filter leaves every source item visible; Refresh
			// then drops the items a filter rejects.
			this.m_FilteredList = new List<IBrowsable>(this.m_SourceList);

			this.m_ChangedObjects = new Dictionary<IBrowsable, int>();

			this.Behavior = behavior;

			// Passing false defers the filtering and sorting work to the single Refresh call
			// below.
			ApplyFilter(filter, false);
			ApplySorter(sorter, false);

			// Subscriptions happen only when Behavior is not None; Dispose undoes them for the
			// items the source holds at that time.
			this.RegisterEvents();

			this.Refresh();
		}

		/// <summary>
		/// Items that left the source through a Remove or Replace notification were already
		/// unsubscribed by RemoveItems, so only the current source items are handled here.
		/// </summary>
		public void Dispose()
		{
			if (this.Behavior != BrowsableCollectionBehavior.None)
			{
				if (this.m_SourceList is INotifyCollectionChanged)
				{
					((INotifyCollectionChanged)this.m_SourceList).CollectionChanged -= SourceCollectionChanged;
				}

				foreach (IBrowsable browsable in this.m_SourceList)
				{
					UnRegisterItemEvents(browsable);
				}
			}
		}

		#endregion

		#region public methods

		public void SetPreloadAttributes(string[] value)
		{
			this.m_PreLoadAttributes = value;
		}

		public string[] GetPreloadAttributes()
		{
			return this.m_PreLoadAttributes;
		}

		public IEnumerator GetEnumerator()
		{
			return m_FilteredList.GetEnumerator();
		}

		public bool Contains(IBrowsable value)
		{
			return m_FilteredList.Contains(value);
		}

		public void CopyTo(Array array, int index)
		{
			var objects = this.m_FilteredList.ToArray();
			Array.Copy(objects, 0, array, index, objects.Length);
		}

		public int IndexOf(IBrowsable value)
		{
			return this.m_FilteredList.IndexOf(value);
		}

		/// <summary>
		/// Reapplies the filter to every source item and then sorts; one event covers both steps
		/// and is raised if either reported a change. Sort runs even when filtering changed
		/// nothing, because Sort() stands before the || operator.
		/// </summary>
		public void Refresh()
		{
			var filterChanged = Filter();
			filterChanged = Sort() || filterChanged;
			if (filterChanged)
			{
				InvokeCollectionChanged();
			}
		}

		public IBrowsingFilter CloneFilter()
		{
			return this.m_Filter?.Clone();
		}

		public IBrowsingSorter CloneSorter()
		{
			return this.m_Sorter?.Clone();
		}

		public bool ApplyFilter(IBrowsingFilter filter)
		{
			return ApplyFilter(filter, true);
		}

		public bool ApplySorter(IBrowsingSorter sorter)
		{
			return ApplySorter(sorter, true);
		}

		#endregion

		#region private Methods
		/// <summary>
		/// A filter can be set only once: success needs a Behavior other than None and no filter
		/// yet, so a second call returns false and keeps the first filter. A null filter leaves the
		/// slot empty for a later call. Filtering here raises no event.
		/// </summary>
		private bool ApplyFilter(IBrowsingFilter filter, bool filterData)
		{
			var success = this.Behavior != BrowsableCollectionBehavior.None && this.m_Filter == null;

			if (success)
			{
				this.m_Filter = filter;
				if (filterData)
				{
					Filter();
				}
			}

			return success;
		}

		private bool ApplySorter(IBrowsingSorter sorter, bool sortData)
		{
			// Only INeedsSorting collections take a sorter, and unlike the filter it can be
			// replaced on every call.
			var success = this.Behavior == BrowsableCollectionBehavior.INeedsSorting;

			if (success)
			{
				this.m_Sorter = sorter;
				if (sortData)
				{
					if (Sort())
					{
						InvokeCollectionChanged();
					}
				}
			}
			return success;
		}

		private void RegisterEvents()
		{
			if (this.Behavior != BrowsableCollectionBehavior.None)
			{
				if (this.m_SourceList is INotifyCollectionChanged)
				{
					((INotifyCollectionChanged)this.m_SourceList).CollectionChanged += SourceCollectionChanged;
				}

				foreach (IBrowsable browsable in m_SourceList)
				{
					RegisterItemEvents(browsable);
				}
			}
		}

		private void RegisterItemEvents(IBrowsable browsable)
		{
			//handle only if appropriate registering is enabled
			if (this.Behavior != BrowsableCollectionBehavior.None)
			{
				if (browsable is IPropertyAdapterHost)
				{
					((IPropertyAdapterHost)browsable).HostedPropertyChanged += OnSourceListItemChanged;
				}
			}
		}

		private void UnRegisterItemEvents(IBrowsable browsable)
		{
			if (browsable is IPropertyAdapterHost)
			{
				((IPropertyAdapterHost)browsable).HostedPropertyChanged -= OnSourceListItemChanged;
			}
		}

		/// <summary>
		/// Reacts only to property names listed in m_RelevantProperties, so with the default empty
		/// array item changes never alter the view. The sender is filtered again, and if it entered
		/// or left the view the view is resorted and one event is raised.
		/// </summary>
		private void OnSourceListItemChanged(object sender, HostedPropertyAdapterUpdateEventArgs e)
		{
			if (Array.IndexOf(this.m_RelevantProperties, e.PropertyName) > -1)
			{
				var browsable = sender as IBrowsable;
				if (browsable != null)
				{
					if (this.Filter(browsable))
					{
						Sort();
						InvokeCollectionChanged();
					}
				}
			}
		}

		private void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			var adapterCollectionChanged = false;
			var sortRequired = false;

			// Add and Remove go through AddItems or RemoveItems, which also subscribe or
			// unsubscribe each item; removals are forced, so an item leaves the view even if it
			// still matches the filter. Move only changes order, so it just sorts. Reset delegates
			// to Refresh, which raises its own event and leaves both flags false.
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					adapterCollectionChanged = AddItems(e.NewItems);
					sortRequired = adapterCollectionChanged;
					break;
				case NotifyCollectionChangedAction.Remove:
					adapterCollectionChanged = RemoveItems(e.OldItems);
					sortRequired = adapterCollectionChanged;
					break;
				case NotifyCollectionChangedAction.Move:
					sortRequired = true;
					break;
				case NotifyCollectionChangedAction.Replace:
					adapterCollectionChanged = RemoveItems(e.OldItems);
					adapterCollectionChanged = AddItems(e.NewItems) || adapterCollectionChanged;
					sortRequired = adapterCollectionChanged;
					break;
				case NotifyCollectionChangedAction.Reset:
					Refresh();
					break;
			}
			// This parses as (sortRequired && Sort()) || adapterCollectionChanged. For Move the
			// event fires only if Sort reports a change, while Add, Remove and Replace sort first
			// and then raise the event whenever an item moved in or out.
			if (sortRequired && Sort() || adapterCollectionChanged)
			{
				InvokeCollectionChanged();
			}
		}

		/// <summary>
		/// Without a filter nothing is re-evaluated and false is returned; otherwise every source
		/// item is checked and any single change makes the result true.
		/// </summary>
		private bool Filter()
		{
			var filterChanged = false;
			if (this.m_Filter != null)
			{
				foreach (IBrowsable browsable in m_SourceList)
				{
					filterChanged |= Filter(browsable);
				}
			}
			return filterChanged;
		}

		private bool Filter(IBrowsable browsable)
		{
			// Unforced, so an item already in the view is removed only when the filter no longer
			// matches it, and an item outside the view is added only when it matches.
			const bool forceRemoval = false;

			return this.m_FilteredList.Contains(browsable)
				? RemoveItem(browsable, forceRemoval)
				: AddItem(browsable);
		}

		private bool AddItems(IEnumerable items)
		{
			var adapterCollectionChanged = false;

			foreach (IBrowsable browsable in items)
			{
				adapterCollectionChanged |= AddItem(browsable);
				RegisterItemEvents(browsable);
			}

			return adapterCollectionChanged;
		}

		private bool AddItem(IBrowsable browsable)
		{
			var isAdded = false;

			// The Contains check keeps duplicates out of the view, so a source item announced
			// twice is added once.
			if (!this.m_FilteredList.Contains(browsable) &&
				(this.m_Filter == null || this.m_Filter.MatchesFilter(browsable)))
			{
				this.m_FilteredList.Add(browsable);
				// An old index of -1 marks the item as new in the hints.
				AddChangedObject(browsable, -1);

				isAdded = true;
			}

			return isAdded;
		}

		private bool RemoveItems(IEnumerable items)
		{
			var collectionChanged = false;

			foreach (IBrowsable browsable in items)
			{
				collectionChanged |= RemoveItem(browsable, force: true);
				UnRegisterItemEvents(browsable);
			}

			return collectionChanged;
		}

		private bool RemoveItem(IBrowsable browsable, bool force)
		{
			// Forced removals skip the filter test, and unforced ones keep items that still match.
			// The recorded index is the position at removal time, so within a batch it already
			// reflects earlier removals.
			var isRemovePossible = force
				|| this.m_Filter == null
				|| !this.m_Filter.MatchesFilter(browsable);
			if (isRemovePossible)
			{
				var index = this.m_FilteredList.IndexOf(browsable);
				if (index > -1)
				{
					this.m_FilteredList.RemoveAt(index);
					AddChangedObject(browsable, index);

					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Hints are built before the event is raised and the records are cleared afterwards, so
		/// handlers see this change set and the next event starts empty; the clearing happens even
		/// when there is no subscriber.
		/// </summary>
		private void InvokeCollectionChanged()
		{
			var hints = GetHints();
			CollectionChangedEvent?.Invoke(this, new BrowsableCollectionChangedEventArgs(hints));;
			this.m_ChangedObjects.Clear();
		}

		/// <summary>
		/// Only the first change of an item is kept: if it is removed from index 3 and added back
		/// before the next event, the hint still reports old index 3 together with its new
		/// position.
		/// </summary>
		private void AddChangedObject(IBrowsable browsable, int oldIndex)
		{
			if (!this.m_ChangedObjects.ContainsKey(browsable))
			{
				this.m_ChangedObjects.Add(browsable, oldIndex);
			}
		}

		/// <summary>
		/// The new index is looked up at this point, so an item that was removed and not re-added
		/// gets -1.
		/// </summary>
		private IList<BrowsableCollectionEventArgs> GetHints()
		{
			var hints = new List<BrowsableCollectionEventArgs>(this.m_ChangedObjects.Count);
			foreach (var pair in this.m_ChangedObjects)
			{
				var newIndex = this.m_FilteredList.IndexOf(pair.Key);
				var hint = new BrowsableCollectionEventArgs(pair.Key, pair.Value, newIndex);
				hints.Add(hint);
			}

			return hints;
		}

		#endregion
	}
}
