namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using System;

    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// Attribute set 2241030: bool, DateTime, UInt32 and UInt16 in slots 0 to 3.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ICodeBlockOperandDataImplementation : FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.ICodeBlockOperandData
    {
        #region private ctor / implementation

        // internal ctor - called by generated code only
        internal ICodeBlockOperandDataImplementation(ICoreObject myCoreObject)
            : base(myCoreObject, (AttributeSetId)2241030) // AttributesetId
        { }

        #endregion private ctor / implementation

        #region ICodeBlockOperandData attributes
        /// <summary>
        ///  whether this parameter allows implicit register passing.
        /// </summary>
        /// This property is of type System.Boolean.
        public System.Boolean ImplicitRegisterPassing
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
                {
                    this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
                }
            }
        }
        
        /// <summary>
        ///  the modify state of the underlying interface parameters
        /// </summary>
        /// This property is of type System.DateTime.
        public System.DateTime ParameterModified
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
                {
                    this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
                }
            }
        }
        
        /// This property is of type UInt32.
        public uint SymbolInformationPathRequested
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // This getter reads UInt32, while the setter boxes a uint, so the stored type
                    // stays UInt32.
                    return this.ProtectedGetAttributeUInt32(2);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
                }
            }
        }
        
        /// <summary>
        ///  symbol information requested for this parameter
        /// </summary>
        /// This property is of type UInt16.
        public ushort SymbolInformationRequested
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Read as UInt16; the stored value has to be a ushort, not an int, for this
                    // typed read to match.
                    return this.ProtectedGetAttributeUInt16(3);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
                }
            }
        }
        #endregion ICodeBlockOperandData attributes

    }

}
