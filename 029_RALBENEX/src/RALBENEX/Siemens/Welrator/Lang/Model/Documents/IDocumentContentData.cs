namespace RALBENEX.Siemens.Welrator.Lang.Model.Documents
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IDocumentContentDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
    {
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
        {
            return new IDocumentContentDataImplementation(obj);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IDocumentHandleDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
    {
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
        {
            return new IDocumentHandleDataImplementation(obj);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IDocumentServiceStateDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
    {
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
        {
            return new IDocumentServiceStateDataImplementation(obj);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class StringArrayFactory : global::Siemens.Automation.ObjectFrame.Private.IArrayFactory
    {
        public global::Siemens.Automation.ObjectFrame.CoreArray CreateArray()
        {
            return new global::Siemens.Welrator.Lang.Model.Documents.StringArray();
        }

        public global::Siemens.Automation.ObjectFrame.Private.CoreArrayBuffer CreateArrayBuffer()
        {
            return new global::Siemens.Welrator.Lang.Model.Documents.StringArrayBuffer();
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IDocumentContentDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Documents.IDocumentContentData
    {

        internal IDocumentContentDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
            : base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2244098)))
        {
        }

        /// <summary>
        /// Getter/Setter for the IDocumentContentData.Content attribute.
        /// </summary>
        public global::Siemens.Automation.ObjectFrame.CoreBlob Content
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreBlob)(this.ProtectedGetAttribute(0)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the IDocumentContentData.RevisionId attribute.
        /// </summary>
        public uint RevisionId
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
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the IDocumentContentData.StorageMode attribute.
        /// </summary>
        public int StorageMode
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IDocumentHandleDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Documents.IDocumentHandleData
    {

        internal IDocumentHandleDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
            : base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2244097)))
        {
        }

        /// <summary>
        /// Getter/Setter for the IDocumentHandleData.Name attribute.
        /// </summary>
        public string Name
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
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the IDocumentHandleData.Path attribute.
        /// </summary>
        public global::Siemens.Welrator.Lang.Model.Documents.StringArray Path
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Welrator.Lang.Model.Documents.StringArray)(this.ProtectedGetAttribute(1)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IDocumentServiceStateDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Documents.IDocumentServiceStateData
    {

        internal IDocumentServiceStateDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
            : base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2244099)))
        {
        }

        /// <summary>
        /// Getter/Setter for the IDocumentServiceStateData.Id attribute.
        /// </summary>
        public long Id
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeInt64(0);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
    }
}
