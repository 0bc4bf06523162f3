/*
 * Collects attribute names as internal const strings, each value spelled like its name, with the
 * fields sorted by name. As const fields their values are copied into each use when the code is
 * compiled, so editing a value means rebuilding the code that uses it.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>The names of the PROFINET attributes of the hardware configuration's objects.</summary>
    internal static class PnAttributes
    {
        internal const string AdvancedOptions = "AdvancedOptions";

        /// <summary>
        /// Differs from AdvancedOptions by its Parameter prefix and Menu suffix, and the two are
        /// separate names.
        /// </summary>
        internal const string ParameterAdvancedOptionsMenu = "ParameterAdvancedOptionsMenu";

        internal const string PnAllowOverwriteNoISupported = "PnAllowOverwriteNoISupported";

        internal const string PnAssetManagementSupported = "PnAssetManagementSupported";

        /// <summary>
        /// PnInstanceMrpRole and PnMrpRole further down are separate names, and swapping them
        /// changes which attribute is meant.
        /// </summary>
        internal const string PnInstanceMrpRole = "PnInstanceMrpRole";

        internal const string PnInstanceNumber = "PnInstanceNumber";

        internal const string PnIoAddressTailoring = "PnIoAddressTailoring";

        internal const string PnIoDeviceFSUPriority = "PnIoDeviceFSUPriority";

        internal const string PnIoIDevicePROFIEnergySupported = "PnIoIDevicePROFIEnergySupported";

        internal const string PnIoIOXSRequired = "PnIoIOXSRequired";

        internal const string PnIoInterfaceIsOptional = "PnIoInterfaceIsOptional";

        internal const string PnIoMachineTailoring = "PnIoMachineTailoring";

        internal const string PnIoOperatingMode = "PnIoOperatingMode";

        internal const string PnIoPrmBeginPrmEndSequenceSupported = "PnIoPrmBeginPrmEndSequenceSupported";

        internal const string PnIoProgrammablePeer = "PnIoProgrammablePeer";

        internal const string PnIoRedundantARSupported = "PnIoRedundantARSupported";

        internal const string PnIoSendClockFactor = "PnIoSendClockFactor";

        /// <summary>
        /// The two PnIoSharedDevice names share a prefix and differ only in AssignmentSupp against
        /// Supported.
        /// </summary>
        internal const string PnIoSharedDeviceAssignmentSupp = "PnIoSharedDeviceAssignmentSupp";

        internal const string PnIoSharedDeviceSupported = "PnIoSharedDeviceSupported";

        internal const string PnIoSuppStartupModes = "PnIoSuppStartupModes";

        internal const string PnIrtBandwidthLevel = "PnIrtBandwidthLevel";

        /// <summary>
        /// Mode and Type make two separate fragmentation names.
        /// </summary>
        internal const string PnIrtFragmentationMode = "PnIrtFragmentationMode";

        internal const string PnIrtFragmentationType = "PnIrtFragmentationType";

        internal const string PnIrtGenerateAdjustPreambleLengthV14 = "PnIrtGenerateAdjustPreambleLengthV14";

        /// <summary>
        /// Same base as the name above plus the _port suffix, while ObjectAttributes holds only the
        /// base name.
        /// </summary>
        internal const string PnIrtGenerateAdjustPreambleLengthV14_port = "PnIrtGenerateAdjustPreambleLengthV14_port";

        internal const string PnIrtMaxDfpFramesIOC = "PnIrtMaxDfpFramesIOC";

        internal const string PnIrtMaxSuppBwLevel = "PnIrtMaxSuppBwLevel";

        internal const string PnIrtMrpdSupported = "PnIrtMrpdSupported";

        internal const string PnIrtShortPreamble100MBitSupported = "PnIrtShortPreamble100MBitSupported";

        internal const string PnIrtSyncDomainExpertMode = "PnIrtSyncDomainExpertMode";

        /// <summary>
        /// NameConstants.PnIrtSyncRole holds the same text.
        /// </summary>
        internal const string PnIrtSyncRole = "PnIrtSyncRole";

        internal const string PnIsDefaultDomain = "PnIsDefaultDomain";

        /// <summary>
        /// PropertyConstants.PnIsochron holds the same text, so both name one string.
        /// </summary>
        internal const string PnIsochron = "PnIsochron";

        internal const string PnLLDPNoDSupported = "PnLLDPNoDSupported";

        internal const string PnMrpDomainMissingParticipants = "PnMrpDomainMissingParticipants";

        internal const string PnMrpManagerOutsideProject = "PnMrpManagerOutsideProject";

        internal const string PnMrpMaxInstances = "PnMrpMaxInstances";

        internal const string PnMrpRole = "PnMrpRole";

        internal const string PnMrpSupported = "PnMrpSupported";

        internal const string PnNRTFeedInLoadLimitationSupported = "PnNRTFeedInLoadLimitationSupported";

        internal const string PnPdevParametrizationDecentral = "PnPdevParametrizationDecentral";

        /// <summary>
        /// PnTcpKeepAlive ends the sorted order, so a new name keeps that order by taking its place
        /// among the others.
        /// </summary>
        internal const string PnTcpKeepAlive = "PnTcpKeepAlive";
    }
}
