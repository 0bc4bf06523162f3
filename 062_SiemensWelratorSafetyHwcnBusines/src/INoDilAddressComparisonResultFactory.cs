using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies;
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic
{
    /// <summary>
    /// Creates online/offline comparison results, either empty or wrapping a given FAL comparison.
    /// </summary>
    internal interface INoDilAddressComparisonResultFactory : INoDilFactoryBase
    {
        /// <summary>
        /// Returns an unspecified <see cref="IFailsafeNoDilOnlineOfflineAddressCompareResult" /> element
        /// </summary>
        IFailsafeNoDilOnlineOfflineAddressCompareResult CreateOnlineOfflineAddressCompareResult();

        /// <summary>
        /// Returns a specified <see cref="IOnlineOfflineComparisonResult" /> element containing the <see cref="IOnlineOfflineComparisonResult" />.
        /// </summary>
        IFailsafeNoDilOnlineOfflineAddressCompareResult CreateOnlineOfflineAddressCompareResult(IOnlineOfflineComparisonResult result);

        /// <summary>
        /// Returns an unspecified F-BaseId comparison item used to compare the F-BaseId of a module
        /// </summary>
        IFailsafeNoDilOnlineOfflineFBaseIdCompareResult CreateOnlineOfflineFBaseIdCompareResult();

        /// <summary>
        /// Returns a F-BaseId comparison item, used to compare the F-BaseId of a module
        /// </summary>
        IFailsafeNoDilOnlineOfflineFBaseIdCompareResult CreateOnlineOfflineFBaseIdCompareResult(IOnlineOfflineFBaseIdComparisonResult baseIdResults);
    }
}
