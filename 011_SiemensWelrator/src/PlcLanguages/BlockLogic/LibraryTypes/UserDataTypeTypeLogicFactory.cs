namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    using Automation.CommonServices.Library;
    using Automation.ObjectFrame;
    using Welrator.PlcLanguages.Utilities;

    /// <summary>
    /// Represents the business logic object factory for user data type <see cref="IECPLObject"/> with a <see cref="ILibraryTypeObject"/>.
    /// </summary>
    public class UserDataTypeTypeLogicFactory : Automation.CommonServices.Library.BusinessLogic.ByCopyTypeLogicFactory
    {
        /// <summary>
        /// Creates a user data type  object with a <see cref="ILibraryTypeObject"/>.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>The library object.</returns>
        protected override IByCopyTypeObject CreateTypeLogic(ICoreObject coreObject)
        {
            // A type logic object is always created; no check is made on whether the object type
            // is enabled.
            return new UserDataTypeTypeLogicObject(coreObject, IecplUtilitiesFacade.Instance);
        }
    }
}
