/*
 * Exposes slot 0 of the core object's fixed attribute set, an Int32, as the SimaticStorageRefId
 * property of IAddressData.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using System;

    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// Instances come only from the internal constructor, which hands the core object and a fixed
    /// attribute set id to FixedAttributeSet; slot indexes below count inside that set.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IAddressDataImplementation : FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IAddressData
    {
        #region private ctor / implementation

        // internal ctor - called by generated code only
        internal IAddressDataImplementation(ICoreObject myCoreObject)
            : base(myCoreObject, (AttributeSetId)2241027) // AttributesetId
        { }

        #endregion private ctor / implementation

        #region IAddressData attributes
        /// <summary>
        ///  id to simatic storage
        /// </summary>
        /// This property is of type Int32.
        public int SimaticStorageRefId
        {
            get
            {
                // The scope from StateEnterForRead is disposed when the using block ends, even if
                // the read throws.
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeInt32(0);
                }
            }
            set
            {
                {
                    // Must use the same slot index as the getter, or reads and writes go to
                    // different attributes.
                    this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
                }
            }
        }
        #endregion IAddressData attributes

    }

}
