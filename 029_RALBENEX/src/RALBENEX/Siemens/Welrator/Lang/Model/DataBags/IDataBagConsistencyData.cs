namespace RALBENEX.Siemens.Welrator.Lang.Model.DataBags
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Private;
    using global::Siemens.Welrator.Lang.Model.DataBags;
    
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IDataBagConsistencyDataFactory : IAttributeSetFactory
    {
        
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IDataBagConsistencyDataImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IDataBagDescriptionDataFactory : IAttributeSetFactory
    {
        
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IDataBagDescriptionDataImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IStandardDataBagDataFactory : IAttributeSetFactory
    {
        
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IStandardDataBagDataImplementation(obj);
        }
    }
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class Hash256Factory : IStructureFactory
    {
        
        public object CreateStructure()
        {
            return default(global::Siemens.Welrator.Lang.Model.DataBags.Hash256);
        }
    }
    /// <summary>
    /// Private implementation class for the attribute set interface Siemens.Welrator.Lang.Model.DataBags.IDataBagConsistencyData. (Recommendation: Do not reference directly, just use interface.)
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IDataBagConsistencyDataImplementation : FixedAttributeSet, IDataBagConsistencyData
    {
        
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        internal IDataBagConsistencyDataImplementation(ICoreObject myCoreObject)
            : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2242563)))
        {
        }
        /// <summary>&lt;summary xml:space="preserve">holds the hash of DataBags Data&lt;/summary&gt;</summary>
        public Hash256 Hash
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Welrator.Lang.Model.DataBags.Hash256)(base.ProtectedGetAttribute(0)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        /// <summary>&lt;summary xml:space="preserve">timestamp of last modification of the data bag data which defines the hash value&lt;/summary&gt;</summary>
        public System.DateTime LastModified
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
    }
    /// <summary>
    /// Private implementation class for the attribute set interface Siemens.Welrator.Lang.Model.DataBags.IDataBagDescriptionData. (Recommendation: Do not reference directly, just use interface.)
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IDataBagDescriptionDataImplementation : FixedAttributeSet, IDataBagDescriptionData
    {
        
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        internal IDataBagDescriptionDataImplementation(ICoreObject myCoreObject)
            : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2242561)))
        {
        }
        /// <summary>&lt;summary xml:space="preserve">this attribute MAY be set by plugins on their data bag, TIA will interpret this data to enhance functionality of datasets&lt;/summary&gt;</summary>
        public ulong Behavior
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeUInt64(0);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        /// <summary>&lt;summary xml:space="preserve">stores the plugin id (GUID attribute of the class)&lt;/summary&gt;</summary>
        public System.Guid PluginId
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeGuid(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        /// <summary>&lt;summary xml:space="preserve">stores the plugin name&lt;/summary&gt;</summary>
        public string PluginName
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeString(2);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
        /// <summary>&lt;summary xml:space="preserve">stores the plugin package name&lt;/summary&gt;</summary>
        public string PluginPackage
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeString(3);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
            }
        }
        /// <summary>&lt;summary xml:space="preserve">reserved for information about the providing system (TIA&lt;/summary&gt;</summary>
        public System.Guid SystemId
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeGuid(4);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
            }
        }
    }
    /// <summary>
    /// Private implementation class for the attribute set interface Siemens.Welrator.Lang.Model.DataBags.IStandardDataBagData. (Recommendation: Do not reference directly, just use interface.)
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IStandardDataBagDataImplementation : FixedAttributeSet, IStandardDataBagData
    {
        
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        internal IStandardDataBagDataImplementation(ICoreObject myCoreObject)
            : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2242562)))
        {
        }
        /// <summary>&lt;summary xml:space="preserve">consistency data for a StandardDataBag, e.g. last modified date&lt;/summary&gt;</summary>
        public CoreBlob ConsistencyData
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
        public CoreBlob Data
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
        /// <summary>&lt;summary xml:space="preserve">extension data for standard data bag&lt;/summary&gt;</summary>
        public CoreBlob ExtensionData
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreBlob)(base.ProtectedGetAttribute(2)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
        public Hash256 Hash
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Welrator.Lang.Model.DataBags.Hash256)(base.ProtectedGetAttribute(3)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
            }
        }
    }
}
