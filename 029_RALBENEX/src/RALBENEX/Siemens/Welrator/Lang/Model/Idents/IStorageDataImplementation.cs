/*
 * Exposes two attributes of a core object through IStorageData: the IsByteBool flag in slot 0 and
 * a ParentSpecificStatement enum in slot 1. The flag uses the typed bool getter. The enum is read
 * with the Int32 enum getter and cast, with no check that the number names a member. Both setters
 * hand slot and value to the base's state-handling setter.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    /// <summary>
    /// <para>The implementation of the attribute set of id 2241045 for the interface IStorageData.</para>
    /// </summary>
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IStorageDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IStorageData
    {
        internal IStorageDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : base(myCoreObject, global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId.Siemens_Simatic_Lang_Model_Idents_IStorageData)
            
        {
        }
        
        public bool IsByteBool
        {
            get
            {
                // The using block releases the read scope even when the fetch throws.
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeBool(0);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        
        public global::Siemens.Welrator.Lang.Model.Idents.ParentSpecificStatement ParentSpecificStatement
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return (global::Siemens.Welrator.Lang.Model.Idents.ParentSpecificStatement) this.ProtectedGetAttributeEnumInt32(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
    }
}
