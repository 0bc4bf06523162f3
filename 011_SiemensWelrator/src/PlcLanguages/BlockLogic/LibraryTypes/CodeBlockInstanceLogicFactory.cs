namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    using Welrator.PlcLanguages.Utilities;

    /// <summary>
    /// Represents the business logic object factory for <see cref="IECPLObject"/> with a <see cref="ILibraryInstanceObject"/>.
    /// </summary>
    public class CodeBlockInstanceLogicFactory : Automation.CommonServices.Library.BusinessLogic.ByCopyInstanceLogicFactory
    {
        /// <summary>
        /// Creates a <see cref="IECPLObject"/> with a <see cref="ILibraryInstanceObject"/>.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>The library object.</returns>
        protected override Automation.CommonServices.Library.IByCopyInstanceObject CreateInstanceLogic(Automation.ObjectFrame.ICoreObject coreObject)
        {
            // The result stays null unless the object type is enabled.
            CodeBlockInstanceLogicObject cbilobj = null;

            // For a core object whose type is not enabled, no instance logic is created and null
            // is returned to the base factory.
            if (LibraryTypeHelperFacade.Instance.EnabledCoreObjectType(coreObject))
            {
                // The instance logic receives the shared facade and helper singletons.
                cbilobj = new CodeBlockInstanceLogicObject(coreObject, IecplUtilitiesFacade.Instance, ConsistencyCheckHelper.Instance, LibraryTypeHelperFacade.Instance);
            }

            return cbilobj;
        }
    }
}
