namespace RALBENEX.Siemens.Welrator.Lang.Model.Structures
{
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Private;
    using global::Siemens.Welrator.Lang.Model.Structures;
    
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IMakeDataImplementation : FixedAttributeSet, IMakeData
    {
        
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        internal IMakeDataImplementation(ICoreObject myCoreObject)
            : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2242054)))
        {
        }
        public global::Siemens.Welrator.Lang.Model.Structures.BodyCompileState BodyCompileState
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Welrator.Lang.Model.Structures.BodyCompileState)(base.ProtectedGetAttributeEnumByte(0)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        public bool CheckName
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeBool(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        public bool CheckNumber
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeBool(2);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
        public global::Siemens.Welrator.Lang.Model.Structures.InterfaceState InterfaceState
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Welrator.Lang.Model.Structures.InterfaceState)(base.ProtectedGetAttributeEnumInt32(3)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
            }
        }

        public bool InterfaceTypeUnknown
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeBool(4);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
            }
        }
        public global::Siemens.Welrator.Lang.Model.Structures.MakeLevel Level
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Welrator.Lang.Model.Structures.MakeLevel)(base.ProtectedGetAttributeEnumInt16(5)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
            }
        }
        public bool OffsetsValid
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeBool(6);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
            }
        }
        public string RenameBlockingIdents
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeString(7);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(7, value, true, true, true);
            }
        }
        public string RenumberBlockingIdents
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeString(8);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(8, value, true, true, true);
            }
        }
        public string ResponsibleClient
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeString(9);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(9, value, true, true, true);
            }
        }
        public ushort SeqIndex
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeUInt16(10);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(10, value, true, true, true);
            }
        }

        public ushort SeqNo
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeUInt16(11);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(11, value, true, true, true);
            }
        }
    }
}
