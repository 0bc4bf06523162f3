/*
 * Maps one Int32 attribute, slot 0 of the wrapped core object's fixed attribute set, to the
 * BRIVOBEX_UID property of IExpressionData, reading it inside a read-state scope and writing it
 * through the base class's state-handling setter.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using System;

    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// Built only through the internal constructor, which binds the wrapper to the core object and
    /// the attribute set id given to FixedAttributeSet.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IExpressionDataImplementation : FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IExpressionData
    {
        #region private ctor / implementation

        // internal ctor - called by generated code only
        internal IExpressionDataImplementation(ICoreObject myCoreObject)
            : base(myCoreObject, (AttributeSetId)2241032) // AttributesetId
        { }

        #endregion private ctor / implementation

        #region IExpressionData attributes
        /// <summary>
        ///  brivobexUid of initialization 
        /// </summary>
        /// This property is of type Int32.
        public int BRIVOBEX_UID
        {
            get
            {
                // Disposing the read scope happens on every exit from the block, including an
                // exception from the attribute read.
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeInt32(0);
                }
            }
            set
            {
                {
                    // Writes slot 0, matching the getter; no read scope is opened here, the call
                    // goes straight to the base class.
                    this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
                }
            }
        }
        #endregion IExpressionData attributes

    }

}
