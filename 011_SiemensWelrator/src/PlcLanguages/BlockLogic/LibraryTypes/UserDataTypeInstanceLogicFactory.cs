namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    using Automation.CommonServices.Library;
    using Automation.ObjectFrame;
    using Welrator.PlcLanguages.Utilities;

    /// <summary>
    /// Represents the business logic object factory for user data type <see cref="IECPLObject"/> with a <see cref="ILibraryInstanceObject"/>.
    /// </summary>
    public class UserDataTypeInstanceLogicFactory : Automation.CommonServices.Library.BusinessLogic.ByCopyInstanceLogicFactory
    {
        /// <summary>
        /// Creates a user data type <see cref="IECPLObject"/> with a <see cref="ILibraryInstanceObject"/>.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>The library object.</returns>
        protected override IByCopyInstanceObject CreateInstanceLogic(ICoreObject coreObject)
        {
            // The result stays null unless the user data type is enabled.
            UserDataTypeInstanceLogicObject udtilobj = null;

            // For a core object whose type is not enabled, no instance logic is created and null
            // is returned to the base factory.
            if (LibraryTypeHelperFacade.Instance.EnabledCoreObjectType(coreObject))
            {
                // The instance logic receives the same shared singletons as the code block
                // instance factory.
                udtilobj = new UserDataTypeInstanceLogicObject(coreObject, IecplUtilitiesFacade.Instance, ConsistencyCheckHelper.Instance, LibraryTypeHelperFacade.Instance);
            }

            return udtilobj;
        }
    }
}
