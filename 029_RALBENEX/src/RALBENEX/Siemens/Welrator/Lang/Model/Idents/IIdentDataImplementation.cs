namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using System;

    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// Attribute set 2241035: bool, int array, Int64 state, string name, Int32 ref id and enum
    /// scope, in slots 0 to 5.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IIdentDataImplementation : FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IIdentData
    {
        #region private ctor / implementation

        // internal ctor - called by generated code only
        internal IIdentDataImplementation(ICoreObject myCoreObject)
            : base(myCoreObject, (AttributeSetId)2241035) // AttributesetId
        { }

        #endregion private ctor / implementation

        #region IIdentData attributes
        /// <summary>
        ///  identifier has safe technology flag as for F-Ident
        /// </summary>
        /// This property is of type System.Boolean.
        public System.Boolean Failsafe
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
        ///  part ID array of dependencies
        /// </summary>
        /// This property is of type Siemens.Simatic.Lang.Model.Idents.ArrayOfInt.
        public global::Siemens.Welrator.Lang.Model.Idents.ArrayOfInt IdentDependencies
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // The dependencies are part IDs, so each must match an existing PartID for the
                    // dependency to resolve.
                    return (global::Siemens.Welrator.Lang.Model.Idents.ArrayOfInt)this.ProtectedGetAttribute(1);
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
        ///  reference kind of identifier/state word, it says what kind and state lies in r/w area
        /// </summary>
        /// This property is of type Int64.
        public long IdentState
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // IdentState is a 64-bit state word read as a whole; the getter does not
                    // decode its individual bits.
                    return this.ProtectedGetAttributeInt64(2);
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
        ///  identifier name
        /// </summary>
        /// This property is of type String.
        public string Name
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeString(3);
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
        ///  RefId in LIC
        /// </summary>
        /// This property is of type Int32.
        public int RefId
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
                {
                    this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
                }
            }
        }
        
        /// <summary>
        ///  Scope of the variable which state the corresponding identifier describes. An identifier with scope global applies for the entire project, whereas with local scope the identifier only applies to a certain block and with /s7p_idt/scope_unknown the scope can not be determined (e.g. if variable was not updated by connected S7 line)
        /// </summary>
        /// This property is of type Siemens.Simatic.Lang.Model.Idents.OperandScope.
        public global::Siemens.Welrator.Lang.Model.Idents.OperandScope Scope
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // The scope enum is stored as Int32; unknown numbers are cast through without
                    // a check.
                    return (global::Siemens.Welrator.Lang.Model.Idents.OperandScope)this.ProtectedGetAttributeEnumInt32(5);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
                }
            }
        }
        #endregion IIdentData attributes

    }

}
