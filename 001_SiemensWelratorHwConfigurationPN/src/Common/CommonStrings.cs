/*
 * Collects the string names that the configuration upload uses for attributes, arguments and an
 * ACF, so that every writer shares one spelling.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>Attribute (Attr...), argument (Arg...) and ACF names the upload of a configuration writes.</summary>
    internal static class CommonStrings
    {
        /// <summary>
        /// This value is the constant's full name, unlike the Attr and Arg constants, whose values
        /// drop the prefix.
        /// </summary>
        public const string AcfSyncDomain = "AcfSyncDomain";
        /// <summary>
        /// This value equals AttributeIds.PositionNumber. The Arg prefix marks its use as an
        /// argument name, not a different string.
        /// </summary>
        public const string ArgPositionNumber = "PositionNumber";
        /// <summary>
        /// Each Attr value is its constant name without the Attr prefix. For example,
        /// AttrPnFiberOptic gives "PnFiberOptic".
        /// </summary>
        public const string AttrName = "Name";
        public const string AttrPnDCPBoundary = "PnDCPBoundary";
        public const string AttrPnEthernetMediumDuplex = "PnEthernetMediumDuplex";
        public const string AttrPnFiberOptic = "PnFiberOptic";
        public const string AttrPnIrtGenerateAdjustPreambleLengthV14 = "PnIrtGenerateAdjustPreambleLengthV14";
        public const string AttrPnIrtLineDelaySelection = "PnIrtLineDelaySelection";
        public const string AttrPnIrtLineLength = "PnIrtLineLength";
        public const string AttrPnIrtPortRxDelay = "PnIrtPortRxDelay";
        public const string AttrPnIrtPortSyncDomainBoundary = "PnIrtPortSyncDomainBoundary";
        public const string AttrPnIrtPortTxDelay = "PnIrtPortTxDelay";
        public const string AttrPnIrtSignalDelayMonitoringActivated = "PnIrtSignalDelayMonitoringActivated";
        public const string AttrPnIrtSignalDelayTime = "PnIrtSignalDelayTime";
        /// <summary>
        /// This value equals AttributeIds.PnIrtSyncRole, so both constants address the same
        /// attribute.
        /// </summary>
        public const string AttrPnIrtSyncRole = "PnIrtSyncRole";
        public const string AttrPnIsDefaultDomain = "PnIsDefaultDomain";
        public const string AttrPnLinkStateDiagnosis = "PnLinkStateDiagnosis";
        public const string AttrPnPTPBoundary = "PnPTPBoundary";
        public const string AttrPnPortAutoNegotiation = "PnPortAutoNegotiation";
        public const string AttrPnPortDeactivated = "PnPortDeactivated";
        public const string AttrPnPortSFPRxLossMonActive = "PnPortSFPRxLossMonActive";
        public const string AttrPnPortSFPThresholdMonActive = "PnPortSFPThresholdMonActive";
        public const string AttrPnPortSFPTxFaultMonActive = "PnPortSFPTxFaultMonActive";
    }
}
