namespace RALBENEX.Siemens.Welrator.Lang.Model.Blocks
{
    using System;

    #pragma warning disable 618

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IGeneralDataBlockSourceDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Blocks.IGeneralDataBlockSourceData
    {
        internal IGeneralDataBlockSourceDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : base(myCoreObject, (global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2240529))
        {
        }

        public global::Siemens.Welrator.Lang.Model.Blocks.DataBlockAdditionalAttributes AdditionalAttributes
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return (global::Siemens.Welrator.Lang.Model.Blocks.DataBlockAdditionalAttributes)base.ProtectedGetAttributeEnumInt32(0); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(0, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }

        public string OfName
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeString(1); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(1, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }

        public int OfNumber
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeInt32(2); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(2, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }

        public global::Siemens.Welrator.Lang.Model.Idents.BlockType OfType
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return (global::Siemens.Welrator.Lang.Model.Idents.BlockType)base.ProtectedGetAttributeEnumInt32(3); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(3, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }

        public global::Siemens.Welrator.Lang.Model.Blocks.DataBlockTechnology Technology
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return (global::Siemens.Welrator.Lang.Model.Blocks.DataBlockTechnology)base.ProtectedGetAttributeEnumInt32(4); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(4, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }

        public long TemplateValueVersion
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeInt64(5); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(5, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }

        public global::Siemens.Automation.ObjectFrame.CoreBlob TemplateValues
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return (global::Siemens.Automation.ObjectFrame.CoreBlob)base.ProtectedGetAttribute(6); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(6, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }

        public global::Siemens.Welrator.Lang.Model.Blocks.DatablockType Type
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return (global::Siemens.Welrator.Lang.Model.Blocks.DatablockType)base.ProtectedGetAttributeEnumInt32(7); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(7, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }
    }

    #pragma warning restore 618
}
