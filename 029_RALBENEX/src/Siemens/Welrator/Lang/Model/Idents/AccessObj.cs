namespace Siemens.Welrator.Lang.Model.Idents
{
    using System;
    using System.Collections;
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Data;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    [Serializable]
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliant(false)]
    public struct AccessObj : IStructureData, ISerializable, IDynamicTypeInfo, IComparable, ICopyOnModifySupport, ICopyOnModifySupport<AccessObj>, IManagedMemoryInfo, IEquatable<AccessObj>, IComparable<AccessObj>
    {
        private int m_BufferModificationCounter;
        private bool m_BufferInitialized;
        private OperandSoftwareType m_ArrayType;
        private IndexArrBuffer m_Index;
        private string m_Name;
        private UInt32 m_RelBitOffset;
        private int m_RelBitSize;
        private OperandSoftwareType m_Type;
        public AccessObj(OperandSoftwareType paramArrayType, IndexArr paramIndex, string paramName, UInt32 paramRelBitOffset, int paramRelBitSize, OperandSoftwareType paramType)
        {
            m_ArrayType = paramArrayType;
            m_BufferModificationCounter = 0;
            m_BufferInitialized = true;
            if (paramIndex != null)
            {
                m_Index = (IndexArrBuffer)((ICoreArrayInternal)paramIndex).Buffer.Clone();
            }
            else
            {
                m_Index = new IndexArrBuffer();
            }
            if ((paramName != null && paramName.Length > 256))
            {
                throw new ArgumentOutOfRangeException("paramName", paramName);
            }
            m_Name = NormalizationHelper.Normalize(paramName);
            m_RelBitOffset = paramRelBitOffset;
            m_RelBitSize = paramRelBitSize;
            m_Type = paramType;
        }
        public AccessObj(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            m_BufferModificationCounter = 0;
            m_BufferInitialized = true;
            m_ArrayType = (OperandSoftwareType)GeneratedCodeHelper.PrepareCoreStructure(null, (ICopyOnModifySupport)info.GetValue("0", typeof(OperandSoftwareType)));
            m_Index = (IndexArrBuffer)GeneratedCodeHelper.PrepareCoreArray(null, (CoreArrayBuffer)info.GetValue("1", typeof(CoreArrayBuffer)));
            m_Name = (String)info.GetValue("2", typeof(String));
            m_RelBitOffset = (UInt32)info.GetValue("3", typeof(UInt32));
            m_RelBitSize = (Int32)info.GetValue("4", typeof(Int32));
            m_Type = (OperandSoftwareType)GeneratedCodeHelper.PrepareCoreStructure(null, (ICopyOnModifySupport)info.GetValue("5", typeof(OperandSoftwareType)));
        }
        int IStructureData.ElementCount
        {
            get
            {
                return 6;
            }
        }
        void IStructureData.GetData(object[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            InitializeBuffers();
            data[0] = m_ArrayType;
            data[1] = m_Index;
            data[2] = m_Name;
            data[3] = m_RelBitOffset;
            data[4] = m_RelBitSize;
            data[5] = m_Type;
        }
        void IStructureData.SetData(object[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            InitializeBuffers();
            if (data[0] != null)
            {
                m_ArrayType = (OperandSoftwareType)data[0];
            }
            if (data[1] != null)
            {
                m_Index = (IndexArrBuffer)GeneratedCodeHelper.PrepareCoreArray(m_Index, (CoreArrayBuffer)data[1]);
            }
            if (data[2] != null)
            {
                m_Name = (String)data[2];
            }
            if (data[3] != null)
            {
                m_RelBitOffset = (UInt32)data[3];
            }
            if (data[4] != null)
            {
                m_RelBitSize = (Int32)data[4];
            }
            if (data[5] != null)
            {
                m_Type = (OperandSoftwareType)data[5];
            }
        }
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            InitializeBuffers();
            info.AddValue("0", m_ArrayType);
            info.AddValue("1", m_Index);
            info.AddValue("2", m_Name);
            info.AddValue("3", m_RelBitOffset);
            info.AddValue("4", m_RelBitSize);
            info.AddValue("5", m_Type);
        }
        IDataTypeInfo IDynamicTypeInfo.GetDataType(IMetaInfo meta)
        {
            if (meta == null)
            {
                throw new ArgumentNullException("meta");
            }
            return (meta as IMetaInfoSupport).GetCustomDataType(GeneratedCodeHelper.CreateCustomDataTypeId(2253313));
        }
        object ICopyOnModifySupport.Clone()
        {
            return ((ICopyOnModifySupport<AccessObj>)this).Clone();
        }
        AccessObj ICopyOnModifySupport<AccessObj>.Clone()
        {
            InitializeBuffers();
            ((ICopyOnModifySupport)m_ArrayType).Clone();
            ((ICopyOnModifySupport<OperandSoftwareType>)m_ArrayType).Clone();
            ((ICopyOnModifySupport)m_Index).Clone();
            ((ICopyOnModifySupport)m_Type).Clone();
            ((ICopyOnModifySupport<OperandSoftwareType>)m_Type).Clone();
            return this;
        }
        void ICopyOnModifySupport.RemoveFromMemory()
        {
            InitializeBuffers();
            ((ICopyOnModifySupport)m_ArrayType).RemoveFromMemory();
            ((ICopyOnModifySupport)m_Index).RemoveFromMemory();
            ((ICopyOnModifySupport)m_Type).RemoveFromMemory();
        }
        public int CompareTo(object obj)
        {
            int rc = 0;
            if (obj == null)
            {
                rc = 1;
            }
            else
            {
                AccessObj t = (AccessObj)obj;
                rc = CompareTo(t);
            }
            return rc;
        }
        public int CompareTo(AccessObj o)
        {
            int rc = 0;
            InitializeBuffers();
            o.InitializeBuffers();
            if (rc == 0)
            {
                rc = Comparer.Default.Compare(m_ArrayType, o.m_ArrayType);
            }
            rc = GeneratedCodeHelper.CompareStructureMembers(rc, m_Index, o.m_Index);
            rc = GeneratedCodeHelper.CompareStrings(rc, m_Name, o.m_Name);
            if (rc == 0)
            {
                rc = Comparer.Default.Compare(m_RelBitOffset, o.m_RelBitOffset);
            }
            if (rc == 0)
            {
                rc = Comparer.Default.Compare(m_RelBitSize, o.m_RelBitSize);
            }
            if (rc == 0)
            {
                rc = Comparer.Default.Compare(m_Type, o.m_Type);
            }
            return rc;
        }
        int IManagedMemoryInfo.GetEstimatedSize()
        {
            return (GeneratedCodeHelper.AlignedSize(29) + (IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfVariableLengthCustomDataType(m_ArrayType)) + (IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfVariableLengthCustomDataType(m_Index)) + (IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfString(m_Name)) + (IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfVariableLengthCustomDataType(m_Type)));
        }
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
            {
                return false;
            }
            return Equals((AccessObj)obj);
        }
        public bool Equals(AccessObj obj)
        {
            bool b  = true;
            InitializeBuffers();
            obj.InitializeBuffers();
            return GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStrings(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(b, m_ArrayType, obj.m_ArrayType), m_Index, obj.m_Index), m_Name, obj.m_Name), m_RelBitOffset, obj.m_RelBitOffset), m_RelBitSize, obj.m_RelBitSize), m_Type, obj.m_Type);
        }
        public override int GetHashCode()
        {
            int rc = 0;
            rc += m_ArrayType.GetHashCode();
            if (m_Index != null)
            {
                rc += m_Index.GetHashCode();
            }
            if (m_Name != null)
            {
                rc += m_Name.GetHashCode();
            }
            rc += m_RelBitOffset.GetHashCode();
            rc += m_RelBitSize.GetHashCode();
            rc += m_Type.GetHashCode();
            return rc;
        }
        private void InitializeBuffers()
        {
            if (!m_BufferInitialized)
            {
                m_Index = new IndexArrBuffer();
                m_BufferInitialized = true;
            }
        }
        public OperandSoftwareType ArrayType
        {
            get
            {
                return m_ArrayType;
            }
            set
            {
                m_ArrayType = value;
            }
        }
        public IndexArr Index
        {
            get
            {
                InitializeBuffers();
                return (IndexArr)m_Index.CreateCoreArray();
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                InitializeBuffers();
                ++m_BufferModificationCounter;
                IndexArrBuffer modified = (IndexArrBuffer)((ICoreArrayInternal)value).Buffer.Clone();
                m_Index = (IndexArrBuffer)GeneratedCodeHelper.PrepareCoreArray(m_Index, modified);
            }
        }
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                if ((value != null && value.Length > 256))
                {
                    throw new ArgumentOutOfRangeException("value", "Name");
                }
                m_Name = NormalizationHelper.Normalize(value);
            }
        }
        [CLSCompliant(false)]
        public UInt32 RelBitOffset
        {
            get
            {
                return m_RelBitOffset;
            }
            set
            {
                m_RelBitOffset = value;
            }
        }
        public int RelBitSize
        {
            get
            {
                return m_RelBitSize;
            }
            set
            {
                m_RelBitSize = value;
            }
        }
        public OperandSoftwareType Type
        {
            get
            {
                return m_Type;
            }
            set
            {
                m_Type = value;
            }
        }
    }
}
