namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>The ids of the messages about update times the send clock does not allow or that were changed automatically.</summary>
    internal static class AutoErrorCodes
    {
        public const string CC_DEVICE_ERROR_UPDATE_TIME = "CC_DEVICE_ERROR_UPDATE_TIME";

        public const string CC_UPDATE_TIME_UNAVAILABLE_WITH_CURRENT_SENDCLOCK = "CC_UPDATE_TIME_UNAVAILABLE_WITH_CURRENT_SENDCLOCK";

        public const string CC_SLC_UPDATETIME_CHANGED_AUTOMATICALLY = "CC_SLC_UPDATETIME_CHANGED_AUTOMATICALLY";
    }
}
