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
  [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
  public struct IIdentXRefLocation : IStructureData, IDynamicTypeInfo, ICopyOnModifySupport, ICopyOnModifySupport<IIdentXRefLocation>, ISerializable, IComparable, IManagedMemoryInfo, IEquatable<IIdentXRefLocation>, IComparable<IIdentXRefLocation>
  {
    private XRefAccessKind m_AccessKind;
    
    private int m_LineNo;
    
    private string m_Name;
    
    private int m_NetID;
    
    private int m_OperationID;
    
    private int m_UID;
    
    private bool m_XRefHidden;
    public IIdentXRefLocation(XRefAccessKind paramAccessKind, int paramLineNo, string paramName, int paramNetID, int paramOperationID, int paramUID, bool paramXRefHidden)
    {
      this.m_AccessKind = paramAccessKind;
      this.m_LineNo = paramLineNo;
      if ((paramName != null)
                  && (paramName.Length > 16384))
      {
        throw new ArgumentOutOfRangeException("paramName", paramName);
      }
      this.m_Name = NormalizationHelper.Normalize(paramName);
      this.m_NetID = paramNetID;
      this.m_OperationID = paramOperationID;
      this.m_UID = paramUID;
      this.m_XRefHidden = paramXRefHidden;
    }
    
    public IIdentXRefLocation(SerializationInfo info, StreamingContext context)
    {
      if ((info == null))
      {
        throw new ArgumentNullException("info");
      }
      this.m_AccessKind = ((XRefAccessKind)(info.GetValue("0", typeof(XRefAccessKind))));
      this.m_LineNo = ((int)(info.GetValue("1", typeof(int))));
      this.m_Name = ((string)(info.GetValue("2", typeof(string))));
      this.m_NetID = ((int)(info.GetValue("3", typeof(int))));
      this.m_OperationID = ((int)(info.GetValue("4", typeof(int))));
      this.m_UID = ((int)(info.GetValue("5", typeof(int))));
      this.m_XRefHidden = ((bool)(info.GetValue("6", typeof(bool))));
    }
    
    int IStructureData.ElementCount
    {
      get
      {
        return 7;
      }
    }
    
    void IStructureData.GetData(object[] data)
    {
      if ((data == null))
      {
        throw new ArgumentNullException("data");
      }
      data[0] = this.m_AccessKind;
      data[1] = this.m_LineNo;
      data[2] = this.m_Name;
      data[3] = this.m_NetID;
      data[4] = this.m_OperationID;
      data[5] = this.m_UID;
      data[6] = this.m_XRefHidden;
    }
    
    void IStructureData.SetData(object[] data)
    {
      if ((data == null))
      {
        throw new ArgumentNullException("data");
      }
      if ((data[0] != null))
      {
        this.m_AccessKind = ((XRefAccessKind)(data[0]));
      }
      if ((data[1] != null))
      {
        this.m_LineNo = ((int)(data[1]));
      }
      if ((data[2] != null))
      {
        this.m_Name = ((string)(data[2]));
      }
      if ((data[3] != null))
      {
        this.m_NetID = ((int)(data[3]));
      }
      if ((data[4] != null))
      {
        this.m_OperationID = ((int)(data[4]));
      }
      if ((data[5] != null))
      {
        this.m_UID = ((int)(data[5]));
      }
      if ((data[6] != null))
      {
        this.m_XRefHidden = ((bool)(data[6]));
      }
    }
    
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if ((info == null))
      {
        throw new ArgumentNullException("info");
      }
      info.AddValue("0", this.m_AccessKind);
      info.AddValue("1", this.m_LineNo);
      info.AddValue("2", this.m_Name);
      info.AddValue("3", this.m_NetID);
      info.AddValue("4", this.m_OperationID);
      info.AddValue("5", this.m_UID);
      info.AddValue("6", this.m_XRefHidden);
    }
    
    IDataTypeInfo IDynamicTypeInfo.GetDataType(IMetaInfo meta)
    {
      if ((meta == null))
      {
        throw new ArgumentNullException("meta");
      }
      return (meta as IMetaInfoSupport).GetCustomDataType(GeneratedCodeHelper.CreateCustomDataTypeId(2253315));
    }
    
    object ICopyOnModifySupport.Clone()
    {
      return ((ICopyOnModifySupport<IIdentXRefLocation>)(this)).Clone();
    }
    
    IIdentXRefLocation ICopyOnModifySupport<IIdentXRefLocation>.Clone()
    {
      return this;
    }
    
    void ICopyOnModifySupport.RemoveFromMemory()
    {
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
        IIdentXRefLocation t = ((IIdentXRefLocation)(obj));
        result = this.CompareTo(t);
      }
      return result;
    }
    
    public int CompareTo(IIdentXRefLocation o)
    {
      int t = 0;
      if ((t == 0))
      {
        t = Comparer.Default.Compare(this.m_AccessKind, o.m_AccessKind);
      }
      if ((t == 0))
      {
        t = Comparer.Default.Compare(this.m_LineNo, o.m_LineNo);
      }
      t = GeneratedCodeHelper.CompareStrings(t, this.m_Name, o.m_Name);
      if ((t == 0))
      {
        t = Comparer.Default.Compare(this.m_NetID, o.m_NetID);
      }
      if ((t == 0))
      {
        t = Comparer.Default.Compare(this.m_OperationID, o.m_OperationID);
      }
      if ((t == 0))
      {
        t = Comparer.Default.Compare(this.m_UID, o.m_UID);
      }
      if ((t == 0))
      {
        t = Comparer.Default.Compare(this.m_XRefHidden, o.m_XRefHidden);
      }
      return t;
    }
    
    int IManagedMemoryInfo.GetEstimatedSize()
    {
      return (GeneratedCodeHelper.AlignedSize(21)
                  + (IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfString(this.m_Name)));
    }
    
    public override bool Equals(object obj)
    {
      if (((obj == null) 
                  || (obj.GetType() != this.GetType())))
      {
        return false;
      }
      return this.Equals(((IIdentXRefLocation)(obj)));
    }
    
    public bool Equals(IIdentXRefLocation obj)
    {
      return GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStrings(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(true, this.m_AccessKind, obj.m_AccessKind), this.m_LineNo, obj.m_LineNo), this.m_Name, obj.m_Name), this.m_NetID, obj.m_NetID), this.m_OperationID, obj.m_OperationID), this.m_UID, obj.m_UID), this.m_XRefHidden, obj.m_XRefHidden);
    }
    
    public override int GetHashCode()
    {
      int result = 0;
      result += this.m_AccessKind.GetHashCode();
      result += this.m_LineNo.GetHashCode();
      if ((this.m_Name != null))
      {
        result += this.m_Name.GetHashCode();
      }
      result += this.m_NetID.GetHashCode();
      result += this.m_OperationID.GetHashCode();
      result += this.m_UID.GetHashCode();
      result += this.m_XRefHidden.GetHashCode();
      return result;
    }

    public XRefAccessKind AccessKind
    {
      get
      {
        return this.m_AccessKind;
      }
      set
      {
        this.m_AccessKind = value;
      }
    } 
    public int LineNo
    {
      get
      {
        return this.m_LineNo;
      }
      set
      {
        this.m_LineNo = value;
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
                    && (value.Length > 16384))
        {
          throw new ArgumentOutOfRangeException("value", "Name"); 
        }
        this.m_Name = NormalizationHelper.Normalize(value);
      }
    }

    public int NetID
    {
      get
      {
        return this.m_NetID;
      }
      set
      {
        this.m_NetID = value;
      }
    }

    public int OperationID
    {
      get
      {
        return this.m_OperationID;
      }
      set
      {
        this.m_OperationID = value;
      }
    }

    public int UID
    {
      get
      {
        return this.m_UID;
      }
      set
      {
        this.m_UID = value;
      }
    }

    public bool XRefHidden
    {
      get
      {
        return this.m_XRefHidden;
      }
      set
      {
        this.m_XRefHidden = value;
      }
    } 
  }
}
