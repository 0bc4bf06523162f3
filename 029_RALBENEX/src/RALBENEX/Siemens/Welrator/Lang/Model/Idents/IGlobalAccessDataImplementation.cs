/*
 * Backs the DBRefId property of IGlobalAccessData with the Int32 in slot 0 of the wrapped core
 * object's fixed attribute set, reading under a read-state scope and writing through the base
 * class's state-handling setter.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using System;

    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// Created only via the internal constructor, which ties the instance to one core object and
    /// one attribute set id.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IGlobalAccessDataImplementation : FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IGlobalAccessData
    {
        #region private ctor / implementation

        // internal ctor - called by generated code only
        internal IGlobalAccessDataImplementation(ICoreObject myCoreObject)
            : base(myCoreObject, (AttributeSetId)2241034) // AttributesetId
        { }

        #endregion private ctor / implementation

        #region IGlobalAccessData attributes
        /// <summary>
        ///  the refid to the DB
        /// </summary>
        /// This property is of type Int32.
        public int DBRefId
        {
            get
            {
                // The read scope is disposed when the block is left, whether by return or by
                // exception.
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeInt32(0);
                }
            }
            set
            {
                {
                    // Slot 0 here must stay equal to the getter's index, otherwise a written id
                    // would not be read back.
                    this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
                }
            }
        }
        #endregion IGlobalAccessData attributes

    }

}
