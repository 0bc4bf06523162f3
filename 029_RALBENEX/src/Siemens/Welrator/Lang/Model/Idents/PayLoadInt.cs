using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using Siemens.Automation.ObjectFrame.Data;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Idents
{
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public struct PayLoadInt : IStructureData, IDynamicTypeInfo, ICopyOnModifySupport, ICopyOnModifySupport<PayLoadInt>, System.Runtime.Serialization.ISerializable, System.IComparable, IManagedMemoryInfo, IEquatable<PayLoadInt>, IComparable<PayLoadInt>
    {

        private string m_Name;

        private int m_Value;

        #region Construction
        public PayLoadInt(string paramName, int paramValue)
        {
            if (paramName != null && paramName.Length > 128)
            {
                throw new ArgumentOutOfRangeException("paramName", paramName);
            }
            m_Name = NormalizationHelper.Normalize(paramName);
            m_Value = paramValue;
        }
        #endregion
        #region Ctor for deserialization
        public PayLoadInt(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            m_Name = ((string)(info.GetValue("0", typeof(string))));
            m_Value = ((int)(info.GetValue("1", typeof(int))));
        }

        #endregion

        #region IStructureData Members
        int IStructureData.ElementCount
        {
            get { return 2; }
        }
        void IStructureData.GetData(object[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            data[0] = m_Name;
            data[1] = m_Value;
        }
        void IStructureData.SetData(object[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (data[0] != null)
            {
                m_Name = ((string)(data[0]));
            }
            if (data[1] != null)
            {
                m_Value = ((int)(data[1]));
            }
        }
        #endregion
        #region ISerializable Members
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("0", m_Name);
            info.AddValue("1", m_Value);
        }
        #endregion

        #region IDynamicTypeInfo Members
        IDataTypeInfo IDynamicTypeInfo.GetDataType(IMetaInfo meta)
        {
            if (meta == null)
            {
                throw new ArgumentNullException("meta");
            }
            return (meta as IMetaInfoSupport).GetCustomDataType(GeneratedCodeHelper.CreateCustomDataTypeId(0x00226206));
        }

        #endregion

        #region ICopyOnModifySupport Members
        object ICopyOnModifySupport.Clone()
        {
            return (this as ICopyOnModifySupport<PayLoadInt>).Clone();
        }

        void ICopyOnModifySupport.RemoveFromMemory()
        {
        }
        #endregion

        #region ICopyOnModifySupport<PayLoadInt> Members
        PayLoadInt ICopyOnModifySupport<PayLoadInt>.Clone()
        {
            return this;
        }
        #endregion

        #region CompareTo
        /// <summary>
        /// CompareTo
        /// </summary>
        public int CompareTo(object obj)
        {
            int result = 0;
            if (obj == null)
                result = 1;
            else
            {
                PayLoadInt o = (PayLoadInt)(obj);
                result = CompareTo(o);
            }
            return result;
        }
        #endregion
        #region CompareTo PayLoadInt
        /// <summary>
        /// CompareTo PayLoadInt
        /// </summary>
        public int CompareTo(PayLoadInt o)
        {
            int result = 0;
            result = GeneratedCodeHelper.CompareStrings(result, m_Name, o.m_Name);
            if (result == 0) result = Comparer.Default.Compare(m_Value, o.m_Value);
            return result;
        }
        #endregion

        #region IManagedMemoryInfo Members
        int IManagedMemoryInfo.GetEstimatedSize()
        {
            return ((((((GeneratedCodeHelper.AlignedSize(4) + (IntPtr.Size)) + GeneratedCodeHelper.EstimateSizeOfString(m_Name))))));
        }
        #endregion

        #region Equality Members
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((PayLoadInt)obj);
        }

        public bool Equals(PayLoadInt obj)
        {
            return (GeneratedCodeHelper.EquateStructureMembers(
            GeneratedCodeHelper.EquateStrings(true, m_Name, obj.m_Name),
            m_Value, obj.m_Value));
        }
        public override int GetHashCode()
        {
            int result = 0;
            if (m_Name != null)
            {
                result += m_Name.GetHashCode();
            }
            result += m_Value.GetHashCode();
            return result;
        }

        #endregion
        #region Properties

        public string Name
        {
            get { return m_Name; }
            set
            {
                if (value != null && value.Length > 128)
                {
                    throw new ArgumentOutOfRangeException("value", "Name");
                }
                m_Name = NormalizationHelper.Normalize(value);
            }
        }

        public int Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
        #endregion
    }
}
