namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    using Automation.CommonServices.Library.Support.Type;
    using Automation.ObjectFrame;
    using Utilities;

    /// <summary>
    /// Code block type logic object.
    /// </summary>
    public class CodeBlockTypeLogicObject : IECPLByCopyTypeLogicObject
    {
        /// <summary>
        /// Ctr.
        /// </summary>
        /// <param name="coreObject">The associated core object.</param>
        /// <param name="iecplFacade">The IECPL facade.</param>
        public CodeBlockTypeLogicObject(ICoreObject coreObject, IIecplFacade iecplFacade)
            : base(coreObject, iecplFacade)
        {
        }

        /// <inheritdoc />
        protected override ITypeSupportProvider GetTypeSupportProvider()
        {
            // A new provider is created on each call and bound to this type object.
            return new CodeBlockTypeSupportProvider(this);
        }
    }
}
