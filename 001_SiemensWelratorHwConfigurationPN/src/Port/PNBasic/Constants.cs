/*
 * Holds the port attribute names as compile-time string constants, listed in ordinal order of
 * their values, so PnPTPBoundary comes before PnPortAutoNegotiation.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic
{
    /// <summary>
    /// Names of the port and interface attributes the port's property adapters read and write (each the
    /// attribute's name as the model stores it, without the s_ prefix).
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Each const value is copied into the code that uses it at compile time, so a changed
        /// value takes effect only where that code is rebuilt. A misspelt value still compiles and
        /// addresses a different or missing attribute.
        /// </summary>
        internal const string s_PnDCPBoundary = "PnDCPBoundary";

        internal const string s_PnEthernetMediumDuplex = "PnEthernetMediumDuplex";

        internal const string s_PnFiberOptic = "PnFiberOptic";

        internal const string s_PnIoSharedDeviceSupported = "PnIoSharedDeviceSupported";

        internal const string s_PnIrtLineDelaySelection = "PnIrtLineDelaySelection";

        internal const string s_PnIrtLineLength = "PnIrtLineLength";

        internal const string s_PnIrtPortSyncDomainBoundary = "PnIrtPortSyncDomainBoundary";

        internal const string s_PnIrtSignalDelayTime = "PnIrtSignalDelayTime";

        internal const string s_PnIsMultipleConnectable = "PnIsMultipleConnectable";

        internal const string s_PnIsMultipleConnectionEnabled = "PnIsMultipleConnectionEnabled";

        internal const string s_PnLinkStateDiagnosis = "PnLinkStateDiagnosis";

        internal const string s_PnMrpIsDefaultRingPort = "PnMrpIsDefaultRingPort";

        internal const string s_PnMrpIsSelectedRingPort = "PnMrpIsSelectedRingPort";

        internal const string s_PnMrpRole = "PnMrpRole";

        internal const string s_PnMrpSupportsRingConfig = "PnMrpSupportsRingConfig";

        internal const string s_PnNameExtension = "PnNameExtension";

        /// <summary>
        /// Sorts ahead of the PnPort entries because ordinal comparison puts uppercase 'T' before
        /// lowercase 'o'.
        /// </summary>
        internal const string s_PnPTPBoundary = "PnPTPBoundary";

        internal const string s_PnPortAutoNegotiation = "PnPortAutoNegotiation";

        internal const string s_PnPortDeactivated = "PnPortDeactivated";
    }
}
