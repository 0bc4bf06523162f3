/*
 * Exposes three operand attributes of a core object through IOperandData: an unsigned bit size, a
 * signed data type reference and a software type value. BitSize and DataTypeReference use typed
 * getters, while SwType is fetched untyped and then cast. All three write through the base's
 * state-handling setter with their own slot.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    /// <summary>
    /// <para>The implementation of the attribute set of id 2241043 for the interface IOperandData.</para>
    /// </summary>
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IOperandDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IOperandData
    {
        internal IOperandDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : base(myCoreObject, global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId.Siemens_Simatic_Lang_Model_Idents_IOperandData)
            
        {
        }
        
        public uint BitSize
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeUInt32(0);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        
        /// <summary>
        /// Held as a signed int, unlike the unsigned BitSize in slot 0.
        /// </summary>
        public int DataTypeReference
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeInt32(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        
        public global::Siemens.Welrator.Lang.Model.Idents.OperandSoftwareType SwType
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // ProtectedGetAttribute returns an untyped value, so the result is converted
                    // via object to OperandSoftwareType, and a stored value of any other type
                    // makes this cast throw InvalidCastException.
                    return (global::Siemens.Welrator.Lang.Model.Idents.OperandSoftwareType) (object) this.ProtectedGetAttribute(2);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
    }
}
