namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using System;

    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// Attribute set 2241029 with seven slots, 0 to 6, mixing an array, an enum, Int64, three
    /// DateTimes and an Int32.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IBlockInterfaceInfoDataImplementation : FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IBlockInterfaceInfoData
    {
        #region private ctor / implementation

        // internal ctor - called by generated code only
        internal IBlockInterfaceInfoDataImplementation(ICoreObject myCoreObject)
            : base(myCoreObject, (AttributeSetId)2241029) // AttributesetId
        { }

        #endregion private ctor / implementation

        #region IBlockInterfaceInfoData attributes
        /// <summary>
        ///  block context
        /// </summary>
        /// This property is of type Siemens.Simatic.Lang.Model.Idents.ArrayOfBlockParameterInfos.
        public global::Siemens.Welrator.Lang.Model.Idents.ArrayOfBlockParameterInfos BlockParameterInfos
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // The cast to ArrayOfBlockParameterInfos fails if slot 0 holds a different
                    // type, and a null stored value comes back as null.
                    return (global::Siemens.Welrator.Lang.Model.Idents.ArrayOfBlockParameterInfos)this.ProtectedGetAttribute(0);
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
        ///  Local, logical or chip local block
        /// </summary>
        /// This property is of type Siemens.Simatic.Lang.Model.Idents.BlockType.
        public global::Siemens.Welrator.Lang.Model.Idents.BlockType BlockType
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // The enum is stored as Int32 and cast back, so unknown numbers come through
                    // as BlockType values with no name.
                    return (global::Siemens.Welrator.Lang.Model.Idents.BlockType)this.ProtectedGetAttributeEnumInt32(1);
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
        ///  Flag if block object has newer structure than interface info, a reload of the interface information is necessary
        /// </summary>
        /// This property is of type Int64.
        public long CreationId
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // CreationId is kept as Int64 in slot 2; writing a value of another width
                    // would not match this typed read.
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
        ///  the modify state of the underlying interface structure
        /// </summary>
        /// This property is of type System.DateTime.
        public System.DateTime InterfaceModified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Slots 3, 4 and 5 are three separate DateTime attributes; their order ties
                    // each property to its stored modify stamp.
                    return this.ProtectedGetAttributeDateTime(3);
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
        ///  the modify state of the underlying interface parameters
        /// </summary>
        /// This property is of type System.DateTime.
        public System.DateTime ParameterModified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeDateTime(4);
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
        ///  the modify state of the underlying interface structure
        /// </summary>
        /// This property is of type System.DateTime.
        public System.DateTime StructureModified
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeDateTime(5);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
                }
            }
        }
        
        /// <summary>
        ///  the refId to the type operand
        /// </summary>
        /// This property is of type Int32.
        public int TypeOperandRefId
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Slot 6 is the last attribute in this set; adding an attribute means using
                    // the next free index, 7.
                    return this.ProtectedGetAttributeInt32(6);
                }
            }
            set
            {
                {
                    this.ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
                }
            }
        }
        #endregion IBlockInterfaceInfoData attributes

    }

}
