namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using System;

    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// Attribute set 2241025: a meta blob, an Int32 part id, a payload blob and a version string,
    /// in slots 0 to 3.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IIdentPartDataImplementation : FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IIdentPartData
    {
        #region private ctor / implementation

        // internal ctor - called by generated code only
        internal IIdentPartDataImplementation(ICoreObject myCoreObject)
            : base(myCoreObject, (AttributeSetId)2241025) // AttributesetId
        { }

        #endregion private ctor / implementation

        #region IIdentPartData attributes
        /// <summary>
        ///  meta information (e.g. reference and path id to address part)
        /// </summary>
        /// This property is of type Siemens.Automation.ObjectFrame.CoreBlob.
        public global::Siemens.Automation.ObjectFrame.CoreBlob Meta
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return (global::Siemens.Automation.ObjectFrame.CoreBlob)this.ProtectedGetAttribute(0);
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
        ///  identifier part ID (LicPartId)
        /// </summary>
        /// This property is of type Int32.
        public int PartID
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // PartID is expected to come from the container's NextFreePartId counter.
                    return this.ProtectedGetAttributeInt32(1);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
                }
            }
        }
        
        /// <summary>
        ///  No description available
        /// </summary>
        /// This property is of type Siemens.Automation.ObjectFrame.CoreBlob.
        public global::Siemens.Automation.ObjectFrame.CoreBlob PayLoad
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return (global::Siemens.Automation.ObjectFrame.CoreBlob)this.ProtectedGetAttribute(2);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
                }
            }
        }
        
        /// <summary>
        ///  version of ident information
        /// </summary>
        /// This property is of type String.
        public string PayLoadVersion
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeString(3);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
                }
            }
        }
        #endregion IIdentPartData attributes

    }

}
