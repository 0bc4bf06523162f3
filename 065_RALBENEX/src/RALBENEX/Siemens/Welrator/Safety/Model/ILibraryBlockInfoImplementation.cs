/*
 * Exposes the one Boolean attribute of a fixed attribute set, at slot 0. It is read inside a
 * disposable read-state scope and written through the base class's state-handling setter with
 * three true flags.
 */
namespace RALBENEX.Siemens.Welrator.Safety.Model
{
 /// See ILibraryBlockInfoImplementation.
 [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
 internal sealed class ILibraryBlockInfoImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Safety.Model.ILibraryBlockInfo
 {
  /// ctor
  internal ILibraryBlockInfoImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
   : base(myCoreObject, (global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)6306362)
  {
  }
  
  /// Gets or sets the IsTypeLibElementWithCoded-attribute.
  public bool IsTypeLibElementWithCoded
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeBool(0);
    }
   }
   set
   {
    // This setter passes the same three true flags as every other setter in these sets.
    ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
   }
  }
 }
}
