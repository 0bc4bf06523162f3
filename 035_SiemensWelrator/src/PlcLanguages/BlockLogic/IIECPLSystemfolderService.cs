using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for handling system folders.
    /// </summary>
    [PublicUse]
    public interface IIECPLSystemfolderService
    {
        /// <summary>
        /// Gets the root folder of the system blocks.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <returns>The root folder.</returns>
        ICoreObject GetSystemblocksRootfolder(ICoreObject controllerTarget);

        /// <summary>
        /// Gets the system folder.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="folderIdentifiers">The folder identifiers.</param>
        /// <returns>The system folder.</returns>
        ICoreObject GetSystemfolder(ICoreObject controllerTarget, string folderIdentifiers);

        /// <summary>
        /// Deletes the system folder.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="folderIdentifiers">The folder identifiers.</param>
        /// <param name="flags">The deletion flags.</param>
        void DeleteSystemfolder(ICoreObject controllerTarget, string folderIdentifiers, DeletionFlags flags);

        /// <summary>
        /// Deletes unused elements of the system folder.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="subtypeIdentifier">The subtype identifier.</param>
        /// <param name="deleteSystemfolder">Whether the system folder is deleted too.</param>
        void DeleteUnusedSystemfolderElements(ICoreObject controllerTarget, string subtypeIdentifier, bool deleteSystemfolder);

        /// <summary>
        /// Deletes unused elements of the system folder.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="folderIdentifiers">The folder identifiers.</param>
        void DeleteUnusedSystemfolderElements(ICoreObject controllerTarget, string folderIdentifiers);
    }
}
