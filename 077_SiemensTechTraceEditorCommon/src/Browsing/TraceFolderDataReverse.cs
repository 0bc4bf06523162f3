/*
 * Customizes folder lookup for reverse data so that an offline target's folder is the first trace
 * folder data found for it.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.TechTrace.Editor.Common.Browsing
{
    internal class TraceFolderDataReverse : FolderDataReverse
    {
        protected override ICoreObject GetFolder(ICoreObject offlineTarget)
        {
            return TraceFolderHelper.GetFirstTraceFolderData(offlineTarget);
        }
    }
}
