/*
 * Reduces comparison results to a single equality verdict. The address result needs equal
 * addresses and CRCs plus at least one matching geo address, and the second overload also requires
 * equal base IDs and equal base ID CRCs.
 */
using System;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.F_AL
{
    public static class OnlineOfflineCompareResultEvaluator
    {
        public static Boolean HasFullOnlineOfflineEquality(IFailsafeNoDilOnlineOfflineAddressCompareResult compareResult)
        {
            return compareResult.AddressesAndCrcsAreEqual && compareResult.GeoAddressesAreEqual;
        }

        public static Boolean HasFullOnlineOfflineEquality(IFailsafeNoDilOnlineOfflineAddressCompareResult addressCompareResult, IFailsafeNoDilOnlineOfflineFBaseIdCompareResult baseIdCompareResult)
        {
            if (baseIdCompareResult == null)
            {
                // A missing base ID result counts as "not equal" instead of throwing.
                return false;
            }
            return addressCompareResult.AddressesAndCrcsAreEqual && addressCompareResult.GeoAddressesAreEqual && baseIdCompareResult.OnlineOfflineFBaseIdCrcAreEqual && baseIdCompareResult.OnlineOfflineFBaseIdAreEqual;
        }
    }
}
