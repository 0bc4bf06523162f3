/*
 * Presents nineteen attributes of one fixed attribute set as typed properties at slots 0 through
 * 18, in declaration order. Most are signed ints, while slots 1, 7 and 8 are strings and slot 17
 * is a 64-bit long. Each getter reads inside a disposable read-state scope, and each setter goes
 * through the base class's state-handling write with three true flags. The class keeps no state of
 * its own.
 */
namespace RALBENEX.Siemens.Welrator.Safety.Model
{
 /// See IRuntimegroupInfoImplementation.
 [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
 internal sealed class IRuntimegroupInfoImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IRuntimegroupInfo
 {
  /// ctor
  internal IRuntimegroupInfoImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
   : base(myCoreObject, (global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)6306349)
  {
  }
  
  /// Gets or sets the CallBlockNumber-attribute.
  public int CallBlockNumber
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeInt32(0);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
   }
  }
  
  /// Gets or sets the Control1IDBSymbol-attribute.
  public string Control1IDBSymbol
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // Control1IDBSymbol is a string at slot 1, separate from the numeric Ctrl1Number at slot 2,
     // and nothing here keeps the two in step.
     return ProtectedGetAttributeString(1);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
   }
  }
  
  /// Gets or sets the Ctrl1Number-attribute.
  public int Ctrl1Number
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // Ctrl1Number and Ctrl2Number use slots 2 and 3 and are stored independently.
     return ProtectedGetAttributeInt32(2);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
   }
  }
  
  /// Gets or sets the Ctrl2Number-attribute.
  public int Ctrl2Number
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeInt32(3);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
   }
  }
  
  /// Gets or sets the LocaldataMissing-attribute.
  public int LocaldataMissing
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // LocaldataMissing is stored as an int rather than a Boolean, so callers decide how its
     // values read.
     return ProtectedGetAttributeInt32(4);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
   }
  }
  
  /// Gets or sets the MaxCycleTime-attribute.
  public int MaxCycleTime
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // MaxCycleTime at slot 5 and WarningCycletime at slot 18 are separate ints. Nothing here
     // requires the warning value to stay below the maximum.
     return ProtectedGetAttributeInt32(5);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
   }
  }
  
  /// Gets or sets the OverallSignature-attribute.
  public int OverallSignature
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // This OverallSignature is slot 6 of this set and is independent of the same-named int in the
     // compilation info set.
     return ProtectedGetAttributeInt32(6);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
   }
  }
  
  /// Gets or sets the PostProcessorFCName-attribute.
  public string PostProcessorFCName
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // PostProcessorFCName and PreProcessorFCName at slots 7 and 8 are stored as strings, not as
     // block numbers.
     return ProtectedGetAttributeString(7);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(7, value, true, true, true);
   }
  }
  
  /// Gets or sets the PreProcessorFCName-attribute.
  public string PreProcessorFCName
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeString(8);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(8, value, true, true, true);
   }
  }
  
  /// Gets or sets the ProgramblockIDB-attribute.
  public int ProgramblockIDB
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // ProgramblockIDB, ProgramblockNr and ProgramblockType take slots 9 to 11 as three separate
     // ints.
     return ProtectedGetAttributeInt32(9);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(9, value, true, true, true);
   }
  }
  
  /// Gets or sets the ProgramblockNr-attribute.
  public int ProgramblockNr
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeInt32(10);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(10, value, true, true, true);
   }
  }
  
  /// Gets or sets the ProgramblockType-attribute.
  public int ProgramblockType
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
  
  /// Gets or sets the RuntimegroupDB-attribute.
  public int RuntimegroupDB
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // RuntimegroupDB and RuntimegroupID at slots 12 and 13 are independent ints, and nothing here
     // enforces that an ID is unique.
     return ProtectedGetAttributeInt32(12);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(12, value, true, true, true);
   }
  }
  
  /// Gets or sets the RuntimegroupID-attribute.
  public int RuntimegroupID
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeInt32(13);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(13, value, true, true, true);
   }
  }
  
  /// Gets or sets the SafetyMainCallerNumber-attribute.
  public int SafetyMainCallerNumber
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // SafetyMainCallerNumber and SafetyMainCallerType at slots 14 and 15 follow the same
     // number/type pairing as ProgramblockNr and ProgramblockType.
     return ProtectedGetAttributeInt32(14);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(14, value, true, true, true);
   }
  }
  
  /// Gets or sets the SafetyMainCallerType-attribute.
  public int SafetyMainCallerType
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
  
  /// Gets or sets the SysAckOpAckId-attribute.
  public int SysAckOpAckId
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
  
  /// Gets or sets the TimeLastGen-attribute.
  public long TimeLastGen
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // TimeLastGen uses the 64-bit reader at slot 17 and is returned as a raw long, like the
     // TimeLastGen at slot 4 of the compilation info set.
     return ProtectedGetAttributeInt64(17);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(17, value, true, true, true);
   }
  }
  
  /// Gets or sets the WarningCycletime-attribute.
  public int WarningCycletime
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // WarningCycletime occupies slot 18, the last index of this set.
     return ProtectedGetAttributeInt32(18);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(18, value, true, true, true);
   }
  }
 }
}
