/*
 * Exposes five attributes of a core object through ITypeOperandData: a BlockType enum, a 64-bit
 * CreationId, a signed Number, a StructureModified timestamp and a TrackingGuid. Each getter uses
 * the fetch that matches its type (Int32 enum, Int64, Int32, DateTime or Guid) inside a read-state
 * scope. Each setter writes the same slot through the base's state-handling setter. Slots 0 to 4
 * follow the ordinal order of the property names.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    /// <summary>
    /// <para>The implementation of the attribute set of id 2241047 for the interface ITypeOperandData.</para>
    /// </summary>
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ITypeOperandDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.ITypeOperandData
    {
        internal ITypeOperandDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : base(myCoreObject, global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId.Siemens_Simatic_Lang_Model_Idents_ITypeOperandData)
            
        {
        }
        
        public global::Siemens.Welrator.Lang.Model.Idents.BlockType BlockType
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // The cast from the Int32 enum getter does not check membership, so an unknown
                    // number in slot 0 comes back as an unnamed BlockType value.
                    return (global::Siemens.Welrator.Lang.Model.Idents.BlockType) this.ProtectedGetAttributeEnumInt32(0);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        
        public long CreationId
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Unlike Number in slot 2, this slot is read at 64-bit width through the Int64
                    // getter.
                    return this.ProtectedGetAttributeInt64(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        
        public int Number
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeInt32(2);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
        
        public System.DateTime StructureModified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Read with the typed DateTime getter, with no time zone conversion in this
                    // class.
                    return this.ProtectedGetAttributeDateTime(3);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
            }
        }
        
        public System.Guid TrackingGuid
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeGuid(4);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
            }
        }
    }
}
