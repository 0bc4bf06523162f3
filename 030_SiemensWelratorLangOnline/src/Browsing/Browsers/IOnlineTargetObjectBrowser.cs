/*
 * Returns the system data and force data folders below a browsable parent, and lets callers
 * request refreshes of system folders, online blocks and tag tables.
 */
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.Lang.Online.Browsing.Browsers
{
    internal interface IOnlineTargetObjectBrowser
    {
        IBrowsableCollection GetSystemDataFolder(IBrowsable parentElement);
        IBrowsableCollection GetForceDataFolder(IBrowsable parentElement);
        void RequestSystemFoldersUpdate(IBrowsable parentElement);
        void RequestOnlineBlocksUpdate(IBrowsable parentElement);
        void RequestOnlineTagTablesUpdate(IBrowsable parentElement);
    }
}
