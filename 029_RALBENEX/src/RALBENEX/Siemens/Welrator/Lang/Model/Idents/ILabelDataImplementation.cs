/*
 * Maps the LabelId property of ILabelData onto the Int32 in slot 0 of the wrapped core object's
 * fixed attribute set, reading inside a read-state scope and writing through the base class's
 * state-handling setter.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using System;

    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// Built only through the internal constructor, which passes the core object and attribute set
    /// id on to FixedAttributeSet.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ILabelDataImplementation : FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.ILabelData
    {
        #region private ctor / implementation

        // internal ctor - called by generated code only
        internal ILabelDataImplementation(ICoreObject myCoreObject)
            : base(myCoreObject, (AttributeSetId)2241040) // AttributesetId
        { }

        #endregion private ctor / implementation

        #region ILabelData attributes
        /// <summary>
        ///  the label id
        /// </summary>
        /// This property is of type Int32.
        public int LabelId
        {
            get
            {
                // Leaving the using block, normally or by exception, disposes the read scope.
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeInt32(0);
                }
            }
            set
            {
                {
                    // Uses slot 0 like the getter; the three flags are passed unchanged to the
                    // base setter.
                    this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
                }
            }
        }
        #endregion ILabelData attributes

    }

}
