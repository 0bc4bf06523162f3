// Stands in for the host framework's Siemens.Automation.Basics.Browsing.Wrappers collection a read-only wrapper factory makes:
// each row of the wrapped collection in a wrapper around it (one per row, kept while the row is there), read only where the
// state provider says so (always without one).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.Basics.Browsing.Wrappers
{
    public class ReadOnlyBrowsableCollectionWrapper : IBrowsableCollection
    {
        private readonly IBrowsableCollection m_Collection;
        private readonly IReadOnlyStateProvider m_ReadOnlyStateProvider;
        private readonly Dictionary<IBrowsable, ReadOnlyBrowsableWrapper> m_Wrappers = new Dictionary<IBrowsable, ReadOnlyBrowsableWrapper>();

        public ReadOnlyBrowsableCollectionWrapper(IBrowsableCollection collection, IReadOnlyStateProvider readOnlyStateProvider)
        {
            m_Collection = collection ?? throw new ArgumentNullException(nameof(collection));
            m_ReadOnlyStateProvider = readOnlyStateProvider;
        }

        /// <summary>Whether the row may not be changed now.</summary>
        public bool IsReadOnly(object row) => m_ReadOnlyStateProvider == null || m_ReadOnlyStateProvider.IsReadOnly(row);

        public BrowsableCollectionBehavior Behavior => m_Collection.Behavior;
        public int Count => m_Collection.Count;
        public object SyncRoot => m_Collection.SyncRoot;
        public bool IsSynchronized => m_Collection.IsSynchronized;
        public IBrowsable this[int index] => Wrap(m_Collection[index]);

        public int PageSize
        {
            get { return m_Collection.PageSize; }
            set { m_Collection.PageSize = value; }
        }

        public bool ApplyFilter(IBrowsingFilter filter) => m_Collection.ApplyFilter(filter);
        public bool ApplySorter(IBrowsingSorter sorter) => m_Collection.ApplySorter(sorter);
        public IBrowsingFilter CloneFilter() => m_Collection.CloneFilter();
        public IBrowsingSorter CloneSorter() => m_Collection.CloneSorter();
        public bool Contains(IBrowsable browsable) => m_Collection.Contains(Unwrap(browsable));
        public int IndexOf(IBrowsable browsable) => m_Collection.IndexOf(Unwrap(browsable));
        public string[] GetPreloadAttributes() => m_Collection.GetPreloadAttributes();
        public void SetPreloadAttributes(string[] attributes) => m_Collection.SetPreloadAttributes(attributes);
        public void Refresh() => m_Collection.Refresh();
        public void CopyTo(Array array, int index) => Rows().ToArray().CopyTo(array, index);
        public IEnumerator GetEnumerator() => Rows().GetEnumerator();

        private List<IBrowsable> Rows() => m_Collection.Cast<IBrowsable>().Select(Wrap).ToList();

        private static IBrowsable Unwrap(IBrowsable browsable) => browsable is BrowsableWrapperBase wrapper ? wrapper.InnerBrowsable : browsable;

        private IBrowsable Wrap(IBrowsable browsable)
        {
            if (browsable == null)
                return null;
            foreach (var gone in m_Wrappers.Keys.Where(t => !m_Collection.Contains(t)).ToList())
                m_Wrappers.Remove(gone);
            if (!m_Wrappers.TryGetValue(browsable, out var wrapper))
                m_Wrappers[browsable] = wrapper = new ReadOnlyBrowsableWrapper(browsable, IsReadOnly);
            return wrapper;
        }

        /// <summary>The wrapped collection belongs to its owner, which disposes it.</summary>
        public void Dispose()
        {
        }
    }
}
