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
	/// Data structure with 12 elements.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0"), System.Serializable]
	public struct LibParameter: IStructureData, IDynamicTypeInfo, ICopyOnModifySupport, ICopyOnModifySupport<LibParameter>, ISerializable, IComparable, IManagedMemoryInfo, IEquatable<LibParameter>, IComparable<LibParameter>
	{
		/// <summary>
		/// Constructor with all elements.
		/// </summary>
		public LibParameter(string paramCardinality, InterfaceFlags paramFlags, string paramName, Section paramSection, string paramTemplateReference, OperandType paramType, string paramTypeName, int paramUICommentId, Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadBool paramUsedPayLoadBool, Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadInt paramUsedPayLoadInt, Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadString paramUsedPayLoadString, int paramUsedRID)
		{
			// Check and normalize each string (by removing the empty terminal zero).
			if (paramCardinality != null && paramCardinality.Length > 128)
			{
				throw new System.ArgumentOutOfRangeException("paramCardinality", paramCardinality);
			}
			m_Cardinality = NormalizationHelper.Normalize(paramCardinality);
			// Copy the external enum into the member variable.
			m_Flags = paramFlags;
			// Check and normalize each string (by removing the empty terminal zero).
			if (paramName != null && paramName.Length > 128)
			{
				throw new System.ArgumentOutOfRangeException("paramName", paramName);
			}
			m_Name = NormalizationHelper.Normalize(paramName);
			// Copy the external enum into the member variable.
			m_Section = paramSection;
			// Check and normalize each string (by removing the empty terminal zero).
			if (paramTemplateReference != null && paramTemplateReference.Length > 128)
			{
				throw new System.ArgumentOutOfRangeException("paramTemplateReference", paramTemplateReference);
			}
			m_TemplateReference = NormalizationHelper.Normalize(paramTemplateReference);
			// Copy the external enum into the member variable.
			m_Type = paramType;
			// Check and normalize each string (by removing the empty terminal zero).
			if (paramTypeName != null && paramTypeName.Length > 128)
			{
				throw new System.ArgumentOutOfRangeException("paramTypeName", paramTypeName);
			}
			m_TypeName = NormalizationHelper.Normalize(paramTypeName);
			m_UICommentId = paramUICommentId;
			m_BufferModificationCounter = 0;
			m_BufferInitialized = true;
			// Copy the external collection into the member variable.
			if (paramUsedPayLoadBool != null)
			{
				m_UsedPayLoadBool = (ArrayOfPayLoadBoolBuffer)((ICoreArrayInternal)paramUsedPayLoadBool).Buffer.Clone();
			}
			else
			{
				m_UsedPayLoadBool = new ArrayOfPayLoadBoolBuffer();
			}
			// Copy the external collection into the member variable.
			if (paramUsedPayLoadInt != null)
			{
				m_UsedPayLoadInt = (ArrayOfPayLoadIntBuffer)((ICoreArrayInternal)paramUsedPayLoadInt).Buffer.Clone();
			}
			else
			{
				m_UsedPayLoadInt = new ArrayOfPayLoadIntBuffer();
			}
			// Copy the external collection into the member variable.
			if (paramUsedPayLoadString != null)
			{
				m_UsedPayLoadString = (ArrayOfPayLoadStringBuffer)((ICoreArrayInternal)paramUsedPayLoadString).Buffer.Clone();
			}
			else
			{
				m_UsedPayLoadString = new ArrayOfPayLoadStringBuffer();
			}
			m_UsedRID = paramUsedRID;
		}

		/// <summary>
		/// Initializes this instance from serialization.
		/// </summary>
		public LibParameter(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			m_BufferModificationCounter = 0;
			m_BufferInitialized = true;
			m_Cardinality = (string) info.GetValue("0", typeof(string));
			m_Flags = (InterfaceFlags) info.GetValue("1", typeof(InterfaceFlags));
			m_Name = (string) info.GetValue("2", typeof(string));
			m_Section = (Section) info.GetValue("3", typeof(Section));
			m_TemplateReference = (string) info.GetValue("4", typeof(string));
			m_Type = (OperandType) info.GetValue("5", typeof(OperandType));
			m_TypeName = (string) info.GetValue("6", typeof(string));
			m_UICommentId = (int) info.GetValue("7", typeof(int));
			CoreArrayBuffer LocalUsedPayLoadBool = (CoreArrayBuffer) info.GetValue("8", typeof(CoreArrayBuffer));
			m_UsedPayLoadBool = (Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadBoolBuffer)GeneratedCodeHelper.PrepareCoreArray((CoreArrayBuffer) null, LocalUsedPayLoadBool);
			CoreArrayBuffer LocalUsedPayLoadInt = (CoreArrayBuffer) info.GetValue("9", typeof(CoreArrayBuffer));
			m_UsedPayLoadInt = (Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadIntBuffer)GeneratedCodeHelper.PrepareCoreArray((CoreArrayBuffer) null, LocalUsedPayLoadInt);
			CoreArrayBuffer LocalUsedPayLoadString = (CoreArrayBuffer) info.GetValue("10", typeof(CoreArrayBuffer));
			m_UsedPayLoadString = (Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadStringBuffer)GeneratedCodeHelper.PrepareCoreArray((CoreArrayBuffer) null, LocalUsedPayLoadString);
			m_UsedRID = (int) info.GetValue("11", typeof(int));
		}
		int IStructureData.ElementCount
		{
			get
			{
				return 12;
			}
		}
		void IStructureData.GetData(object[] data)
		{
			if (data == null)
			{
				throw new System.ArgumentNullException("data");
			}
			InitializeBuffers();
			data[0] = m_Cardinality;
			data[1] = m_Flags;
			data[2] = m_Name;
			data[3] = m_Section;
			data[4] = m_TemplateReference;
			data[5] = m_Type;
			data[6] = m_TypeName;
			data[7] = m_UICommentId;
			data[8] = m_UsedPayLoadBool;
			data[9] = m_UsedPayLoadInt;
			data[10] = m_UsedPayLoadString;
			data[11] = m_UsedRID;
		}
		void IStructureData.SetData(object[] data)
		{
			if (data == null)
			{
				throw new System.ArgumentNullException("data");
			}
			InitializeBuffers();
			if (data[0] != null)
			{
				m_Cardinality = (string) data[0];
			}
			if (data[1] != null)
			{
				m_Flags = (InterfaceFlags) data[1];
			}
			if (data[2] != null)
			{
				m_Name = (string) data[2];
			}
			if (data[3] != null)
			{
				m_Section = (Section) data[3];
			}
			if (data[4] != null)
			{
				m_TemplateReference = (string) data[4];
			}
			if (data[5] != null)
			{
				m_Type = (OperandType) data[5];
			}
			if (data[6] != null)
			{
				m_TypeName = (string) data[6];
			}
			if (data[7] != null)
			{
				m_UICommentId = (int) data[7];
			}
			if (data[8] != null)
			{
				m_UsedPayLoadBool = (Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadBoolBuffer)GeneratedCodeHelper.PrepareCoreArray(m_UsedPayLoadBool, (CoreArrayBuffer) data[8]);
			}
			if (data[9] != null)
			{
				m_UsedPayLoadInt = (Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadIntBuffer)GeneratedCodeHelper.PrepareCoreArray(m_UsedPayLoadInt, (CoreArrayBuffer) data[9]);
			}
			if (data[10] != null)
			{
				m_UsedPayLoadString = (Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadStringBuffer)GeneratedCodeHelper.PrepareCoreArray(m_UsedPayLoadString, (CoreArrayBuffer) data[10]);
			}
			if (data[11] != null)
			{
				m_UsedRID = (int) data[11];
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
			InitializeBuffers();
			info.AddValue("0", m_Cardinality);
			info.AddValue("1", m_Flags);
			info.AddValue("2", m_Name);
			info.AddValue("3", m_Section);
			info.AddValue("4", m_TemplateReference);
			info.AddValue("5", m_Type);
			info.AddValue("6", m_TypeName);
			info.AddValue("7", m_UICommentId);
			info.AddValue("8", m_UsedPayLoadBool);
			info.AddValue("9", m_UsedPayLoadInt);
			info.AddValue("10", m_UsedPayLoadString);
			info.AddValue("11", m_UsedRID);
		}
		IDataTypeInfo IDynamicTypeInfo.GetDataType(IMetaInfo meta)
		{
			if (meta == null)
			{
				throw new System.ArgumentNullException("meta");
			}
			return (meta as IMetaInfoSupport).GetCustomDataType(GeneratedCodeHelper.CreateCustomDataTypeId(2253316));
		}
		object ICopyOnModifySupport.Clone()
		{
			return ((ICopyOnModifySupport<LibParameter>) this).Clone();
		}
		LibParameter ICopyOnModifySupport<LibParameter>.Clone()
		{
			InitializeBuffers();
			((ICopyOnModifySupport) m_UsedPayLoadBool).Clone();
			((ICopyOnModifySupport) m_UsedPayLoadInt).Clone();
			((ICopyOnModifySupport) m_UsedPayLoadString).Clone();
			return this;
		}
		void ICopyOnModifySupport.RemoveFromMemory()
		{
			InitializeBuffers();
			((ICopyOnModifySupport) m_UsedPayLoadBool).RemoveFromMemory();
			((ICopyOnModifySupport) m_UsedPayLoadInt).RemoveFromMemory();
			((ICopyOnModifySupport) m_UsedPayLoadString).RemoveFromMemory();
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
				LibParameter other = (LibParameter) obj;
				rs = CompareTo(other);
			}
			return rs;
		}
		/// <summary>
		/// Compares both instances.
		/// </summary>
		public int CompareTo(LibParameter other)
		{
			int rs = 0;
			InitializeBuffers();
			other.InitializeBuffers();
			rs = GeneratedCodeHelper.CompareStrings(rs, m_Cardinality, other.m_Cardinality);
			if (rs == 0)
			{
				rs = System.Collections.Comparer.Default.Compare(m_Flags, other.m_Flags);
			}
			rs = GeneratedCodeHelper.CompareStrings(rs, m_Name, other.m_Name);
			if (rs == 0)
			{
				rs = System.Collections.Comparer.Default.Compare(m_Section, other.m_Section);
			}
			rs = GeneratedCodeHelper.CompareStrings(rs, m_TemplateReference, other.m_TemplateReference);
			if (rs == 0)
			{
				rs = System.Collections.Comparer.Default.Compare(m_Type, other.m_Type);
			}
			rs = GeneratedCodeHelper.CompareStrings(rs, m_TypeName, other.m_TypeName);
			if (rs == 0)
			{
				rs = System.Collections.Comparer.Default.Compare(m_UICommentId, other.m_UICommentId);
			}
			rs = GeneratedCodeHelper.CompareStructureMembers(rs, m_UsedPayLoadBool, other.m_UsedPayLoadBool);
			rs = GeneratedCodeHelper.CompareStructureMembers(rs, m_UsedPayLoadInt, other.m_UsedPayLoadInt);
			rs = GeneratedCodeHelper.CompareStructureMembers(rs, m_UsedPayLoadString, other.m_UsedPayLoadString);
			if (rs == 0)
			{
				rs = System.Collections.Comparer.Default.Compare(m_UsedRID, other.m_UsedRID);
			}
			return rs;
		}
		int IManagedMemoryInfo.GetEstimatedSize()
		{
			return GeneratedCodeHelper.AlignedSize(25) + (System.IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfString(m_Cardinality)) + (System.IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfString(m_Name)) + (System.IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfString(m_TemplateReference)) + (System.IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfString(m_TypeName)) + (System.IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfVariableLengthCustomDataType(m_UsedPayLoadBool)) + (System.IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfVariableLengthCustomDataType(m_UsedPayLoadInt)) + (System.IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfVariableLengthCustomDataType(m_UsedPayLoadString));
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
			return Equals((LibParameter) obj);
		}
		/// <summary>
		/// Compares both instances.
		/// </summary>
		public bool Equals(LibParameter obj)
		{
			bool eq = true;
			InitializeBuffers();
			obj.InitializeBuffers();
			return GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStrings(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStrings(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStrings(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStrings(eq, m_Cardinality, obj.m_Cardinality), m_Flags, obj.m_Flags), m_Name, obj.m_Name), m_Section, obj.m_Section), m_TemplateReference, obj.m_TemplateReference), m_Type, obj.m_Type), m_TypeName, obj.m_TypeName), m_UICommentId, obj.m_UICommentId), m_UsedPayLoadBool, obj.m_UsedPayLoadBool), m_UsedPayLoadInt, obj.m_UsedPayLoadInt), m_UsedPayLoadString, obj.m_UsedPayLoadString), m_UsedRID, obj.m_UsedRID);
		}
		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		public override int GetHashCode()
		{
			int rs = 0;
			if (m_Cardinality != null)
			{
				rs = rs + m_Cardinality.GetHashCode();
			}
			rs = rs + m_Flags.GetHashCode();
			if (m_Name != null)
			{
				rs = rs + m_Name.GetHashCode();
			}
			rs = rs + m_Section.GetHashCode();
			if (m_TemplateReference != null)
			{
				rs = rs + m_TemplateReference.GetHashCode();
			}
			rs = rs + m_Type.GetHashCode();
			if (m_TypeName != null)
			{
				rs = rs + m_TypeName.GetHashCode();
			}
			rs = rs + m_UICommentId.GetHashCode();
			if (m_UsedPayLoadBool != null)
			{
				rs = rs + m_UsedPayLoadBool.GetHashCode();
			}
			if (m_UsedPayLoadInt != null)
			{
				rs = rs + m_UsedPayLoadInt.GetHashCode();
			}
			if (m_UsedPayLoadString != null)
			{
				rs = rs + m_UsedPayLoadString.GetHashCode();
			}
			rs = rs + m_UsedRID.GetHashCode();
			return rs;
		}
		private void InitializeBuffers()
		{
			if (m_BufferInitialized == true)
			{
				return;
			}
			m_UsedPayLoadBool = new Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadBoolBuffer();
			m_UsedPayLoadInt = new Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadIntBuffer();
			m_UsedPayLoadString = new Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadStringBuffer();
			m_BufferInitialized = true;
		}
		/// <summary>
		/// Backing element for string element 'Cardinality'.
		/// </summary>
		private string m_Cardinality;
		/// <summary>
		/// Gets or sets the 'Cardinality' element.
		/// </summary>
		public string Cardinality
		{
			get
			{
				return m_Cardinality;
			}
			set
			{
				// Check and normalize each string (by removing the empty terminal zero).
				if (value != null && value.Length > 128)
				{
					throw new System.ArgumentOutOfRangeException("value", "Cardinality");
				}
				m_Cardinality = NormalizationHelper.Normalize(value);
			}
		}

		/// <summary>
		/// Backing element for enum element 'Flags'.
		/// </summary>
		private InterfaceFlags m_Flags;
		/// <summary>
		/// Gets or sets the 'Flags' element.
		/// </summary>
		public InterfaceFlags Flags
		{
			get
			{
				return m_Flags;
			}
			set
			{
				m_Flags = value;
			}
		}

		/// <summary>
		/// Backing element for string element 'Name'.
		/// </summary>
		private string m_Name;
		/// <summary>
		/// Gets or sets the 'Name' element.
		/// </summary>
		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				// Check and normalize each string (by removing the empty terminal zero).
				if (value != null && value.Length > 128)
				{
					throw new System.ArgumentOutOfRangeException("value", "Name");
				}
				m_Name = NormalizationHelper.Normalize(value);
			}
		}

		/// <summary>
		/// Backing element for enum element 'Section'.
		/// </summary>
		private Section m_Section;
		/// <summary>
		/// Gets or sets the 'Section' element.
		/// </summary>
		public Section Section
		{
			get
			{
				return m_Section;
			}
			set
			{
				m_Section = value;
			}
		}

		/// <summary>
		/// Backing element for string element 'TemplateReference'.
		/// </summary>
		private string m_TemplateReference;
		/// <summary>
		/// Gets or sets the 'TemplateReference' element.
		/// </summary>
		public string TemplateReference
		{
			get
			{
				return m_TemplateReference;
			}
			set
			{
				// Check and normalize each string (by removing the empty terminal zero).
				if (value != null && value.Length > 128)
				{
					throw new System.ArgumentOutOfRangeException("value", "TemplateReference");
				}
				m_TemplateReference = NormalizationHelper.Normalize(value);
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
				if (value != null && value.Length > 128)
				{
					throw new System.ArgumentOutOfRangeException("value", "TypeName");
				}
				m_TypeName = NormalizationHelper.Normalize(value);
			}
		}

		/// <summary>
		/// Backing element for int element 'UICommentId'.
		/// </summary>
		private int m_UICommentId;
		/// <summary>
		/// Gets or sets the 'UICommentId' element.
		/// </summary>
		public int UICommentId
		{
			get
			{
				return m_UICommentId;
			}
			set
			{
				m_UICommentId = value;
			}
		}

		/// <summary>
		/// Backing element for collection element 'UsedPayLoadBool'.
		/// </summary>
		private Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadBoolBuffer m_UsedPayLoadBool;
		/// <summary>
		/// Gets or sets the 'UsedPayLoadBool' element.
		/// </summary>
		public Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadBool UsedPayLoadBool
		{
			get
			{
				InitializeBuffers();
				return (Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadBool) m_UsedPayLoadBool.CreateCoreArray();
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("value");
				}
				InitializeBuffers();
				++m_BufferModificationCounter;
				Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadBoolBuffer LocalValue = (Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadBoolBuffer) ((ICoreArrayInternal) value).Buffer.Clone();
				m_UsedPayLoadBool = (Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadBoolBuffer)GeneratedCodeHelper.PrepareCoreArray(m_UsedPayLoadBool, LocalValue);
			}
		}

		/// <summary>
		/// Backing element for collection element 'UsedPayLoadInt'.
		/// </summary>
		private Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadIntBuffer m_UsedPayLoadInt;
		/// <summary>
		/// Gets or sets the 'UsedPayLoadInt' element.
		/// </summary>
		public Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadInt UsedPayLoadInt
		{
			get
			{
				InitializeBuffers();
				return (Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadInt) m_UsedPayLoadInt.CreateCoreArray();
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("value");
				}
				InitializeBuffers();
				++m_BufferModificationCounter;
				Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadIntBuffer LocalValue = (Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadIntBuffer) ((ICoreArrayInternal) value).Buffer.Clone();
				m_UsedPayLoadInt = (Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadIntBuffer)GeneratedCodeHelper.PrepareCoreArray(m_UsedPayLoadInt, LocalValue);
			}
		}

		/// <summary>
		/// Backing element for collection element 'UsedPayLoadString'.
		/// </summary>
		private Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadStringBuffer m_UsedPayLoadString;
		/// <summary>
		/// Gets or sets the 'UsedPayLoadString' element.
		/// </summary>
		public Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadString UsedPayLoadString
		{
			get
			{
				InitializeBuffers();
				return (Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadString) m_UsedPayLoadString.CreateCoreArray();
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("value");
				}
				InitializeBuffers();
				++m_BufferModificationCounter;
				Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadStringBuffer LocalValue = (Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadStringBuffer) ((ICoreArrayInternal) value).Buffer.Clone();
				m_UsedPayLoadString = (Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadStringBuffer)GeneratedCodeHelper.PrepareCoreArray(m_UsedPayLoadString, LocalValue);
			}
		}

		/// <summary>
		/// Backing element for int element 'UsedRID'.
		/// </summary>
		private int m_UsedRID;
		/// <summary>
		/// Gets or sets the 'UsedRID' element.
		/// </summary>
		public int UsedRID
		{
			get
			{
				return m_UsedRID;
			}
			set
			{
				m_UsedRID = value;
			}
		}

		private int m_BufferModificationCounter;
		private bool m_BufferInitialized;
	}
}
