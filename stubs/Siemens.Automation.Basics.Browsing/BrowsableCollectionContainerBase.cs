// Stands in for the host framework's Siemens.Automation.Basics.Browsing.BrowsableCollectionContainerBase:
// a browsable collection made of the collections added to it, in order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.Basics.Browsing
{
    public class BrowsableCollectionContainerBase : IBrowsableCollection, IBrowsableCollectionEvents
    {
        private readonly List<IBrowsableCollection> m_Collections = new List<IBrowsableCollection>();

        public BrowsableCollectionContainerBase(BrowsableCollectionBehavior behavior)
        {
            Behavior = behavior;
        }

        public event BrowsableCollectionChangedEventHandler CollectionChangedEvent;

        public BrowsableCollectionBehavior Behavior { get; }
        public bool DisposeChildCollections { get; set; }
        protected IList<IBrowsableCollection> Collections => m_Collections;

        public virtual void AddCollection(IBrowsableCollection collection, bool sorted = true)
        {
            m_Collections.Add(collection);
            if (collection is IBrowsableCollectionEvents events)
                events.CollectionChangedEvent += OnChildCollectionChanged;
            InvokeCollectionChangedEvent(new BrowsableCollectionChangedEventArgs(new BrowsableCollectionEventArgs[0]));
        }

        public virtual void RemoveCollection(IBrowsableCollection collection)
        {
            if (!m_Collections.Remove(collection))
                return;
            if (collection is IBrowsableCollectionEvents events)
                events.CollectionChangedEvent -= OnChildCollectionChanged;
            InvokeCollectionChangedEvent(new BrowsableCollectionChangedEventArgs(new BrowsableCollectionEventArgs[0]));
        }

        private void OnChildCollectionChanged(object sender, BrowsableCollectionChangedEventArgs e)
        {
            InvokeCollectionChangedEvent(e);
        }

        protected void InvokeCollectionChangedEvent(BrowsableCollectionChangedEventArgs args)
        {
            CollectionChangedEvent?.Invoke(this, args);
        }

        private IEnumerable<object> Items => m_Collections.SelectMany(c => c.Cast<object>());

        public int Count => m_Collections.Sum(c => c.Count);
        public object SyncRoot => m_Collections;
        public bool IsSynchronized => false;
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
        public void CopyTo(Array array, int index) => Items.ToArray().CopyTo(array, index);

        public IBrowsable this[int index] => (IBrowsable)Items.ElementAt(index);

        public bool Contains(IBrowsable browsable) => m_Collections.Any(c => c.Contains(browsable));

        public bool ApplyFilter(IBrowsingFilter filter)
        {
            bool changed = false;
            foreach (var collection in m_Collections)
                changed |= collection.ApplyFilter(filter);
            return changed;
        }

        public int IndexOf(IBrowsable browsable)
        {
            int offset = 0;
            foreach (var collection in m_Collections)
            {
                int index = collection.IndexOf(browsable);
                if (index >= 0)
                    return offset + index;
                offset += collection.Count;
            }
            return -1;
        }

        public int PageSize { get; set; }

        private string[] m_PreloadAttributes;

        public string[] GetPreloadAttributes() => m_PreloadAttributes;

        public void SetPreloadAttributes(string[] attributes)
        {
            m_PreloadAttributes = attributes;
            foreach (var collection in m_Collections)
                collection.SetPreloadAttributes(attributes);
        }

        public void Refresh()
        {
            foreach (var collection in m_Collections)
                collection.Refresh();
        }

        public IBrowsingFilter CloneFilter() => m_Collections.Select(c => c.CloneFilter()).FirstOrDefault(f => f != null);

        public IBrowsingSorter CloneSorter() => m_Collections.Select(c => c.CloneSorter()).FirstOrDefault(s => s != null);

        public bool ApplySorter(IBrowsingSorter sorter)
        {
            bool changed = false;
            foreach (var collection in m_Collections)
                changed |= collection.ApplySorter(sorter);
            return changed;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            foreach (var collection in m_Collections.ToList())
            {
                if (collection is IBrowsableCollectionEvents events)
                    events.CollectionChangedEvent -= OnChildCollectionChanged;
                if (DisposeChildCollections)
                    collection.Dispose();
            }
            m_Collections.Clear();
        }
    }
}
