using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Online.Browsing.Browsers;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// Abstract factory to provide instances of the connection services.
    /// If you need a instance of another services, it can be created from this class.
    /// </summary>
    internal interface IConnectivityFactory
    {
        /// <summary>
        /// Returns a new connection service instance.
        /// </summary>
        /// <returns>A new connection service instance.</returns>
        IConnectionService LoadConnectionService();

        /// <summary>
        /// The OnlineTargetAccess provides a mechanism to subscribe to
        /// the event fired when the content of the target changes.
        /// </summary>
        /// <returns>The OnlineTargetAccess</returns>
        IOnlineTargetAccess GetOnlineTargetAccess(ISwControllerTarget onlineTarget);

        /// <summary>
        /// LoadClassicProgramBlocksBrowser provides an instance of IClassicProgramBlocksBrowser
        /// the responds to requests for the display of online classic blocks.
        /// </summary>
        /// <returns>The ClassicProgramBlocksBrowser</returns>
        IClassicProgramBlocksBrowser LoadClassicProgramBlocksBrowser(ISwControllerClassicTarget offlineTarget);
    }
}
