namespace RALBENEX.Siemens.Welrator.Lang.Model.Blocks
{
    using System;

    #pragma warning disable 618

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IGeneralBlockResultDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockResultData
    {
        internal IGeneralBlockResultDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : base(myCoreObject, (global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2240514))
        {
        }

        public System.DateTime CompileTime
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeDateTime(0); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(0, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }

        public System.DateTime DownloadTime
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeDateTime(1); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(1, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }

        public int LibraryConformance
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

        public long LoadMemoryRequired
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

        public long WorkMemoryRequired
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeInt64(4); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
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
