/*
 * Nests attribute name constants by where they belong: Pn.ATT for the PROFINET attributes and
 * Pn.DMI.ControllerType.ATT for one attribute of the controller type. Each value repeats its name.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Constants.Pn
{
    /// <summary>The names of the PROFINET attributes the SDB generation reads and writes (ATT), and those of the device model's types (DMI).</summary>
    internal static class Pn
    {
        internal static class ATT
        {
            public const string PnIrtSignalDelayTime = "PnIrtSignalDelayTime";
            public const string PnIrtLineDelaySelection = "PnIrtLineDelaySelection";
            public const string PnPortNumber = "PnPortNumber";
            public const string PnIrtForwardingMode = "PnIrtForwardingMode";
            public const string PnIRTDataSdb2002 = "PnIRTDataSdb2002";
            public const string PnIrtSwitchActualBridgingDelay = "PnIrtSwitchActualBridgingDelay";
            public const string PnIrtPortTxDelay = "PnIrtPortTxDelay";
            public const string PnIrtPortRxDelay = "PnIrtPortRxDelay";
            public const string PnNetworkComponentDiagnosisSupported = "PnNetworkComponentDiagnosisSupported";
            /// <summary>
            /// ObjectAttributes.PnIoArUuid holds the same text, so either constant yields one
            /// string.
            /// </summary>
            public const string PnIoArUuid = "PnIoArUuid";
        }

        internal static class DMI
        {
            internal static class ControllerType
            {
                /// <summary>
                /// It is reached by its full path Pn.DMI.ControllerType.ATT and is a different
                /// class from Pn.ATT.
                /// </summary>
                internal static class ATT
                {
                    public const string CirIsCapable = "CirIsCapable";
                }
            }
        }
    }
}
