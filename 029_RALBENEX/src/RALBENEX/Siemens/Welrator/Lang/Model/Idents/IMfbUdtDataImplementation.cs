/*
 * Exposes two timestamp attributes of a core object, DataChildrenModified and InterfaceModified,
 * through IMfbUdtData. Each property maps to a fixed slot of the FixedAttributeSet base. Getters
 * read that slot with the typed DateTime getter inside a read-state scope, and setters hand the
 * value and the same slot to the base's state-handling setter.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    /// <summary>
    /// <para>The implementation of the attribute set of id 2241041 for the interface IMfbUdtData.</para>
    /// </summary>
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IMfbUdtDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IMfbUdtData
    {
        /// <summary>
        /// The attribute set id passed to the base selects the set that slots 0 and 1 below index
        /// into.
        /// </summary>
        internal IMfbUdtDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : base(myCoreObject, global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId.Siemens_Simatic_Lang_Model_Idents_IMfbUdtData)
            
        {
        }
        
        public System.DateTime DataChildrenModified
        {
            get
            {
                // The using block disposes the read scope even if the typed read throws.
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeDateTime(0);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        
        public System.DateTime InterfaceModified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeDateTime(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
    }
}
