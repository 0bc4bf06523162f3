using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
    using Siemens.Welrator.Lang.Platform.DOLExternal;
    using Siemens.Welrator.Lang.Platform.DOLExternal.Families;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    /// <summary>
    /// Interface for library resources, which have to be provided by SystemKnowHow.
    /// </summary>
    public interface ISysLibResourceManagerInternal
    {
        /// <summary>
        /// Looks up a library type by version id.
        /// </summary>
        /// <param name="versionId">Version id of the library master copy witch you want to look up</param>
        ICoreObject LookupLibTypeByVersionId(PlcLibElementVersionId versionId);

        /// <summary>
        /// Acquires all children of a library part.
        /// </summary>
        /// <param name="pi">The part to acquire the children from.</param>
        ICoreObject[] GetTypeCoreObjectCollFromLib(Siemens.Welrator.PlcLanguages.PLInternal.PlcLibraryPartInformation pi);

        /// <summary>
        /// Gets a specified OB from a system library
        /// </summary>
        /// <param name="number">The block number of OB</param>
        /// <param name="classic">If it's a classic controller or not</param>
        /// <returns>OB core object</returns>
        ICoreObject GetOBCoreObjectFromLib(int number, bool classic);

        /// <summary>
        /// Determines in which PlcFamily the library member with the specified libraryName belongs to.
        /// </summary>
        /// <param name="controllerTarget">The controller target to compare.</param>
        /// <returns>The appropriate PlcFamily</returns>
        string GetLibraryPLCFamily(ICoreObject controllerTarget);

        /// <summary>
        /// Acquires the <see cref="ICoreObject"/>s of all documentsystem libraries.
        /// </summary>
        /// <returns>Returns the contexts of all documentsystem libraries.</returns>
        IEnumerable<ICoreContext> GetDocumentSystemLibraryContexts();
    }
}
