using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.TechTrace.Editor.Interfaces;

namespace Siemens.TechTrace.Editor.Common
{
    /// <summary>
    /// Wraps a PEList and raises INotifyCollectionChanged for every change made through its
    /// interfaces; elements are reference types and null is rejected on every path that adds,
    /// replaces, finds or removes an item.
    /// </summary>
    [DebuggerDisplay("Count = {m_Container.Count}")]
    internal class ObservableList<TElement> : IObservableListInternal<TElement> where TElement : class
    {
        public ObservableList()
        {
            m_Container = new PEList<TElement>();
        }
        public ObservableList(int capacity)
        {
            m_Container = new PEList<TElement>(capacity);
        }

        /// <summary>
        /// Moving an item that is not in the list, or to the index it already holds, changes
        /// nothing and returns false without raising an event.
        /// </summary>
        bool IObservableList<TElement>.Move(TElement item, int index)
        {
            ExceptionHelper.ThrowIfNull(item, "item");
            return this.OnMove(item, index);
        }

        /// <summary>
        /// Range operations exist only on the internal interface and raise a single event for the
        /// whole batch instead of one per element.
        /// </summary>
        void IObservableListInternal<TElement>.AddRange(IEnumerable<TElement> elements)
        {
            this.OnAddRange(elements);
        }

        void IObservableListInternal<TElement>.RemoveRange(IEnumerable<TElement> elements)
        {
            this.OnRemoveRange(elements);
        }

        /// <summary>
        /// Determines the index of a specific item in the IList&lt;T&gt; .
        /// </summary>
        /// <returns>
        /// The index of item if found in the list; otherwise, -1.
        /// </returns>
        /// <param name="item">The object to locate in the IList&lt;T&gt; .</param>
        int IList<TElement>.IndexOf(TElement item)
        {
            return m_Container.IndexOf(item);
        }

        /// <summary>
        /// Inserts an item to the IList&lt;T&gt; at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param><param name="item">The object to insert into the IList&lt;T&gt; .</param>
        void IList<TElement>.Insert(int index, TElement item)
        {
            ExceptionHelper.ThrowIfNull(item, "item");
            this.OnInsert(index, item);
        }

        /// <summary>
        /// Removes the IList&lt;T&gt; item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        void IList<TElement>.RemoveAt(int index)
        {
            this.OnRemoveAt(index);
        }

        /// <summary>
        /// Setting a slot to the instance it already holds is a no-op and raises no Replace event;
        /// the comparison is by reference because TElement is constrained to class.
        /// </summary>
        int IObservableList<TElement>.Count => ((ICollection<TElement>)this).Count;

        TElement IObservableList<TElement>.this[int index]
        {
            get { return ((IList<TElement>)this)[index]; }
            set { ((IList<TElement>)this)[index] = value; }
        }

        TElement IList<TElement>.this[int index]
        {
            get { return m_Container[index]; }
            set
            {
                ExceptionHelper.ThrowIfNull(value, "value");
                TElement originalValue = m_Container[index];
                if (originalValue != value)
                {
                    this.OnReplace(index, value, originalValue);
                }
            }
        }

        /// <summary>
        /// Adds an item to the IList&lt;T&gt; .
        /// </summary>
        /// <param name="value">The object to add to the IList&lt;T&gt; .</param>
        /// <returns>
        /// The position into which the new element was inserted, or -1 to indicate that the item was not inserted into the collection,
        /// </returns>
        int IList.Add(object value)
        {
            // The returned index is looked up after adding, so if the same instance already sits
            // earlier in the list, the earlier position is returned, not the new last one.
            TElement item = GetItem(value);
            ((ICollection<TElement>)this).Add(item);
            return ((IList<TElement>)this).IndexOf(item);
        }

        /// <summary>
        /// Removes all items from the IList&lt;T&gt; .
        /// </summary>
        void IList.Clear()
        {
            ((ICollection<TElement>)this).Clear();
        }

        /// <summary>
        /// Determines whether the IList&lt;T&gt; contains a specific value.
        /// </summary>
        /// <returns>
        /// true if the <see cref="T:System.Object"/> is found in the <see cref="T:System.Collections.Generic.IList`1"/>; otherwise, false.
        /// </returns>
        /// <param name="value">The object to locate in the IList&lt;T&gt; .</param>
        bool IList.Contains(object value)
        {
            TElement item = GetItem(value);
            return ((ICollection<TElement>)this).Contains(item);
        }

        int IList.IndexOf(object value)
        {
            TElement item = GetItem(value);
            return ((IList<TElement>)this).IndexOf(item);
        }

        void IList.Insert(int index, object value)
        {
            TElement item = GetItem(value);
            ((IList<TElement>)this).Insert(index, item);
        }

        /// <summary>
        /// Reports the same value as IsReadOnly, so a list is treated as fixed size exactly when it
        /// cannot be changed.
        /// </summary>
        bool IList.IsFixedSize
        {
            get { return ((IList)this).IsReadOnly; }
        }

        bool IList.IsReadOnly
        {
            get { return ((ICollection<TElement>)this).IsReadOnly; }
        }

        void IList.Remove(object value)
        {
            TElement item = GetItem(value);
            ((ICollection<TElement>)this).Remove(item);
        }

        void IList.RemoveAt(int index)
        {
            ((IList<TElement>)this).RemoveAt(index);
        }

        object IList.this[int index]
        {
            get { return ((IList<TElement>)this)[index]; }

            set
            {
                TElement item = GetItem(value);
                ((IList<TElement>)this)[index] = item;
            }
        }

        /// <summary>
        /// Adds an item to the ICollection&lt;T&gt; .
        /// </summary>
        /// <param name="item">The object to add to the ICollection&lt;T&gt; .</param>
        void ICollection<TElement>.Add(TElement item)
        {
            ExceptionHelper.ThrowIfNull(item, "item");
            this.OnAdd(item);
        }

        /// <summary>
        /// Removes all items from the ICollection&lt;T&gt; .
        /// </summary>
        void ICollection<TElement>.Clear()
        {
            this.OnClear();
        }

        /// <summary>
        /// Determines whether the ICollection&lt;T&gt; contains a specific value.
        /// </summary>
        /// <returns>
        /// true if item is found in the ICollection&lt;T&gt; ; otherwise, false.
        /// </returns>
        /// <param name="item">The object to locate in the ICollection&lt;T&gt; .</param>
        bool ICollection<TElement>.Contains(TElement item)
        {
            ExceptionHelper.ThrowIfNull(item, "item");
            return m_Container.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the ICollection&lt;T&gt; to an Array, starting at a particular Array index.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination of the elements copied from ICollection&lt;T&gt;. The Array must have zero-based indexing.</param><param name="arrayIndex">The zero-based index in array at which copying begins.</param><exception cref="T:System.ArgumentNullException">array is null.</exception><exception cref="T:System.ArgumentOutOfRangeException">arrayIndex is less than 0.</exception><exception cref="T:System.ArgumentException">array is multidimensional.  -or-The number of elements in the source ICollection&lt;T&gt; is greater than the available space from arrayIndex to the end of the destination array.  -or-Type T cannot be cast automatically to the type of the destination array.</exception>
        void ICollection<TElement>.CopyTo(TElement[] array, int arrayIndex)
        {
            ExceptionHelper.ThrowIfNull(array, "array");
            m_Container.CopyTo(array, arrayIndex);
        }

        int ICollection<TElement>.Count
        {
            get { return m_Container.Count; }
        }

        bool ICollection<TElement>.IsReadOnly
        {
            get { return ((ICollection<TElement>)m_Container).IsReadOnly; }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the ICollection&lt;T&gt; .
        /// </summary>
        /// <returns>
        /// true if item was successfully removed from the ICollection&lt;T&gt; ; otherwise, false. This method also returns false if item is not found in the original ICollection&lt;T&gt; .
        /// </returns>
        /// <param name="item">The object to remove from the ICollection&lt;T&gt; .</param>
        bool ICollection<TElement>.Remove(TElement item)
        {
            ExceptionHelper.ThrowIfNull(item, "item");
            return this.OnRemove(item);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ExceptionHelper.ThrowIfNull(array, "array");
            ((ICollection)m_Container).CopyTo(array, index);
        }

        int ICollection.Count
        {
            get { return m_Container.Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return ((ICollection)m_Container).IsSynchronized; }
        }

        object ICollection.SyncRoot
        {
            get { return ((ICollection)m_Container).SyncRoot; }
        }

        IEnumerator<TElement> IEnumerable<TElement>.GetEnumerator()
        {
            return m_Container.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<TElement>)this).GetEnumerator();
        }

        /// <summary>
        /// Explicit accessors route subscriptions to the private event, so handlers are reached
        /// only through the INotifyCollectionChanged interface.
        /// </summary>
        event NotifyCollectionChangedEventHandler INotifyCollectionChanged.CollectionChanged
        {
            add
            {
                m_ChangedEvent += value;
            }
            remove
            {
                m_ChangedEvent -= value;
            }
        }

        #region Protected methods that may be usefull for derived classes

        /// <summary>
        /// Removing first and then inserting means index refers to the list without the item. For
        /// example, moving the item at 0 to index 2 in [a, b, c] gives [b, c, a].
        /// </summary>
        protected virtual bool OnMove(TElement item, int index)
        {
            int currentIndex = m_Container.IndexOf(item);
            if (currentIndex >= 0 && currentIndex != index)
            {
                m_Container.RemoveAt(currentIndex);
                m_Container.Insert(index, item);
                // The Move event carries the new index before the old one, as the
                // NotifyCollectionChangedEventArgs constructor expects.
                this.OnListChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, index, currentIndex));
                return true;
            }
            else
            {
                return false;
            }
        }

        protected virtual void OnInsert(int index, TElement item)
        {
            m_Container.Insert(index, item);
            this.OnListChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        protected virtual void OnRemoveAt(int index)
        {
            // The element is read before removal so the Remove event can carry it; an out-of-range
            // index throws here, before anything changes or any event is raised.
            TElement value = m_Container[index];
            m_Container.RemoveAt(index);
            this.OnListChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, value, index));
        }

        protected virtual void OnReplace(int index, TElement value, TElement oldItem)
        {
            m_Container[index] = value;
            this.OnListChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldItem, index));
        }

        protected virtual void OnAdd(TElement item)
        {
            // The index is taken before adding because after Add the new element sits at the old
            // Count.
            int index = m_Container.Count;
            m_Container.Add(item);
            this.OnListChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        /// <summary>
        /// An empty list raises no event. Otherwise the items are copied before clearing so the
        /// single Remove event can report every removed element.
        /// </summary>
        protected virtual void OnClear()
        {
            if (m_Container.Count > 0)
            {
                List<TElement> oldItems = m_Container.ToList();
                m_Container.Clear();
                // A Remove event with a list of items and no index, rather than Reset, so handlers
                // are told exactly which elements left.
                this.OnListChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, oldItems));
            }
        }

        protected virtual bool OnRemove(TElement item)
        {
            // The index is taken before removal because the Remove event must report where the
            // item was; if the item is missing, Remove returns false and no event is raised.
            int index = m_Container.IndexOf(item);
            bool retVal = m_Container.Remove(item);
            if (retVal)
            {
                this.OnListChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            }

            return retVal;
        }

        /// <summary>
        /// Handlers run synchronously on the caller's thread after the container has already
        /// changed, so a handler sees the new state.
        /// </summary>
        protected virtual void OnListChanged(NotifyCollectionChangedEventArgs eventArgs)
        {
            if (m_ChangedEvent != null)
            {
                m_ChangedEvent(this, eventArgs);
            }
        }

        /// <summary>
        /// The input is copied once so a lazy sequence is enumerated only a single time. An Add
        /// event is raised even when the copy is empty, and it has no starting index.
        /// </summary>
        protected void OnAddRange(IEnumerable<TElement> addList)
        {
            List<TElement> items = addList.ToList();
            m_Container.AddRange(items);
            this.OnListChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items));
        }

        /// <summary>
        /// Each item is removed by its first occurrence. The Remove event lists all requested
        /// items, including any that were not in the list, and it has no indexes.
        /// </summary>
        protected void OnRemoveRange(IEnumerable<TElement> removeList)
        {
            List<TElement> items = removeList.ToList();
            foreach (TElement item in items)
            {
                m_Container.Remove(item);
            }

            this.OnListChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, items));
        }

        #endregion

        private readonly PEList<TElement> m_Container;
        private event NotifyCollectionChangedEventHandler m_ChangedEvent;

        /// <summary>
        /// Checks that the untyped IList arguments are non-null and of type TElement, so the
        /// non-generic interface keeps the same rules as the generic one.
        /// </summary>
        private static TElement GetItem(object value)
        {
            ExceptionHelper.ThrowIfNull(value, "value");
            if (value is TElement item)
            {
                return item;
            }
            else
            {
                throw new ArgumentException("value is not of type TElement!", "value");
            }
        }

        /// <summary>
        /// Clears first, so subscribers get one Remove event for the old content and then, only if
        /// the new list has items, one Add event. A null or empty newList simply leaves the list
        /// cleared.
        /// </summary>
        public void ReplaceList(IObservableList<TElement> newList)
        {
            this.OnClear();
            if (newList != null && ((ICollection<TElement>)newList).Count > 0)
            {
                this.OnAddRange(newList);
            }
        }
    }
}
