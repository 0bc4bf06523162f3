using System;
using System.Runtime.Serialization;
using Siemens.Automation.ObjectFrame.Data;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.Lang.Model.Idents
{
	/// <summary>
	/// Data structure with 3 elements.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0"), System.Serializable]
	public struct OperandSoftwareType: IStructureData, IDynamicTypeInfo, ICopyOnModifySupport, ICopyOnModifySupport<OperandSoftwareType>, ISerializable, IComparable, IManagedMemoryInfo, IEquatable<OperandSoftwareType>, IComparable<OperandSoftwareType>
	{
		/// <summary>
		/// Constructor with all elements.
		/// </summary>
		public OperandSoftwareType(int paramNumber, OperandType paramType, string paramTypeName)
		{
			m_Number = paramNumber;
			// Copy the external enum into the member variable.
			m_Type = paramType;
			// Check and normalize each string (by removing the empty terminal zero).
			if (paramTypeName != null && paramTypeName.Length > 16384)
			{
				throw new System.ArgumentOutOfRangeException("paramTypeName", paramTypeName);
			}
			m_TypeName = NormalizationHelper.Normalize(paramTypeName);
		}

		/// <summary>
		/// Initializes this instance from serialization.
		/// </summary>
		public OperandSoftwareType(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			m_Number = (int) info.GetValue("0", typeof(int));
			m_Type = (OperandType) info.GetValue("1", typeof(OperandType));
			m_TypeName = (string) info.GetValue("2", typeof(string));
		}
		int IStructureData.ElementCount
		{
			get
			{
				return 3;
			}
		}
		void IStructureData.GetData(object[] data)
		{
			if (data == null)
			{
				throw new System.ArgumentNullException("data");
			}
			data[0] = m_Number;
			data[1] = m_Type;
			data[2] = m_TypeName;
		}
		void IStructureData.SetData(object[] data)
		{
			if (data == null)
			{
				throw new System.ArgumentNullException("data");
			}
			if (data[0] != null)
			{
				m_Number = (int) data[0];
			}
			if (data[1] != null)
			{
				m_Type = (OperandType) data[1];
			}
			if (data[2] != null)
			{
				m_TypeName = (string) data[2];
			}
		}

		/// <summary>
		/// Set all members of the given info instance.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			info.AddValue("0", m_Number);
			info.AddValue("1", m_Type);
			info.AddValue("2", m_TypeName);
		}
		IDataTypeInfo IDynamicTypeInfo.GetDataType(IMetaInfo meta)
		{
			if (meta == null)
			{
				throw new System.ArgumentNullException("meta");
			}
			return (meta as IMetaInfoSupport).GetCustomDataType(GeneratedCodeHelper.CreateCustomDataTypeId(2253320));
		}
		object ICopyOnModifySupport.Clone()
		{
			return ((ICopyOnModifySupport<OperandSoftwareType>) this).Clone();
		}
		OperandSoftwareType ICopyOnModifySupport<OperandSoftwareType>.Clone()
		{
			return this;
		}
		void ICopyOnModifySupport.RemoveFromMemory()
		{
		}
		/// <summary>
		/// Compares this instance with the given object.
		/// </summary>
		public int CompareTo(object obj)
		{
			int rs = 0;
			if (obj == null)
			{
				rs = 1;
			}
			else
			{
				OperandSoftwareType other = (OperandSoftwareType) obj;
				rs = CompareTo(other);
			}
			return rs;
		}
		/// <summary>
		/// Compares both instances.
		/// </summary>
		public int CompareTo(OperandSoftwareType other)
		{
			int rs = 0;
			if (rs == 0)
			{
				rs = System.Collections.Comparer.Default.Compare(m_Number, other.m_Number);
			}
			if (rs == 0)
			{
				rs = System.Collections.Comparer.Default.Compare(m_Type, other.m_Type);
			}
			rs = GeneratedCodeHelper.CompareStrings(rs, m_TypeName, other.m_TypeName);
			return rs;
		}
		int IManagedMemoryInfo.GetEstimatedSize()
		{
			return GeneratedCodeHelper.AlignedSize(8) + (System.IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfString(m_TypeName));
		}
		/// <summary>
		/// Compares both instances.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || obj.GetType() != this.GetType())
			{
				return false;
			}
			return Equals((OperandSoftwareType) obj);
		}
		/// <summary>
		/// Compares both instances.
		/// </summary>
		public bool Equals(OperandSoftwareType obj)
		{
			return GeneratedCodeHelper.EquateStrings(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(true, m_Number, obj.m_Number), m_Type, obj.m_Type), m_TypeName, obj.m_TypeName);
		}
		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		public override int GetHashCode()
		{
			int rs = 0;
			rs = rs + m_Number.GetHashCode();
			rs = rs + m_Type.GetHashCode();
			if (m_TypeName != null)
			{
				rs = rs + m_TypeName.GetHashCode();
			}
			return rs;
		}
		/// <summary>
		/// Backing element for int element 'Number'.
		/// </summary>
		private int m_Number;
		/// <summary>
		/// Gets or sets the 'Number' element.
		/// </summary>
		public int Number
		{
			get
			{
				return m_Number;
			}
			set
			{
				m_Number = value;
			}
		}

		/// <summary>
		/// Backing element for enum element 'Type'.
		/// </summary>
		private OperandType m_Type;
		/// <summary>
		/// Gets or sets the 'Type' element.
		/// </summary>
		public OperandType Type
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

		/// <summary>
		/// Backing element for string element 'TypeName'.
		/// </summary>
		private string m_TypeName;
		/// <summary>
		/// Gets or sets the 'TypeName' element.
		/// </summary>
		public string TypeName
		{
			get
			{
				return m_TypeName;
			}
			set
			{
				// Check and normalize each string (by removing the empty terminal zero).
				if (value != null && value.Length > 16384)
				{
					throw new System.ArgumentOutOfRangeException("value", "TypeName");
				}
				m_TypeName = NormalizationHelper.Normalize(value);
			}
		}
	}
}
