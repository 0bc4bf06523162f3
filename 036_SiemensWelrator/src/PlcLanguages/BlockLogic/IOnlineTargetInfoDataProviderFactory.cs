using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.Features;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// An factory interface for ITargetInfoDataProvider.
    /// Implementations should be exported to register itself as factory for this platform
    /// </summary>
    public interface IOnlineTargetInfoDataProviderFactory
    {
        /// <summary>
        /// Online targets are read over a live connection; card reader targets use a client session
        /// instead.
        /// </summary>
        ITargetInfoDataProvider CreateTargetInfoDataProvider(ICoreObject onlineTarget, Automation.OnlineAccess.OnlineInterface.IConnection connection);
        /// <summary>
        /// Same contract as the overload above, but fed from a card reader session.
        /// </summary>
        ITargetInfoDataProvider CreateTargetInfoDataProvider(ICoreObject cardReaderTarget, ClientSession clientSession);
    }
}
