/*
 * Exposes the single int attribute of one fixed attribute set, at slot 0. It is read inside a
 * read-state scope and written through the base class's state-handling setter.
 */
namespace RALBENEX.Siemens.Welrator.Safety.Model
{
 /// See IRuntimegroupCommunicationInfoImplementation.
 [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
 internal sealed class IRuntimegroupCommunicationInfoImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IRuntimegroupCommunicationInfo
 {
  /// ctor
  internal IRuntimegroupCommunicationInfoImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
   : base(myCoreObject, (global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)6306347)
  {
  }
  
  /// Gets or sets the FailsafeRuntimegroupCommunicationDB-attribute.
  public int FailsafeRuntimegroupCommunicationDB
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // This is the only slot of this set, and no range check is applied to it.
     return ProtectedGetAttributeInt32(0);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
   }
  }
 }
}
