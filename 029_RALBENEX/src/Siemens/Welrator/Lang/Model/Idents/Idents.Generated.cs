using System;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Private;
namespace Siemens.Welrator.Lang.Model.Idents
{
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0"), Serializable]
    public class ArrayOfXRefLocationsBuffer : CoreArrayBuffer, IComparable
    {
        // Fields
        private IIdentXRefLocation[] m_Data;

        private int m_Count;

        private int m_EstimatedContentSize;

        private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(2245130);


        // Constructors
        protected ArrayOfXRefLocationsBuffer(SerializationInfo info, StreamingContext context)
        {
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            m_Data = (IIdentXRefLocation[])info.GetValue("arraydata", typeof(IIdentXRefLocation[]));
            m_Count = (int)info.GetValue("arraycount", typeof(int));
            m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
        }

        public ArrayOfXRefLocationsBuffer() : this(0x10)
        {
        }

        public ArrayOfXRefLocationsBuffer(int capacity)
        {
            m_Data = new IIdentXRefLocation[capacity];
            m_Count = 0;
            m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
        }

        public ArrayOfXRefLocationsBuffer(IIdentXRefLocation[] initialData)
        {
            if (initialData == null) {
                throw new ArgumentNullException("initialData");
            }
            m_Data = new IIdentXRefLocation[initialData.Length];
            m_Count = initialData.Length;
            for (int num1 = 0; (num1 < m_Count); num1++) {
                m_Data[num1] = ((ICopyOnModifySupport<IIdentXRefLocation>)initialData[num1]).Clone();
            }
            m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
        }


        // Methods
        public override CoreArray CreateCoreArray()
        {
            return new ArrayOfXRefLocations(((ArrayOfXRefLocationsBuffer)Clone()));
        }

        protected virtual ArrayOfXRefLocationsBuffer GetCopy()
        {
            ArrayOfXRefLocationsBuffer buffer1 = (ArrayOfXRefLocationsBuffer)base.MemberwiseClone();
            buffer1.m_Data = new IIdentXRefLocation[m_Count];
            for (int num1 = 0; (num1 < buffer1.m_Count); num1++) {
                buffer1.m_Data[num1] = ((ICopyOnModifySupport<IIdentXRefLocation>)m_Data[num1]).Clone();
            }
            buffer1.UsageCount = 1;
            if ((base.UsageCount < 0x7fff)) {
                base.UsageCount--;
            }
            return buffer1;
        }

        public override void RemoveFromMemory()
        {
            base.RemoveFromMemory();
            if ((0 == base.UsageCount)) {
                int num1 = 0;
                while ((num1 < m_Count)) {
                    ((ICopyOnModifySupport)m_Data[num1]).RemoveFromMemory();
                    num1++;
                }
            }
        }

        public override bool Equals(object obj)
        {
            ArrayOfXRefLocationsBuffer buffer1 = obj as ArrayOfXRefLocationsBuffer;
            if (buffer1 == null) {
                return false;
            }
            return GeneratedCodeHelper.EquateArrays(m_Data, buffer1.m_Data, m_Count, buffer1.m_Count);
        }

        public override int GetHashCode()
        {
            if ((m_Count == 0) || (m_Data == null)) {
                return 0;
            }
            int num1 = ((m_Count * 7) << 1);
            for (int num2 = 0; (num2 < m_Count); num2++) {
                num1 += m_Data[num2].GetHashCode();
            }
            return num1;
        }

        public override int CompareTo(object obj)
        {
            int num1 = 0;
            if (obj == null) {
                num1 = 1;
            } else {
                ArrayOfXRefLocationsBuffer buffer1 = obj as ArrayOfXRefLocationsBuffer;
                if (buffer1 == null) {
                    return 1;
                }
                num1 = GeneratedCodeHelper.CompareArrays(m_Data, buffer1.m_Data, m_Count, buffer1.m_Count);
            }
            return num1;
        }

        public override void GetData(Array data)
        {
            if (data == null) {
                throw new ArgumentNullException("data");
            }
            Array.Copy(m_Data, data, m_Count);
        }

        public override void SetData(Array data)
        {
            if (data == null) {
                throw new ArgumentNullException("data");
            }
            m_Count = data.Length;
            if (m_Count > m_Data.Length) {
                m_Data = new IIdentXRefLocation[m_Count];
            }
            System.Array.Clear(m_Data, m_Count, m_Data.Length - m_Count);
            for (int num1 = 0; (num1 < m_Count); num1++) {
                m_Data[num1] = (IIdentXRefLocation)data.GetValue(num1);
            }
            m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
        }

        protected override int GetEstimatedSize()
        {
            return (GeneratedCodeHelper.AlignedSize((base.GetEstimatedSize() + 8 + IntPtr.Size)) + m_EstimatedContentSize);
        }

        public ArrayOfXRefLocationsBuffer SetItem(int index, IIdentXRefLocation value)
        {
            if ((base.UsageCount > 1)) {
                return GetCopy().SetItem(index, value);
            }
            IIdentXRefLocation location1 = m_Data[index];
            IIdentXRefLocation location2 = (IIdentXRefLocation)GeneratedCodeHelper.PrepareCoreStructure((ICopyOnModifySupport)location1, (ICopyOnModifySupport)((ICopyOnModifySupport)value).Clone());
            m_Data[index] = location2;
            m_EstimatedContentSize -= ((IManagedMemoryInfo)location1).GetEstimatedSize();
            m_EstimatedContentSize += ((IManagedMemoryInfo)location2).GetEstimatedSize();
            return this;
        }

        public IIdentXRefLocation GetItem(int index)
        {
            return ((ICopyOnModifySupport<IIdentXRefLocation>)m_Data[index]).Clone();
        }

        public ArrayOfXRefLocationsBuffer AddItem(IIdentXRefLocation value, out int index)
        {
            if ((base.UsageCount > 1)) {
                return GetCopy().AddItem(value, out index);
            }
            GrowBuffer();
            IIdentXRefLocation location1 = ((ICopyOnModifySupport<IIdentXRefLocation>)value).Clone();
            index = m_Count;
            m_Data[index] = location1;
            m_Count++;
            m_EstimatedContentSize += ((IManagedMemoryInfo)location1).GetEstimatedSize();
            return this;
        }

        public ArrayOfXRefLocationsBuffer Clear()
        {
            if ((base.UsageCount > 1)) {
                return GetCopy().Clear();
            }
            for (int num1 = 0; (num1 < m_Count); num1++) {
                ((ICopyOnModifySupport)m_Data[num1]).RemoveFromMemory();
            }
            m_Data = new IIdentXRefLocation[m_Count];
            m_Count = 0;
            m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
            return this;
        }

        public ArrayOfXRefLocationsBuffer InsertItem(int index, IIdentXRefLocation value)
        {
            if ((base.UsageCount > 1)) {
                return GetCopy().InsertItem(index, value);
            }
            GrowBuffer();
            IIdentXRefLocation location1 = ((ICopyOnModifySupport<IIdentXRefLocation>)value).Clone();
            for (int num1 = m_Count; (num1 > index); num1--) {
                m_Data[num1] = m_Data[num1 - 1];
            }
            m_Data[index] = location1;
            m_Count++;
            m_EstimatedContentSize += ((IManagedMemoryInfo)location1).GetEstimatedSize();
            return this;
        }

        public ArrayOfXRefLocationsBuffer RemoveItemAt(int index)
        {
            if ((base.UsageCount > 1)) {
                return GetCopy().RemoveItemAt(index);
            }
            IIdentXRefLocation location1 = m_Data[index];
            ((ICopyOnModifySupport)location1).RemoveFromMemory();
            for (int num1 = index; (num1 < (m_Count - 1)); num1++) {
                m_Data[num1] = m_Data[num1 + 1];
            }
            m_Count--;
            m_EstimatedContentSize -= ((IManagedMemoryInfo)location1).GetEstimatedSize();
            return this;
        }

        public void CopyTo(Array array, int index)
        {
            if (array == null) {
                throw new ArgumentNullException("array");
            }
            Array.Copy(m_Data, 0, array, Math.Max(index, 0), m_Count);
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            ShrinkBuffer();
            info.AddValue("arraydata", m_Data);
            info.AddValue("arraycount", m_Count);
        }

        private void GrowBuffer()
        {
            if ((m_Count >= m_Data.Length)) {
                Array.Resize(ref m_Data, ((m_Data.Length < 0x10) ? 0x10 : (m_Data.Length * 2)));
            }
        }

        private void ShrinkBuffer()
        {
            if ((m_Count < m_Data.Length)) {
                Array.Resize(ref m_Data, m_Count);
            }
        }


        // Properties
        public override int ElementCount
        {
            get
            {
                return m_Count;
            }
        }

        public override ArrayId TypeId
        {
            get
            {
                return s_TypeId;
            }
        }

        public int Count
        {
            get
            {
                return m_Count;
            }
        }
    }
}
namespace Siemens.Welrator.Lang.Model.Idents
{
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0"), Serializable]
    public class IndexArrBuffer : CoreArrayBuffer, IComparable
    {
        // Fields
        private int[] m_Data;

        private int m_Count;

        private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(2245131);


        // Constructors
        protected IndexArrBuffer(SerializationInfo info, StreamingContext context)
        {
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            m_Data = (int[])info.GetValue("arraydata", typeof(int[]));
            m_Count = (int)info.GetValue("arraycount", typeof(int));
        }

        public IndexArrBuffer() : this(0x10)
        {
        }

        public IndexArrBuffer(int capacity)
        {
            m_Data = new int[capacity];
            m_Count = 0;
        }

        public IndexArrBuffer(int[] initialData)
        {
            if (initialData == null) {
                throw new ArgumentNullException("initialData");
            }
            m_Data = new int[initialData.Length];
            m_Count = initialData.Length;
            for (int num1 = 0; (num1 < m_Count); num1++) {
                m_Data[num1] = initialData[num1];
            }
        }


        // Methods
        public override CoreArray CreateCoreArray()
        {
            return new IndexArr(((IndexArrBuffer)Clone()));
        }

        protected virtual IndexArrBuffer GetCopy()
        {
            IndexArrBuffer buffer1 = (IndexArrBuffer)base.MemberwiseClone();
            buffer1.m_Data = new int[m_Count];
            for (int num1 = 0; (num1 < buffer1.m_Count); num1++) {
                buffer1.m_Data[num1] = m_Data[num1];
            }
            buffer1.UsageCount = 1;
            if ((base.UsageCount < 0x7fff)) {
                base.UsageCount--;
            }
            return buffer1;
        }

        public override void RemoveFromMemory()
        {
            base.RemoveFromMemory();
        }

        public override bool Equals(object obj)
        {
            IndexArrBuffer buffer1 = obj as IndexArrBuffer;
            if (buffer1 == null) {
                return false;
            }
            return GeneratedCodeHelper.EquateArrays(m_Data, buffer1.m_Data, m_Count, buffer1.m_Count);
        }

        public override int GetHashCode()
        {
            if ((m_Count == 0) || (m_Data == null)) {
                return 0;
            }
            int num1 = ((m_Count * 7) << 1);
            for (int num2 = 0; (num2 < m_Count); num2++) {
                num1 += m_Data[num2].GetHashCode();
            }
            return num1;
        }

        public override int CompareTo(object obj)
        {
            int num1 = 0;
            if (obj == null) {
                num1 = 1;
            } else {
                IndexArrBuffer buffer1 = obj as IndexArrBuffer;
                if (buffer1 == null) {
                    return 1;
                }
                num1 = GeneratedCodeHelper.CompareArrays(m_Data, buffer1.m_Data, m_Count, buffer1.m_Count);
            }
            return num1;
        }

        public override void GetData(Array data)
        {
            if (data == null) {
                throw new ArgumentNullException("data");
            }
            Array.Copy(m_Data, data, m_Count);
        }

        public override void SetData(Array data)
        {
            if (data == null) {
                throw new ArgumentNullException("data");
            }
            m_Count = data.Length;
            m_Data = ((int[])data);
        }

        protected override int GetEstimatedSize()
        {
            int num1 = GeneratedCodeHelper.AlignedSize((base.GetEstimatedSize() + 4 + IntPtr.Size));
            if ((null != m_Data)) {
                num1 += GeneratedCodeHelper.AlignedSize((GeneratedCodeHelper.ValueTypeArrayOverhead + (m_Data.Length * 4)));
            }
            return num1;
        }

        public IndexArrBuffer SetItem(int index, int value)
        {
            if ((base.UsageCount > 1)) {
                return GetCopy().SetItem(index, value);
            }
            m_Data[index] = value;
            return this;
        }

        public int GetItem(int index)
        {
            return m_Data[index];
        }

        public IndexArrBuffer AddItem(int value, out int index)
        {
            if ((base.UsageCount > 1)) {
                return GetCopy().AddItem(value, out index);
            }
            GrowBuffer();
            index = m_Count;
            m_Data[index] = value;
            m_Count++;
            return this;
        }

        public IndexArrBuffer Clear()
        {
            if ((base.UsageCount > 1)) {
                return GetCopy().Clear();
            }
            m_Data = new int[m_Count];
            m_Count = 0;
            return this;
        }

        public IndexArrBuffer InsertItem(int index, int value)
        {
            if ((base.UsageCount > 1)) {
                return GetCopy().InsertItem(index, value);
            }
            GrowBuffer();
            for (int num1 = m_Count; (num1 > index); num1--) {
                m_Data[num1] = m_Data[num1 - 1];
            }
            m_Data[index] = value;
            m_Count++;
            return this;
        }

        public IndexArrBuffer RemoveItemAt(int index)
        {
            if ((base.UsageCount > 1)) {
                return GetCopy().RemoveItemAt(index);
            }
            for (int num1 = index; (num1 < (m_Count - 1)); num1++) {
                m_Data[num1] = m_Data[num1 + 1];
            }
            m_Count--;
            return this;
        }

        public void CopyTo(Array array, int index)
        {
            if (array == null) {
                throw new ArgumentNullException("array");
            }
            Array.Copy(m_Data, 0, array, Math.Max(index, 0), m_Count);
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            ShrinkBuffer();
            info.AddValue("arraydata", m_Data);
            info.AddValue("arraycount", m_Count);
        }

        private void GrowBuffer()
        {
            if ((m_Count >= m_Data.Length)) {
                Array.Resize(ref m_Data, ((m_Data.Length < 0x10) ? 0x10 : (m_Data.Length * 2)));
            }
        }

        private void ShrinkBuffer()
        {
            if ((m_Count < m_Data.Length)) {
                Array.Resize(ref m_Data, m_Count);
            }
        }


        // Properties
        public override int ElementCount
        {
            get
            {
                return m_Count;
            }
        }

        public override ArrayId TypeId
        {
            get
            {
                return s_TypeId;
            }
        }

        public int Count
        {
            get
            {
                return m_Count;
            }
        }
    }
}
