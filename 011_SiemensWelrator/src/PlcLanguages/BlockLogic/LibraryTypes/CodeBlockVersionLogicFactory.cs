namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    using Automation.CommonServices.Library;
    using Automation.ObjectFrame;
    using Welrator.PlcLanguages.Utilities;
    using Welrator.PlcLanguages.Utilities.Toolbox.Extensions;


    /// <summary>
    /// Represents the business logic object factory for <see cref="IECPLObject"/> with a <see cref="ILibraryVersionObject"/>.
    /// </summary>
    public class CodeBlockVersionLogicFactory : Automation.CommonServices.Library.BusinessLogic.ByCopyVersionLogicFactory
    {
        /// <summary>
        /// Creates a object with a <see cref="ILibraryVersionObject"/>.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>The library object.</returns>
        protected override IByCopyVersionObject CreateVersionLogic(ICoreObject coreObject)
        {
            // A version logic object is always created with the shared singletons, with no check
            // on whether the object type is enabled.
            return new CodeBlockVersionLogicObject(coreObject, IecplUtilitiesFacade.Instance, ConsistencyCheckHelper.Instance, CoreExtensionFacade.Instance, LibraryTypeHelperFacade.Instance);
        }
    }
}
