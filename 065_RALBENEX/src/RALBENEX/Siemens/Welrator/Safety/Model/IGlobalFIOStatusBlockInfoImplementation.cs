/*
 * Wraps two attributes of one fixed attribute set as typed properties: an unsigned value at slot 0
 * and a signed int at slot 1. Each is read inside a read-state scope and written through the base
 * class's state-handling setter with three true flags.
 */
namespace RALBENEX.Siemens.Welrator.Safety.Model
{
 /// See IGlobalFIOStatusBlockInfoImplementation.
 [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
 internal sealed class IGlobalFIOStatusBlockInfoImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IGlobalFIOStatusBlockInfo
 {
  /// ctor
  internal IGlobalFIOStatusBlockInfoImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
   : base(myCoreObject, (global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)6319168)
  {
  }
  
  /// Gets or sets the HardwareSignatureDuringGeneration-attribute.
  public uint HardwareSignatureDuringGeneration
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeUInt32(0);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
   }
  }
  
  /// Gets or sets the HardwareSignatureType-attribute.
  public int HardwareSignatureType
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // HardwareSignatureType is an int at slot 1, and this class attaches no meaning to its
     // values.
     return ProtectedGetAttributeInt32(1);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
   }
  }
 }
}
