namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using System;

    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// Attribute set 2241028: slot 0 holds an ArrayOfUInt path, and slots 1 and 2 hold Int32
    /// reference ids.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IAlarmDataImplementation : FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IAlarmData
    {
        #region private ctor / implementation

        // internal ctor - called by generated code only
        internal IAlarmDataImplementation(ICoreObject myCoreObject)
            : base(myCoreObject, (AttributeSetId)2241028) // AttributesetId
        { }

        #endregion private ctor / implementation

        #region IAlarmData attributes
        /// <summary>
        ///  the path (sequence of IDs) to the block parameter.
        /// </summary>
        /// This property is of type Siemens.Simatic.Lang.Model.Idents.ArrayOfUInt.
        public global::Siemens.Welrator.Lang.Model.Idents.ArrayOfUInt BlockParameterInfoIdPath
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // The cast throws if slot 0 holds anything other than an ArrayOfUInt; a null
                    // stored value passes through as null.
                    return (global::Siemens.Welrator.Lang.Model.Idents.ArrayOfUInt)this.ProtectedGetAttribute(0);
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
        ///  the refID to the FB-Block of the ujnderlying alarm definition.
        /// </summary>
        /// This property is of type Int32.
        public int FbBlockRefId
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Slot 1 is read as Int32 here and written as int in the setter, so the getter
                    // and setter types must stay matched.
                    return this.ProtectedGetAttributeInt32(1);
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
        ///  the refID to the alarm-instance.
        /// </summary>
        /// This property is of type Int32.
        public int InstanceRefID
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
                {
                    this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
                }
            }
        }
        #endregion IAlarmData attributes

    }

}
