using Siemens.Automation.CommonServices.Library;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// This files provides the member to create specific version objects.
    /// </summary>
    public interface ILibraryTypeVersionCreator 
    {
        /// <summary>
        /// Creates the version object.
        /// </summary>
        /// <param name="typeObject">The type object.</param>
        /// <param name="versionNumber">The version number.</param>
        /// <returns></returns>
        IVersionObject CreateVersionCoreObject(ITypeObject typeObject, LibraryVersion versionNumber);

    }
}
