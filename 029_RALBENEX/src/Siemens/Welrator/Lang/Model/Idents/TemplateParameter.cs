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
    public struct TemplateParameter : IStructureData, IDynamicTypeInfo, ICopyOnModifySupport, ICopyOnModifySupport<TemplateParameter>, System.Runtime.Serialization.ISerializable, System.IComparable, IManagedMemoryInfo, IEquatable<TemplateParameter>, IComparable<TemplateParameter>
    {

        private int m_Max;

        private int m_Min;

        private string m_Name;

        private TemplatePos m_Pos;

        private TemplateType m_Type;

        private bool m_Visible;

        #region Construction
        public TemplateParameter(int paramMax, int paramMin, string paramName, TemplatePos paramPos, TemplateType paramType, bool paramVisible)
        {
            this.m_Max = paramMax;
            this.m_Min = paramMin;
            if (paramName != null && paramName.Length > 128)
            {
                throw new ArgumentOutOfRangeException("paramName", paramName);
            }
            m_Name = NormalizationHelper.Normalize(paramName);
            this.m_Pos = paramPos;
            this.m_Type = paramType;
            this.m_Visible = paramVisible;
        }
        #endregion
        #region Ctor for deserialization
        public TemplateParameter(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            m_Max = ((int)(info.GetValue("0", typeof(int))));
            m_Min = ((int)(info.GetValue("1", typeof(int))));
            m_Name = ((string)(info.GetValue("2", typeof(string))));
            m_Pos = ((TemplatePos)(info.GetValue("3", typeof(TemplatePos))));
            m_Type = ((TemplateType)(info.GetValue("4", typeof(TemplateType))));
            m_Visible = ((bool)(info.GetValue("5", typeof(bool))));
        }

        #endregion

        #region IStructureData Members
        int IStructureData.ElementCount
        {
            get { return 6; }
        }
        void IStructureData.GetData(object[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            data[0] = m_Max;
            data[1] = m_Min;
            data[2] = m_Name;
            data[3] = m_Pos;
            data[4] = m_Type;
            data[5] = m_Visible;
        }
        void IStructureData.SetData(object[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (data[0] != null)
            {
                m_Max = ((int)(data[0]));
            }
            if (data[1] != null)
            {
                m_Min = ((int)(data[1]));
            }
            if (data[2] != null)
            {
                m_Name = ((string)(data[2]));
            }
            if (data[3] != null)
            {
                m_Pos = ((TemplatePos)(data[3]));
            }
            if (data[4] != null)
            {
                m_Type = ((TemplateType)(data[4]));
            }
            if (data[5] != null)
            {
                m_Visible = ((bool)(data[5]));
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
            info.AddValue("0", m_Max);
            info.AddValue("1", m_Min);
            info.AddValue("2", m_Name);
            info.AddValue("3", m_Pos);
            info.AddValue("4", m_Type);
            info.AddValue("5", m_Visible);
        }
        #endregion

        #region IDynamicTypeInfo Members
        IDataTypeInfo IDynamicTypeInfo.GetDataType(IMetaInfo meta)
        {
            if (meta == null)
            {
                throw new ArgumentNullException("meta");
            }
            return (meta as IMetaInfoSupport).GetCustomDataType(GeneratedCodeHelper.CreateCustomDataTypeId(0x00226209));
        }

        #endregion

        #region ICopyOnModifySupport Members
        object ICopyOnModifySupport.Clone()
        {
            return (this as ICopyOnModifySupport<TemplateParameter>).Clone();
        }

        void ICopyOnModifySupport.RemoveFromMemory()
        {
        }
        #endregion

        #region ICopyOnModifySupport<TemplateParameter> Members
        TemplateParameter ICopyOnModifySupport<TemplateParameter>.Clone()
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
                TemplateParameter o = (TemplateParameter)(obj);
                result = CompareTo(o);
            }
            return result;
        }
        #endregion
        #region CompareTo TemplateParameter
        /// <summary>
        /// CompareTo TemplateParameter
        /// </summary>
        public int CompareTo(TemplateParameter o)
        {
            int result = 0;
            if (result == 0) result = Comparer.Default.Compare(m_Max, o.m_Max);
            if (result == 0) result = Comparer.Default.Compare(m_Min, o.m_Min);
            result = GeneratedCodeHelper.CompareStrings(result, m_Name, o.m_Name);
            if (result == 0) result = Comparer.Default.Compare(m_Pos, o.m_Pos);
            if (result == 0) result = Comparer.Default.Compare(m_Type, o.m_Type);
            if (result == 0) result = Comparer.Default.Compare(m_Visible, o.m_Visible);
            return result;
        }
        #endregion

        #region IManagedMemoryInfo Members
        int IManagedMemoryInfo.GetEstimatedSize()
        {
            return ((((((GeneratedCodeHelper.AlignedSize(17) + (IntPtr.Size)) + GeneratedCodeHelper.EstimateSizeOfString(m_Name))))));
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
            return Equals((TemplateParameter)obj);
        }

        public bool Equals(TemplateParameter obj)
        {
            return (GeneratedCodeHelper.EquateStructureMembers(
            GeneratedCodeHelper.EquateStructureMembers(
            GeneratedCodeHelper.EquateStructureMembers(
            GeneratedCodeHelper.EquateStrings(
            GeneratedCodeHelper.EquateStructureMembers(
            GeneratedCodeHelper.EquateStructureMembers(true, m_Max, obj.m_Max), m_Min, obj.m_Min),
            m_Name, obj.m_Name), m_Pos, obj.m_Pos), m_Type, obj.m_Type), m_Visible, obj.m_Visible));
        }
        public override int GetHashCode()
        {
            int result = 0;
            result += m_Max.GetHashCode();
            result += m_Min.GetHashCode();
            if (m_Name != null)
            {
                result += m_Name.GetHashCode();
            }
            result += m_Pos.GetHashCode();
            result += m_Type.GetHashCode();
            result += m_Visible.GetHashCode();
            return result;
        }

        #endregion
        #region Properties

        public int Max
        {
            get { return m_Max; }
            set { m_Max = value; }
        }

        public int Min
        {
            get { return m_Min; }
            set { m_Min = value; }
        }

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

        public TemplatePos Pos
        {
            get { return m_Pos; }
            set { m_Pos = value; }
        }

        public TemplateType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public bool Visible
        {
            get { return m_Visible; }
            set { m_Visible = value; }
        }
        #endregion
    }
}
