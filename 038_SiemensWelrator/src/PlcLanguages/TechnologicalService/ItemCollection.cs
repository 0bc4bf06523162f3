using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    /// <summary>
    /// The items of one level of the technological service's meta data (command object types, command objects, command
    /// descriptions), kept with the parent they belong to. Derived collections check the items they add (AddItem) and
    /// give their items typed (CollectionItems); the XML serializer fills a collection through Add.
    /// </summary>
    [Serializable]
    public abstract class ItemCollection<TParent, TItem> : IList<TItem>
    {
        private readonly List<TItem> m_Items = new List<TItem>();

        protected ItemCollection()
        {
        }

        protected ItemCollection(TParent parent)
        {
            Parent = parent;
        }

        protected ItemCollection(TParent parent, IList<TItem> items)
            : this(parent)
        {
            if (items != null)
            {
                foreach (TItem item in items)
                {
                    AddItem(item);
                }
            }
        }

        /// <summary>The meta data element the items belong to (default when the collection was deserialized alone).</summary>
        protected TParent Parent { get; }

        protected virtual IList<TItem> CollectionItems
        {
            get { return m_Items; }
        }

        public int Count
        {
            get { return m_Items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(TItem item)
        {
            AddItem(item);
        }

        protected virtual void AddItem(TItem item)
        {
            m_Items.Add(item);
        }

        public void Clear()
        {
            m_Items.Clear();
        }

        public bool Contains(TItem item)
        {
            return m_Items.Contains(item);
        }

        public void CopyTo(TItem[] array, int arrayIndex)
        {
            m_Items.CopyTo(array, arrayIndex);
        }

        public bool Remove(TItem item)
        {
            return m_Items.Remove(item);
        }

        public TItem this[int index]
        {
            get { return CollectionItems[index]; }
            set { CollectionItems[index] = value; }
        }

        public int IndexOf(TItem item)
        {
            return CollectionItems.IndexOf(item);
        }

        public void Insert(int index, TItem item)
        {
            CollectionItems.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            CollectionItems.RemoveAt(index);
        }

        public IEnumerator<TItem> GetEnumerator()
        {
            return CollectionItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
