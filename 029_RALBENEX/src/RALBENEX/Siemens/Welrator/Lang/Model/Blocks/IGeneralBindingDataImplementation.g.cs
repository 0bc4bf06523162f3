namespace RALBENEX.Siemens.Welrator.Lang.Model.Blocks
{
    #pragma warning disable 618

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IGeneralBindingDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Blocks.IGeneralBindingData
    {
        internal IGeneralBindingDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : base(myCoreObject, (global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2240527))
        {
        }

        public global::Siemens.Welrator.Lang.Model.Blocks.AssignSerialNumber CopyProtectionAssignment
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return (global::Siemens.Welrator.Lang.Model.Blocks.AssignSerialNumber)base.ProtectedGetAttributeEnumInt32(0); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(0, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }

        public int CopyProtectionFlags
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

        public global::Siemens.Welrator.Lang.Model.Blocks.BindingMode CopyProtectionMode
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return (global::Siemens.Welrator.Lang.Model.Blocks.BindingMode)base.ProtectedGetAttributeEnumInt32(2); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(2, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }

        public string CopyProtectionSerialNumber
        {
            get
            {
                using (base.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeString(3); /* AttributeProxyGenerator: ReadAttributeMethodCode */ 
                }
            }
            set
            {
                base.ProtectedSetAttributeWithStateHandling(3, value, /* IgnoreEqualValue = */ true, /* RaiseAttributeEvents = */ true, /* Normal = */ true); /* AttributeProxyGenerator: WriteAttributeMethodCode */ 
            }
        }
    }

    #pragma warning restore 618
}
