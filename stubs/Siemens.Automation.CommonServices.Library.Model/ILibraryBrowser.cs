// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Model interface ILibraryBrowser, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library.Model
{
    public interface ILibraryBrowser
    {
        /// <summary>The library's type of the guid; false when the library holds none.</summary>
        bool TryGetTypeByGuid(System.Guid typeGuid, out ITypeObject typeObject);

        /// <summary>The library's version of the guid; false when the library holds none.</summary>
        bool TryGetVersionByGuid(System.Guid versionGuid, out IVersionObject versionObject);

        /// <summary>The project library's type matching a system library type, copied into the project library when it holds none.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject FindOrCopyMatchingLegacyType(Siemens.Automation.ObjectFrame.ICoreObject libraryType);
    }
}
