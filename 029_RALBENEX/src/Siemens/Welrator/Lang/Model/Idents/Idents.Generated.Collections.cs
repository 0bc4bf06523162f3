using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Private;
namespace Siemens.Welrator.Lang.Model.Idents
{
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0"), Serializable]
    public sealed class ArrayOfXRefLocations : CoreArray, IList, ICollection, IEnumerable, IList<IIdentXRefLocation>, ICollection<IIdentXRefLocation>, IEnumerable<IIdentXRefLocation>, ICoreArrayInternal, IComparable
    {
        // Fields
        private ArrayOfXRefLocationsBuffer m_ArrayBuffer;

        private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(2245130);


        // Constructors
        public ArrayOfXRefLocations()
        {
            m_ArrayBuffer = new ArrayOfXRefLocationsBuffer(0x10);
        }

        public ArrayOfXRefLocations(int capacity)
        {
            if ((capacity < 0)) {
                throw new ArgumentOutOfRangeException("capacity", capacity, "capacity must be 0 or larger");
            }
            m_ArrayBuffer = new ArrayOfXRefLocationsBuffer(capacity);
        }

        public ArrayOfXRefLocations(IIdentXRefLocation[] initialData)
        {
            if ((initialData == null)) {
                m_ArrayBuffer = new ArrayOfXRefLocationsBuffer(0x10);
                return;
            }
            m_ArrayBuffer = new ArrayOfXRefLocationsBuffer(initialData);
        }

        internal ArrayOfXRefLocations(ArrayOfXRefLocationsBuffer buffer)
        {
            m_ArrayBuffer = buffer;
        }


        // Properties
        public bool IsFixedSize
        {
            get
            {
                return false;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        object System.Collections.IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                this[index] = ((IIdentXRefLocation)value);
            }
        }

        public IIdentXRefLocation this[int index]
        {
            get
            {
                if (index < 0) {
                    throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
                }
                if ((index >= m_ArrayBuffer.Count)) {
                    throw new ArgumentOutOfRangeException("index", "Index is greater than Count.");
                }
                return m_ArrayBuffer.GetItem(index);
            }
            set
            {
                if (index < 0) {
                    throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
                }
                if ((index >= m_ArrayBuffer.Count)) {
                    throw new ArgumentOutOfRangeException("index", "Index is equal to or greater than Count.");
                }
                m_ArrayBuffer = m_ArrayBuffer.SetItem(index, value);
            }
        }


        // Methods
        int System.Collections.IList.Add(object value)
        {
            return Add(((IIdentXRefLocation)value));
        }

        public int Add(IIdentXRefLocation value)
        {
            int num1;
            m_ArrayBuffer = m_ArrayBuffer.AddItem(value, out num1);
            return num1;
        }

        public void Clear()
        {
            m_ArrayBuffer = m_ArrayBuffer.Clear();
        }

        bool System.Collections.IList.Contains(object value)
        {
            return Contains(((IIdentXRefLocation)value));
        }

        public bool Contains(IIdentXRefLocation item)
        {
            return (0 <= IndexOf(item));
        }

        int System.Collections.IList.IndexOf(object value)
        {
            return IndexOf(((IIdentXRefLocation)value));
        }

        public int IndexOf(IIdentXRefLocation value)
        {
            for (int num1 = 0; (num1 < m_ArrayBuffer.Count); num1++) {
                if (value.Equals(m_ArrayBuffer.GetItem(num1))) {
                    return num1;
                }
            }
            return -1;
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            Insert(index, ((IIdentXRefLocation)value));
        }

        public void Insert(int index, IIdentXRefLocation value)
        {
            if (index < 0) {
                throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
            }
            if ((index > m_ArrayBuffer.Count)) {
                throw new ArgumentOutOfRangeException("index", "Index is greater than Count.");
            }
            m_ArrayBuffer = m_ArrayBuffer.InsertItem(index, value);
        }

        void System.Collections.IList.Remove(object value)
        {
            ((ICollection<IIdentXRefLocation>)this).Remove(((IIdentXRefLocation)value));
        }

        public void Remove(IIdentXRefLocation value)
        {
            ((ICollection<IIdentXRefLocation>)this).Remove(value);
        }

        public void RemoveAt(int index)
        {
            if (index < 0) {
                throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
            }
            if ((index >= m_ArrayBuffer.Count)) {
                throw new ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
            }
            m_ArrayBuffer = m_ArrayBuffer.RemoveItemAt(index);
        }

        int IList<IIdentXRefLocation>.IndexOf(IIdentXRefLocation item)
        {
            return IndexOf(item);
        }

        void IList<IIdentXRefLocation>.Insert(int index, IIdentXRefLocation item)
        {
            Insert(index, item);
        }


        // Explicit Interface Members
        void ICollection<IIdentXRefLocation>.Add(IIdentXRefLocation value)
        {
            Add(value);
        }

        bool ICollection<IIdentXRefLocation>.Remove(IIdentXRefLocation value)
        {
            int num1 = IndexOf(value);
            if ((0 <= num1)) {
                RemoveAt(num1);
                return true;
            }
            return false;
        }

        void ICollection<IIdentXRefLocation>.CopyTo(IIdentXRefLocation[] array, int index)
        {
            if ((null == array)) {
                throw new ArgumentNullException("array");
            }
            CopyTo(array, index);
        }

        IEnumerator<IIdentXRefLocation> IEnumerable<IIdentXRefLocation>.GetEnumerator()
        {
            return new CoreArrayEnumerator<IIdentXRefLocation>(this);
        }


        // Properties
        public override int Count
        {
            get
            {
                return m_ArrayBuffer.Count;
            }
        }

        public override bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public override object SyncRoot
        {
            get
            {
                return this;
            }
        }

        CoreArrayBuffer ICoreArrayInternal.Buffer
        {
            get
            {
                return m_ArrayBuffer;
            }
        }


        // Methods
        public override void CopyTo(Array array, int index)
        {
            if ((null == array)) {
                throw new ArgumentNullException("array");
            }
            if (index < 0) {
                throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
            }
            if (((index + m_ArrayBuffer.Count) > array.Length)) {
                throw new ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
            }
            m_ArrayBuffer.CopyTo(array, index);
        }

        public override IEnumerator GetEnumerator()
        {
            return new CoreArrayEnumerator<IIdentXRefLocation>(this);
        }

        public int CompareTo(object obj)
        {
            if ((null == obj)) {
                return 1;
            }
            ArrayOfXRefLocations locations1 = obj as ArrayOfXRefLocations;
            if (locations1 == null) {
                return 1;
            }
            return m_ArrayBuffer.CompareTo(locations1.m_ArrayBuffer);
        }


        // Properties
        public override ArrayId TypeId
        {
            get
            {
                return s_TypeId;
            }
        }


        // Methods
        public override bool Equals(object obj)
        {
            bool flag1 = ((null != obj) && (base.GetType() == obj.GetType()));
            if (flag1) {
                ArrayOfXRefLocations locations1 = ((ArrayOfXRefLocations)obj);
                flag1 = m_ArrayBuffer.Equals(locations1.m_ArrayBuffer);
            }
            return flag1;
        }

        public override int GetHashCode()
        {
            return m_ArrayBuffer.GetHashCode();
        }
    }
}
