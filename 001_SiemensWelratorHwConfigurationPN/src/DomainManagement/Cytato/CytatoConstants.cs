using System;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Cytato
{
    /// <summary>
    /// The planning XML attribute and value constants.
    /// </summary>
    internal static class CytatoConstants
    {
        #region XML input tag constants

        /// <summary>
        /// The header of the XML input.
        /// </summary>
        internal const string m_XmlHeaderText = "IRT_PlanningInput";

        /// <summary>
        /// The XML Name input tag caption.
        /// </summary>
        internal const string m_XmlNameCaption = "Name";

        /// <summary>
        /// The default value of the Name attribute in the XML input tag.
        /// </summary>
        internal const string m_XmlNameText = "1";

        /// <summary>
        /// The XML Description input tag caption.
        /// </summary>
        internal const string m_XmlDescriptionCaption = "Description";

        /// <summary>
        /// The XML DebugInfo input tag caption.
        /// </summary>
        internal const string m_XmlDebugInfoCaption = "DebugInfo";

        /// <summary>
        /// The ShowDuration caption
        /// </summary>
        internal const string m_XmlShowDurationCaption = "ShowDuration";

        /// <summary>
        /// The default value of the ShowDuration attribute.
        /// </summary>
        internal const string m_XmlShowDurationText = "true";

        /// <summary>
        /// The Show Reception Port caption
        /// </summary>
        internal const string m_XmlShowRxPortCaption = "ShowRxPort";

        /// <summary>
        /// The default value of the Show Reception Port attribute  .
        /// </summary>
        internal const string m_XmlShowRxPortText = "true";

        /// <summary>
        /// The Show Transmission Port caption
        /// </summary>
        internal const string m_XmlShowTxPortCaption = "ShowTxPort";

        /// <summary>
        /// The default value of the Show Transmission Port attribute.
        /// </summary>
        internal const string m_XmlShowTxPortText = "true";

        /// <summary>
        /// The XML Show LocalPeriod input tag caption.
        /// </summary>
        internal const string m_XmlShowLocalPeriodCaption = "ShowLocalPeriod";

        /// <summary>
        /// The default value of the showLocalPeriod attribute being true.
        /// </summary>
        internal const string m_XmlShowLocalPeriodText = "true";

        /// <summary>
        /// showTxPeriod tag caption
        /// </summary>
        internal const string m_XmlShowTxPeriodCaption = "ShowTxPeriod";

        /// <summary>
        /// The default value of the showTxPeriod attribute being true.
        /// </summary>
        internal const string m_XmlShowTxPeriodText = "true";

        /// <summary>
        /// showRxPeriod tag caption
        /// </summary>
        internal const string m_XmlShowRxPeriodCaption = "ShowRxPeriod";

        /// <summary>
        /// The default value of the showRxPeriod attribute being true.
        /// </summary>
        internal const string m_XmlShowRxPeriodText = "true";

        /// <summary>
        /// showTxRxPeriod tag caption
        /// </summary>
        internal const string m_XmlShowTxRxPeriodCaption = "ShowTxRxPeriod";

        /// <summary>
        /// The default value of the showTxRxPeriod being true.
        /// </summary>
        internal const string m_XmlShowTxRxPeriodText = "true";

        /// <summary>
        /// XML Input tag showPortSummary
        /// </summary>
        internal const string m_XmlShowPortSummaryCaption = "ShowPortSummary";

        /// <summary>
        /// The default value of the showPortSummary being m_XmlTrueText.
        /// </summary>
        internal const string m_XmlShowPortSummaryText = "true";

        /// <summary>
        /// XML Input tag showSwitchSummary
        /// </summary>
        internal const string m_XmlShowSwitchSummaryCaption = "ShowSwitchSummary";

        /// <summary>
        /// ShowSwitchSummary being m_XmlTrueText
        /// </summary>
        internal const string m_XmlShowSwitchSummaryText = "true";

        /// <summary>
        /// XML Input tag showPhaseSummary
        /// </summary>
        internal const string m_XmlShowPhaseSummaryCaption = "ShowPhaseSummary";

        /// <summary>
        /// The default value of the showPhaseSummary attribute being true.
        /// </summary>
        internal const string m_XmlShowPhaseSummaryText = "true";

        /// <summary>
        /// XML Input tag showPathSummary
        /// </summary>
        internal const string m_XmlShowPathSummaryCaption = "ShowPathSummary";

        /// <summary>
        /// The default value of the showPathSummary attribute being true.
        /// </summary>
        internal const string m_XmlShowPathSummaryText = "true";

        /// <summary>
        /// The globals caption
        /// </summary>
        internal const string m_XmlGlobalsCaption = "Globals";

        /// <summary>
        /// The ByteLengthFactor attribute caption
        /// </summary>
        internal const string m_XmlByteLengthFactorCaption = "ByteLengthFactor";

        /// <summary>
        /// The FrameAppendix attribute caption.
        /// </summary>
        internal const string m_XmlFrameAppendixCaption = "FrameAppendix";

        /// <summary>
        /// The FramePreamble attribute caption.
        /// </summary>
        internal const string m_XmlFramePreambleCaption = "FramePreamble";

        /// <summary>
        /// The FrameHeader attribute caption.
        /// </summary>
        internal const string m_XmlFrameHeaderCaption = "FrameHeader";

        /// <summary>
        /// The FrameTrailer attribute caption.
        /// </summary>
        internal const string m_XmlFrameTrailerCaption = "FrameTrailer";

        /// <summary>
        /// The StartTime attribute caption.
        /// </summary>
        internal const string m_XmlStartTimeCaption = "StartTime";

        /// <summary>
        /// The MinInterLsduGap attribute caption.
        /// </summary>
        internal const string m_XmlMinInterLsduGapCaption = "MinInterLsduGap";

        /// <summary>
        /// The StartAlignedBorder attribute caption.
        /// </summary>
        internal const string m_XmlStartAlignedBorderCaption = "StartAlignedBorder";

        /// <summary>
        /// The ShorterstPaths layout option caption (deprecated version)
        /// </summary>
        internal const string m_XmlShortestPathsCaption = "ShortestPaths";

        /// <summary>
        /// The SendSync layout option caption (deprecated version)
        /// </summary>
        internal const string m_XmlSendSyncLastCaption = "SendSyncLast";

        /// <summary>
        /// my new default for ShareEdges
        /// </summary>
        internal const string m_XmlShareEdgesCaption = "ShareEdges";

        /// <summary>
        /// The Reduction layout option caption
        /// </summary>
        internal const string m_XmlReductionsCaption = "Reductions";

        /// <summary>
        /// MaxPhases attribute caption.
        /// </summary>
        internal const string m_XmlMaxPhasesCaption = "MaxPhases";

        /// <summary>
        /// AdditionalLinkDelay caption
        /// </summary>
        internal const string m_XmlAdditionalLinkDelayCaption = "AdditionalLinkDelay";

        /// <summary>
        /// The MaxTxRxOffset layout option caption
        /// </summary>
        internal const string m_XmlMaxTxRxTimeCaption = "MaxTxRxTime";

        /// <summary>
        /// The FrameMinDateLength attribute caption
        /// </summary>
        internal const string m_XmlFrameMinDataLength = "FrameMinDataLength";

        /// <summary>
        /// The UserOldFso attribute caption.
        /// </summary>
        internal const string m_XmlUseOldFsoCaption = "UseOldFso";

        /// <summary>
        /// The SwitchTypes switch caption
        /// </summary>
        internal const string m_XmlSwitchTypesCaption = "SwitchTypes";

        /// <summary>
        /// the SwitchType entry caption
        /// </summary>
        internal const string m_XmlSwitchTypeCaption = "SwitchType";

        /// <summary>
        /// table time caption
        /// </summary>
        internal const string m_XmlMaxBufferTimeCaption = "MaxBufferTime";

        /// <summary>
        /// MaxBridgeDelay input tag caption
        /// I use this for SW and FF in 2009!
        /// </summary>
        internal const string m_XmlMaxBridgeDelayCaption = "MaxBridgeDelay";

        /// <summary>
        /// The MaxBridgeDelay (for FFW) attribute caption.
        /// </summary>
        internal const string m_XmlMaxBridgeDelayFFWCaption = "MaxBridgeDelayFFW";

        /// <summary>
        /// the ForwardingMode caption
        /// </summary>
        internal const string m_XmlForwardingModeCaption = "ForwardingMode";

        /// <summary>
        /// The Absolute caption
        /// </summary>
        internal const string m_XmlAbsoluteText = "Absolute";

        /// <summary>
        /// the Relative caption
        /// </summary>
        internal const string m_XmlRelativeText = "Relative";

        /// <summary>
        /// The StartupMode caption
        /// </summary>
        internal const string m_XmlStartupModeCaption = "StartupMode";

        /// <summary>
        /// The Advanced caption.
        /// </summary>
        internal const string m_XmlAdvancedText = "Advanced";

        /// <summary>
        /// The Legacy caption.
        /// </summary>
        internal const string m_XmlLegacyText = "Legacy";

        /// <summary>
        /// the AdditionalLsduGap is an input tag
        /// </summary>
        internal const string m_XmlAdditionalLsduGapCaption = "AdditionalLsduGap";

        /// <summary>
        /// The AdditionalRedgap (for FFW) attribute caption.
        /// </summary>
        internal const string m_XmlAdditionalRedGapCaption = "AdditionalReductionGap";

        /// <summary>
        /// isProxy input tag for modeling Ertec400 or other radix switches.
        /// </summary>
        internal const string m_XmlProxyCaption = "Proxy";

        /// <summary>
        /// The ERTEC400Sync attribute caption.
        /// </summary>
        internal const string m_XmlErtec400SyncCaption = "ERTEC400Sync";

        /// <summary>
        /// input tag Ports
        /// </summary>
        internal const string m_XmlPortsCaption = "Ports";

        /// <summary>
        /// input tag Port
        /// </summary>
        internal const string m_XmlPortCaption = "Port";

        /// <summary>
        /// Nr is an input tag/attribute to refer to switch numbers,
        /// port numbers, and similar numbers.
        /// Should be called Number
        /// </summary>
        internal const string m_XmlNumberCaption = "Nr";

        /// <summary>
        /// input tag UsingShortPreamble
        /// tells us whicht frameLength to use for a link
        /// </summary>
        internal const string m_XmlUsingShortPreambleCaption = "UsingShortPreamble";

        /// <summary>
        /// input tag RxDelay
        /// is itself divded into minimum,maximum and frameLength version
        /// </summary>
        internal const string m_XmlRxDelayCaption = "RxDelay";

        /// <summary>
        /// the TxDelay tag caption
        /// </summary>
        internal const string m_XmlTxDelayCaption = "TxDelay";

        /// <summary>
        /// tells use whether this port allows a 42-byte
        /// instead of a 46-bytes sync frame padding.
        /// </summary>
        internal const string m_XmlShortPreamble100MBitSupported = "ShortPreamble100MBitSupported";

        /// <summary>
        /// The MediaType attribute.
        /// </summary>
        internal const string m_XmlMediaType = "MediaType";

        /// <summary>
        /// the UseAdditionalLinkDelay input tag's value is
        /// based on the "mediaType"  input tag of each port.
        /// </summary>
        internal const string m_XmlUseAdditionalLinkDelayCaption = "UseAdditionalLinkDelay";

        /// <summary>
        /// Topology input tag caption
        /// </summary>
        internal const string m_XmlTopologyCaption = "Topology";

        /// <summary>
        /// Switches input tag caption.
        /// </summary>
        internal const string m_XmlSwitchesCaption = "Switches";

        /// <summary>
        /// Switch input tag (a child of Switches)
        /// </summary>
        internal const string m_XmlSwitchCaption = "Switch";

        /// <summary>
        /// The Type attribute caption.
        /// </summary>
        internal const string m_XmlTypeCaption = "Type";

        /// <summary>
        /// The X attribute caption.
        /// </summary>
        internal const string m_XmlXCoordinateCaption = "X";

        /// <summary>
        /// The default value of the X attribute.
        /// </summary>
        internal const string m_XmlXCoordinateText = "0";

        /// <summary>
        /// The Y attribute caption.
        /// </summary>
        internal const string m_XmlYCoordinateCaption = "Y";

        /// <summary>
        /// The default value of the Y attribute.
        /// </summary>
        internal const string m_XmlYCoordinateText = "0";

        /// <summary>
        /// Links input tag caption
        /// </summary>
        internal const string m_XmlLinksCaption = "Links";

        /// <summary>
        /// Link child tag caption of the Links tag
        /// </summary>
        internal const string m_XmlLinkCaption = "Link";

        /// <summary>
        /// "LinkDelay" tag caption inside the Link tag.
        /// </summary>
        internal const string m_XmlLinkDelayCaption = "LinkDelay";

        /// <summary>
        /// FromSwitch input tag caption
        /// </summary>
        internal const string m_XmlFromSwitchCaption = "FromSwitch";

        /// <summary>
        /// FromPort input tag caption
        /// </summary>
        internal const string m_XmlFromPortCaption = "FromPort";

        /// <summary>
        /// ToSwitch input tag caption
        /// </summary>
        internal const string m_XmlToSwitchCaption = "ToSwitch";

        /// <summary>
        /// ToPort input tag caption
        /// </summary>
        internal const string m_XmlToPortCaption = "ToPort";

        /// <summary>
        /// input tag "Messages"  a child of Input tag IrtPlanningInput
        /// </summary>
        internal const string m_XmlMessagesCaption = "Messages";

        /// <summary>
        ///         Messages tag's child tag "Message"
        /// </summary>
        internal const string m_XmlMessageCaption = "Message";

        /// <summary>
        /// the input tag MsgId. It is the Id of  the message.
        /// </summary>
        internal const string m_XmlMsgIdCaption = "MsgId";

        /// <summary>
        /// RedundantMsgId input tag caption used to tell the algorithm that a message has a redundant partner.
        /// </summary>
        internal const string m_XmlRedundantMsgIdCaption = "RedundantMsgId";

        /// <summary>
        /// Input tag MsgDetail caption.
        /// </summary>
        internal const string m_XmlMsgDetailCaption = "MsgDetail";

        /// <summary>
        /// The Length attribute caption.
        /// </summary>
        internal const string m_XmlLengthCaption = "Length";

        /// <summary>
        /// The Padding attribute caption of the message.
        /// </summary>
        internal const string m_XmlPaddingCaption = "Padding";

        /// <summary>
        /// The Sync attribute caption of a message.
        /// </summary>
        internal const string m_XmlSyncCaption = "Sync";

        /// <summary>
        /// The Reduction attribute caption of a message.
        /// </summary>
        internal const string m_XmlReductionCaption = "Reduction";

        /// <summary>
        /// The Set Phase attribute caption.
        /// </summary>
        internal const string m_XmlPhaseCaption = "Phase";

        /// <summary>
        /// The Priority attribute caption.
        /// </summary>
        internal const string m_XmlPriorityCaption = "Priority";

        /// <summary>
        /// The Sender attribute caption.
        /// </summary>
        internal const string m_XmlSenderCaption = "Sender";

        /// <summary>
        /// The Time attribute caption.
        /// </summary>
        internal const string m_XmlTimeCaption = "Time";

        /// <summary>
        /// the Receiver tag caption
        /// </summary>
        internal const string m_XmlReceiverCaption = "Receiver";

        /// <summary>
        /// the usedRedundanyLevel tag caption
        /// </summary>
        internal const string m_XmlRedundancyCaption = "Redundancy";

        /// <summary>
        /// the position where reductions of this message start
        /// </summary>
        internal const string m_XmlRedShiftCaption = "RedShift";

        /// <summary>
        /// RedShiftTxOffset tag caption
        /// </summary>
        internal const string m_XmlRedShiftTxOffsetCaption = "RedShiftTxOffset";

        /// <summary>
        /// The MaxTimeLag tag caption
        /// </summary>
        internal const string m_XmlMaxTimeLagCaption = "MaxTimeLag";

        /// <summary>
        /// AdaptLAgtime tag caption
        /// </summary>
        internal const string m_XmlAdaptTimeLagCaption = "AdaptTimeLag";

        /// <summary>
        /// some calculations are presented also in output files in the algorithm's format
        /// </summary>
        internal const string m_XmlOutputCaption = "IRT_PlanningOutput";

        /// <summary>
        /// output tag "Results" 
        /// </summary>
        internal const string m_XmlResultsCaption = "Results";

        /// <summary>
        /// The TxRxPeriod attribute caption 
        /// </summary>
        internal const string m_XmlTxRxPeriodCaption = "TxRxPeriod";

        /// <summary>
        /// The Start-Time attribute caption.
        /// </summary>
        internal const string m_XmlStartCaption = "Start";

        /// <summary>
        /// The End-Time attribute caption.
        /// </summary>
        internal const string m_XmlEndCaption = "End";

        /// <summary>
        /// The Duration attribute caption.
        /// </summary>
        internal const string m_XmlDurationCaption = "Duration";

        /// <summary>
        /// The MaxPortActivity attribute caption.
        /// </summary>
        internal const string m_XmlMaxPortActivityCaption = "MaxPortActivity";

        /// <summary>
        /// The TxRxPriods list for each need (indexed by phase).
        /// </summary>
        internal const string m_XmlTxRxPeriodsByPhaseCaption = "TxRxPeriodsByPhase";

        /// <summary>
        /// The TxRxPeriods list for each reduction (indexed by reduction).
        /// </summary>
        internal const string m_XmlTxRxPeriodsByReductionCaption = "TxRxPeriodsByReduction";

        /// <summary>
        /// The PathId attribute caption.
        /// </summary>
        internal const string m_XmlPathIdCaption = "PathId";

        /// <summary>
        /// The RxPort attribute caption.
        /// </summary>
        internal const string m_XmlRxPortCaption = "RxPort";

        /// <summary>
        /// The Msg attribute caption.
        /// </summary>
        internal const string m_XmlMsgCaption = "Msg";

        /// <summary>
        /// The LineRxDelay attribute caption.
        /// </summary>
        internal const string m_XmlLineRxDelayCaption = "LineRxDelay";

        /// <summary>
        /// The Delay attribute caption.
        /// </summary>
        internal const string m_XmlDelayCaption = "Delay";

        /// <summary>
        /// The Local attribute caption.
        /// </summary>
        internal const string m_XmlLocalCaption = "Local";

        /// <summary>
        /// The TxPorts attribute caption.
        /// </summary>
        internal const string m_XmlTxPortsCaption = "TxPorts";

        /// <summary>
        /// The TxLocal attribute caption.
        /// </summary>
        internal const string m_XmlTxLocalCaption = "TxLocal";

        /// <summary>
        /// The Fingerprints attribute caption.
        /// </summary>
        internal const string m_XmlFingerprintsCaption = "Fingerprints";

        /// <summary>
        /// The InputFingerprint attribute caption.
        /// </summary>
        internal const string m_XmlInputFingerprintCaption = "InputFingerprint";

        /// <summary>
        /// The OptionsFingerprint attribute caption.
        /// </summary>
        internal const string m_XmlOptionsFingerprintCaption = "OptionsFingerprint";

        /// <summary>
        /// The OutputFingerprint attribute caption.
        /// </summary>
        internal const string m_XmlOutputFingerprintCaption = "OutputFingerprint";

        /// <summary>
        /// Bottlenecks output tag
        /// </summary>
        internal const string m_XmlBottlenecksCaption = "Bottlenecks";

        /// <summary>
        /// RedBeginEndGroup output tag
        /// </summary>
        internal const string m_XmlRedBeginEndGroupCaption = "RedBeginEndGroup";

        /// <summary>
        /// RxPeriodGroup  output tag
        /// </summary>
        internal const string m_XmlRxPeriodGroupCaption = "RxPeriodGroup";

        /// <summary>
        /// TxPeriodGroup output tag
        /// </summary>
        internal const string m_XmlTxPeriodGroupCaption = "TxPeriodGroup";

        /// <summary>
        /// RedundancyLevel output tag.
        /// </summary>
        internal const string m_XmlRedundancyLevelCaption = "RedundancyLevel";

        /// <summary>
        /// Notice ouput tag caption
        /// </summary>
        internal const string m_XmlNoticeCaption = "Notice";

        /// <summary>
        /// Output Tag Text
        /// </summary>
        internal const string m_XmlTxtCaption = "Txt";

        /// <summary>
        /// The TxPort attribute caption.
        /// </summary>
        internal const string m_XmlTxPortCaption = "TxPort";

        /// <summary>
        /// The True value caption
        /// </summary>
        internal const string m_XmlTrueText = "true";

        /// <summary>
        /// The False value caption
        /// </summary>
        internal const string m_XmlFalseText = "false";

        /// <summary>
        /// The value 1.
        /// </summary>
        internal const string m_XmlOneText = "1";

        /// <summary>
        /// The value 0.
        /// </summary>
        internal const string m_XmlZeroText = "0";

        /// <summary>
        /// The RedundantRoutingFailed attribute caption
        /// </summary>
        internal const string m_XmlRedundantRoutingFailedText = "redundant routing failed";

        /// <summary>
        /// The LocalRxPeriodNoSync attribute caption in an output file
        /// </summary>
        internal const string m_XmlLocalRxPeriodNoSyncCaption = "LocalRxPeriodNoSync";

        /// <summary>
        /// The RedundancyExists attribute caption.
        /// </summary>
        internal const string m_XmlRedundancyExistsCaption = "RedundancyExists";

        /// <summary>
        /// CU is the prefix in output of the algorithm when the interface
        /// of a switch is in "CU" mode.
        /// </summary>
        internal const string m_XmlCUText = "CU";

        /// <summary>
        /// FO is the prefix in output of the algorithm when the interface
        /// of a switch is in "FO" mode.
        /// </summary>
        internal const string m_XmlFOText = "FO";

        /// <summary>
        /// The PreplanningInput XML which the old format was still used in Ertec400
        /// for Preplanning and for DFP based IP Firmware.
        /// Will be obsoleted once Ertec400 is obsoleted..
        /// </summary>
        internal const string m_XmlPreplanningInputHeaderCaption = "IRT_PreplanningInput";

        /// <summary>
        /// Header output for IP Firmware DFP Preplanning results.
        /// </summary>
        internal const string m_XmlPreplanningOutputHeaderCaption = "IRT_PreplanningOutput";

        /// <summary>
        /// New attribute SFFrameAppendix.
        /// </summary>
        internal const string m_XmlSFFrameAppendixCaption = "SFFrameAppendix";

        /// <summary>
        /// New input tag for the ip firmware to support
        /// correct calculation fo DwdBorder which
        /// is required for FSO calculation.
        /// </summary>
        internal const string m_XmlSFEndDelimiterCaption = "SFEndDelimiter";

        /// <summary>
        /// Subframe new global attributes for the algorithm for sub frames.
        /// maximum length of inbound messages
        /// </summary>
        internal const string m_XmlMaxDfpInboundSizeCaption = "MaxDfpInboundSize";

        /// <summary>
        /// Maximum length of inbound data (in order to calculate RED border!)
        /// </summary>
        internal const string m_XmlMaxDfpOutboundSizeCaption = "MaxDfpOutboundSize";

        /// <summary>
        /// Maximum number of switches that can be grouped in Packgroup for local routing.
        /// Maximum supported value is 5 in current implementation.
        /// HW Config software sets it MAX
        /// </summary>
        internal const string m_XmlMaxPackgroupSwitchesCaption = "MaxPackgroupSwitches";

        /// <summary>
        /// Global boolean input tag for whether 
        /// report should include detailled information about "Subframe Resource Conflicts".
        /// </summary>
        internal const string m_XmlReportResourceConflictsCaption = "ReportResourceConflicts";

        /// <summary>
        /// New global attribute to enable secure and unsecure
        /// mode configurations per PN.
        /// </summary>
        internal const string m_XmlIsSecureCaption = "IsSecure";

        /// <summary>
        /// Maximum number of times messages may appear in subframes
        /// in a given cycle.
        /// </summary>
        internal const string m_XmlMaxDfpFeedCaption = "MaxDfpFeed";

        /// <summary>
        /// New global Boolean value to switch SFCRC16 calculation on or off.
        /// Must be true for DFPs.
        /// </summary>
        internal const string m_XmlSFCRC16Caption = "SFCRC16";

        /// <summary>
        /// Jitter to take into account in peer 2 peer connections in DFP environemnts.
        /// Currently only input (without output). 
        /// </summary>
        internal const string m_XmlPeerToPeerJitterCaption = "PeerToPeerJitter";

        /// <summary>
        /// Maximum synchronization jitter allowed between switches in DFP environments.
        /// </summary>
        internal const string m_XmlMaxSwitchTimeLagCaption = "MaxTimeLag";

        /// <summary>
        /// New global value for DFP border calculation.
        /// </summary>
        internal const string m_XmlDWD_RestartFactorCaption = "DWD_RestartFactor";

        /// <summary>
        /// Flag and number in messages to indicate DFP-Devices and DFP-Controllers.
        /// Value 0 is used for non-DFPs.
        /// Value -1 is used for multiple DFP allocation.
        /// </summary>
        internal const string m_XmlDfpDeviceCaption = "DfpDevice";

        /// <summary>
        /// Number inside message to indicate the related DFP-Controller
        /// (from the PN side).
        /// </summary>
        internal const string m_XmlDfpControllerCaption = "DfpController";

        /// <summary>
        /// Additional value that may be part of output only.
        /// Value >=0 is indicating the assignment of one message to
        /// the related IP port and its Sub-Scheduler.
        /// </summary>
        internal const string m_XmlAssignedControllerCaption = "AssignedController";

        /// <summary>
        /// Align sub frame starts of sub frames assigned to 
        /// the same IP port. Because PN DFP devices are started sequentially
        /// they also need to work sequentially.
        /// </summary>
        internal const string m_XmlAlignDFP_SubframesCaption = "AlignDFP_Subframes";

        /// <summary>
        /// New FFW global value "WatchdogFactor" to specify
        /// the number of cycles to be occupied, this way
        /// relieving the CPU on the realtime channels to ensure
        /// that requests can be processed within IxsaLor engineering.
        /// Currently not changeable and always one cycle per cycle.
        /// </summary>
        internal const string m_XmlWatchdogFactorCaption = "WatchdogFactor";

        /// <summary>
        /// Additional global option of whether a message is optional or not.
        /// Used only in context of DFPs.
        /// </summary>
        internal const string m_XmlIsOptionalCaption = "IsOptional";

        /// <summary>
        /// A new sibling tag of messages including the Tag "DfpFrame"
        /// The tag defines the subframe names and directions as input
        /// </summary>
        internal const string m_XmlDfpFramesCaption = "DfpFrames";

        /// <summary>
        /// The DfpFrame tag, child of DfpFrames
        /// </summary>
        internal const string m_XmlDfpFrameCaption = "DfpFrame";

        /// <summary>
        /// The Id attribute caption for a DfpFrame tag
        /// </summary>
        internal const string m_XmlIdCaption = "Id";

        /// <summary>
        /// The SwitchGroups tag for defining Packgroups inputs
        /// </summary>
        internal const string m_XmlSwitchGroupsCaption = "SwitchGroups";

        /// <summary>
        /// The SwitchGroup tag, child of the above tag
        /// </summary>
        internal const string m_XmlSwitchGroupCaption = "SwitchGroup";

        /// <summary>
        /// new attribute of a Subframe tag indicating a PN InterfaceSubmodule
        /// (we had previously only dedicated Master devices, but now IP-Port connectors
        /// are supported. Value 0 indicates a dedicated Master channel, any other number
        /// e.g. 1, 2 or 3, tells us the name of the Real-Time 0 channel of an IP port
        /// (more reference info may be required)
        /// </summary>
        internal const string m_XmlPosCaption = "Pos";

        /// <summary>
        /// direction of subframes - either CRT-subframe
        /// (PN to PN) or outbound (PN to IP) or inbound (IP to PN).
        /// </summary>
        internal const string m_XmlDirectionCaption = "Direction";

        /// <summary>
        /// variable for storing whether direction should be inbound.
        /// </summary>
        internal const string m_XmlinboundText = "inbound";

        /// <summary>
        /// variable for storing whether direction should be outbound.
        /// </summary>
        internal const string m_XmloutboundText = "outbound";

        /// <summary>
        /// Border caclulation of individual subframes. This is a FFW output
        /// which is required in order to export the algorithms FSO values,
        /// with the new subframe special logic the algorithm can no longer export
        /// </summary>
        internal const string m_XmlDWD_FactorCaption = "DWD_Factor";

        /// <summary>
        /// SFId output tag identifying subframes in a sub scheduling port
        /// </summary>
        internal const string m_XmlSFIdCaption = "SFId";

        /// <summary>
        /// SFLength output tag telling the subframe lengths.
        /// </summary>
        internal const string m_XmlSFLengthCaption = "SFLength";

        /// <summary>
        /// AlignBytes output tag caption
        /// </summary>
        internal const string m_XmlAlignBytesCaption = "AlignBytes";

        /// <summary>
        /// SupportsDfpInRing input tag caption, which indicates if
        /// a PN IO device supports DFP in ring.
        /// </summary>
        internal const string m_XmlSupportsDfpInRingCaption = "SupportsDfpInRing";

        /// <summary>
        /// MaxDfpFrames input tag caption - is the maximum number of
        /// Sub-Frames supported by that DFP-Controller.
        /// </summary>
        internal const string m_XmlMaxDfpFramesCaption = "MaxDfpFrames";

        /// <summary>
        /// Minmum FSO (Frame Send Offset) for algorithm (RT2 border)
        /// but only if it is greater than the calculated FSO.
        /// </summary>
        internal const string m_XmlMinFSOCaption = "MinFSO";

        /// <summary>
        /// Maximum Size of the RT2 Border (in Bytes), 
        /// this is usually done by message specific attribute but
        /// this value is fixed for all messages (coming from a list of options).
        /// </summary>
        internal const string m_XmlMaxSizeREDCaption = "MaxSizeRED";

        #region FFW-CalculationResults caption

        /// <summary>
        /// Caption of BridgeDelay output tag - algorithm's maximum bridge delay
        /// </summary>
        internal const string m_XmlBridgeDelayCaption = "BridgeDelay";

        /// <summary>
        /// Caption CalculatedBridgeDelay output tag -
        /// new interface for streaming the calculated MaxBridgeDelayFFW into TIA.
        /// </summary>
        internal const string m_XmlCalculatedBridgeDelayCaption = "CalculatedBridgeDelay";

        /// <summary>
        /// Contains copies of the subframe global values
        /// maximum and minimum values sent in the BackPack parameter
        /// MaxFrameDataLength, MaxSenderFrame and MaxTotalDataLength
        /// </summary>
        internal const string DfpFrameModifications = "DfpFrameModifications";

        /// <summary>
        /// Attribute of the output tag BridgeDelay for symbolic bridge delay values
        /// </summary>
        internal const string m_XmlCalculatedValuesCaption = "CalculatedValues";

        /// <summary>
        /// FastForwarding output tag with attribute BridgeDelay caption
        /// </summary>
        internal const string m_XmlFastForwardingCaption = "FastForwarding";

        #endregion

        #endregion

        /// <summary>
        /// The IRT cycle base unit in nanoseconds.
        /// </summary>
        internal const long m_IrtCycleBase = 31250;

        /// <summary>
        /// The length of a SyncFrame message.
        /// </summary>
        /// <remarks> A SyncFrame message always has 72 data bytes
        /// which was reduced from long to short in the alpha test</remarks>
        internal const int m_SyncFrameMessageLength = 74;

        /// <summary>
        /// The length of the SyncFrame header.
        /// </summary>
        internal const byte m_FrameHeader = 16;

        #region PNIO format related constants

        /// <summary>
        /// The length of the RTC3 frame header containing VLAN.
        /// </summary>
        internal const byte m_RTC3FrameHeaderWithVLAN = 20;

        /// <summary>
        /// The Length of the SyncFrame trailer.
        /// </summary>
        internal const byte m_FrameTrailer = 8;

        /// <summary>
        /// The length of a short preamble (42 instead of 46 bytes).
        /// except for ERTEC400 100 MBit channels all is using short preamble.
        /// </summary>
        internal const byte m_ShortPreamble = 2;

        /// <summary>
        /// the length of a long preamble is 8 bytes.
        /// </summary>
        internal const byte m_LongPreamble = 8;

        /// <summary>
        /// The length of a standard SyncFrame CRC appendix.
        /// </summary>
        internal const int m_FrameAppendix = 32;

        /// <summary>
        /// The length of an individual DFP SubFrame appendix is 6 bytes
        /// consisting of a two byte sub frame CRC16 checksum 
        /// followed by a two byte EndDelimiter and ending with 2 bytes transport status value.
        /// SyncFrames are terminated the same but they don't have the leading two byte CRC CheckSum.
        /// </summary>
        internal const int m_SubframeAppendix = 6;

        /// <summary>
        /// The length a PNIO DFP subframe CRC16 checksum 
        /// (Cyclic Redundancy Check).
        /// </summary>
        internal const int m_SubframeCrc16 = 2;

        /// <summary>
        /// The length of the Subframe end delimiter is 2 bytes.
        /// </summary>
        internal const int m_SubframeEndDelimiter = 2;

        #endregion

        /// <summary>
        /// The types of results that can be achieved by a run of the planning algorithm.
        /// </summary>
        internal enum CytatoResultType
        {
            /// <summary>
            /// A successful calculation.
            /// </summary>
            Successful = 0x00,

            /// <summary>
            /// An error while executing the system. May be due to an unprepared system or wrong input data.
            /// </summary>
            SystemError = 0x02,

            /// <summary>
            /// An algorithm error. May be due to a missed calculation.
            /// </summary>
            AlgorithmError = 0x03,

            /// <summary>
            /// More than one island was found. This may be a topology error.
            /// </summary>
            MoreThanOneIsland = 0x04,

            /// <summary>
            /// time out because the algorithm calculated
            /// </summary>
            ToolChangerError = 0x05,

            /// <summary>
            /// No messages were sent in this synchronistaion domain.
            /// </summary>
            NoMessagesToSend = 0x06,

            /// <summary>
            /// One or more redundant messages were found.
            /// </summary>
            RedundantMessageFound = 0x07,

            /// <summary>
            /// Problem creating packgroups.
            /// </summary>
            PackgroupsFound = 0x08,
        }
    }
}
