namespace RALBENEX.Siemens.Welrator.Lang.Model.Blocks
{
    #pragma warning disable 618

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ILoadableCodeBlockDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Blocks.ILoadableCodeBlockData
    {
        internal ILoadableCodeBlockDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : base(myCoreObject, (global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2240517))
        {
        }

        public global::Siemens.Automation.ObjectFrame.CoreXmlBlob BlockDebugInformation
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return (global::Siemens.Automation.ObjectFrame.CoreXmlBlob)base.ProtectedGetAttribute(0); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(0, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }

        public long BlockDebugInformationDataVersion
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeInt64(1); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(1, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }

        public global::Siemens.Automation.ObjectFrame.CoreXmlBlob CompilerSettings
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return (global::Siemens.Automation.ObjectFrame.CoreXmlBlob)base.ProtectedGetAttribute(2); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(2, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }

        public long CompilerSettingsVersion
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeInt64(3); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(3, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }

        public int LocalClassicDataLength
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeInt32(4); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(4, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }
    }

    #pragma warning restore 618
}
