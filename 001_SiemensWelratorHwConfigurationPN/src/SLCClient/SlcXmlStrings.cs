/*
 * Central table of element names for the XML of the SLC bandwidth computation, covering controller
 * limits, send clock factors, frames, reduction ratios, proxies, exceptions and sync domain
 * settings. Each entry is a const string, so every reference is replaced by the literal at compile
 * time. XML names are case-sensitive, so changing any value changes what the program writes or can
 * read.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient
{
    internal static class SLCXmlStrings
    {
        /// <summary>
        /// String constants for XML tags of ComputeRtCyclicBandwidth calculating,
        /// transfer, reading and evaluating.
        /// </summary>
        internal const string SLCInputDataText = "SLCInputData";
        /// <summary>
        /// Controller limits follow: a distribution mode, frame and byte budgets per millisecond,
        /// and a separate RTC12 byte budget.
        /// </summary>
        internal const string ControllerText = "Controller";
        internal const string DistributionModeText = "DistributionMode";
        internal const string MaxFramesPerMsText = "MaxFramesPerMs";
        internal const string MaxBytesPerMsText = "MaxBytesPerMs";
        internal const string MaxRTC12BytesPerMsText = "MaxRTC12BytesPerMs";

        /// <summary>
        /// The plain, 12 and 3 variants are three distinct names, so each one is looked up on its
        /// own.
        /// </summary>
        internal const string SupportedSendClockFactorsText = "SupportedSendClockFactors";
        internal const string SupportedSendClockFactorsText12 = "SupportedSendClockFactors12";
        internal const string SupportedSendClockFactorsText3 = "SupportedSendClockFactors3";
        internal const string SendClockFactorText = "SendClockFactor";

        /// <summary>
        /// These two constants carry a PnIo prefix in C#, but their XML values have none, so
        /// searching the XML for the constant name finds nothing.
        /// </summary>
        internal const string PnIoScfAdaptionSupportedText = "ScfAdaptionSupported";
        internal const string PnIoScfAdaptionNonPow2SupportedText = "ScfAdaptionNonPow2Supported";
        internal const string IoSyncRoleText = "IoSyncRole";

        internal const string IoRatioText = "IoRatio";

        internal const string ResSyncCyclicBandwidthText = "ResSyncCyclicBandwidth";
        /// <summary>
        /// These two constants lack the Text suffix used elsewhere; their values equal their names.
        /// </summary>
        internal const string MaxIOCyclicBandwidth = "MaxIOCyclicBandwidth";
        internal const string HasSyncDomIRTFlex = "HasSyncDomIRTFlex";

        /// <summary>
        /// Frame data follows: possible send clock factors, bandwidth figures per frame class, then
        /// the fields of a single frame.
        /// </summary>
        internal const string FramesText = "Frames";
        internal const string PossibleSendClockFactorsText = "PossibleSendClockFactors";
        internal const string Class1BandwidthText = "Class1Bandwidth";
        internal const string Class2SyncBandwidthText = "Class2SyncBandwidth";
        internal const string Class2UnsyncBandwidthText = "Class2UnsyncBandwidth";
        internal const string Class3BandwidthText = "Class3Bandwidth";
        internal const string IRTBandwidthText = "IRTBandwidth";
        internal const string RTBandwidthText = "RTBandwidth";
        internal const string FrameText = "Frame";
        internal const string FrameIDText = "FrameID";
        /// <summary>
        /// Reduction ratio and phase each come as a device-local and a controller-local pair, each
        /// with its own element.
        /// </summary>
        internal const string PossibleReductionRatiosText = "PossibleReductionRatios";
        internal const string DeviceLocalReductionRatioText = "DeviceLocalReductionRatio";
        internal const string ControllerLocalReductionRatioText = "ControllerLocalReductionRatio";
        internal const string DeviceLocalPhaseText = "DeviceLocalPhase";
        internal const string ControllerLocalPhaseText = "ControllerLocalPhase";
        internal const string SequenceText = "Sequence";
        internal const string StationNoText = "StationNo";
        internal const string SlotNoText = "SlotNo";
        internal const string SubSlotNoText = "SubSlotNo";
        internal const string AddInfoText = "AddInfo";
        internal const string FrameTypeText = "FrameType";
        internal const string FrameDirectionText = "FrameDirection";
        internal const string FrameClassText = "FrameClass";
        internal const string FrameLengthText = "FrameLength";
        internal const string MinFrameIntervallText = "MinFrameIntervall";



        /// <summary>
        /// Per-device timing and role fields: update time mode, watchdog and data hold factors, the
        /// using-data flag, the I-device flag and the frame multiplier.
        /// </summary>
        internal const string UpdateTimeModeText = "UpdateTimeMode";
        internal const string WatchdogFactorText = "WatchdogFactor";
        internal const string DataHoldFactorText = "DataHoldFactor";
        internal const string HasUsingDataText = "HasUsingData";
        internal const string IsIDeviceText = "IsIDevice";
        internal const string FrameMultiplierText = "FrameMultiplier";

        internal const string IsDirectDataExchangeText = "IsDirectDataExchange";
        internal const string ProxyNumberText = "ProxyNumber";
        /// <summary>
        /// The list value is cased PNProxies while each item is PnProxy; since XML names are
        /// case-sensitive, both casings must stay exactly as written.
        /// </summary>
        internal const string PnProxiesText = "PNProxies";
        internal const string PnProxyText = "PnProxy";
        internal const string FixedPhaseNumberText = "FixedPhaseNumber";

        /// <summary>
        /// Reduction granularity plus the SuppRR names in Pow, NonPow, 12 and 3 forms, each a
        /// separate element.
        /// </summary>
        internal const string ReductionGranularityText = "ReductionGranularity";
        internal const string SuppRRPowText = "SuppRRPow";
        internal const string SuppRRNonPowText = "SuppRRNonPow";

        internal const string SuppRR12Text = "SuppRR12";
        internal const string SuppRR3Text = "SuppRR3";

        /// <summary>
        /// Names for an exception entry and its type.
        /// </summary>
        internal const string ExceptionText = "Exception";
        internal const string ExceptionTypeText = "ExceptionType";

        // Controller
        internal const string SwitchDepthText = "SwitchDepth";
        internal const string MinAutomaticUnsyncUpdateTimeText = "MinAutomaticUnsyncUpdateTime";
        internal const string BandwidthsForPhasesText = "BandwidthsForPhases";
        /// <summary>
        /// The value is the singular BandwidthForPhase, not the constant's plural name, so code
        /// must use the constant rather than retype its name.
        /// </summary>
        internal const string BandwidthsForPhaseText = "BandwidthForPhase";
        internal const string PhaseText = "Phase";
        internal const string InputBandwidthText = "InputBandwidth";
        internal const string OutputBandwidthText = "OutputBandwidth";

        // SyncDomain
        internal const string CreateStartupFrameText = "CreateStartupFrame";
        /// <summary>
        /// The sync domain switches, margin and gap that follow are the last entries of the table.
        /// </summary>
        internal const string SyncDomFragActiveText = "SyncDomFragActive";
        internal const string CreateNRTFramesText = "CreateNRTFrames";
        internal const string SyncDomYellowSafetyMarginText = "SyncDomYellowSafetyMargin";
        internal const string UseAverageBwModeText = "UseAverageBwMode";
        internal const string MinNRTGapText = "MinNRTGap";
    }
}
