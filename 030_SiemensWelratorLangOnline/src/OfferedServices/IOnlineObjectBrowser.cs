/*
 * Declares the calls for reading the force data folder and the system data folder under a parent
 * element of an online target, and for asking for updates of that parent's system folders, online
 * blocks and online tag tables.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.OfferedServices
{
    /// <summary>
    /// The online object browser, as its users call it.
    /// </summary>
    public interface IOnlineObjectBrowser
    {
        /// <summary>
        /// Gives a folder collection for the parent element of this target, as does the system data
        /// call below.
        /// </summary>
        IBrowsableCollection GetForceDataFolder(ISwControllerTarget onlineTarget, IBrowsable parentElement);

        IBrowsableCollection GetSystemDataFolder(ISwControllerTarget onlineTarget, IBrowsable parentElement);

        void RequestSystemFoldersUpdate(ISwControllerTarget onlineTarget, IBrowsable parentElement);

        void RequestOnlineBlocksUpdate(ISwControllerTarget onlineTarget, IBrowsable parentElement);

        void RequestOnlineTagTablesUpdate(ISwControllerTarget onlineTarget, IBrowsable parentElement);
    }
}
