namespace RALBENEX.Siemens.Welrator.Lang.Model.ProgUnit
{
    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IGeneralUnitDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
    {
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
        {
            return new IGeneralUnitDataImplementation(obj);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IGeneralUnitDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.ProgUnit.IGeneralUnitData
    {

        internal IGeneralUnitDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
            : base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2243841)))
        {
        }

        /// <summary>
        /// Getter/Setter for the IGeneralUnitData.CompileStatus attribute.
        /// </summary>
        public global::Siemens.Welrator.Lang.Model.Blocks.CompileNeededFor CompileStatus
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return ((global::Siemens.Welrator.Lang.Model.Blocks.CompileNeededFor)(this.ProtectedGetAttributeEnumInt32(0)));
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the IGeneralUnitData.CompileTime attribute.
        /// </summary>
        public System.DateTime CompileTime
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeDateTime(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the IGeneralUnitData.DefaultNamespace attribute.
        /// </summary>
        public string DefaultNamespace
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeString(2);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the IGeneralUnitData.DownloadTime attribute.
        /// </summary>
        public System.DateTime DownloadTime
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeDateTime(3);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the IGeneralUnitData.Id attribute.
        /// </summary>
        public int Id
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeInt32(4);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
            }
        }

        /// <summary>
        /// Getter/Setter for the IGeneralUnitData.Text attribute.
        /// </summary>
        public string Text
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeString(5);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
            }
        }
    }
}
