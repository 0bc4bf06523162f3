/*
 * Wraps one fixed attribute set, chosen by the set id passed to the base constructor, as eleven
 * typed properties at slots 0 through 10 in declaration order. Getters read inside a disposable
 * read-state scope. Setters go through the base class's state-handling write with three true
 * flags. No state is kept in this class.
 */
namespace RALBENEX.Siemens.Welrator.Safety.Model
{
 /// See IFailsafeInfoImplementation.
 [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
 internal sealed class IFailsafeInfoImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IFailsafeInfo
 {
  /// ctor
  internal IFailsafeInfoImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
   : base(myCoreObject, (global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)6306328)
  {
  }
  
  /// Gets or sets the FConvertLogStatus-attribute.
  public string FConvertLogStatus
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeString(0);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
   }
  }
  
  /// Gets or sets the FailsafeCreatedByConsistentUpload-attribute.
  public bool FailsafeCreatedByConsistentUpload
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // Slot 1 uses the Boolean reader. The flags at slots 8 and 9 follow the same pattern, each at
     // its own index.
     return ProtectedGetAttributeBool(1);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
   }
  }
  
  /// Gets or sets the FailsafeLastUpgradeTimeStamp-attribute.
  public global::System.DateTime FailsafeLastUpgradeTimeStamp
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // The timestamp comes from the DateTime reader and is returned as is. This class does no
     // time-zone conversion.
     return ProtectedGetAttributeDateTime(2);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
   }
  }
  
  /// Gets or sets the FailsafeName-attribute.
  public string FailsafeName
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeString(3);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
   }
  }
  
  /// Gets or sets the FailsafeType-attribute.
  public string FailsafeType
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeString(4);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
   }
  }
  
  /// Gets or sets the OverallSignatureAfterConvert-attribute.
  public string OverallSignatureAfterConvert
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // OverallSignatureAfterConvert is stored as a string, unlike the int OverallSignature
     // attributes of the other sets, so comparing it with them needs parsing.
     return ProtectedGetAttributeString(5);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
   }
  }
  
  /// Gets or sets the SafetyHardwareSignatureExpected-attribute.
  public uint SafetyHardwareSignatureExpected
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // The value is read as unsigned 32-bit to match the uint property.
     return ProtectedGetAttributeUInt32(6);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
   }
  }
  
  /// Gets or sets the SafetyTagDataTypeErrorReason-attribute.
  public int SafetyTagDataTypeErrorReason
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // SafetyTagDataTypeErrorReason is a plain int at slot 7. No enum or range check is applied on
     // read or write.
     return ProtectedGetAttributeInt32(7);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(7, value, true, true, true);
   }
  }
  
  /// Gets or sets the TransientMergeChangeProgramState-attribute.
  public bool TransientMergeChangeProgramState
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeBool(8);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(8, value, true, true, true);
   }
  }
  
  /// Gets or sets the TransientUpgradeProgramState-attribute.
  public bool TransientUpgradeProgramState
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeBool(9);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(9, value, true, true, true);
   }
  }
  
  /// Gets or sets the VersionofStructure-attribute.
  public int VersionofStructure
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // VersionofStructure occupies slot 10, the last index of this set.
     return ProtectedGetAttributeInt32(10);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(10, value, true, true, true);
   }
  }
 }
}
