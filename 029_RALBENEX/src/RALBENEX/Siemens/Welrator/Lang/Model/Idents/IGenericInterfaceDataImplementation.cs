namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using System;

    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// Attribute set 2241033 with nine slots, 0 to 8: strings, bools, arrays, Guids and an XML
    /// blob.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IGenericInterfaceDataImplementation : FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IGenericInterfaceData
    {
        #region private ctor / implementation

        // internal ctor - called by generated code only
        internal IGenericInterfaceDataImplementation(ICoreObject myCoreObject)
            : base(myCoreObject, (AttributeSetId)2241033) // AttributesetId
        { }

        #endregion private ctor / implementation

        #region IGenericInterfaceData attributes
        /// <summary>
        ///  currently referenced instance which is displayed in interface
        /// </summary>
        /// This property is of type String.
        public string InstanceDefaultName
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
        
        /// This property is of type System.Boolean.
        public System.Boolean InstanceGlobal
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // InstanceGlobal in slot 1 and InstanceLocal in slot 2 are separate bools, so
                    // nothing here stops both from being set.
                    return this.ProtectedGetAttributeBool(1);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
                }
            }
        }
        
        /// This property is of type System.Boolean.
        public System.Boolean InstanceLocal
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeBool(2);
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
        ///  type prefix for library foreign data type
        /// </summary>
        /// This property is of type String.
        public string InstanceType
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
        
        /// <summary>
        ///  parameters for a FB
        /// </summary>
        /// This property is of type Siemens.Simatic.Lang.Model.Idents.ArrayOfLibParameter.
        public global::Siemens.Welrator.Lang.Model.Idents.ArrayOfLibParameter LibParameter
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return (global::Siemens.Welrator.Lang.Model.Idents.ArrayOfLibParameter)this.ProtectedGetAttribute(4);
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
        ///  unique ID of library
        /// </summary>
        /// This property is of type System.Guid.
        public System.Guid LibraryObjId
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Guid read from slot 5; an unset value depends on the store's default for the
                    // slot.
                    return this.ProtectedGetAttributeGuid(5);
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
        ///  PLCArray, XML string containing the type code of UDT instance
        /// </summary>
        /// This property is of type Siemens.Automation.ObjectFrame.CoreXmlBlob.
        public global::Siemens.Automation.ObjectFrame.CoreXmlBlob PLCArray
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // The cast requires a CoreXmlBlob; a plain CoreBlob in slot 6 would fail here.
                    return (global::Siemens.Automation.ObjectFrame.CoreXmlBlob)this.ProtectedGetAttribute(6);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
                }
            }
        }
        
        /// <summary>
        ///  templateParameter The array is null if there is no templateParater
        /// </summary>
        /// This property is of type Siemens.Simatic.Lang.Model.Idents.ArrayOfTemplateParameter.
        public global::Siemens.Welrator.Lang.Model.Idents.ArrayOfTemplateParameter TemplateParameter
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Per the summary, null means the instance has no template parameters, so
                    // callers must check for null before iterating.
                    return (global::Siemens.Welrator.Lang.Model.Idents.ArrayOfTemplateParameter)this.ProtectedGetAttribute(7);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(7, value, true, true, true);
                }
            }
        }
        
        /// <summary>
        ///  version of library, which was referenced at last update
        /// </summary>
        /// This property is of type System.Guid.
        public System.Guid Version
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Version is a Guid in slot 8, not a number, so versions are compared for
                    // equality only.
                    return this.ProtectedGetAttributeGuid(8);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(8, value, true, true, true);
                }
            }
        }
        #endregion IGenericInterfaceData attributes

    }

}
