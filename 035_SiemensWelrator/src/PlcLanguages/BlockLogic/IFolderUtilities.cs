using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface containing folder related utilities.
    /// </summary>
    [PublicUse]
    public interface IFolderUtilities
    {
        /// <summary>
        /// Determines whether a folder of the given subtype can be created below the given parent.
        /// </summary>
        /// <param name="folderParent">The folder parent.</param>
        /// <param name="folderSubTypeIdentifier">The folder subtype identifier.</param>
        /// <returns>True if the folder can be created, false if not, null if undetermined.</returns>
        bool? CanCreateFolder(ICoreObject folderParent, string folderSubTypeIdentifier);
    }
}
