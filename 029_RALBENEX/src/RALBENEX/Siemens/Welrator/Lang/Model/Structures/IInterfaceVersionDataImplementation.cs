namespace RALBENEX.Siemens.Welrator.Lang.Model.Structures
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Private;
    using global::Siemens.Welrator.Lang.Model.Structures;
    
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IInterfaceVersionDataImplementation : FixedAttributeSet, IInterfaceVersionData
    {
        
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        internal IInterfaceVersionDataImplementation(ICoreObject myCoreObject)
            : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2242049)))
        {
        }
        /// <summary>blockname in the OM (without directory). So rarely needed, that we do not store it in the
        /// StandardDataBagData. For block versions a redundant attribute to efficiently support export overview.</summary>
        public string BlockName
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeString(0);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        public uint BlockRID
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeUInt32(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        public global::Siemens.Welrator.Lang.Model.Structures.InterfaceContext Context
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Welrator.Lang.Model.Structures.InterfaceContext)(base.ProtectedGetAttributeEnumInt32(2)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }

        public CoreXmlBlob ErrorStore
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreXmlBlob)(base.ProtectedGetAttribute(3)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
            }
        }
        public bool HasNamespace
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

        public int HighestIdentUId
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeInt32(5);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
            }
        }
        public System.DateTime InterfaceModified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeDateTime(6);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
            }
        }
        /// <summary>Global change counter for deleted interface items.</summary>
        public ushort MemberDeletedChangeCounter
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeUInt16(7);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(7, value, true, true, true);
            }
        }
        /// <summary>Modified times stamp (DateTime) of the OMSpType component (needed at export)</summary>
        public System.DateTime OMSpTypeModified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeDateTime(8);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(8, value, true, true, true);
            }
        }
        /// <summary>Modified times stamp (DateTime) of OMOffset component (needed at export).</summary>
        public System.DateTime OffsetModified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeDateTime(9);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(9, value, true, true, true);
            }
        }
        /// <summary>Modified times stamp (DateTime) of the ObjectManagerParameterSet component (needed at export)</summary>
        public System.DateTime ParameterModified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeDateTime(10);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(10, value, true, true, true);
            }
        }
        public ushort SetPointCount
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
        /// <summary>
        ///  Copy of OM-Attribute SourceObjectID.
        /// </summary>
        public string SourceObjectID
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeString(12);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(12, value, true, true, true);
            }
        }
        /// <summary>Interface/DataBlock State -&gt; InterfaceState as in OM -&gt; to mark interface as written/exported, needed for partial export</summary>
        public global::Siemens.Welrator.Lang.Model.Structures.InterfaceState State
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Welrator.Lang.Model.Structures.InterfaceState)(base.ProtectedGetAttributeEnumInt32(13)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(13, value, true, true, true);
            }
        }
        /// <summary>Modified times stamp (DateTime) of the members (needed at export)</summary>
        public System.DateTime StructureModified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeDateTime(14);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(14, value, true, true, true);
            }
        }
        /// <summary>Global change counter for SubTypeVersion members (like AT or UDT).</summary>
        public ushort SubTypeVersionChangeCount
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeUInt16(15);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(15, value, true, true, true);
            }
        }
        public uint TComSize
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeUInt32(16);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(16, value, true, true, true);
            }
        }
        public System.Guid TrackingGuid
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeGuid(17);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(17, value, true, true, true);
            }
        }
        public CoreBlob TrackingHistory
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreBlob)(base.ProtectedGetAttribute(18)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(18, value, true, true, true);
            }
        }
        public global::Siemens.Welrator.Lang.Model.Structures.InterfacePartVersion Version
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Welrator.Lang.Model.Structures.InterfacePartVersion)(base.ProtectedGetAttributeEnumInt16(19)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(19, value, true, true, true);
            }
        }
        public uint VolatileAreaSize
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeUInt32(20);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(20, value, true, true, true);
            }
        }
    }
}
