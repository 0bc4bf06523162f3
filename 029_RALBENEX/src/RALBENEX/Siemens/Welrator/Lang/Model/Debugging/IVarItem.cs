namespace RALBENEX.Siemens.Welrator.Lang.Model.Debugging
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Private;
    using global::Siemens.Welrator.Lang.Model.Debugging;
    
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IVarItemAttributesFactory : IAttributeSetFactory
    {
        
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IVarItemAttributesImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IVarItemContainerAttributesFactory : IAttributeSetFactory
    {
        
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IVarItemContainerAttributesImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IVarTableAttributeDataFactory : IAttributeSetFactory
    {
        
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IVarTableAttributeDataImplementation(obj);
        }
    }
    /// <summary>
    /// Private implementation class for the attribute set interface Siemens.Welrator.Lang.Model.Debugging.IVarItemAttributes. (Recommendation: Do not reference directly, just use interface.)
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IVarItemAttributesImplementation : FixedAttributeSet, IVarItemAttributes
    {
        
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        internal IVarItemAttributesImplementation(ICoreObject myCoreObject)
            : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2242308)))
        {
        }
        /// <summary>New Attribute of VarItem: ItemData</summary>
        public CoreXmlBlob ItemData
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreXmlBlob)(base.ProtectedGetAttribute(0)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        /// <summary>Identifies the variableinfo</summary>
        public int PartId
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeInt32(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
    }
    
    /// <summary>
    /// Private implementation class for the attribute set interface Siemens.Welrator.Lang.Model.Debugging.IVarItemContainerAttributes. (Recommendation: Do not reference directly, just use interface.)
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IVarItemContainerAttributesImplementation : FixedAttributeSet, IVarItemContainerAttributes
    {
        
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        internal IVarItemContainerAttributesImplementation(ICoreObject myCoreObject)
            : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2242307)))
        {
        }
        /// <summary>New Attribute of VarItemContainer: Version</summary>
        public string Version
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
    }
    /// <summary>
    /// Private implementation class for the attribute set interface Siemens.Welrator.Lang.Model.Debugging.IVarTableAttributeData. (Recommendation: Do not reference directly, just use interface.)
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IVarTableAttributeDataImplementation : FixedAttributeSet, IVarTableAttributeData
    {
        
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        internal IVarTableAttributeDataImplementation(ICoreObject myCoreObject)
            : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2242305)))
        {
        }
        public CoreArrayInt32 FreeIds
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayInt32)(base.ProtectedGetAttribute(0)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        public global::Siemens.Welrator.Lang.Model.Debugging.MonOptLevel MonOptLevel
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Welrator.Lang.Model.Debugging.MonOptLevel)(base.ProtectedGetAttributeEnumInt32(1)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        /// <summary>New Attribute of VarTable: PositionCurrentId</summary>
        public int PositionCurrentId
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeInt32(2);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
        public CoreXmlBlob VarTableLayout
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
        public long WebServerProperties
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.ProtectedGetAttributeInt64(4);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
            }
        }
    }

    /// <summary>
    /// Factory class for creating an instance of Siemens.Welrator.Lang.Model.Debugging.MonOptLevel enum.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class MonOptLevelFactory : IEnumerationFactory
    {
        
        public object CreateEnumeration(int value)
        {
            return ((global::Siemens.Welrator.Lang.Model.Debugging.MonOptLevel)(value));
        }
    }

    /// <summary>
    /// Factory class for creating an instance of Siemens.Welrator.Lang.Model.Debugging.VatJob enum.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class VatJobFactory : IEnumerationFactory
    {
        
        public object CreateEnumeration(int value)
        {
            return ((global::Siemens.Welrator.Lang.Model.Debugging.VatJob)(value));
        }
    }
}
