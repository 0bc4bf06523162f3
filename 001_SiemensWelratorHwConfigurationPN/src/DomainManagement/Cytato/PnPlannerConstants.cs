/*
 * Holds the fixed strings and sizes used to build the XML that PN Planner reads, and the names
 * found under its output and preplanning roots. The members are element names, literal values,
 * frame byte counts and the planner's result codes. Every member is a compile-time constant, so
 * the compiler copies each value into the code that uses it. Changing a value therefore changes
 * every place that writes or matches that name. The class has no state, no methods and no required
 * call order.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Cytato
{
    using System;
    using System.Diagnostics;

    /**********************************************************
     * Constants used in XML input to PN Planner.
     *********************************************************/
    internal class PnPlannerConstants
    {
        // A wide range of xml identifiers:

        internal const string m_XmlHeaderText = "PNPlannerInput";
        /// <summary>
        /// Names ending in Caption hold XML names, and names ending in Text hold the literal string
        /// written as a value for them. The caption here is "Name", and its paired value below is
        /// the string "1", not a number.
        /// </summary>
        internal const string m_XmlNameCaption = "Name";
        /// <summary>
        /// Same text as m_XmlOneText, so either constant produces an identical value.
        /// </summary>
        internal const string m_XmlNameText = "1";

        /// <summary>
        /// Only a caption is given for Description; no paired Text constant supplies its value.
        /// </summary>
        internal const string m_XmlDescriptionCaption = "Description";

        /// <summary>
        /// DebugInfo and DebugInfoAll are two separate names, so code that matches one does not
        /// match the other.
        /// </summary>
        internal const string m_XmlDebugInfoCaption = "DebugInfo";
        internal const string m_XmlDebugInfoAllCaption = "DebugInfoAll";

        /// <summary>
        /// Each Show...Caption is paired with a Text of lower-case "true". Writing a C# bool with
        /// ToString would give "True" instead, which a case-sensitive comparison does not treat as
        /// equal.
        /// </summary>
        internal const string m_XmlShowDurationCaption = "ShowDuration";
        internal const string m_XmlShowDurationText = "true";
        internal const string m_XmlShowRxPortCaption = "ShowRxPort";
        internal const string m_XmlShowRxPortText = "true";
        internal const string m_XmlShowTxPortCaption = "ShowTxPort";
        internal const string m_XmlShowTxPortText = "true";

        /// <summary>
        /// The four period switches (local, Tx, Rx, TxRx) are separate names, each with its own
        /// "true" value.
        /// </summary>
        internal const string m_XmlShowLocalPeriodCaption = "ShowLocalPeriod";
        internal const string m_XmlShowLocalPeriodText = "true";
        internal const string m_XmlShowTxPeriodCaption = "ShowTxPeriod";
        internal const string m_XmlShowTxPeriodText = "true";
        internal const string m_XmlShowRxPeriodCaption = "ShowRxPeriod";
        internal const string m_XmlShowRxPeriodText = "true";
        internal const string m_XmlShowTxRxPeriodCaption = "ShowTxRxPeriod";
        internal const string m_XmlShowTxRxPeriodText = "true";

        /// <summary>
        /// The summary switches follow the same Caption/Text pairing as the period switches above.
        /// </summary>
        internal const string m_XmlShowPortSummaryCaption = "ShowPortSummary";
        internal const string m_XmlShowPortSummaryText = "true";
        internal const string m_XmlShowSwitchSummaryCaption = "ShowSwitchSummary";
        internal const string m_XmlShowSwitchSummaryText = "true";
        internal const string m_XmlShowPhaseSummaryCaption = "ShowPhaseSummary";
        internal const string m_XmlShowPhaseSummaryText = "true";
        internal const string m_XmlShowPathSummaryCaption = "ShowPathSummary";
        /// <summary>
        /// Holds the same "true" literal as the Show... values. Its name ties it to debug info
        /// rather than to the path summary caption just above it.
        /// </summary>
        internal const string m_XmlShowDebugInfoText = "true";
        internal const string m_XmlShowPathSummaryText = "true";

        /// <summary>
        /// Name of the section whose settings are listed from here through the switch type
        /// settings.
        /// </summary>
        internal const string m_XmlGlobalsCaption = "Globals";

        /// <summary>
        /// These frame-related captions are names only. The byte counts with similar names at the
        /// end of the class are separate numeric constants.
        /// </summary>
        internal const string m_XmlByteLengthFactorCaption = "ByteLengthFactor";

        internal const string m_XmlFrameAppendixCaption = "FrameAppendix";

        internal const string m_XmlFramePreambleCaption = "FramePreamble";

        internal const string m_XmlFrameHeaderCaption = "FrameHeader";

        internal const string m_XmlFrameTrailerCaption = "FrameTrailer";

        /// <summary>
        /// StartTime and MinInterLsduGap are adjacent captions with no literal values defined for
        /// them.
        /// </summary>
        internal const string m_XmlStartTimeCaption = "StartTime";
        internal const string m_XmlMinInterLsduGapCaption = "MinInterLsduGap";

        /// <summary>
        /// Captions without a Text partner take their values from whoever builds the XML.
        /// </summary>
        internal const string m_XmlShortestPathsCaption = "ShortestPaths";

        internal const string m_XmlSendSyncLastCaption = "SendSyncLast";

        internal const string m_XmlShareEdgesCaption = "ShareEdges";

        internal const string m_XmlReductionsCaption = "Reductions";

        internal const string m_XmlMaxPhasesCaption = "MaxPhases";

        /// <summary>
        /// Three timing names grouped together; only the caption strings are fixed here.
        /// </summary>
        internal const string m_XmlAdditionalLinkDelayCaption = "AdditionalLinkDelay";
        internal const string m_XmlMaxTxRxTimeCaption = "MaxTxRxTime";
        internal const string m_XmlSendClockCaption = "SendClock";

        /// <summary>
        /// Unlike most names in the class, this one has no Caption suffix, although it is used the
        /// same way.
        /// </summary>
        internal const string m_XmlFrameMinDataLength = "FrameMinDataLength";

        /// <summary>
        /// Holds only the name; whether the old behaviour is chosen depends on the value written
        /// with it.
        /// </summary>
        internal const string m_XmlUseOldFsoCaption = "UseOldFso";

        /// <summary>
        /// Plural and singular forms are distinct names: SwitchTypes and the SwitchType below.
        /// </summary>
        internal const string m_XmlSwitchTypesCaption = "SwitchTypes";

        internal const string m_XmlSwitchTypeCaption = "SwitchType";

        internal const string m_XmlMaxBufferTimeCaption = "MaxBufferTime";

        internal const string m_XmlMaxBridgeDelayCaption = "MaxBridgeDelay";
        /// <summary>
        /// The FFW name differs from MaxBridgeDelay only by its suffix, so both must be kept exact.
        /// </summary>
        internal const string m_XmlMaxBridgeDelayFFWCaption = "MaxBridgeDelayFFW";

        internal const string m_XmlForwardingModeCaption = "ForwardingMode";

        /// <summary>
        /// Literal values placed after the ForwardingMode caption. C# string equality is ordinal
        /// and case sensitive, so "absolute" would not match.
        /// </summary>
        internal const string m_XmlAbsoluteText = "Absolute";
        internal const string m_XmlRelativeText = "Relative";

        internal const string m_XmlStartupModeCaption = "StartupMode";

        /// <summary>
        /// Another name without a Caption suffix; its value is supplied outside this class.
        /// </summary>
        internal const string m_XmlSuppRTC3StartupModes = "SuppRTC3StartupModes";

        /// <summary>
        /// Literal values placed after the startup mode names, with the same case-sensitive
        /// matching as Absolute and Relative.
        /// </summary>
        internal const string m_XmlAdvancedText = "Advanced";
        internal const string m_XmlLegacyText = "Legacy";

        internal const string m_XmlAdditionalLsduGapCaption = "AdditionalLsduGap";

        internal const string m_XmlMinRTC3GapCaption = "MinRTC3Gap";

        /// <summary>
        /// The constant's name says RedGap, but the text it writes is "AdditionalReductionGap";
        /// code that searches by text must use the full form.
        /// </summary>
        internal const string m_XmlAdditionalRedGapCaption = "AdditionalReductionGap";

        internal const string m_XmlProxyCaption = "Proxy";

        /// <summary>
        /// Keeps the upper-case "ERTEC400" spelling inside the name, so it must be matched exactly.
        /// </summary>
        internal const string m_XmlErtec400SyncCaption = "ERTEC400Sync";

        internal const string m_XmlIOControllerCaption = "IOController";
        /// <summary>
        /// "PnProxy" and the earlier "Proxy" are distinct names.
        /// </summary>
        internal const string m_XmlPnProxy = "PnProxy";

        internal const string m_XmlMediaType = "MediaType";

        internal const string m_XmlPortsCaption = "Ports";
        internal const string m_XmlPortCaption = "Port";

        /// <summary>
        /// The written name is the abbreviation "Nr", not "Number".
        /// </summary>
        internal const string m_XmlNumberCaption = "Nr";

        internal const string m_XmlRxDelayCaption = "RxDelay";
        internal const string m_XmlTxDelayCaption = "TxDelay";

        /// <summary>
        /// Written as one long name that includes "100MBit", so the exact casing matters.
        /// </summary>
        internal const string m_XmlShortPreamble100MBitSupported = "ShortPreamble100MBitSupported";

        internal const string m_XmlUseAdditionalLinkDelayCaption = "UseAdditionalLinkDelay";

        internal const string m_XmlTopologyCaption = "Topology";

        internal const string m_XmlSwitchesCaption = "Switches";
        internal const string m_XmlSwitchCaption = "Switch";

        internal const string m_XmlTypeCaption = "Type";
        /// <summary>
        /// X and Y coordinates each have the value "0", so every switch written with these values
        /// is placed at the same point.
        /// </summary>
        internal const string m_XmlXCoordinateCaption = "X";
        internal const string m_XmlXCoordinateText = "0";
        internal const string m_XmlYCoordinateCaption = "Y";
        internal const string m_XmlYCoordinateText = "0";

        internal const string m_XmlLinksCaption = "Links";
        internal const string m_XmlLinkCaption = "Link";

        internal const string m_XmlLinkDelayCaption = "LinkDelay";

        /// <summary>
        /// A link is named by a pair of endpoints, each a switch plus a port number.
        /// </summary>
        internal const string m_XmlFromSwitchCaption = "FromSwitch";
        internal const string m_XmlFromPortCaption = "FromPort";
        internal const string m_XmlToSwitchCaption = "ToSwitch";
        internal const string m_XmlToPortCaption = "ToPort";

        internal const string m_XmlMessagesCaption = "Messages";
        internal const string m_XmlMessageCaption = "Message";

        internal const string m_XmlMsgIdCaption = "MsgId";
        /// <summary>
        /// Differs from MsgId only by the Redundant prefix, which keeps the two identifiers apart.
        /// </summary>
        internal const string m_XmlRedundantMsgIdCaption = "RedundantMsgId";

        internal const string m_XmlMsgDetailCaption = "MsgDetail";

        internal const string m_XmlLengthCaption = "Length";
        internal const string m_XmlPaddingCaption = "Padding";

        internal const string m_XmlSyncCaption = "Sync";

        internal const string m_XmlReductionCaption = "Reduction";

        /// <summary>
        /// Named without a Caption suffix, like the other bare names in this class.
        /// </summary>
        internal const string m_XmlMaxFrameStartTime = "MaxFrameStartTime";

        internal const string m_XmlPriorityCaption = "Priority";

        internal const string m_XmlSenderCaption = "Sender";

        internal const string m_XmlTimeCaption = "Time";

        internal const string m_XmlReceiverCaption = "Receiver";

        internal const string m_XmlRedundancyCaption = "Redundancy";

        /// <summary>
        /// The RedShift names share a prefix, so a prefix match on "RedShift" would hit both.
        /// </summary>
        internal const string m_XmlRedShiftCaption = "RedShift";
        internal const string m_XmlRedShiftTxOffsetCaption = "RedShiftTxOffset";
        /// <summary>
        /// Its text "MaxTimeLag" is also held by m_XmlMaxSwitchTimeLagCaption further down.
        /// </summary>
        internal const string m_XmlMaxTimeLagCaption = "MaxTimeLag";
        internal const string m_XmlAdaptTimeLagCaption = "AdaptTimeLag";

        /// <summary>
        /// Root name for the planning output. It differs from m_XmlHeaderText, which holds the
        /// input root "PNPlannerInput".
        /// </summary>
        internal const string m_XmlOutputCaption = "IRT_PlanningOutput";

        internal const string m_XmlResultsCaption = "Results";

        internal const string m_XmlTxRxPeriodCaption = "TxRxPeriod";

        /// <summary>
        /// Start, End and Duration are plain words, so they can also appear under other parents in
        /// the same document.
        /// </summary>
        internal const string m_XmlStartCaption = "Start";
        internal const string m_XmlEndCaption = "End";
        internal const string m_XmlDurationCaption = "Duration";

        internal const string m_XmlMaxPortActivityCaption = "MaxPortActivity";

        /// <summary>
        /// Two groupings of TxRx periods: one by phase and one by reduction.
        /// </summary>
        internal const string m_XmlTxRxPeriodsByPhaseCaption = "TxRxPeriodsByPhase";
        internal const string m_XmlTxRxPeriodsByReductionCaption = "TxRxPeriodsByReduction";

        internal const string m_XmlPathIdCaption = "PathId";

        internal const string m_XmlRxPortCaption = "RxPort";

        internal const string m_XmlMsgCaption = "Msg";

        internal const string m_XmlLineRxDelayCaption = "LineRxDelay";
        internal const string m_XmlDelayCaption = "Delay";

        internal const string m_XmlLocalCaption = "Local";
        internal const string m_XmlTxPortsCaption = "TxPorts";
        internal const string m_XmlTxLocalCaption = "TxLocal";

        /// <summary>
        /// The container name and the three fingerprint names below it.
        /// </summary>
        internal const string m_XmlFingerprintsCaption = "Fingerprints";
        internal const string m_XmlInputFingerprintCaption = "InputFingerprint";
        internal const string m_XmlOptionsFingerprintCaption = "OptionsFingerprint";
        internal const string m_XmlOutputFingerprintCaption = "OutputFingerprint";

        internal const string m_XmlBottlenecksCaption = "Bottlenecks";

        /// <summary>
        /// Group names for the bottleneck entries; RedundancyLevel follows them.
        /// </summary>
        internal const string m_XmlRedBeginEndGroupCaption = "RedBeginEndGroup";
        internal const string m_XmlRxPeriodGroupCaption = "RxPeriodGroup";
        internal const string m_XmlTxPeriodGroupCaption = "TxPeriodGroup";
        internal const string m_XmlRedundancyLevelCaption = "RedundancyLevel";

        internal const string m_XmlNoticeCaption = "Notice";

        internal const string m_XmlTxtCaption = "Txt";
        internal const string m_XmlTxPortCaption = "TxPort";

        /// <summary>
        /// General boolean literals in lower case, matching the Show...Text values.
        /// </summary>
        internal const string m_XmlTrueText = "true";
        internal const string m_XmlFalseText = "false";

        /// <summary>
        /// General numeric literals held as strings, so they can be written directly as XML text.
        /// </summary>
        internal const string m_XmlOneText = "1";
        internal const string m_XmlZeroText = "0";

        /// <summary>
        /// A lower-case phrase with spaces rather than a name, so an exact string comparison
        /// matches only this wording.
        /// </summary>
        internal const string m_XmlRedundantRoutingFailedText = "redundant routing failed";

        /// <summary>
        /// Combines several terms into one name; no value is defined for it here.
        /// </summary>
        internal const string m_XmlLocalRxPeriodNoSyncCaption = "LocalRxPeriodNoSync";

        /// <summary>
        /// Its text "Controller" is also held by m_XmlControllerCaption further down.
        /// </summary>
        internal const string m_XmlControllerNameCaption = "Controller";
        internal const string m_XmlRedundancyExistsCaption = "RedundancyExists";

        /// <summary>
        /// These bandwidth and frame-count names follow the Caption convention in value but not in
        /// their constant names.
        /// </summary>
        internal const string m_XmlResSyncCyclicBandwidth = "ResSyncCyclicBandwidth";
        internal const string m_XmlMaxIOCyclicBandwidth = "MaxIOCyclicBandwidth";
        internal const string m_XmlHasSyncDomIRTFlex = "HasSyncDomIRTFlex";
        internal const string m_XmlSyncDomFragActive = "SyncDomFragActive";
        internal const string m_XmlSyncDomYellowSafetyMargin = "SyncDomYellowSafetyMargin";
        internal const string m_XmlCreateNRTFrames = "CreateNRTFrames";
        internal const string m_XmlUseAverageBwMode = "UseAverageBwMode";
        internal const string m_XmlCreateStartupFrame = "CreateStartupFrame";
        internal const string m_XmlDistributionMode = "DistributionMode";
        /// <summary>
        /// The per-ms and per-cycle limits are split by RTC class (12, 3 and x) into separate
        /// names.
        /// </summary>
        internal const string m_XmlMaxFramesPerMs = "MaxFramesPerMs";
        internal const string m_XmlMaxRTC12FramesPerCycle = "MaxRTC12FramesPerCycle";
        internal const string m_XmlMaxRTC3FramesPerCycle = "MaxRTC3FramesPerCycle";
        internal const string m_XmlMaxRTCxFramesPerCycle = "MaxRTCxFramesPerCycle";
        internal const string m_XmlMaxBytesPerMs = "MaxBytesPerMs";
        internal const string m_XmlMaxRTC12BytesPerMs = "MaxRTC12BytesPerMs";
        internal const string m_XmlMaxRTC12BytesPerCycle = "MaxRTC12BytesPerCycle";
        internal const string m_XmlMaxRTC3BytesPerCycle = "MaxRTC3BytesPerCycle";
        internal const string m_XmlMaxRTCxBytesPerCycle = "MaxRTCxBytesPerCycle";
        /// <summary>
        /// SuppRR12 and SuppRR3 are also extended by the Pow2 and NonPow2 variants below.
        /// </summary>
        internal const string m_XmlSuppRR12 = "SuppRR12";
        internal const string m_XmlSuppRR3 = "SuppRR3";

        /// <summary>
        /// The NonPow2 variant is a separate name from ScfAdaptionSupported.
        /// </summary>
        internal const string m_XmlScfAdaptionSupported = "ScfAdaptionSupported";
        internal const string m_XmlScfAdaptionNonPow2Supported = "ScfAdaptionNonPow2Supported";

        /// <summary>
        /// Send clock factor lists are split by class (12 and 3), and a class-free form appears
        /// further down.
        /// </summary>
        internal const string m_XmlSupportedSendClockFactors12 = "SupportedSendClockFactors12";
        internal const string m_XmlSupportedSendClockFactors3 = "SupportedSendClockFactors3";

        internal const string m_XmlSwitchDepth = "SwitchDepth";
        internal const string m_XmlMinNRTGap = "MinNRTGap";
        internal const string m_XmlMinFrameInterval = "MinFrameInterval";
        internal const string m_XmlSuppRR12Pow2 = "SuppRR12Pow2";
        internal const string m_XmlSuppRR12NonPow2 = "SuppRR12NonPow2";
        internal const string m_XmlSuppRR3Pow2 = "SuppRR3Pow2";
        internal const string m_XmlSuppRR3NonPow2 = "SuppRR3NonPow2";
        internal const string m_XmlFrameType = "FrameType";
        internal const string m_XmlFrameDirection = "FrameDirection";
        internal const string m_XmlDataLength = "DataLength";
        internal const string m_XmlHasUsingData = "HasUsingData";
        internal const string m_XmlFrameMultiplier = "FrameMultiplier";
        internal const string m_XmlIOSystemsCaption = "IOSystems";
        /// <summary>
        /// Holds the same text "Controller" as m_XmlControllerNameCaption, so both write and match
        /// the identical name. Editing one does not change the other.
        /// </summary>
        internal const string m_XmlControllerCaption = "Controller";
        internal const string m_XmlControllerId = "ControllerId";
        internal const string m_XmlSendClockFactor = "SendClockFactor";
        internal const string m_XmlExternalSendClockFactor = "ExternalSendClockFactor";
        internal const string m_XmlIoRatio = "IoRatio";
        internal const string m_XmlReductionGranularity = "ReductionGranularity";
        internal const string m_XmlMinAutomaticUnsyncUpdateTime = "MinAutomaticUnsyncUpdateTime";
        /// <summary>
        /// Its value is identical to m_XmlSuppRR3NonPow2, so either constant produces
        /// "SuppRR3NonPow2".
        /// </summary>
        internal const string m_XmlSuppRR3m_XmlSwitchCaptionNonPow2 = "SuppRR3NonPow2";
        /// <summary>
        /// The class-free form of the SupportedSendClockFactors12 and SupportedSendClockFactors3
        /// names.
        /// </summary>
        internal const string m_XmlSupportedSendClockFactors = "SupportedSendClockFactors";

        /// <summary>
        /// Sync role names are kept separate for controller and device.
        /// </summary>
        internal const string m_XmlIoControllerSyncRoleCaption = "IoControllerSyncRole";
        internal const string m_XmlIoDeviceSyncRoleCaption = "IoDeviceSyncRole";

        internal const string m_XmlDeviceLocalReductionRatioCaption = "DeviceLocalReductionRatio";

        /// <summary>
        /// Station, slot and subslot numbers are three separate names.
        /// </summary>
        internal const string m_XmlStationNoCaption = "StationNo";
        internal const string m_XmlSlotNoCaption = "SlotNo";
        internal const string m_XmlSubSlotNoCaption = "SubSlotNo";

        internal const string m_XmlProxyNumberCaption = "ProxyNumber";
        internal const string m_XmlFrameClassCaption = "FrameClass";
        internal const string m_XmlUpdateTimeModeCaption = "UpdateTimeMode";
        internal const string m_XmlFixedPhaseNumberCaption = "FixedPhaseNumber";

        /// <summary>
        /// Short upper-case literal values held as text.
        /// </summary>
        internal const string m_XmlCUText = "CU";
        internal const string m_XmlFOText = "FO";

        internal const string m_XmlGroupNumber = "GroupNumber";

        // preplanning

        internal const string m_XmlPreplanningInputHeaderCaption = "IRT_PreplanningInput";
        /// <summary>
        /// Root name for the preplanning output, alongside the preplanning input root just above.
        /// </summary>
        internal const string m_XmlPreplanningOutputHeaderCaption = "IRT_PreplanningOutput";

        /// <summary>
        /// These subframe names use an SF prefix, which separates them from the plain frame names
        /// earlier in the class.
        /// </summary>
        internal const string m_XmlSFFrameAppendixCaption = "SFFrameAppendix";
        internal const string m_XmlSFEndDelimiterCaption = "SFEndDelimiter";

        /// <summary>
        /// Inbound and outbound sizes are separate names.
        /// </summary>
        internal const string m_XmlMaxDfpInboundSizeCaption = "MaxDfpInboundSize";
        internal const string m_XmlMaxDfpOutboundSizeCaption = "MaxDfpOutboundSize";

        internal const string m_XmlMaxPackgroupSwitchesCaption = "MaxPackgroupSwitches";

        internal const string m_XmlReportResourceConflictsCaption = "ReportResourceConflicts";

        internal const string m_XmlIsSecureCaption = "IsSecure";

        internal const string m_XmlMaxDfpFeedCaption = "MaxDfpFeed";

        internal const string m_XmlSFCRC16Caption = "SFCRC16";

        internal const string m_XmlPeerToPeerJitterCaption = "PeerToPeerJitter";
        /// <summary>
        /// Its text "MaxTimeLag" is the same as m_XmlMaxTimeLagCaption, so the two cannot be told
        /// apart in the written XML.
        /// </summary>
        internal const string m_XmlMaxSwitchTimeLagCaption = "MaxTimeLag";
        /// <summary>
        /// Both this name and m_XmlDWD_FactorCaption keep the underscore in their text.
        /// </summary>
        internal const string m_XmlDWD_RestartFactorCaption = "DWD_RestartFactor";

        internal const string m_XmlDfpDeviceCaption = "DfpDevice";
        internal const string m_XmlDfpControllerCaption = "DfpController";

        /// <summary>
        /// These DFP device settings are names only; their values come from the code that writes
        /// the XML.
        /// </summary>
        internal const string m_XmlDfpSupportedCaption = "DfpSupported";
        internal const string m_XmlAssignedControllerCaption = "AssignedController";
        internal const string m_XmlAlignDFP_SubframesCaption = "AlignDFP_Subframes";
        internal const string m_XmlWatchdogFactorCaption = "WatchdogFactor";
        internal const string m_XmlIsOptionalCaption = "IsOptional";
        internal const string m_XmlDfpFramesCaption = "DfpFrames";

        /// <summary>
        /// Singular form of m_XmlDfpFramesCaption.
        /// </summary>
        internal const string m_XmlDfpFrameCaption = "DfpFrame";

        internal const string m_XmlIdCaption = "Id";

        /// <summary>
        /// Plural and singular forms follow, as with the other container names.
        /// </summary>
        internal const string m_XmlSwitchGroupsCaption = "SwitchGroups";

        internal const string m_XmlSwitchGroupCaption = "SwitchGroup";

        internal const string m_XmlPosCaption = "Pos";

        internal const string m_XmlDirectionCaption = "Direction";
        /// <summary>
        /// The direction values are lower case, unlike most literal values in the class, so they
        /// must be matched in lower case.
        /// </summary>
        internal const string m_XmlinboundText = "inbound";
        internal const string m_XmloutboundText = "outbound";

        internal const string m_XmlDWD_FactorCaption = "DWD_Factor";

        internal const string m_XmlSFIdCaption = "SFId";
        internal const string m_XmlSFLengthCaption = "SFLength";

        /// <summary>
        /// AlignBytes is separate from the AlignDFP_Subframes name above.
        /// </summary>
        internal const string m_XmlAlignBytesCaption = "AlignBytes";

        internal const string m_XmlSupportsDfpInRingCaption = "SupportsDfpInRing";

        internal const string m_XmlMaxDfpFramesCaption = "MaxDfpFrames";

        /// <summary>
        /// MinFSO and MaxSizeRED are names only; no values for them are defined here.
        /// </summary>
        internal const string m_XmlMinFSOCaption = "MinFSO";
        internal const string m_XmlMaxSizeREDCaption = "MaxSizeRED";

        /// <summary>
        /// Configured and calculated bridge delay are separate names.
        /// </summary>
        internal const string m_XmlBridgeDelayCaption = "BridgeDelay";
        internal const string m_XmlCalculatedBridgeDelayCaption = "CalculatedBridgeDelay";

        /// <summary>
        /// Has no m_Xml prefix, so callers refer to it as PnPlannerConstants.DfpFrameModifications.
        /// </summary>
        internal const string DfpFrameModifications = "DfpFrameModifications";

        internal const string m_XmlCalculatedValuesCaption = "CalculatedValues";
        internal const string m_XmlFastForwardingCaption = "FastForwarding";

        /// <summary>
        /// Declared as long, so multiplying it by an int stays 64-bit. For example, 31250 * 32
        /// gives 1000000 as a long.
        /// </summary>
        internal const long m_IrtCycleBase = 31250;

        /// <summary>
        /// An int, unlike the byte-typed header and trailer sizes that follow.
        /// </summary>
        internal const int m_SyncFrameMessageLength = 74;
        /// <summary>
        /// Declared as byte. In C#, adding two bytes yields int, so m_FrameHeader + m_FrameTrailer
        /// is the int 24, and storing that sum back into a byte needs a cast.
        /// </summary>
        internal const byte m_FrameHeader = 16;
        internal const byte m_FrameTrailer = 8;
        /// <summary>
        /// The two preamble sizes differ by 8 - 2 = 6 bytes.
        /// </summary>
        internal const byte m_ShortPreamble = 2; // according to start bit, specified in IEEE 802.3
        internal const byte m_LongPreamble = 8; // standard preamble
        /// <summary>
        /// Declared as int rather than byte, so mixing it with the byte sizes above gives int
        /// results.
        /// </summary>
        internal const int m_FrameAppendix = 32;

        /// <summary>
        /// Subframe sizes in bytes are held as ints. Taken together, the three values add up to 6 +
        /// 2 + 2 = 10.
        /// </summary>
        internal const int m_SubframeAppendix = 6;
        internal const int m_SubframeCrc16 = 2;
        internal const int m_SubframeEndDelimiter = 2;

        // the result type codes of PN Planner:
        internal enum PnPlannerResultType
        {
            /// <summary>
            /// Takes the value 0 implicitly, because no initializer is given.
            /// </summary>
            Successful,
            /// <summary>
            /// Explicitly set to 2. Each following member counts up by one: AlgorithmError is 3,
            /// and so on up to PackgroupsFound at 8. No member has the value 1, so casting 1 to
            /// this enum gives an unnamed value whose ToString returns "1".
            /// </summary>
            SystemError = 2,
            AlgorithmError,
            MoreThanOneIsland,
            ToolChangerError,
            NoMessagesToSend,
            RedundantMessageFound,
            PackgroupsFound,
        }
    }
}
