/*
 * Exposes the single attribute of one fixed attribute set, slot 0, as a FailsafeVersions
 * collection. It is read inside a read-state scope and written through the base class's
 * state-handling setter.
 */
namespace RALBENEX.Siemens.Welrator.Safety.Model
{
 /// See IFailsafeVersionImplementation.
 [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
 internal sealed class IFailsafeVersionImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IFailsafeVersion
 {
  /// ctor
  internal IFailsafeVersionImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
   : base(myCoreObject, (global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)6298121)
  {
  }
  
  /// Gets or sets the FailsafeVersions-attribute.
  public global::Siemens.Welrator.Safety.Model.ArrayOfFailsafeVersions FailsafeVersions
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // The untyped slot value is cast to ArrayOfFailsafeVersions, so a stored object of another
     // type makes this getter throw.
     return (global::Siemens.Welrator.Safety.Model.ArrayOfFailsafeVersions)ProtectedGetAttribute(0);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
   }
  }
 }
}
