/*
 * Keeps, as constants, the attribute names the PROFINET IO interface code passes to attribute
 * access, so all of its uses share one spelling.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>Names of the PROFINET attributes the IO interface reads and writes (each name is its value).</summary>
    internal static class DbAttributes
    {
        public const string CirFreeze = "CirFreeze";
        public const string NodeNameUI = "NodeNameUI";
        public const string PnInterfaceNumber = "PnInterfaceNumber";
        public const string PnIoArRecordSupported = "PnIoArRecordSupported";
        /// <summary>
        /// Has the same text as PnCentralInterface.s_PnIoSendClockFactor, so both constants name
        /// one attribute.
        /// </summary>
        public const string PnIoSendClockFactor = "PnIoSendClockFactor";
        public const string PnIoUseRsiProtocol = "PnIoUseRsiProtocol";
        public const string PnIrtSendClockSynchronizationMode = "PnIrtSendClockSynchronizationMode";
        public const string PnNRTFeedInLoadLimitationActivated = "PnNRTFeedInLoadLimitationActivated";
        public const string PnNRTFeedInLoadLimitationSupported = "PnNRTFeedInLoadLimitationSupported";
        public const string PositionNumber = "PositionNumber";
    }
}
