namespace RALBENEX.Siemens.Welrator.Lang.Model.Structures
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Private;
    using global::Siemens.Welrator.Lang.Model.Structures;
    
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ITimestampDataImplementation : FixedAttributeSet, ITimestampData
    {
        
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        internal ITimestampDataImplementation(ICoreObject myCoreObject)
            : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2242053)))
        {
        }
        /// <summary>Set by BRIVOBEX-Compiler</summary>
        public System.DateTime CodeModified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeDateTime(0);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        /// <summary>Set by OM when new interface version is stored.</summary>
        public System.DateTime InterfaceModified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeDateTime(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        /// <summary>Set by OM when interface version ready for use exceeds old time stamp (=loadrelevant change only)</summary>
        public System.DateTime LoadRelevantModified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeDateTime(2);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
        /// <summary>Modified times stamp (DateTime) of the block</summary>
        public System.DateTime Modified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeDateTime(3);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
            }
        }
        /// <summary>Modified times stamp (DateTime) of the OMSpType component (needed at export)</summary>
        public System.DateTime OMSpTypeModified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeDateTime(4);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
            }
        }
        /// <summary>Set by OM when offset of the interface changes.</summary>
        public System.DateTime OffsetRelevantModified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeDateTime(5);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
            }
        }
        /// <summary>Set by OM when stored parameter component exceeds old timestamp</summary>
        public System.DateTime ParameterModified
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
        /// <summary>Set by OM when stored interface component exceeds old timestamp</summary>
        public System.DateTime StructureModified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeDateTime(7);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(7, value, true, true, true);
            }
        }
    }
}
