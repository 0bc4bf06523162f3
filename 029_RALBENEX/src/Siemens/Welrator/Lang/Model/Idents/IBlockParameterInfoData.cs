namespace Siemens.Welrator.Lang.Model.Idents
{
  using System;
  using System.CodeDom.Compiler;
  using System.Collections;
  using System.Runtime.Serialization;
  using Siemens.Automation.ObjectFrame.Data;
  using Siemens.Automation.ObjectFrame.Meta;
  using Siemens.Automation.ObjectFrame.Private;
  using Siemens.Welrator.Lang.Model;

  [Serializable]
  [CLSCompliant(false)]
  [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
  public struct IBlockParameterInfoData : IStructureData, IDynamicTypeInfo, ICopyOnModifySupport, ICopyOnModifySupport<IBlockParameterInfoData>, ISerializable, IComparable, IManagedMemoryInfo, IEquatable<IBlockParameterInfoData>, IComparable<IBlockParameterInfoData>
  {
    private int m_BufferModificationCounter;
    
    private bool m_BufferInitialized;
    
    private ParameterArea m_Area;
    
    private InterfaceFlags m_Flags;
    
    private string m_GenericName;
    
    private ArrayOfUIntBuffer m_IdPath;
    
    private bool m_IsRequired;
    
    private string m_Name;
    
    private Section m_Section;
    
    private OperandSoftwareType m_Type;
    public IBlockParameterInfoData(ParameterArea paramArea, InterfaceFlags paramFlags, string paramGenericName, ArrayOfUInt paramIdPath, bool paramIsRequired, string paramName, Section paramSection, OperandSoftwareType paramType)
    {
      this.m_Area = paramArea;
      this.m_Flags = paramFlags;
      if ((paramGenericName != null)
                  && (paramGenericName.Length > 128))
      {
        throw new ArgumentOutOfRangeException("paramGenericName", paramGenericName);
      }
      this.m_GenericName = NormalizationHelper.Normalize(paramGenericName);
      this.m_BufferModificationCounter = 0;
      this.m_BufferInitialized = true;
      if ((paramIdPath != null))
      {
        this.m_IdPath = ((ArrayOfUIntBuffer)(((ICoreArrayInternal)(paramIdPath)).Buffer.Clone()));
      }
      else
      {
        this.m_IdPath = new ArrayOfUIntBuffer();
      }
      this.m_IsRequired = paramIsRequired;
      if ((paramName != null)
                  && (paramName.Length > 256))
      {
        throw new ArgumentOutOfRangeException("paramName", paramName);
      }
      this.m_Name = NormalizationHelper.Normalize(paramName);
      this.m_Section = paramSection;
      this.m_Type = paramType;
    }
    
    public IBlockParameterInfoData(SerializationInfo info, StreamingContext context)
    {
      if ((info == null))
      {
        throw new ArgumentNullException("info");
      }
      this.m_BufferModificationCounter = 0;
      this.m_BufferInitialized = true;
      this.m_Area = ((ParameterArea)(info.GetValue("0", typeof(ParameterArea))));
      this.m_Flags = ((InterfaceFlags)(info.GetValue("1", typeof(InterfaceFlags))));
      this.m_GenericName = ((string)(info.GetValue("2", typeof(string))));
      this.m_IdPath = ((ArrayOfUIntBuffer)(GeneratedCodeHelper.PrepareCoreArray(null, ((CoreArrayBuffer)(info.GetValue("3", typeof(CoreArrayBuffer)))))));
      this.m_IsRequired = ((bool)(info.GetValue("4", typeof(bool))));
      this.m_Name = ((string)(info.GetValue("5", typeof(string))));
      this.m_Section = ((Section)(info.GetValue("6", typeof(Section))));
      this.m_Type = ((OperandSoftwareType)(GeneratedCodeHelper.PrepareCoreStructure(null, ((ICopyOnModifySupport)(info.GetValue("7", typeof(OperandSoftwareType)))))));
    }
    
    int IStructureData.ElementCount
    {
      get
      {
        return 8;
      }
    }
    
    void IStructureData.GetData(object[] data)
    {
      if ((data == null))
      {
        throw new ArgumentNullException("data");
      }
      this.InitializeBuffers();
      data[0] = this.m_Area;
      data[1] = this.m_Flags;
      data[2] = this.m_GenericName;
      data[3] = this.m_IdPath;
      data[4] = this.m_IsRequired;
      data[5] = this.m_Name;
      data[6] = this.m_Section;
      data[7] = this.m_Type;
    }
    
    void IStructureData.SetData(object[] data)
    {
      if ((data == null))
      {
        throw new ArgumentNullException("data");
      }
      this.InitializeBuffers();
      if ((data[0] != null))
      {
        this.m_Area = ((ParameterArea)(data[0]));
      }
      if ((data[1] != null))
      {
        this.m_Flags = ((InterfaceFlags)(data[1]));
      }
      if ((data[2] != null))
      {
        this.m_GenericName = ((string)(data[2]));
      }
      if ((data[3] != null))
      {
        this.m_IdPath = ((ArrayOfUIntBuffer)(GeneratedCodeHelper.PrepareCoreArray(this.m_IdPath, ((CoreArrayBuffer)(data[3])))));
      }
      if ((data[4] != null))
      {
        this.m_IsRequired = ((bool)(data[4]));
      }
      if ((data[5] != null))
      {
        this.m_Name = ((string)(data[5]));
      }
      if ((data[6] != null))
      {
        this.m_Section = ((Section)(data[6]));
      }
      if ((data[7] != null))
      {
        this.m_Type = ((OperandSoftwareType)(data[7]));
      }
    }
    
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if ((info == null))
      {
        throw new ArgumentNullException("info");
      }
      this.InitializeBuffers();
      info.AddValue("0", this.m_Area);
      info.AddValue("1", this.m_Flags);
      info.AddValue("2", this.m_GenericName);
      info.AddValue("3", this.m_IdPath);
      info.AddValue("4", this.m_IsRequired);
      info.AddValue("5", this.m_Name);
      info.AddValue("6", this.m_Section);
      info.AddValue("7", this.m_Type);
    }
    
    IDataTypeInfo IDynamicTypeInfo.GetDataType(IMetaInfo meta)
    {
      if ((meta == null))
      {
        throw new ArgumentNullException("meta");
      }
      return (meta as IMetaInfoSupport).GetCustomDataType(GeneratedCodeHelper.CreateCustomDataTypeId(2253314));
    }
    
    object ICopyOnModifySupport.Clone()
    {
      return ((ICopyOnModifySupport<IBlockParameterInfoData>)(this)).Clone();
    }
    
    IBlockParameterInfoData ICopyOnModifySupport<IBlockParameterInfoData>.Clone()
    {
      this.InitializeBuffers();
      ((ICopyOnModifySupport)(this.m_IdPath)).Clone();
      ((ICopyOnModifySupport)(this.m_Type)).Clone();
      ((ICopyOnModifySupport<OperandSoftwareType>)(this.m_Type)).Clone();
      return this;
    }
    
    void ICopyOnModifySupport.RemoveFromMemory()
    {
      this.InitializeBuffers();
      ((ICopyOnModifySupport)(this.m_IdPath)).RemoveFromMemory();
      ((ICopyOnModifySupport)(this.m_Type)).RemoveFromMemory();
    }
    
    public int CompareTo(object obj)
    {
      int result = 0;
      if ((obj == null))
      {
        result = 1;
      }
      else
      {
        IBlockParameterInfoData t = ((IBlockParameterInfoData)(obj));
        result = this.CompareTo(t);
      }
      return result;
    }
    
    public int CompareTo(IBlockParameterInfoData o)
    {
      int t = 0;
      this.InitializeBuffers();
      o.InitializeBuffers();
      if ((t == 0))
      {
        t = Comparer.Default.Compare(this.m_Area, o.m_Area);
      }
      if ((t == 0))
      {
        t = Comparer.Default.Compare(this.m_Flags, o.m_Flags);
      }
      t = GeneratedCodeHelper.CompareStrings(t, this.m_GenericName, o.m_GenericName);
      t = GeneratedCodeHelper.CompareStructureMembers(t, this.m_IdPath, o.m_IdPath);
      if ((t == 0))
      {
        t = Comparer.Default.Compare(this.m_IsRequired, o.m_IsRequired);
      }
      t = GeneratedCodeHelper.CompareStrings(t, this.m_Name, o.m_Name);
      if ((t == 0))
      {
        t = Comparer.Default.Compare(this.m_Section, o.m_Section);
      }
      if ((t == 0))
      {
        t = Comparer.Default.Compare(this.m_Type, o.m_Type);
      }
      return t;
    }
    
    int IManagedMemoryInfo.GetEstimatedSize()
    {
      return (GeneratedCodeHelper.AlignedSize(26)
                  + ((IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfString(this.m_GenericName))
                  + ((IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfVariableLengthCustomDataType(this.m_IdPath))
                  + ((IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfString(this.m_Name))
                  + (IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfVariableLengthCustomDataType(this.m_Type))))));
    }
    
    public override bool Equals(object obj)
    {
      if (((obj == null) 
                  || (obj.GetType() != this.GetType())))
      {
        return false;
      }
      return this.Equals(((IBlockParameterInfoData)(obj)));
    }
    
    public bool Equals(IBlockParameterInfoData obj)
    {
      bool result = true;
      this.InitializeBuffers();
      obj.InitializeBuffers();
      return GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStrings(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStrings(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(result, this.m_Area, obj.m_Area), this.m_Flags, obj.m_Flags), this.m_GenericName, obj.m_GenericName), this.m_IdPath, obj.m_IdPath), this.m_IsRequired, obj.m_IsRequired), this.m_Name, obj.m_Name), this.m_Section, obj.m_Section), this.m_Type, obj.m_Type);
    }
    
    public override int GetHashCode()
    {
      int result = 0;
      result += this.m_Area.GetHashCode();
      result += this.m_Flags.GetHashCode();
      if ((this.m_GenericName != null))
      {
        result += this.m_GenericName.GetHashCode();
      }
      if ((this.m_IdPath != null))
      {
        result += this.m_IdPath.GetHashCode();
      }
      result += this.m_IsRequired.GetHashCode();
      if ((this.m_Name != null))
      {
        result += this.m_Name.GetHashCode();
      }
      result += this.m_Section.GetHashCode();
      result += this.m_Type.GetHashCode();
      return result;
    }
    
    private void InitializeBuffers()
    {
      if ((this.m_BufferInitialized == false))
      {
        this.m_IdPath = new ArrayOfUIntBuffer();
        this.m_BufferInitialized = true;
      }
    }

    public ParameterArea Area
    {
      get
      {
        return this.m_Area;
      }
      set
      {
        this.m_Area = value;
      }
    } 
    public InterfaceFlags Flags
    {
      get
      {
        return this.m_Flags;
      }
      set
      {
        this.m_Flags = value;
      }
    }

    public string GenericName
    {
      get
      {
        return this.m_GenericName;
      }
      set
      {
        if ((value != null)
                    && (value.Length > 128))
        {
          throw new ArgumentOutOfRangeException("value", "GenericName"); 
        }
        this.m_GenericName = NormalizationHelper.Normalize(value);
      }
    }

    [CLSCompliant(false)]
    public ArrayOfUInt IdPath
    {
      get
      {
        this.InitializeBuffers();
        return ((ArrayOfUInt)(this.m_IdPath.CreateCoreArray()));
      }
      set
      {
        if ((value == null))
        {
          throw new ArgumentNullException("value");
        }
        this.InitializeBuffers();
        this.m_BufferModificationCounter = (this.m_BufferModificationCounter + 1);
        ArrayOfUIntBuffer buffer_value = ((ArrayOfUIntBuffer)(((ICoreArrayInternal)(value)).Buffer.Clone()));
        this.m_IdPath = ((ArrayOfUIntBuffer)(GeneratedCodeHelper.PrepareCoreArray(this.m_IdPath, ((CoreArrayBuffer)(buffer_value)))));
      }
    }

    public bool IsRequired
    {
      get
      {
        return this.m_IsRequired;
      }
      set
      {
        this.m_IsRequired = value;
      }
    }

    public string Name
    {
      get
      {
        return this.m_Name;
      }
      set
      {
        if ((value != null)
                    && (value.Length > 256))
        {
          throw new ArgumentOutOfRangeException("value", "Name"); 
        }
        this.m_Name = NormalizationHelper.Normalize(value);
      }
    }

    public Section Section
    {
      get
      {
        return this.m_Section;
      }
      set
      {
        this.m_Section = value;
      }
    }

    public OperandSoftwareType Type
    {
      get
      {
        return this.m_Type;
      }
      set
      {
        this.m_Type = value;
      }
    } 
  }
}
