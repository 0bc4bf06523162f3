/*
 * Holds the PROFINET attribute names used here as string constants whose values repeat their
 * names.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>Names of the PROFINET attributes the compile and the IE/PB link read and write (each name is its value).</summary>
    internal static class ObjectAttributes
    {
        /// <summary>
        /// Its values are the ones PNDCPBoundaryType lists for the PnDCPBoundary attribute.
        /// </summary>
        public const string PnDCPBoundary = "PnDCPBoundary";
        public const string PnDelayMeasurementSupported = "PnDelayMeasurementSupported";
        public const string PnDeviceId = "PnDeviceId";
        public const string PnDeviceLocalReductionRatioIePbLink = "PnDeviceLocalReductionRatioIePbLink";
        /// <summary>
        /// Same text as the literal that PortUtilityFacade.GetMediumDuplexDefaultValue reads from a
        /// port's type attributes.
        /// </summary>
        public const string PnEthernetMediumDuplex = "PnEthernetMediumDuplex";
        public const string PnFiberOptic = "PnFiberOptic";
        /// <summary>
        /// Pn.ATT.PnIoArUuid holds the same text.
        /// </summary>
        public const string PnIoArUuid = "PnIoArUuid";
        public const string PnIoDeviceLocalReductionRatio = "PnIoDeviceLocalReductionRatio";
        public const string PnIoFrameClass = "PnIoFrameClass";
        public const string PnIoUserAdjustedUpdTime = "PnIoUserAdjustedUpdTime";
        public const string PnIoUserAdjustedUpdTimeIePbLink = "PnIoUserAdjustedUpdTimeIePbLink";
        public const string PnIoWatchdogFactor = "PnIoWatchdogFactor";
        public const string PnIrtGenerateAdjustPreambleLengthV14 = "PnIrtGenerateAdjustPreambleLengthV14";
        public const string PnIrtPortSyncDomainBoundary = "PnIrtPortSyncDomainBoundary";
        /// <summary>
        /// CheckSyncDifferenceInputData reads this name as a literal and counts only a value of
        /// exactly 3 as RT sync support.
        /// </summary>
        public const string PnIrtSupportedSyncProtocols = "PnIrtSupportedSyncProtocols";
        public const string PnIrtUsingShortPreamble = "PnIrtUsingShortPreamble";
        public const string PnNameOfStation = "PnNameOfStation";
        /// <summary>
        /// CheckSyncDifferenceInputData reads this name as a literal on the port, where any
        /// non-zero value ends the topology discovery.
        /// </summary>
        public const string PnPTPBoundary = "PnPTPBoundary";
        public const string PnPortDeactivated = "PnPortDeactivated";
        public const string PnStationNumber = "PnStationNumber";
        public const string PnSubslotNumber = "PnSubslotNumber";
        public const string PnVendorId = "PnVendorId";
        /// <summary>
        /// Each IePbLink name pairs with the same name without that suffix, and each is a separate
        /// attribute.
        /// </summary>
        public const string PnWatchdogFactorIePbLink = "PnWatchdogFactorIePbLink";
    }
}
