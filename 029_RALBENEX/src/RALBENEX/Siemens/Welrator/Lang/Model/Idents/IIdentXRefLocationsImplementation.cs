/*
 * Exposes IdentXRefLocationsArray, the value stored in slot 0 of the core object's fixed attribute
 * set, as an ArrayOfXRefLocations; reads use the untyped attribute getter plus a cast, writes go
 * through the base class's state-handling setter.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// Only the internal constructor creates instances; it gives FixedAttributeSet the core object
    /// and the attribute set id whose slot 0 holds the array.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IIdentXRefLocationsImplementation : FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IIdentXRefLocations
    {
        #region private ctor / implementation

        // internal ctor - called by generated code only
        internal IIdentXRefLocationsImplementation(ICoreObject myCoreObject)
            : base(myCoreObject, (AttributeSetId)2241036) // AttributesetId
        { }

        #endregion private ctor / implementation

        #region IIdentXRefLocations attributes
        /// <summary>
        ///  array of data defining the xref
        /// </summary>
        /// This property is of type Siemens.Simatic.Lang.Model.Idents.ArrayOfXRefLocations.
        public global::Siemens.Welrator.Lang.Model.Idents.ArrayOfXRefLocations IdentXRefLocationsArray
        {
            get
            {
                // Holding the read scope across the fetch and cast; disposal ends it even when
                // either throws.
                using (this.StateEnterForRead())
                {
                    // ProtectedGetAttribute returns object, so the value is cast; a stored value
                    // of another type makes this cast throw.
                    return (global::Siemens.Welrator.Lang.Model.Idents.ArrayOfXRefLocations)this.ProtectedGetAttribute(0);
                }
            }
            set
            {
                {
                    // Stores into slot 0, the slot the getter reads and casts.
                    this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
                }
            }
        }
        #endregion IIdentXRefLocations attributes

    }

}
