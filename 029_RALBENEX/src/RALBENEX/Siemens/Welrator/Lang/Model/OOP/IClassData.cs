namespace RALBENEX.Siemens.Welrator.Lang.Model.OOP
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IClassDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
    {
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
        {
            return new IClassDataImplementation(obj);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ILoadableClassDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
    {
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
        {
            return new ILoadableClassDataImplementation(obj);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IMethodDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
    {
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
        {
            return new IMethodDataImplementation(obj);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class AccessibilityFactory : global::Siemens.Automation.ObjectFrame.Private.IEnumerationFactory
    {
        public object CreateEnumeration(int value)
        {
            return ((global::Siemens.Welrator.Lang.Model.OOP.Accessibility) value);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IClassDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.OOP.IClassData
    {
        
        internal IClassDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2243586)))
        {
        }
        
        /// <summary>
        /// Getter/Setter for the IClassData.Accessibility attribute.
        /// </summary>
        public global::Siemens.Welrator.Lang.Model.OOP.Accessibility Accessibility
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Welrator.Lang.Model.OOP.Accessibility) (this.ProtectedGetAttributeEnumInt32(0)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        
        /// <summary>
        /// Getter/Setter for the IClassData.MethodList attribute.
        /// </summary>
        public global::Siemens.Automation.ObjectFrame.CoreBlob MethodList
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreBlob) (this.ProtectedGetAttribute(1)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ILoadableClassDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.OOP.ILoadableClassData
    {
        
        internal ILoadableClassDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2243587)))
        {
        }
        
        /// <summary>
        /// Getter/Setter for the ILoadableClassData.VirtualFunctionTable
        /// attribute.
        /// </summary>
        public global::Siemens.Automation.ObjectFrame.CoreBlob VirtualFunctionTable
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreBlob) (this.ProtectedGetAttribute(0)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IMethodDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.OOP.IMethodData
    {
        
        internal IMethodDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2243585)))
        {
        }
        
        /// <summary>
        /// Getter/Setter for the IMethodData.Accessibility attribute.
        /// </summary>
        public global::Siemens.Welrator.Lang.Model.OOP.Accessibility Accessibility
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Welrator.Lang.Model.OOP.Accessibility) (this.ProtectedGetAttributeEnumInt32(0)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        
        /// <summary>
        /// Getter/Setter for the IMethodData.Override attribute.
        /// </summary>
        public bool Override
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeBool(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        
        /// <summary>
        /// Getter/Setter for the IMethodData.Virtual attribute.
        /// </summary>
        public bool Virtual
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeBool(2);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
    }
}
