namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using System;

    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// Attribute set 2241038: a DateTime, three bools and an Int32 in slots 0 to 4.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IDBBlockDataImplementation : FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IDBBlockData
    {
        #region private ctor / implementation

        // internal ctor - called by generated code only
        internal IDBBlockDataImplementation(ICoreObject myCoreObject)
            : base(myCoreObject, (AttributeSetId)2241038) // AttributesetId
        { }

        #endregion private ctor / implementation

        #region IDBBlockData attributes
        /// <summary>
        ///  the modify state of the underlying interface structure
        /// </summary>
        /// This property is of type System.DateTime.
        public System.DateTime InterfaceModified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeDateTime(0);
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
        ///  whether the block is retained
        /// </summary>
        /// This property is of type System.Boolean.
        public System.Boolean NonRetain
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // The NonRetain flag is read from slot 1, although the summary above speaks of
                    // the block being retained.
                    return this.ProtectedGetAttributeBool(1);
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
        ///  whether the block is readonly
        /// </summary>
        /// This property is of type System.Boolean.
        public System.Boolean ReadOnly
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
                {
                    this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
                }
            }
        }
        
        /// <summary>
        ///  the refid for underlying type
        /// </summary>
        /// This property is of type Int32.
        public int RefIdRefType
        {
            get
            {
                using (this.StateEnterForRead())
                {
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
        ///  whether this DB is linked to a specific FB object
        /// </summary>
        /// This property is of type System.Boolean.
        public System.Boolean Unlinked
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // The Unlinked flag is in slot 4, separate from RefIdRefType in slot 3.
                    return this.ProtectedGetAttributeBool(4);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
                }
            }
        }
        #endregion IDBBlockData attributes

    }

}
