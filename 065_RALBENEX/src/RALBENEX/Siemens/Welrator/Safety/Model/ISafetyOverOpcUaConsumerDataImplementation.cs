/*
 * Wraps five attributes of one fixed attribute set, slots 0 through 4, using a different reader
 * per type: Guid, string, two unsigned 32-bit values and an unsigned 64-bit value. Getters read
 * inside a disposable read-state scope, and setters write through the base class's state-handling
 * setter with three true flags.
 */
namespace RALBENEX.Siemens.Welrator.Safety.Model
{
 /// See ISafetyOverOpcUaConsumerDataImplementation.
 [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
 internal sealed class ISafetyOverOpcUaConsumerDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Safety.Model.ISafetyOverOpcUaConsumerData
 {
  /// ctor
  internal ISafetyOverOpcUaConsumerDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
   : base(myCoreObject, (global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)6319137)
  {
  }
  
  /// Gets or sets the BaseId-attribute.
  public global::System.Guid BaseId
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // BaseId is the only Guid-typed slot among these sets and is returned as stored.
     return ProtectedGetAttributeGuid(0);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
   }
  }
  
  /// Gets or sets the Namespace-attribute.
  public string Namespace
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeString(1);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
   }
  }
  
  /// Gets or sets the NamespaceId-attribute.
  public uint NamespaceId
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // NamespaceId and NodeId at slots 2 and 3 are separate unsigned values, kept apart from the
     // Namespace string at slot 1.
     return ProtectedGetAttributeUInt32(2);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
   }
  }
  
  /// Gets or sets the NodeId-attribute.
  public uint NodeId
  {
   get
   {
    using (this.StateEnterForRead())
    {
     return ProtectedGetAttributeUInt32(3);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
   }
  }
  
  /// Gets or sets the ProviderId-attribute.
  public ulong ProviderId
  {
   get
   {
    using (this.StateEnterForRead())
    {
     // ProviderId uses the unsigned 64-bit reader to match the ulong property.
     return ProtectedGetAttributeUInt64(4);
    }
   }
   set
   {
    ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
   }
  }
 }
}
