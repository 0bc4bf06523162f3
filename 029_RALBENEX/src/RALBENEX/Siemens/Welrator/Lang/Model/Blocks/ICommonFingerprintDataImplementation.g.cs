namespace RALBENEX.Siemens.Welrator.Lang.Model.Blocks
{
    #pragma warning disable 618

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ICommonFingerprintDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Blocks.ICommonFingerprintData
    {
        internal ICommonFingerprintDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : base(myCoreObject, (global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2240513))
        {
        }

        public global::Siemens.Automation.ObjectFrame.CoreBlob DataStore
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return (global::Siemens.Automation.ObjectFrame.CoreBlob)base.ProtectedGetAttribute(0); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(0, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }

        public long DataVersion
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

        public byte ValidState
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeByte(2); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(2, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }
    }

    #pragma warning restore 618
}
