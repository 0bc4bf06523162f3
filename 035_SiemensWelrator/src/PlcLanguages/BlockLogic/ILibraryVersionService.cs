using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// This helper interface is used to expose IECPLExtension's ILibraryVersionService interface to other extension.
    /// </summary>
    [PublicUse]
    public interface ILibraryVersionService
    {
        /// <summary>
        /// Stores the libDisplayVersion for libary object's guid.
        /// </summary>
        /// <param name="controllerTarget">Controller Target.</param>
        /// <param name="libGuid">Library object's guid.</param>
        /// <param name="displayVersion">Library object's display version.</param>
        /// <param name="immediateFlush">Flush immediately.</param>
        void StoreLibDisplayVersionForLibGuid(ICoreObject controllerTarget, Guid libGuid, string displayVersion, bool immediateFlush);

        /// <summary>
        /// Occurs when IECPLVersionMembers table is changed.
        /// </summary>
        event EventHandler<LVSStorageChangedEventArgs> StorageChangedEvent;

        /// <summary>
        /// Gets the last time the LibraryversionService changed the lib versions.
        /// </summary>
        /// <param name="controllerTarget">the string for controller target</param>
        /// <returns>The last change.</returns>
        DateTime GetLastLibraryVersionChangeTime(ICoreObject controllerTarget);

        /// <summary>
        /// Gets the visualization library display version by library object's typeguid.
        /// If library object's visualizationmethod is disabled, return empty.
        /// If the library object is not exsited, return ***.
        /// </summary>
        /// <param name="controllerTarget">Controller Target.</param>
        /// <param name="libGuid">Library object's guid.</param>
        /// <returns>If visualization is enabled, return library object's visualization library display version.
        /// If library object does not contain the displayversion, return empty. 
        /// If the library object is not exsited, return ***.
        /// </returns>
        string GetVisualizationLibDisplayVersionByLibGuid(ICoreObject controllerTarget, Guid libGuid);

        /// <summary>
        /// Gets the stored element(i.e. library dependency) version guid by its typeguid.
        /// </summary>
        /// <param name="controllerTarget">Controller Target.</param>
        /// <param name="typeGuid">Element type guid.</param>
        /// <returns>The element version guid. Empty if no library is found.</returns>
        string GetStoredElementVersionGuidByTypeGuid(ICoreObject controllerTarget, Guid typeGuid);

        /// <summary>
        /// Gets the visualization element (i.e. dependency inside the library) display version by its typeguid.
        /// If element is not exsited, return ***.
        /// </summary>
        /// <param name="controllerTarget">Controller Target.</param>
        /// <param name="typeGuid">Element type guid.</param>
        /// <param name="libDisplayVersion">Library version.</param>
        /// <returns>The element version guid. Empty if typeguid is not exsited.</returns>
        string GetVisualizationElementDisplayVersionByTypeGuid(ICoreObject controllerTarget, Guid typeGuid, string libDisplayVersion);

        /// <summary>
        /// Checks the dependant elements for new element versions and displays a warning in case a element with a new version was added.
        /// </summary>
        /// <returns>Message that shown to user.</returns>
        string CheckDependantElementsForNewElementVersions();

        /// <summary>
        /// Gets available versions for identifier of an object.
        /// </summary>
        /// <param name="libGuid">The lib guid.</param>
        /// <param name="controllerTarget">The controller.</param>
        /// <returns>Identifier versions.</returns>
        string[] GetApplicableLibraryVersions(Guid libGuid, ICoreObject controllerTarget);

        /// <summary>
        /// Gets the library version for the language element.
        /// </summary>
        /// <param name="typeGuid">The type unique identifier.</param>
        /// <param name="controllerTarget">The controller target DB CoreObject.</param>
        /// <returns>
        /// library display version
        /// </returns>
        string GetLibVersion(Guid typeGuid, ICoreObject controllerTarget);
    }
}
