namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    using Automation.CommonServices.Library;
    using Automation.ObjectFrame;
    using Welrator.PlcLanguages.Utilities;

    /// <summary>
    /// Represents the business logic object factory for <see cref="IECPLObject"/> with a <see cref="ILibraryTypeObject"/>.
    /// </summary>
    public class CodeBlockTypeLogicFactory : Automation.CommonServices.Library.BusinessLogic.ByCopyTypeLogicFactory
    {
        /// <summary>
        /// Creates a object with a <see cref="ILibraryTypeObject"/>.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>The library object.</returns>
        protected override IByCopyTypeObject CreateTypeLogic(ICoreObject coreObject)
        {
            // A type logic object is always created; unlike the instance factory, this factory
            // does not check whether the object type is enabled.
            return new CodeBlockTypeLogicObject(coreObject, IecplUtilitiesFacade.Instance);
        }
    }
}
