namespace RALBENEX.Siemens.Welrator.Lang.Model.Structures
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Private;
    using global::Siemens.Welrator.Lang.Model.Structures;
    
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ISnapshotDataImplementation : FixedAttributeSet, ISnapshotData
    {
        
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        internal ISnapshotDataImplementation(ICoreObject myCoreObject)
            : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2242055)))
        {
        }
        /// <summary>Buffer for interface variable.</summary>
        public CoreBlob ClassicBuffer
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreBlob)(base.ProtectedGetAttribute(0)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        /// <summary>Buffer for interface retain.</summary>
        public CoreBlob RetainBuffer
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreBlob)(base.ProtectedGetAttribute(1)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        /// <summary>Timestamp of Snapshot.</summary>
        public System.DateTime SnapshotTimestamp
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
        public System.DateTime Timestamp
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
        /// <summary>Buffer for interface volatile values.</summary>
        public CoreBlob VolatileBuffer
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreBlob)(base.ProtectedGetAttribute(4)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
            }
        }
        /// <summary>Xml buffer containing the snapshot data.</summary>
        public CoreXmlBlob XmlPayload
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreXmlBlob)(base.ProtectedGetAttribute(5)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
            }
        }
    }
}
