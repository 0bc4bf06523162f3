/*
 * Exposes three attributes of a core object through ISimpleAccessData: a modification timestamp
 * and two enum values, Range and SimAccModifier. The timestamp uses the typed DateTime getter, and
 * the enums use the Int32 enum getter followed by a cast. The setters pass slot and value to the
 * base's state-handling setter.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    /// <summary>
    /// <para>The implementation of the attribute set of id 2241046 for the interface ISimpleAccessData.</para>
    /// </summary>
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ISimpleAccessDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.ISimpleAccessData
    {
        internal ISimpleAccessDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : base(myCoreObject, global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId.Siemens_Simatic_Lang_Model_Idents_ISimpleAccessData)
            
        {
        }
        
        public System.DateTime ModificationTime
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Returns the DateTime as the base reads it, with no time zone conversion in
                    // this class.
                    return this.ProtectedGetAttributeDateTime(0);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        
        public global::Siemens.Welrator.Lang.Model.Idents.OperandRange Range
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // The explicit cast does not check membership, so an undefined number in slot
                    // 1 comes back as an unnamed OperandRange value rather than an error.
                    return (global::Siemens.Welrator.Lang.Model.Idents.OperandRange) this.ProtectedGetAttributeEnumInt32(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        
        public global::Siemens.Welrator.Lang.Model.Idents.SimpleAccessModifier SimAccModifier
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Uses the same Int32 read and cast as Range, with no membership check, for
                    // slot 2.
                    return (global::Siemens.Welrator.Lang.Model.Idents.SimpleAccessModifier) this.ProtectedGetAttributeEnumInt32(2);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
    }
}
