namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using System;

    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// Attribute set 2241037: two UInt32 slots, and each is meaningful only under the indexing mode
    /// named in its summary.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IInterfaceAccessDataImplementation : FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IInterfaceAccessData
    {
        #region private ctor / implementation

        // internal ctor - called by generated code only
        internal IInterfaceAccessDataImplementation(ICoreObject myCoreObject)
            : base(myCoreObject, (AttributeSetId)2241037) // AttributesetId
        { }

        #endregion private ctor / implementation

        #region IInterfaceAccessData attributes
        /// <summary>
        ///  Index of parameter in interface dataset (only used with iid_implicit_independent_index_sub_element_nr)
        /// </summary>
        /// This property is of type UInt32.
        public uint ParaNum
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
                {
                    this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
                }
            }
        }
        
        /// <summary>
        ///  Relative offset of parameter data in interface dataset (only used with iid_implicit_independent_relative_offset)
        /// </summary>
        /// This property is of type UInt32.
        public uint RelOffset
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeUInt32(1);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
                }
            }
        }
        #endregion IInterfaceAccessData attributes

    }

}
