/*
 * Maps twenty-four attributes of one fixed attribute set onto typed properties, slots 0 through 23
 * in declaration order, for the core object given to the constructor. Six From/To pairs of int
 * slots, from 5 and 6 up to 18 and 19, are stored as separate attributes. Each property is read
 * inside a disposable read-state scope and written through the base class's state-handling setter
 * with three true flags. Nothing here ties a pair together or checks a value before it is stored.
 */
namespace RALBENEX.Siemens.Welrator.Safety.Model
{
 /// See IFailsafeProgramSettingsImplementation.
 [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
 internal sealed class IFailsafeProgramSettingsImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IFailsafeProgramSettings
 {
  /// ctor
  internal IFailsafeProgramSettingsImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
   : base(myCoreObject, (global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)6306330)
  {
  }
  
  /// Gets or sets the ActivateFChangelog-attribute.
  public bool ActivateFChangelog
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // ActivateFChangelog uses the Boolean reader at slot 0, the first index of this set.
     return ProtectedGetAttributeBool(0);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
   }
  }
  
  /// Gets or sets the AdvancedSettings-attribute.
  public string AdvancedSettings
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // AdvancedSettings is returned as one string, and any structure inside it is not parsed here.
     return ProtectedGetAttributeString(1);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
   }
  }
  
  /// Gets or sets the AutomaticOrManual-attribute.
  public int AutomaticOrManual
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // AutomaticOrManual is an int rather than a bool or enum, so callers interpret its values,
     // and nothing here restricts them.
     return ProtectedGetAttributeInt32(2);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
   }
  }
  
  /// Gets or sets the CodedProtectionSystemConceptVersion-attribute.
  public string CodedProtectionSystemConceptVersion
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
  
  /// Gets or sets the CompileCount-attribute.
  public uint CompileCount
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // CompileCount is unsigned. This class only stores and returns it and never increments it.
     return ProtectedGetAttributeUInt32(4);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
   }
  }
  
  /// Gets or sets the DatablockFrom-attribute.
  public int DatablockFrom
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // DatablockFrom and DatablockTo at slots 5 and 6 are independent. Setting From to 200 and To
     // to 100 is stored exactly as given, because no ordering check runs here.
     return ProtectedGetAttributeInt32(5);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
   }
  }
  
  /// Gets or sets the DatablockTo-attribute.
  public int DatablockTo
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeInt32(6);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
   }
  }
  
  /// Gets or sets the FProgramPasswordPlus-attribute.
  public string FProgramPasswordPlus
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // FProgramPasswordPlus is read and written as a plain string at slot 7, with no
     // transformation in this class.
     return ProtectedGetAttributeString(7);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(7, value, true, true, true);
   }
  }
  
  /// Gets or sets the FunctionblockFrom-attribute.
  public int FunctionblockFrom
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // FunctionblockFrom and FunctionblockTo at slots 8 and 9 use the same unchecked From/To
     // layout as the data block pair.
     return ProtectedGetAttributeInt32(8);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(8, value, true, true, true);
   }
  }
  
  /// Gets or sets the FunctionblockTo-attribute.
  public int FunctionblockTo
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeInt32(9);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(9, value, true, true, true);
   }
  }
  
  /// Gets or sets the FunctionsFrom-attribute.
  public int FunctionsFrom
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // FunctionsFrom and FunctionsTo at slots 10 and 11 form the third From/To pair.
     return ProtectedGetAttributeInt32(10);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(10, value, true, true, true);
   }
  }
  
  /// Gets or sets the FunctionsTo-attribute.
  public int FunctionsTo
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeInt32(11);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(11, value, true, true, true);
   }
  }
  
  /// Gets or sets the GlobDBNr-attribute.
  public uint GlobDBNr
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // GlobDBNr is read as unsigned 32-bit, while the From/To bounds are signed ints, so comparing
     // it with them needs a cast.
     return ProtectedGetAttributeUInt32(12);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(12, value, true, true, true);
   }
  }
  
  /// Gets or sets the LocaldataLength-attribute.
  public int LocaldataLength
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // LocaldataLength is a signed int at slot 13, and this class applies no lower bound to it.
     return ProtectedGetAttributeInt32(13);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(13, value, true, true, true);
   }
  }
  
  /// Gets or sets the MainSafetyFbFrom-attribute.
  public int MainSafetyFbFrom
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // Slots 14 to 19 hold the MainSafetyFb, MainSafetyFc and MainSafetyIdb From/To pairs, each
     // stored independently like the earlier pairs.
     return ProtectedGetAttributeInt32(14);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(14, value, true, true, true);
   }
  }
  
  /// Gets or sets the MainSafetyFbTo-attribute.
  public int MainSafetyFbTo
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeInt32(15);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(15, value, true, true, true);
   }
  }
  
  /// Gets or sets the MainSafetyFcFrom-attribute.
  public int MainSafetyFcFrom
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeInt32(16);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(16, value, true, true, true);
   }
  }
  
  /// Gets or sets the MainSafetyFcTo-attribute.
  public int MainSafetyFcTo
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeInt32(17);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(17, value, true, true, true);
   }
  }
  
  /// Gets or sets the MainSafetyIdbFrom-attribute.
  public int MainSafetyIdbFrom
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeInt32(18);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(18, value, true, true, true);
   }
  }
  
  /// Gets or sets the MainSafetyIdbTo-attribute.
  public int MainSafetyIdbTo
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeInt32(19);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(19, value, true, true, true);
   }
  }
  
  /// Gets or sets the SafetyHardwareSignature-attribute.
  public uint SafetyHardwareSignature
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // SafetyHardwareSignature is read as unsigned 32-bit. A value of the same kind appears as
     // SafetyHardwareSignatureExpected in another set, but nothing here compares the two.
     return ProtectedGetAttributeUInt32(20);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(20, value, true, true, true);
   }
  }
  
  /// Gets or sets the SafetyModeCanBeDisabled-attribute.
  public bool SafetyModeCanBeDisabled
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // SafetyModeCanBeDisabled and SafetyModeDeactivationTimeOut at slots 21 and 22 are stored
     // separately, so the timeout is kept even when the flag is false.
     return ProtectedGetAttributeBool(21);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(21, value, true, true, true);
   }
  }
  
  /// Gets or sets the SafetyModeDeactivationTimeOut-attribute.
  public uint SafetyModeDeactivationTimeOut
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeUInt32(22);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(22, value, true, true, true);
   }
  }
  
  /// Gets or sets the SafetySystemVersion-attribute.
  public string SafetySystemVersion
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // SafetySystemVersion, at slot 23, is the last index of this set and is returned as a raw
     // string with no version parsing.
     return ProtectedGetAttributeString(23);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(23, value, true, true, true);
   }
  }
 }
}
