namespace RALBENEX.Siemens.Welrator.Lang.Model.Blocks
{
    #pragma warning disable 618

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ICyclicInterruptEventDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Blocks.ICyclicInterruptEventData
    {
        internal ICyclicInterruptEventDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : base(myCoreObject, (global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2240535))
        {
        }

        public int CyclicTime
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeInt32(0); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(0, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }

        public int PhaseShift
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeInt32(1); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(1, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }
    }

    #pragma warning restore 618
}
