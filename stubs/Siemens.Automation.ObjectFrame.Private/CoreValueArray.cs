// Stands in for the host framework's object frame: the common part of its own arrays of plain values
// (CoreArrayString and the like), a list that is stored and handed out as a copy.
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Private
{
    [Serializable]
    public abstract class CoreValueArray<T> : CoreArray, IList<T>, ICloneable
    {
        List<T> m_Items;

        private protected CoreValueArray(IEnumerable<T> initialData)
        {
            m_Items = initialData == null ? new List<T>() : new List<T>(initialData);
        }

        public override int Count => m_Items.Count;

        public override bool IsSynchronized => false;

        public override object SyncRoot => this;

        /// <summary>The framework's own arrays have no id in a part's model.</summary>
        public override ArrayId TypeId => default(ArrayId);

        public bool IsReadOnly => false;

        public T this[int index]
        {
            get => m_Items[index];
            set => m_Items[index] = value;
        }

        public void Add(T item) => m_Items.Add(item);

        public void Clear() => m_Items.Clear();

        public bool Contains(T item) => m_Items.Contains(item);

        public int IndexOf(T item) => m_Items.IndexOf(item);

        public void Insert(int index, T item) => m_Items.Insert(index, item);

        public bool Remove(T item) => m_Items.Remove(item);

        public void RemoveAt(int index) => m_Items.RemoveAt(index);

        public void CopyTo(T[] array, int arrayIndex) => m_Items.CopyTo(array, arrayIndex);

        public override void CopyTo(Array array, int index) => ((ICollection)m_Items).CopyTo(array, index);

        public override IEnumerator GetEnumerator() => m_Items.GetEnumerator();

        IEnumerator<T> IEnumerable<T>.GetEnumerator() => m_Items.GetEnumerator();

        public object Clone()
        {
            var copy = (CoreValueArray<T>)MemberwiseClone();
            copy.m_Items = new List<T>(m_Items);
            return copy;
        }

        public override bool Equals(object obj)
        {
            return obj is CoreValueArray<T> other && other.GetType() == GetType()
                && GeneratedCodeHelper.EquateArrays(m_Items.ToArray(), other.m_Items.ToArray(), Count, other.Count);
        }

        public override int GetHashCode()
        {
            return Count;
        }
    }
}
