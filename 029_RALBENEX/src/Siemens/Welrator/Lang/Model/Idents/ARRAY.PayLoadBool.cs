namespace Siemens.Welrator.Lang.Model.Idents {
    #pragma warning disable 0436
    #pragma warning disable 0649

    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;


    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [Serializable()]
    public sealed class ArrayOfPayLoadBool: Siemens.Automation.ObjectFrame.CoreArray, IList, ICollection, IEnumerable, IList<PayLoadBool>, ICollection<PayLoadBool>, IEnumerable<PayLoadBool>, ICoreArrayInternal, IComparable {

        #region c'tors
        public ArrayOfPayLoadBool() {
            m_ArrayBuffer = new ArrayOfPayLoadBoolBuffer(16);
        }
        public ArrayOfPayLoadBool(int capacity) {
            if (capacity < 0) {
                throw new ArgumentOutOfRangeException("capacity", capacity, "capacity must be 0 or larger");
            }
            this.m_ArrayBuffer = new ArrayOfPayLoadBoolBuffer(capacity);
        }
        public ArrayOfPayLoadBool(PayLoadBool[] initialData) {
            if (initialData != null) {
                this.m_ArrayBuffer = new ArrayOfPayLoadBoolBuffer(initialData);
            } else {
                this.m_ArrayBuffer = new ArrayOfPayLoadBoolBuffer(16);
            }
        }
        internal ArrayOfPayLoadBool(ArrayOfPayLoadBoolBuffer buffer) {
            m_ArrayBuffer = buffer;
        }
        #endregion c'tors

        #region public methods
        public bool IsFixedSize { get { return false; } }
        public bool IsReadOnly { get { return false; } }
        object IList.this[int index] {
            get {
                return (object)this[index];
            }
            set {
                this[index] = (PayLoadBool)value;
            }
        }
        public PayLoadBool this[int index] {
            get {
                if (index < 0) {
                    throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
                }
                if (index >= m_ArrayBuffer.Count) {
                    throw new ArgumentOutOfRangeException("index", "Index is greater than Count.");
                }
                return m_ArrayBuffer.GetItem(index);
            }
            set {
                if (index < 0) {
                    throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
                }
                if (index >= m_ArrayBuffer.Count) {
                    throw new ArgumentOutOfRangeException("index", "Index is equal to or greater than Count.");
                }
                this.m_ArrayBuffer = this.m_ArrayBuffer.SetItem(index, value);
            }
        }

        int IList.Add(object value) {
            return Add((PayLoadBool)value);
        }
        public int Add(PayLoadBool value) {
            int index;
            m_ArrayBuffer = m_ArrayBuffer.AddItem(value, out index);
            return index;
        }
        public void Clear() {
            m_ArrayBuffer = m_ArrayBuffer.Clear();
        }
        bool IList.Contains(object value) {
            return Contains((PayLoadBool)value);
        }
        public bool Contains(PayLoadBool item) {
            return IndexOf(item) >= 0;
        }
        int IList.IndexOf(object value) {
            return IndexOf((PayLoadBool)value);
        }
        public int IndexOf(PayLoadBool value) {
            for (int i = 0; i < m_ArrayBuffer.Count; i++) {
                if (value.Equals(m_ArrayBuffer.GetItem(i))) {
                    return i;
                }
            }
            return -1;
        }
        void System.Collections.IList.Insert(int index, object value) {
            Insert(index, (PayLoadBool)value);
        }
        public void Insert(int index, PayLoadBool value) {
            if (index < 0) {
                throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
            }
            if (index > m_ArrayBuffer.Count) {
                throw new ArgumentOutOfRangeException("index", "Index is greater than Count.");
            }
            m_ArrayBuffer = m_ArrayBuffer.InsertItem(index, value);
        }
        void System.Collections.IList.Remove(object value) {
            Remove((PayLoadBool)value);
        }
        public void Remove(PayLoadBool value) {
            ((ICollection<PayLoadBool>)this).Remove(value);
        }
        public void RemoveAt(int index) {
            if (index < 0) {
                throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
            }
            if (index >= m_ArrayBuffer.Count) {
                throw new ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
            }
            m_ArrayBuffer = m_ArrayBuffer.RemoveItemAt(index);
        }
        int IList<PayLoadBool>.IndexOf(PayLoadBool item) {
            return IndexOf(item);
        }
        void IList<PayLoadBool>.Insert(int index, PayLoadBool item) {
            Insert(index, item);
        }
        public override int Count {
            get {
                return m_ArrayBuffer.Count;
            }
        }
        public override bool IsSynchronized {
            get {
                return false;
            }
        }
        public override object SyncRoot {
            get {
                return this;
            }
        }
        public override void CopyTo(System.Array array, int index) {
            if (array == null) {
                throw new System.ArgumentNullException("array");
            }
            if (index<0) {
                throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
            }
            if (index+m_ArrayBuffer.Count> array.Length) {
                throw new System.ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
            }
            m_ArrayBuffer.CopyTo(array, index);
        }
        void System.Collections.Generic.ICollection<PayLoadBool>.Add(PayLoadBool value) {
            Add(value);
        }
        bool ICollection<PayLoadBool>.Remove(PayLoadBool value) {
            int index = IndexOf(value);
            if (0 <= index) {
                RemoveAt(index);
                return true;
            }
            return false;
        }
        void ICollection<PayLoadBool>.CopyTo(PayLoadBool[] array, int index) {
            if (array == null) {
                throw new ArgumentNullException("array");
            }
            CopyTo(array, index);
        }
        public override IEnumerator GetEnumerator() {
            return new CoreArrayEnumerator<PayLoadBool>(this);
        }
        IEnumerator<PayLoadBool> System.Collections.Generic.IEnumerable<PayLoadBool>.GetEnumerator() {
            return new CoreArrayEnumerator<PayLoadBool>(this);
        }
        CoreArrayBuffer ICoreArrayInternal.Buffer {
            get {
                return this.m_ArrayBuffer;
            }
        }
        public int CompareTo(object obj) {
            if (obj == null) {
                return 1;
            }
            var rhs = obj as ArrayOfPayLoadBool;
            if (rhs == null) {
                return 1;
            }
            return m_ArrayBuffer.CompareTo(rhs.m_ArrayBuffer);
        }
        public override Siemens.Automation.ObjectFrame.Meta.ArrayId TypeId {
            get { return s_TypeId; }
        }
        public override bool Equals(Object obj) {
            bool result = (obj != null && (object)this.GetType() == (object)obj.GetType());
            if (result) {
                var rhs = (ArrayOfPayLoadBool) obj;
                result = m_ArrayBuffer.Equals(rhs.m_ArrayBuffer);
            }
            return result;
        }
        public override int GetHashCode() {
            return m_ArrayBuffer.GetHashCode();
        }
        #endregion public methods

        private ArrayOfPayLoadBoolBuffer m_ArrayBuffer;
        private static readonly Siemens.Automation.ObjectFrame.Meta.ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId( 2245125 );
    }
}
