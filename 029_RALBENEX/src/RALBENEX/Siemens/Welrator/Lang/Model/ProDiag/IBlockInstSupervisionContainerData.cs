namespace RALBENEX.Siemens.Welrator.Lang.Model.ProDiag
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IBlockInstSupervisionContainerDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
    {
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
        {
            return new IBlockInstSupervisionContainerDataImplementation(obj);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IProDiagChangeCounterFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
    {
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
        {
            return new IProDiagChangeCounterImplementation(obj);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ISupervisionCategoryDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
    {
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
        {
            return new ISupervisionCategoryDataImplementation(obj);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ISupervisionContainerDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
    {
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
        {
            return new ISupervisionContainerDataImplementation(obj);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ISupervisionSettingDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
    {
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
        {
            return new ISupervisionSettingDataImplementation(obj);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ISupervisionSubCategoryDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
    {
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
        {
            return new ISupervisionSubCategoryDataImplementation(obj);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ISupervisionTypeDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
    {
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
        {
            return new ISupervisionTypeDataImplementation(obj);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IBlockInstSupervisionContainerDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.ProDiag.IBlockInstSupervisionContainerData
    {

        internal IBlockInstSupervisionContainerDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
            : base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(4468744)))
        {
        }

        /// <summary>
        /// Getter/Setter for the
        /// IBlockInstSupervisionContainerData.Data attribute.
        /// </summary>
        public global::Siemens.Automation.ObjectFrame.CoreXmlBlob Data
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreXmlBlob)(this.ProtectedGetAttribute(0)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IProDiagChangeCounterImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.ProDiag.IProDiagChangeCounter
    {

        internal IProDiagChangeCounterImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
            : base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(4468738)))
        {
        }

        /// <summary>
        /// Getter/Setter for the IProDiagChangeCounter.ChangeCounter
        /// attribute.
        /// </summary>
        public int ChangeCounter
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeInt32(0);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ISupervisionCategoryDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.ProDiag.ISupervisionCategoryData
    {

        internal ISupervisionCategoryDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
            : base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(4468740)))
        {
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionCategoryData.Activation
        /// attribute.
        /// </summary>
        public bool Activation
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeBool(0);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionCategoryData.AlarmClass
        /// attribute.
        /// </summary>
        public global::Siemens.Automation.ObjectFrame.ICoreObject AlarmClass
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return base.GetPropertyLink(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionCategoryData.Id attribute.
        /// </summary>
        public int Id
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeInt32(2);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ISupervisionContainerDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.ProDiag.ISupervisionContainerData
    {

        internal ISupervisionContainerDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
            : base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(4468743)))
        {
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionContainerData.Data attribute.
        /// </summary>
        public global::Siemens.Automation.ObjectFrame.CoreXmlBlob Data
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreXmlBlob)(this.ProtectedGetAttribute(0)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ISupervisionSettingDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.ProDiag.ISupervisionSettingData
    {

        internal ISupervisionSettingDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
            : base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(4468742)))
        {
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionSettingData.Separator attribute.
        /// </summary>
        public string Separator
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeString(0);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionSettingData.TextField0 attribute.
        /// </summary>
        public global::Siemens.Automation.ObjectFrame.CoreArrayString TextField0
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayString)(this.ProtectedGetAttribute(1)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionSettingData.TextField1 attribute.
        /// </summary>
        public global::Siemens.Automation.ObjectFrame.CoreArrayString TextField1
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayString)(this.ProtectedGetAttribute(2)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionSettingData.TextField10
        /// attribute.
        /// </summary>
        public global::Siemens.Automation.ObjectFrame.CoreArrayString TextField10
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayString)(this.ProtectedGetAttribute(3)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionSettingData.TextField2 attribute.
        /// </summary>
        public global::Siemens.Automation.ObjectFrame.CoreArrayString TextField2
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayString)(this.ProtectedGetAttribute(4)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionSettingData.TextField3 attribute.
        /// </summary>
        public global::Siemens.Automation.ObjectFrame.CoreArrayString TextField3
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayString)(this.ProtectedGetAttribute(5)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionSettingData.TextField4 attribute.
        /// </summary>
        public global::Siemens.Automation.ObjectFrame.CoreArrayString TextField4
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayString)(this.ProtectedGetAttribute(6)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionSettingData.TextField5 attribute.
        /// </summary>
        public global::Siemens.Automation.ObjectFrame.CoreArrayString TextField5
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayString)(this.ProtectedGetAttribute(7)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(7, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionSettingData.TextField6 attribute.
        /// </summary>
        public global::Siemens.Automation.ObjectFrame.CoreArrayString TextField6
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayString)(this.ProtectedGetAttribute(8)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(8, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionSettingData.TextField7 attribute.
        /// </summary>
        public global::Siemens.Automation.ObjectFrame.CoreArrayString TextField7
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayString)(this.ProtectedGetAttribute(9)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(9, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionSettingData.TextField8 attribute.
        /// </summary>
        public global::Siemens.Automation.ObjectFrame.CoreArrayString TextField8
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayString)(this.ProtectedGetAttribute(10)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(10, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionSettingData.TextField9 attribute.
        /// </summary>
        public global::Siemens.Automation.ObjectFrame.CoreArrayString TextField9
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayString)(this.ProtectedGetAttribute(11)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(11, value, true, true, true);
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ISupervisionSubCategoryDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.ProDiag.ISupervisionSubCategoryData
    {

        internal ISupervisionSubCategoryDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
            : base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(4468741)))
        {
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionSubCategoryData.Activation
        /// attribute.
        /// </summary>
        public bool Activation
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeBool(0);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionSubCategoryData.Id attribute.
        /// </summary>
        public int Id
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeInt32(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the ISupervisionSubCategoryData.UniqueId
        /// attribute.
        /// </summary>
        public long UniqueId
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeInt64(2);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
    }
}
