// Stands in for the host framework's Siemens.Automation.Basics.Browsing.BrowsableCollection: a list of
// browsables, kept filtered and sorted, that reports its changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.Basics.Browsing
{
    public class BrowsableCollection : IBrowsableCollection, IBrowsableCollectionEvents, IEnumerable<IBrowsable>
    {
        private readonly List<IBrowsable> m_Items = new List<IBrowsable>();
        private IBrowsingFilter m_Filter;
        private IBrowsingSorter m_Sorter;

        public BrowsableCollection() : this(null, null, null, BrowsableCollectionBehavior.None) { }

        public BrowsableCollection(BrowsableCollectionBehavior behavior) : this(null, null, null, behavior) { }

        public BrowsableCollection(ICollection collection, BrowsableCollectionBehavior behavior) : this(collection, null, null, behavior) { }

        /// <summary>A collection of the browsables given (a copy of their list).</summary>
        public BrowsableCollection(IEnumerable<IBrowsable> browsables) : this(browsables?.ToList(), null, null, BrowsableCollectionBehavior.None) { }

        /// <summary>A copy of the collection: its browsables, sorter, filter and behavior.</summary>
        public BrowsableCollection(IBrowsableCollection collection)
            : this(collection, collection?.CloneSorter(), collection?.CloneFilter(), collection?.Behavior ?? BrowsableCollectionBehavior.None) { }

        public BrowsableCollection(ICollection collection, IBrowsingSorter sorter, IBrowsingFilter filter, BrowsableCollectionBehavior behavior)
        {
            Behavior = behavior;
            m_Sorter = sorter;
            m_Filter = filter;
            if (collection != null)
                foreach (IBrowsable item in collection)
                    if (filter == null || filter.MatchesFilter(item))
                        m_Items.Add(item);
            Sort();
        }

        public event BrowsableCollectionChangedEventHandler CollectionChangedEvent;

        public BrowsableCollectionBehavior Behavior { get; }
        public int Count => m_Items.Count;
        public object SyncRoot => m_Items;
        public bool IsSynchronized => false;
        public IBrowsable this[int index] => m_Items[index];

        public bool Contains(IBrowsable item) => m_Items.Contains(item);
        public int IndexOf(IBrowsable item) => m_Items.IndexOf(item);
        public void CopyTo(Array array, int index) => ((ICollection)m_Items).CopyTo(array, index);
        public IEnumerator<IBrowsable> GetEnumerator() => m_Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => m_Items.GetEnumerator();

        public bool Add(IBrowsable item)
        {
            if (item == null || m_Items.Contains(item))
                return false;
            int index = m_Items.Count;
            if (m_Sorter != null)
                while (index > 0 && m_Sorter.Compare(m_Items[index - 1], item) > 0)
                    index--;
            m_Items.Insert(index, item);
            InvokeCollectionChangedEvent(new BrowsableCollectionChangedEventArgs(new[] { new BrowsableCollectionEventArgs(item, -1, index) }));
            return true;
        }

        /// <summary>
        /// Adds the browsables among the items (each as <see cref="Add(IBrowsable)"/> does; items that are no
        /// browsables, or that the collection's filter rejects, are left out); the number added. The flag the
        /// framework takes with it changes nothing here.
        /// </summary>
        public int Add(ICollection items, bool flag)
        {
            int added = 0;
            if (items != null)
                foreach (IBrowsable item in items.OfType<IBrowsable>().ToList())
                    if ((m_Filter == null || m_Filter.MatchesFilter(item)) && Add(item))
                        added++;
            return added;
        }

        /// <summary>Puts the browsable in place of the one at the index (as a removal and an addition there).</summary>
        public bool ReplaceAt(int index, IBrowsable item)
        {
            if (item == null || index < 0 || index >= m_Items.Count)
                return false;
            IBrowsable old = m_Items[index];
            m_Items[index] = item;
            InvokeCollectionChangedEvent(new BrowsableCollectionChangedEventArgs(new[] { new BrowsableCollectionEventArgs(old, index, -1), new BrowsableCollectionEventArgs(item, -1, index) }));
            return true;
        }

        public bool RemoveAt(int index)
        {
            return index >= 0 && index < m_Items.Count && Remove(m_Items[index]);
        }

        /// <summary>As <see cref="RemoveAt(int)"/>; the flag the framework takes with it changes nothing here.</summary>
        public bool RemoveAt(int index, bool flag)
        {
            return RemoveAt(index);
        }

        public bool Remove(IBrowsable item)
        {
            int index = m_Items.IndexOf(item);
            if (index < 0)
                return false;
            m_Items.RemoveAt(index);
            InvokeCollectionChangedEvent(new BrowsableCollectionChangedEventArgs(new[] { new BrowsableCollectionEventArgs(item, index, -1) }));
            return true;
        }

        public bool ApplyFilter(IBrowsingFilter filter)
        {
            m_Filter = filter;
            var removed = m_Items.Where(i => filter != null && !filter.MatchesFilter(i)).ToList();
            removed.ForEach(i => Remove(i));
            return removed.Count > 0;
        }

        /// <summary>Tells the listeners that the whole collection may have changed.</summary>
        public int PageSize { get; set; }

        private string[] m_PreloadAttributes;

        public string[] GetPreloadAttributes() => m_PreloadAttributes;

        public void SetPreloadAttributes(string[] attributes) => m_PreloadAttributes = attributes;

        /// <summary>Sorts the elements again and tells the listeners the collection was rebuilt.</summary>
        public void Refresh()
        {
            Sort();
            ForceRebuildCollection();
        }

        public IBrowsingFilter CloneFilter() => m_Filter?.Clone();

        public IBrowsingSorter CloneSorter() => m_Sorter?.Clone();

        public bool ApplySorter(IBrowsingSorter sorter)
        {
            m_Sorter = sorter;
            Refresh();
            return true;
        }

        protected void ForceRebuildCollection()
        {
            InvokeCollectionChangedEvent(new BrowsableCollectionChangedEventArgs(new BrowsableCollectionEventArgs[0]));
        }

        protected void InvokeCollectionChangedEvent(BrowsableCollectionChangedEventArgs args)
        {
            if (m_Suspended > 0)
            {
                m_Pending.AddRange(args.Hints ?? new BrowsableCollectionEventArgs[0]);
                m_PendingRebuild |= args.Hints == null || args.Hints.Count == 0;
                return;
            }
            CollectionChangedEvent?.Invoke(this, args);
        }

        /// <summary>A change told in the terms of the component model: the listeners rebuild the collection.</summary>
        protected void InvokeCollectionChangedEvent(System.ComponentModel.CollectionChangeEventArgs args)
        {
            ForceRebuildCollection();
        }

        int m_Suspended;
        bool m_PendingRebuild;
        readonly List<BrowsableCollectionEventArgs> m_Pending = new List<BrowsableCollectionEventArgs>();

        /// <summary>Holds the change events back until ResumeEvents.</summary>
        protected void SuspendEvents()
        {
            m_Suspended++;
        }

        /// <summary>Raises the changes held back as one event (a rebuild if any asked for one).</summary>
        protected void ResumeEvents()
        {
            if (m_Suspended == 0 || --m_Suspended > 0 || (m_Pending.Count == 0 && !m_PendingRebuild))
                return;
            var hints = m_PendingRebuild ? new BrowsableCollectionEventArgs[0] : m_Pending.ToArray();
            m_Pending.Clear();
            m_PendingRebuild = false;
            CollectionChangedEvent?.Invoke(this, new BrowsableCollectionChangedEventArgs(hints));
        }

        private void Sort()
        {
            if (m_Sorter != null)
                m_Items.Sort((a, b) => m_Sorter.Compare(a, b));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            m_Items.Clear();
            CollectionChangedEvent = null;
            IsDisposed = true;
        }

        /// <summary>Whether the collection was disposed (and holds nothing any more).</summary>
        public bool IsDisposed { get; private set; }
    }
}
