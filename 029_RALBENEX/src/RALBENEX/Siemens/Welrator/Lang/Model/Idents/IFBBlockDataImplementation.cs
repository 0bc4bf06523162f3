/*
 * Gives IFBBlockData its InterfaceModified value by reading and writing a DateTime held in slot 0
 * of the core object's fixed attribute set; reads run inside a scope from StateEnterForRead.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using System;

    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The internal constructor is the only way in; it passes the core object and a fixed attribute
    /// set id to FixedAttributeSet.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFBBlockDataImplementation : FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IFBBlockData
    {
        #region private ctor / implementation

        // internal ctor - called by generated code only
        internal IFBBlockDataImplementation(ICoreObject myCoreObject)
            : base(myCoreObject, (AttributeSetId)2241039) // AttributesetId
        { }

        #endregion private ctor / implementation

        #region IFBBlockData attributes
        /// <summary>
        ///  the modify state of the underlying interface structure
        /// </summary>
        /// This property is of type System.DateTime.
        public System.DateTime InterfaceModified
        {
            get
            {
                // The using releases the read state again once the DateTime has been fetched, also
                // when fetching throws.
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeDateTime(0);
                }
            }
            set
            {
                {
                    // Targets the same slot 0 the getter reads, so the pair stays symmetric.
                    this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
                }
            }
        }
        #endregion IFBBlockData attributes

    }

}
