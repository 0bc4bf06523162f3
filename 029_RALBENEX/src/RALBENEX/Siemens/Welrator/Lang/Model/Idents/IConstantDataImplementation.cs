namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using System;

    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// Attribute set 2241031 describes a constant: a blob, two enums, a size, a string and an Int64
    /// value, in slots 0 to 5.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IConstantDataImplementation : FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IConstantData
    {
        #region private ctor / implementation

        // internal ctor - called by generated code only
        internal IConstantDataImplementation(ICoreObject myCoreObject)
            : base(myCoreObject, (AttributeSetId)2241031) // AttributesetId
        { }

        #endregion private ctor / implementation

        #region IConstantData attributes
        /// <summary>
        ///  initial value for struct and array constants
        /// </summary>
        /// This property is of type Siemens.Automation.ObjectFrame.CoreBlob.
        public global::Siemens.Automation.ObjectFrame.CoreBlob ComplexValue
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // A CoreBlob can be null when the slot is unset; this cast passes null
                    // through.
                    return (global::Siemens.Automation.ObjectFrame.CoreBlob)this.ProtectedGetAttribute(0);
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
        ///  type of constant or initial value
        /// </summary>
        /// This property is of type Siemens.Simatic.Lang.Model.Idents.Format.
        public global::Siemens.Welrator.Lang.Model.Idents.Format Format
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return (global::Siemens.Welrator.Lang.Model.Idents.Format)this.ProtectedGetAttributeEnumInt32(1);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
                }
            }
        }
        
        /// <summary>
        ///  flags of constant or initial value
        /// </summary>
        /// This property is of type Siemens.Simatic.Lang.Model.Idents.FormatFlags.
        public global::Siemens.Welrator.Lang.Model.Idents.FormatFlags FormatFlags
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // FormatFlags is stored as Int32 and cast back, so flag combinations come back
                    // as the combined number.
                    return (global::Siemens.Welrator.Lang.Model.Idents.FormatFlags)this.ProtectedGetAttributeEnumInt32(2);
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
        ///  bit size of constant or initial value. 0 for size below 8bit (e.g. made of bitstring constants), -1 for invalid format
        /// </summary>
        /// This property is of type Int32.
        public int FormatSize
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Per the summary, 0 marks sizes below 8 bits and -1 marks an invalid format,
                    // so callers must test for both before using the value as a bit count.
                    return this.ProtectedGetAttributeInt32(3);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
                }
            }
        }
        
        /// <summary>
        ///  formatted value
        /// </summary>
        /// This property is of type String.
        public string StringValue
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeString(4);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
                }
            }
        }
        
        /// <summary>
        ///  value of constant
        /// </summary>
        /// This property is of type Int64.
        public long Value
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Int64 in slot 5; StringValue in slot 4 holds the formatted text, and the two
                    // are written separately.
                    return this.ProtectedGetAttributeInt64(5);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
                }
            }
        }
        #endregion IConstantData attributes

    }

}
