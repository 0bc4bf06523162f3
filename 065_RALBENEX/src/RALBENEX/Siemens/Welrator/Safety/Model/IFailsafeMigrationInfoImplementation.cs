/*
 * Presents one fixed attribute set of a core object as four typed properties at slots 0 to 3.
 * Getters read inside a disposable read-state scope, and setters go through the base class's
 * state-handling write with three true flags.
 */
namespace RALBENEX.Siemens.Welrator.Safety.Model
{
 /// See IFailsafeMigrationInfoImplementation.
 [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
 internal sealed class IFailsafeMigrationInfoImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IFailsafeMigrationInfo
 {
  /// ctor
  internal IFailsafeMigrationInfoImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
   : base(myCoreObject, (global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)6306340)
  {
  }
  
  /// Gets or sets the MigratedBy-attribute.
  public string MigratedBy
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
  
  /// Gets or sets the MigratedOn-attribute.
  public global::System.DateTime MigratedOn
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // MigratedOn is read with the DateTime reader from slot 1 and returned unchanged.
     return ProtectedGetAttributeDateTime(1);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
   }
  }
  
  /// Gets or sets the MigratedProgramName-attribute.
  public string MigratedProgramName
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeString(2);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
   }
  }
  
  /// Gets or sets the MigrationStatus-attribute.
  public uint MigrationStatus
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // MigrationStatus is an unsigned 32-bit value at slot 3. This class gives its numbers no
     // meaning.
     return ProtectedGetAttributeUInt32(3);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
   }
  }
 }
}
