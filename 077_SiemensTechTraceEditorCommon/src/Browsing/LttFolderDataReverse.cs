using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL;

namespace Siemens.TechTrace.Editor.Common.Browsing
{
    /// <summary>
    /// This class reverses Purpose (OfflineTarget) to <see cref="FolderObject"/>.
    /// Especially the <see cref="GetFolder(ICoreObject)"/>it's specialized to search
    /// the first LTT trace folder in the path of <paramref name="offlineTarget"/>.
    /// </summary>
    internal class LttFolderDataReverse : FolderDataReverse
    {
        /// <summary>
        /// Gets the first LTT trace folder containing <paramref name="offlineTarget"/>.
        /// </summary>
        /// <param name="offlineTarget">Object that is in a trace (part of).</param>
        /// <returns>First LTT trace folder.</returns>
        protected override ICoreObject GetFolder(ICoreObject offlineTarget)
        {
            // Folder lookup goes to the first LTT trace folder on the object's path instead of the
            // base implementation.
            return TraceFolderHelper.GetFirstLttFolder(offlineTarget);
        }
    }
}
