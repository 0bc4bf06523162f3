using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.SwTarget.Internal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// internal extensions to the service.
    /// </summary>
    public interface ILibraryVersionServiceInternal : ILibraryVersionService
        
    {
        /// <summary>
        /// Stores the element version GUID for a given type GUID.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="typeGuid">The type GUID.</param>
        /// <param name="versionGuid">The version GUID.</param>
        /// <param name="immediateFlush">if set to <c>true</c> [immediate flush].</param>
        /// <returns></returns>
        bool StoreElementVersionGuidForTypeGuid(ICoreObject controllerTarget, Guid typeGuid, Guid versionGuid, bool immediateFlush);

        /// <summary>
        /// Stores the element version GUID for type GUID only if needed, e.g. different values get stored. 
        /// This method is needed to reduce DB2 table locking!
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="typeGuid">The type GUID.</param>
        /// <param name="versionGuid">The version GUID.</param>
        /// <param name="immediateFlush">if set to <c>true</c> [immediate flush].</param>
        /// <returns></returns>
        bool StoreElementVersionGuidForTypeGuidOnlyNeeded(ICoreObject controllerTarget, Guid typeGuid, Guid versionGuid, bool immediateFlush);


        /// <summary>
        /// Gets the installed library versions.
        /// </summary>
        /// <param name="libGuid">The library GUID.</param>
        /// <returns></returns>
        string[] GetInstalledLibraryVersions(Guid libGuid);


        /// <summary>
        /// Determines whether [version storage is allowed] [the specified controller target].
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <returns><c>true</c> if [version storage is allowed] [the specified controller target]; otherwise, <c>false</c>.</returns>
        bool VersionStorageIsAllowed(ICoreObject controllerTarget);


        /// <summary>
        /// Stores the element display version for a given type GUID.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="typeGuid">The type GUID.</param>
        /// <param name="displayVersion">The display version.</param>
        /// <param name="immediateFlush">if set to <c>true</c> [immediate flush].</param>
        void StoreElementDisplayVersionForTypeGuid(ICoreObject controllerTarget, Guid typeGuid, string displayVersion,
                                                  bool immediateFlush);
    }
}
