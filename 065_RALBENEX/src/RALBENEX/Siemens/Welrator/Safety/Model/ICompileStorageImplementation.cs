namespace RALBENEX.Siemens.Welrator.Safety.Model
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.CodeDom.Compiler;
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;
    using global::Siemens.Welrator.Safety.Model;
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ICompileStorageImplementation: FixedAttributeSet, ICompileStorage
    {
        internal ICompileStorageImplementation(ICoreObject myCoreObject)                : base(myCoreObject, (AttributeSetId)6306358)
        {
        }
        
        public CoreXmlBlob BSignaturePersistence
        {
            get
            {
                using (StateEnterForRead())
                {
                    return ((CoreXmlBlob)(ProtectedGetAttribute(0)));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        
        public CoreXmlBlob CodedAdditionalStorage
        {
            get
            {
                using (StateEnterForRead())
                {
                    return ((CoreXmlBlob)(ProtectedGetAttribute(1)));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        
        public CoreXmlBlob CodedGlobalTreeStorage
        {
            get
            {
                using (StateEnterForRead())
                {
                    return ((CoreXmlBlob)(ProtectedGetAttribute(2)));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
        
        public CoreXmlBlob CodedTreeStorage
        {
            get
            {
                using (StateEnterForRead())
                {
                    return ((CoreXmlBlob)(ProtectedGetAttribute(3)));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
            }
        }
        
        public CoreXmlBlob CompilerBlockVersion
        {
            get
            {
                using (StateEnterForRead())
                {
                    return ((CoreXmlBlob)(ProtectedGetAttribute(4)));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
            }
        }
        
        public ulong FailsafeCompileSignature64
        {
            get
            {
                using (StateEnterForRead())
                {
                    return (ProtectedGetAttributeUInt64(5));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
            }
        }
        
        public CoreXmlBlob FunctionalSignatureStorage
        {
            get
            {
                using (StateEnterForRead())
                {
                    return ((CoreXmlBlob)(ProtectedGetAttribute(6)));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
            }
        }
        
        public DateTime KhpCompileTimeOfPlain
        {
            get
            {
                using (StateEnterForRead())
                {
                    return (ProtectedGetAttributeDateTime(7));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(7, value, true, true, true);
            }
        }
        
        public bool KhpStoreConsistent
        {
            get
            {
                using (StateEnterForRead())
                {
                    return (ProtectedGetAttributeBool(8));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(8, value, true, true, true);
            }
        }
        
        public uint LocalDataByteSize
        {
            get
            {
                using (StateEnterForRead())
                {
                    return (ProtectedGetAttributeUInt32(9));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(9, value, true, true, true);
            }
        }
        
        public CoreXmlBlob PlainAdditionalStorage
        {
            get
            {
                using (StateEnterForRead())
                {
                    return ((CoreXmlBlob)(ProtectedGetAttribute(10)));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(10, value, true, true, true);
            }
        }
        
        public CoreXmlBlob PlainTreeStorage
        {
            get
            {
                using (StateEnterForRead())
                {
                    return ((CoreXmlBlob)(ProtectedGetAttribute(11)));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(11, value, true, true, true);
            }
        }
        
        public bool UsePersistedBSignatureDescriptor
        {
            get
            {
                using (StateEnterForRead())
                {
                    return (ProtectedGetAttributeBool(12));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(12, value, true, true, true);
            }
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFBlockClassicPrintDataImplementation: FixedAttributeSet, IFBlockClassicPrintData
    {
        internal IFBlockClassicPrintDataImplementation(ICoreObject myCoreObject)                : base(myCoreObject, (AttributeSetId)6306354)
        {
        }
        
        public ArrayOfFCalleeParameterPrintDataElements FCalleeParameterPrintData
        {
            get
            {
                using (StateEnterForRead())
                {
                    return ((ArrayOfFCalleeParameterPrintDataElements)(ProtectedGetAttribute(0)));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        
        public string StartvalSignature
        {
            get
            {
                using (StateEnterForRead())
                {
                    return (ProtectedGetAttributeString(1));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFBlockFingerprintImplementation: FixedAttributeSet, IFBlockFingerprint
    {
        internal IFBlockFingerprintImplementation(ICoreObject myCoreObject)                : base(myCoreObject, (AttributeSetId)6306360)
        {
        }
        
        public int BlockChecksum
        {
            get
            {
                using (StateEnterForRead())
                {
                    return (ProtectedGetAttributeInt32(0));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        
        public int BlockGroup
        {
            get
            {
                using (StateEnterForRead())
                {
                    return (ProtectedGetAttributeInt32(1));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        
        public int BlockMainRole
        {
            get
            {
                using (StateEnterForRead())
                {
                    return (ProtectedGetAttributeInt32(2));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
        
        public int BlockNameType
        {
            get
            {
                using (StateEnterForRead())
                {
                    return (ProtectedGetAttributeInt32(3));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
            }
        }
        
        public int BlockOrigin
        {
            get
            {
                using (StateEnterForRead())
                {
                    return (ProtectedGetAttributeInt32(4));
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
            }
        }
    }
}
