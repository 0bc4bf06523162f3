using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Features;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The offline target info data provider
    /// </summary>
    public interface IOfflineTargetInfoDataProviderFactory
    {
        /// <summary>
        /// Builds a provider for an offline target, which does not need a connection.
        /// </summary>
        ITargetInfoDataProvider CreateTargetInfoDataProvider(ICoreObject offlineTarget);
    }
}
