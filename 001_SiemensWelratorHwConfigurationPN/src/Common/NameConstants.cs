/*
 * Holds PROFINET attribute names as string constants, each value spelled exactly like its name, so
 * a changed value makes every user of the constant ask for a different attribute.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>Names of the PROFINET attributes the attribute utility reads (each name is its value).</summary>
    internal static class NameConstants
    {
        public const string PnAddressMappingNumber = "PnAddressMappingNumber";
        public const string PnAlarmFilter = "PnAlarmFilter";
        public const string PnFrameDataIdentifier = "PnFrameDataIdentifier";
        public const string PnIDeviceUseSubslot = "PnIDeviceUseSubslot";
        /// <summary>
        /// Differs from the next name only by the Controller part, and the two name different
        /// attributes.
        /// </summary>
        public const string PnIoControllerPdevCombinedObjectSupported = "PnIoControllerPdevCombinedObjectSupported";
        public const string PnIoPdevCombinedObjectSupported = "PnIoPdevCombinedObjectSupported";
        public const string PnIoSuppFrameClass = "PnIoSuppFrameClass";
        /// <summary>
        /// The four PnIoSuppRR names combine RR12 or RR3 with Pow2 or NonPow2, and each is a
        /// separate attribute name.
        /// </summary>
        public const string PnIoSuppRR12NonPow2 = "PnIoSuppRR12NonPow2";
        public const string PnIoSuppRR12Pow2 = "PnIoSuppRR12Pow2";
        public const string PnIoSuppRR3NonPow2 = "PnIoSuppRR3NonPow2";
        public const string PnIoSuppRR3Pow2 = "PnIoSuppRR3Pow2";
        public const string PnIoSuppSCF12 = "PnIoSuppSCF12";
        public const string PnIrtMrpdRedundancyLevel = "PnIrtMrpdRedundancyLevel";
        /// <summary>
        /// PnAttributes.PnIrtSyncRole holds the same text, so both constants name one attribute.
        /// </summary>
        public const string PnIrtSyncRole = "PnIrtSyncRole";
        public const string PnIsObFilterActivated = "PnIsObFilterActivated";
        public const string PnTimeSyncOverPtcpRole = "PnTimeSyncOverPtcpRole";
    }
}
