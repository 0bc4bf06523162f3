using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// Interface for offline model going online.
    /// </summary>
    internal interface IOfflineService
    {
        /// <summary>
        /// Determines whether the offline model is in compare mode.
        /// </summary>
        bool IsTargetInCompareMode(ISwControllerTarget offlineTarget);

        /// <summary>
        /// Determines whether the offline model is going online.
        /// </summary>
        bool IsTargetOnline(ISwControllerTarget offlineTarget);
    }
}
