using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using Siemens.Automation.ObjectFrame.Data;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Idents
{
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public struct PayLoadString : IStructureData, IDynamicTypeInfo, ICopyOnModifySupport, ICopyOnModifySupport<PayLoadString>, System.Runtime.Serialization.ISerializable, System.IComparable, IManagedMemoryInfo, IEquatable<PayLoadString>, IComparable<PayLoadString>
    {

        private string m_Name;

        private string m_Value;

        #region Construction
        public PayLoadString(string paramName, string paramValue)
        {
            if (paramName != null && paramName.Length > 128)
            {
                throw new ArgumentOutOfRangeException("paramName", paramName);
            }
            m_Name = NormalizationHelper.Normalize(paramName);
            if (paramValue != null && paramValue.Length > 128)
            {
                throw new ArgumentOutOfRangeException("paramValue", paramValue);
            }
            m_Value = NormalizationHelper.Normalize(paramValue);
        }
        #endregion
        #region Ctor for deserialization
        public PayLoadString(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            m_Name = ((string)(info.GetValue("0", typeof(string))));
            m_Value = ((string)(info.GetValue("1", typeof(string))));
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
                m_Value = ((string)(data[1]));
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
            return (meta as IMetaInfoSupport).GetCustomDataType(GeneratedCodeHelper.CreateCustomDataTypeId(0x00226207));
        }

        #endregion

        #region ICopyOnModifySupport Members
        object ICopyOnModifySupport.Clone()
        {
            return (this as ICopyOnModifySupport<PayLoadString>).Clone();
        }

        void ICopyOnModifySupport.RemoveFromMemory()
        {
        }
        #endregion

        #region ICopyOnModifySupport<PayLoadString> Members
        PayLoadString ICopyOnModifySupport<PayLoadString>.Clone()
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
                PayLoadString o = (PayLoadString)(obj);
                result = CompareTo(o);
            }
            return result;
        }
        #endregion
        #region CompareTo PayLoadString
        /// <summary>
        /// CompareTo PayLoadString
        /// </summary>
        public int CompareTo(PayLoadString o)
        {
            return GeneratedCodeHelper.CompareStrings(GeneratedCodeHelper.CompareStrings(0, m_Name, o.m_Name), m_Value, o.m_Value);
        }
        #endregion

        #region IManagedMemoryInfo Members
        int IManagedMemoryInfo.GetEstimatedSize()
        {
            return (((((GeneratedCodeHelper.AlignedSize(0) + (IntPtr.Size)) + GeneratedCodeHelper.EstimateSizeOfString(m_Name)) + (IntPtr.Size)) + GeneratedCodeHelper.EstimateSizeOfString(m_Value)));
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
            return Equals((PayLoadString)obj);
        }

        public bool Equals(PayLoadString obj)
        {
            return (GeneratedCodeHelper.EquateStrings(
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
            if (m_Value != null)
            {
                result += m_Value.GetHashCode();
            }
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

        public string Value
        {
            get { return m_Value; }
            set
            {
                if (value != null && value.Length > 128)
                {
                    throw new ArgumentOutOfRangeException("value", "Value");
                }
                m_Value = NormalizationHelper.Normalize(value);
            }
        }
        #endregion
    }
}
