/*
 * Presents thirteen attributes of one fixed attribute set as typed properties, using slots 0
 * through 12 in declaration order. The attribute set is picked by the id that the constructor
 * passes to the base class. Each getter reads its slot inside a disposable read-state scope. Each
 * setter writes through the base class's state-handling setter. The class holds no fields of its
 * own.
 */
namespace RALBENEX.Siemens.Welrator.Safety.Model
{
 /// See IFailsafeCompilationInfoImplementation.
 [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
 internal sealed class IFailsafeCompilationInfoImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IFailsafeCompilationInfo
 {
  /// ctor
  internal IFailsafeCompilationInfoImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
   : base(myCoreObject, (global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)6306324)
  {
  }
  
  /// Gets or sets the CompilationType-attribute.
  public int CompilationType
  {
   get
   {
    // The scope from StateEnterForRead is disposed as soon as the value is fetched, even when the
    // read throws, so it never outlives the getter.
    using (this.StateEnterForRead())
    {
     // The slot index is this attribute's position in the set, so renumbering it would make the
     // property read and write another attribute's storage.
     return ProtectedGetAttributeInt32(0);
    }
   }
   set
   {
    // The setter opens no read scope of its own. All setters in these classes pass the same three
    // true flags, and the base class decides what those flags switch.
    ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
   }
  }
  
  /// Gets or sets the FunctionVersionId-attribute.
  public uint FunctionVersionId
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // Slot 1 uses the unsigned 32-bit reader to match the uint property, so the reader must
     // change whenever the property type does.
     return ProtectedGetAttributeUInt32(1);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
   }
  }
  
  /// Gets or sets the OverallSignature-attribute.
  public int OverallSignature
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeInt32(2);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
   }
  }
  
  /// Gets or sets the OverallSystemSignature-attribute.
  public int OverallSystemSignature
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
  
  /// Gets or sets the TimeLastGen-attribute.
  public long TimeLastGen
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // TimeLastGen is the only 64-bit slot in this set and is returned as a raw long, with no
     // conversion to a date.
     return ProtectedGetAttributeInt64(4);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
   }
  }
  
  /// Gets or sets the UsedFunctionVersions-attribute.
  public global::Siemens.Automation.ObjectFrame.CoreArrayString UsedFunctionVersions
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // The untyped read is cast to CoreArrayString, so if slot 5 holds an object of any other
     // type, the cast throws.
     return (global::Siemens.Automation.ObjectFrame.CoreArrayString)ProtectedGetAttribute(5);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
   }
  }
  
  /// Gets or sets the UsedLibraryGuids-attribute.
  public global::Siemens.Automation.ObjectFrame.CoreMap UsedLibraryGuids
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // Slot 6 holds a CoreMap, the only map-typed attribute in this set, and it follows the same
     // cast rule as the array slots.
     return (global::Siemens.Automation.ObjectFrame.CoreMap)ProtectedGetAttribute(6);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
   }
  }
  
  /// Gets or sets the UsedNamedValueTypes-attribute.
  public global::Siemens.Automation.ObjectFrame.CoreArrayString UsedNamedValueTypes
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return (global::Siemens.Automation.ObjectFrame.CoreArrayString)ProtectedGetAttribute(7);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(7, value, true, true, true);
   }
  }
  
  /// Gets or sets the UsedObjects-attribute.
  public global::Siemens.Automation.ObjectFrame.CoreArrayString UsedObjects
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return (global::Siemens.Automation.ObjectFrame.CoreArrayString)ProtectedGetAttribute(8);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(8, value, true, true, true);
   }
  }
  
  /// Gets or sets the UsedObjectsBlockNumberRelated-attribute.
  public global::Siemens.Automation.ObjectFrame.CoreArrayString UsedObjectsBlockNumberRelated
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return (global::Siemens.Automation.ObjectFrame.CoreArrayString)ProtectedGetAttribute(9);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(9, value, true, true, true);
   }
  }
  
  /// Gets or sets the UsedSafetySystemVersion-attribute.
  public string UsedSafetySystemVersion
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeString(10);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(10, value, true, true, true);
   }
  }
  
  /// Gets or sets the UsedTypes-attribute.
  public global::Siemens.Automation.ObjectFrame.CoreArrayString UsedTypes
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return (global::Siemens.Automation.ObjectFrame.CoreArrayString)ProtectedGetAttribute(11);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(11, value, true, true, true);
   }
  }
  
  /// Gets or sets the VersionOfUsedObjects-attribute.
  public string VersionOfUsedObjects
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // VersionOfUsedObjects is a single string at slot 12, the last index here, while UsedObjects
     // at slot 8 is an array.
     return ProtectedGetAttributeString(12);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(12, value, true, true, true);
   }
  }
 }
}
