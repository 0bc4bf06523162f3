namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using System;

    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// Attribute set 2241026: strings, blobs and an Int32 counter in slots 0 to 6.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IIdentContainerDataImplementation : FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IIdentContainerData
    {
        #region private ctor / implementation

        // internal ctor - called by generated code only
        internal IIdentContainerDataImplementation(ICoreObject myCoreObject)
            : base(myCoreObject, (AttributeSetId)2241026) // AttributesetId
        { }

        #endregion private ctor / implementation

        #region IIdentContainerData attributes
        /// <summary>
        ///  No description available
        /// </summary>
        /// This property is of type String.
        public string ContextProviderGuid
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeString(0);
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
        ///  xml-blob of meta information (like block indent info) for the topology explorer
        /// </summary>
        /// This property is of type Siemens.Automation.ObjectFrame.CoreBlob.
        public global::Siemens.Automation.ObjectFrame.CoreBlob FilcMetaPayload
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return (global::Siemens.Automation.ObjectFrame.CoreBlob)this.ProtectedGetAttribute(1);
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
        ///  version of meta information
        /// </summary>
        /// This property is of type String.
        public string FilcMetaPayloadVersion
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeString(2);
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
        ///  next free part ID, also serves as max count of ident parts in LIC
        /// </summary>
        /// This property is of type Int32.
        public int NextFreePartId
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Per the summary, this value is both the next part ID to hand out and the
                    // maximum count of ident parts, so it must not be lowered below any ID already
                    // in use.
                    return this.ProtectedGetAttributeInt32(3);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
                }
            }
        }
        
        /// <summary>
        ///  strategy which is used to map a contextRef to the Part ids
        /// </summary>
        /// This property is of type String.
        public string PartMappingStrategy
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeString(4);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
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
                    // PayLoad in slot 5 is paired with PayLoadVersion in slot 6; the two are
                    // written separately, so they can be out of step between writes.
                    return (global::Siemens.Automation.ObjectFrame.CoreBlob)this.ProtectedGetAttribute(5);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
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
                    return this.ProtectedGetAttributeString(6);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
                }
            }
        }
        #endregion IIdentContainerData attributes

    }

}
