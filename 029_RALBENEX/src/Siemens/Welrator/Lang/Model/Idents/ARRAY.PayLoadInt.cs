namespace Siemens.Welrator.Lang.Model.Idents {
    #pragma warning disable 0436
    #pragma warning disable 0649

    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;


    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [Serializable()]
    public class ArrayOfPayLoadIntBuffer: CoreArrayBuffer, IComparable {
        #region static part
        protected ArrayOfPayLoadIntBuffer(SerializationInfo info, StreamingContext context) {
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            m_Data = (PayLoadInt[]) info.GetValue("arraydata", typeof(PayLoadInt[]));
            m_Count = (Int32) info.GetValue("arraycount", typeof(Int32));
            m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
        }
        private static readonly Siemens.Automation.ObjectFrame.Meta.ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId( 2245127 );
        #endregion static part
        private PayLoadInt[] m_Data;
        private Int32 m_Count;
        private Int32 m_EstimatedContentSize;
        public ArrayOfPayLoadIntBuffer()
           : this( 16 ) {
        }
        public ArrayOfPayLoadIntBuffer(Int32 capacity) {
            m_Data = new PayLoadInt[capacity];
            m_Count = 0;
            m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray( m_Data, false );
        }
        public ArrayOfPayLoadIntBuffer(PayLoadInt[] initialData) {
            if (initialData == null) {
                throw new ArgumentNullException( "initialData" );
            }
            m_Data = new PayLoadInt[initialData.Length];
            m_Count = initialData.Length;
            for (var i = 0 ; i < m_Count ; i++) {
                this.m_Data[i] = ((ICopyOnModifySupport<PayLoadInt>) initialData[i]).Clone();
            }
            m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray( m_Data, false );
        }
        public override CoreArray CreateCoreArray() {
            return new ArrayOfPayLoadInt( (ArrayOfPayLoadIntBuffer) Clone() );
        }
        protected virtual ArrayOfPayLoadIntBuffer GetCopy() {
            var copy = (ArrayOfPayLoadIntBuffer) this.MemberwiseClone();
            copy.m_Data = new PayLoadInt[m_Count];
            for (var i = 0 ; i < copy.m_Count ; i++) {
                copy.m_Data[i] = ((ICopyOnModifySupport<PayLoadInt>) m_Data[i]).Clone();
            }
            copy.UsageCount = 1;
            if (UsageCount < Int16.MaxValue) {
                UsageCount--;
            }
            return copy;
        }
        public override void RemoveFromMemory() {
            base.RemoveFromMemory();
            if (UsageCount == 0) {
                for (var i = 0 ; i < m_Count ; i++) {
                    ((ICopyOnModifySupport) this.m_Data[i]).RemoveFromMemory();
                }
            }
        }
        public override bool Equals(object obj) {
            var rhs = obj as ArrayOfPayLoadIntBuffer;
            if (rhs == null) {
                return false;
            }
            return GeneratedCodeHelper.EquateArrays( m_Data, rhs.m_Data, m_Count, rhs.m_Count );
        }
        public override int GetHashCode() {
            if ((m_Count==0) || (m_Data==null)) {
                return 0;
            }
            int hashValue = m_Count * 7 << 1;
            for (int i = 0 ; i < m_Count ; i++) {
                hashValue += m_Data[i].GetHashCode();
            }
            return hashValue;
        }
        #region IComparable Members
        public override int CompareTo(object obj) {
            var result = 0;
            if (obj == null) {
                result = 1;
            } else {
                var rhs = obj as ArrayOfPayLoadIntBuffer;
                if (rhs == null) {
                    return 1;
                }
                result = GeneratedCodeHelper.CompareArrays( m_Data, rhs.m_Data, m_Count, rhs.m_Count );
            }
            return result;
        }
        #endregion IComparable Members
        #region ICoreArray Members
        public override void GetData(Array data) {
            if (data == null) {
                throw new ArgumentNullException( "data" );
            }
            Array.Copy( m_Data, data, m_Count );
        }
        public override void SetData(Array data) {
            if (data == null) {
                throw new ArgumentNullException( "data" );
            }
            m_Count = data.Length;
            if (m_Count > m_Data.Length) {
                m_Data = new PayLoadInt[m_Count];
            }
            System.Array.Clear(m_Data, m_Count, m_Data.Length - m_Count);
            for (var i = 0 ; i < m_Count ; i++) {
                m_Data[i] = (PayLoadInt) data.GetValue( i );
            }
            m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray( m_Data, false );
        }
        public override Int32 ElementCount {
            get {
                return m_Count;
            }
        }
        public override Siemens.Automation.ObjectFrame.Meta.ArrayId TypeId {
            get { return s_TypeId; }
        }
        #endregion ICoreArray Members
        protected override Int32 GetEstimatedSize() {
            return ( GeneratedCodeHelper.AlignedSize( base.GetEstimatedSize() + 8 + IntPtr.Size ) + m_EstimatedContentSize );
        }
        public Int32 Count {
            get {
                return m_Count;
            }
        }
        public ArrayOfPayLoadIntBuffer SetItem(int index, PayLoadInt value) {
            var buffer = this;
            if (UsageCount > 1) {
                buffer = GetCopy();
                buffer=buffer.SetItem( index, value);
                return buffer;
            }
            var oldItem = m_Data[index];
            var newItem = (PayLoadInt) GeneratedCodeHelper.PrepareCoreStructure( m_Data[index], ((ICopyOnModifySupport<PayLoadInt>) value).Clone() );
            m_Data[index] = newItem;
            m_EstimatedContentSize -= ((IManagedMemoryInfo) oldItem).GetEstimatedSize();
            m_EstimatedContentSize += ((IManagedMemoryInfo) newItem).GetEstimatedSize();
            return buffer;
        }
        public PayLoadInt GetItem(int index) {
            return ((ICopyOnModifySupport<PayLoadInt>) m_Data[index]).Clone();
        }
        public ArrayOfPayLoadIntBuffer AddItem(PayLoadInt value, out int index) {
            var buffer = this;
            if (UsageCount > 1) {
                buffer = GetCopy();
                buffer = buffer.AddItem(value, out index);
                return buffer;
            }
            GrowBuffer();
            var clonedItem = ((ICopyOnModifySupport<PayLoadInt>) value).Clone();
            m_Data[m_Count++] = clonedItem;
            index = m_Count - 1;
            m_EstimatedContentSize += ((IManagedMemoryInfo) clonedItem).GetEstimatedSize();
            return buffer;
        }
        public ArrayOfPayLoadIntBuffer Clear() {
            var buffer = this;
            if (UsageCount > 1) {
                buffer = GetCopy();
                buffer = buffer.Clear();
                return buffer;
            }
            for (var i = 0 ; i < m_Count ; i++) {
                ((ICopyOnModifySupport) m_Data[i]).RemoveFromMemory();
            }
            m_Data = new PayLoadInt[m_Count];
            m_Count = 0;
            m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
            return buffer;
        }
        public ArrayOfPayLoadIntBuffer InsertItem(int index, PayLoadInt value) {
            var buffer = this;
            if (UsageCount > 1) {
                buffer = GetCopy();
                buffer = buffer.InsertItem(index, value);
                return buffer;
            }
            GrowBuffer();
            PayLoadInt clonedItem = ((ICopyOnModifySupport<PayLoadInt>) value).Clone();
            if (index == m_Count) {
                m_Data[index] = clonedItem;
                m_Count++;
            } else {
                for (var i = m_Count ; i > index ; i--) {
                    m_Data[i] = m_Data[i - 1];
                }
                m_Data[index] = clonedItem;
                m_Count++;
            }
            m_EstimatedContentSize += ((IManagedMemoryInfo) clonedItem).GetEstimatedSize();
            return buffer;
        }
        public ArrayOfPayLoadIntBuffer RemoveItemAt(int index) {
            var buffer = this;
            if (UsageCount > 1) {
                buffer = GetCopy();
                buffer = buffer.RemoveItemAt(index);
                return buffer;
            }
            ((ICopyOnModifySupport) m_Data[index]).RemoveFromMemory();
            var removedItem = m_Data[index];
            if (index == m_Count - 1) {
                m_Count--;
            } else {
                for (var i = index ; i < m_Count - 1 ; i++) {
                    m_Data[i] = m_Data[i + 1];
                }
                m_Count--;
            }
            m_EstimatedContentSize -= ((IManagedMemoryInfo) removedItem).GetEstimatedSize();
            return buffer;
        }
        public void CopyTo(Array array, Int32 index) {
            if (array == null) {
                throw new ArgumentNullException("array");
            }
            Array.Copy(m_Data, 0, array, index, m_Count);
        }
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            ShrinkBuffer();
            info.AddValue("arraydata", m_Data);
            info.AddValue("arraycount", m_Count);
        }
        private void GrowBuffer() {
            if (m_Count >= m_Data.Length) {
                Array.Resize(ref m_Data, (m_Data.Length < 16) ? 16 : m_Data.Length * 2);
            }
        }
        private void ShrinkBuffer() {
            if (m_Count < m_Data.Length) {
                Array.Resize( ref m_Data, m_Count );
            }
        }
    }

    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [Serializable()]
    public sealed class ArrayOfPayLoadInt: Siemens.Automation.ObjectFrame.CoreArray, IList, ICollection, IEnumerable, IList<PayLoadInt>, ICollection<PayLoadInt>, IEnumerable<PayLoadInt>, ICoreArrayInternal, IComparable {

        #region c'tors
        public ArrayOfPayLoadInt() {
            m_ArrayBuffer = new ArrayOfPayLoadIntBuffer(16);
        }
        public ArrayOfPayLoadInt(int capacity) {
            if (capacity < 0) {
                throw new ArgumentOutOfRangeException("capacity", capacity, "capacity must be 0 or larger");
            }
            this.m_ArrayBuffer = new ArrayOfPayLoadIntBuffer(capacity);
        }
        public ArrayOfPayLoadInt(PayLoadInt[] initialData) {
            if (initialData != null) {
                this.m_ArrayBuffer = new ArrayOfPayLoadIntBuffer(initialData);
            } else {
                this.m_ArrayBuffer = new ArrayOfPayLoadIntBuffer(16);
            }
        }
        internal ArrayOfPayLoadInt(ArrayOfPayLoadIntBuffer buffer) {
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
                this[index] = (PayLoadInt)value;
            }
        }
        public PayLoadInt this[int index] {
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
            return Add((PayLoadInt)value);
        }
        public int Add(PayLoadInt value) {
            int index;
            m_ArrayBuffer = m_ArrayBuffer.AddItem(value, out index);
            return index;
        }
        public void Clear() {
            m_ArrayBuffer = m_ArrayBuffer.Clear();
        }
        bool IList.Contains(object value) {
            return Contains((PayLoadInt)value);
        }
        public bool Contains(PayLoadInt item) {
            return IndexOf(item) >= 0;
        }
        int IList.IndexOf(object value) {
            return IndexOf((PayLoadInt)value);
        }
        public int IndexOf(PayLoadInt value) {
            for (int i = 0; i < m_ArrayBuffer.Count; i++) {
                if (value.Equals(m_ArrayBuffer.GetItem(i))) {
                    return i;
                }
            }
            return -1;
        }
        void System.Collections.IList.Insert(int index, object value) {
            Insert(index, (PayLoadInt)value);
        }
        public void Insert(int index, PayLoadInt value) {
            if (index < 0) {
                throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
            }
            if (index > m_ArrayBuffer.Count) {
                throw new ArgumentOutOfRangeException("index", "Index is greater than Count.");
            }
            m_ArrayBuffer = m_ArrayBuffer.InsertItem(index, value);
        }
        void System.Collections.IList.Remove(object value) {
            Remove((PayLoadInt)value);
        }
        public void Remove(PayLoadInt value) {
            ((ICollection<PayLoadInt>)this).Remove(value);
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
        int IList<PayLoadInt>.IndexOf(PayLoadInt item) {
            return IndexOf(item);
        }
        void IList<PayLoadInt>.Insert(int index, PayLoadInt item) {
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
        void System.Collections.Generic.ICollection<PayLoadInt>.Add(PayLoadInt value) {
            Add(value);
        }
        bool ICollection<PayLoadInt>.Remove(PayLoadInt value) {
            int index = IndexOf(value);
            if (0 <= index) {
                RemoveAt(index);
                return true;
            }
            return false;
        }
        void ICollection<PayLoadInt>.CopyTo(PayLoadInt[] array, int index) {
            if (array == null) {
                throw new ArgumentNullException("array");
            }
            CopyTo(array, index);
        }
        public override IEnumerator GetEnumerator() {
            return new CoreArrayEnumerator<PayLoadInt>(this);
        }
        IEnumerator<PayLoadInt> System.Collections.Generic.IEnumerable<PayLoadInt>.GetEnumerator() {
            return new CoreArrayEnumerator<PayLoadInt>(this);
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
            var rhs = obj as ArrayOfPayLoadInt;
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
                var rhs = (ArrayOfPayLoadInt) obj;
                result = m_ArrayBuffer.Equals(rhs.m_ArrayBuffer);
            }
            return result;
        }
        public override int GetHashCode() {
            return m_ArrayBuffer.GetHashCode();
        }
        #endregion public methods

        #region private members
        private ArrayOfPayLoadIntBuffer m_ArrayBuffer;
        private static readonly Siemens.Automation.ObjectFrame.Meta.ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId( 2245127 );
        #endregion private members
    }
}
