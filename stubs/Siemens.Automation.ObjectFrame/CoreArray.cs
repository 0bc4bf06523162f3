// Stands in for the host framework's object frame: the base of the model's arrays (attribute values that
// hold a list of elements).
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    [Serializable]
    public abstract class CoreArray : ICollection
    {
        /// <summary>The capacity a new array starts with.</summary>
        protected const int DefaultCapacity = 16;

        public abstract int Count { get; }

        public abstract bool IsSynchronized { get; }

        public abstract object SyncRoot { get; }

        public abstract ArrayId TypeId { get; }

        public abstract void CopyTo(Array array, int index);

        public abstract IEnumerator GetEnumerator();

        /// <summary>Enumerates the elements the array held when the enumeration began.</summary>
        public sealed class CoreArrayEnumerator<T> : IEnumerator<T>
        {
            readonly T[] m_Items;
            int m_Index = -1;

            public CoreArrayEnumerator(CoreArray array)
            {
                m_Items = new T[array.Count];
                array.CopyTo(m_Items, 0);
            }

            public T Current => m_Items[m_Index];

            object IEnumerator.Current => Current;

            public bool MoveNext()
            {
                return ++m_Index < m_Items.Length;
            }

            public void Reset()
            {
                m_Index = -1;
            }

            public void Dispose()
            {
            }
        }
    }
}
