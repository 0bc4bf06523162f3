/*
 * Turns F_AL comparison results into a module's no-DIL online/offline compare results: one kind
 * for addresses and CRCs, one for the F-BaseId. Each kind has a parameterless overload that
 * returns a default-constructed result, and an overload that copies the F_AL values across. When
 * the F_AL result passed in is null, that overload falls back to the parameterless one. The class
 * has a single instance, which GetComparisonResultFactory returns typed as object.
 */
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.F_AL;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic
{
    /// <summary>
    /// Creates the online/offline comparison results of a module: empty ones, or ones taken from the F_AL
    /// comparison of the addresses and CRCs (or of the F-BaseId).
    /// </summary>
    internal sealed class NoDilAddressComparisonResultFactory : INoDilAddressComparisonResultFactory
    {
        /// <summary>
        /// Created once when the type initializes; the private constructor keeps it the only
        /// instance the shown code creates.
        /// </summary>
        private static readonly NoDilAddressComparisonResultFactory s_Instance = new NoDilAddressComparisonResultFactory();

        private NoDilAddressComparisonResultFactory()
        {
        }

        /// <summary>The factory NoDilFactoryProvider hands out for INoDilAddressComparisonResultFactory.</summary>
        internal static object GetComparisonResultFactory()
        {
            // Returned as object rather than as the interface type, so a caller has to cast it
            // before use.
            return s_Instance;
        }

        public IFailsafeNoDilOnlineOfflineAddressCompareResult CreateOnlineOfflineAddressCompareResult()
        {
            return new FailsafeNoDilOnlineOfflineAddressCompareResult();
        }

        public IFailsafeNoDilOnlineOfflineAddressCompareResult CreateOnlineOfflineAddressCompareResult(IOnlineOfflineComparisonResult result)
        {
            // A null F_AL result gives the same empty result as the parameterless overload, never
            // null.
            if (result == null)
                return CreateOnlineOfflineAddressCompareResult();
            // AddressesAndCrcsAreEqual is derived and is true only when both flags are: equal
            // addresses with differing CRCs give true, false and false.
            return new FailsafeNoDilOnlineOfflineAddressCompareResult
            {
                AddressesAreEqual = result.OnlineOfflineAddressesEquality,
                CrcAreEqual = result.OnlineOfflineCrcEquality,
                AddressesAndCrcsAreEqual = result.OnlineOfflineAddressesEquality && result.OnlineOfflineCrcEquality,
                OnlineFSourceAddress = result.OnlineFSourceAddress,
                OfflineFSourceAddress = result.OfflineFSourceAddress,
                OnlineFDestinationAddress = result.OnlineFDestinationAddress,
                OfflineFDestinationAddress = result.OfflineFDestinationAddress,
                OnlineFParCrc = result.OnlineFParCrc,
                OfflineFParCrc = result.OfflineFParCrc
            };
        }

        public IFailsafeNoDilOnlineOfflineFBaseIdCompareResult CreateOnlineOfflineFBaseIdCompareResult()
        {
            return new FailsafeNoDilOnlineOfflineFBaseIdCompareResult();
        }

        public IFailsafeNoDilOnlineOfflineFBaseIdCompareResult CreateOnlineOfflineFBaseIdCompareResult(IOnlineOfflineFBaseIdComparisonResult baseIdResults)
        {
            // Null likewise falls back to an empty F-BaseId result instead of returning null.
            if (baseIdResults == null)
                return CreateOnlineOfflineFBaseIdCompareResult();
            // No combined flag is derived here; the id equality and the id CRC equality are copied
            // as they stand.
            return new FailsafeNoDilOnlineOfflineFBaseIdCompareResult
            {
                OnlineOfflineFBaseIdAreEqual = baseIdResults.OnlineOfflineFBaseIdEquality,
                OnlineOfflineFBaseIdCrcAreEqual = baseIdResults.OnlineOfflineFBaseIdCrcEquality,
                OnlineFBaseId = baseIdResults.OnlineFBaseId,
                OfflineFBaseId = baseIdResults.OfflineFBaseId,
                OnlineFBaseIdCrc = baseIdResults.OnlineFBaseIdCrc,
                OfflineFBaseIdCrc = baseIdResults.OfflineFBaseIdCrc
            };
        }
    }
}
