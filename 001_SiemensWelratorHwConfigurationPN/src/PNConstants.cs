using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>
    /// PN constants
    /// </summary>
    internal class PnConstants
    {        
        #region PN constants        

        /// <summary>
        /// Id of interface options section
        /// </summary>
        public const string Sec_InterfaceOptionsHeader = "sec_InterfaceOptionsHeader";

        /// <summary>Argument of a print anchor method: the print item.</summary>
        public const string PrintActionItem = "PrintActionItem";

        /// <summary>Argument of a print anchor method: the printing section.</summary>
        public const string PrintSection = "PrintSection";



        /// <summary> 
        /// A collection of the stations that are OBs for isochronmode
        /// </summary> 
        public static readonly string[] IsochronousOBs = new string[] { "OB61",
                                                                           "OB62",
                                                                           "OB63",
                                                                           "OB64" };

        #region PN dialog sections

        /// <summary>
        /// Id of advanced options section
        /// </summary>
        public const string SectionAdvancedOptions = "AdvancedOptions";

        /// <summary>
        /// Id of parameter menu 
        /// </summary>
        public const string SectionParameterAdvancedOptionsMenu = "ParameterAdvancedOptionsMenu";

        /// <summary>
        /// Id of media redundancy section
        /// </summary>
        public const string SectionMediaRedundancy = "sec_MediaRedundancyHeader";

        /// <summary>
        /// Id of multiple media redundancy section
        /// </summary>
        public const string SectionMultipleMediaRedundancy = "sec_MultipleMediaRedundancyHeader";

        /// <summary>
        /// Id of realtime settings section
        /// </summary>
        public const string SectionRealtimeSettings = "sec_RealtimeSettingsHeader";

        /// <summary>
        /// Id of synchronization section
        /// </summary>
        public const string SectionSynchronization = "sec_SynchronizationHeader";

        /// <summary>
        /// Id of interface specific options for realtime
        /// </summary>
        public const string SectionRealtimeOptionsIrt = "sec_RealtimeOptionsHeaderIrt";

        /// <summary>
        /// Id of optimized IO cycle section
        /// </summary>
        public const string SectionIOCycle = "sec_IoCycleHeader";

        /// <summary>
        /// Id of optimized IO cycle for in-process coupling via link
        /// </summary>
        public const string SectionIOCycleIePbLink = "sec_IoCycleIePbLinkHeader";


        /// <summary>
        /// Id of clock synchronization
        /// </summary>
        public const string SectionIsochronous = "sec_ClockSyncHeader";

        /// <summary>
        /// Id of isochron 
        /// </summary>
        public const string SectionIsochron = "sec_Isochron";

        /// <summary>
        /// Id of I-device communication section
        /// </summary>
        public const string SectionIDeviceCommunication = "sec_PnIDeviceCommunication";

        /// <summary>
        /// Id of synchronous cycle interrupts menu
        /// </summary>
        public const string ParameterSynchronousCycleInterruptsMenu = "ParameterSynchronousCycleInterruptsMenu";

        /// <summary>
        /// Id of interrupts
        /// </summary>
        public const string ParameterInterruptsMenu = "ParameterInterruptsMenu";

        /// <summary>
        /// Id of offline property menu
        /// </summary>
        public const string OfflinePropertyMenu = "offline_property_menu";

        /// <summary>
        /// Id of central isochron cycle interrupt page
        /// </summary>
        public const string SyncCycleObApplCycle = "SyncCycleObApplCycle";

        /// <summary>
        /// Id of io communication section
        /// </summary>
        public const string SectionIoCommunication = "sec_IoCommunicationHeader";

// id of interface options section
		public const string Sec_InterfaceOptions = "sec_InterfaceOptions";
        
// id of time of day synchronization over PTCP section
        public const string SectionTimeSyncOverPTCP = "sec_TimeSyncOverPTCPHeader";

        /// <summary>
        /// Id of time of day synchronization
        /// </summary>
        public const string ParameterTimeOfDaySynchronizationMenu = "ParameterTimeOfDaySynchronizationMenu";

        /// <summary>
        /// Id of PN station number list
        /// </summary>
        public const string PnStationNumberListMenu = "PnStationNumberListMenu";

        /// <summary>
        /// Id of security events
        /// </summary>
        public const string SecurityEventsMenu = "Security_Events_Menu";

		/// <summary>
		/// Id of ip forwarding section
		/// </summary>
		public const string SectionIPForwarding = "sec_IPForwardingHeader";

        /// <summary>
        /// Id of advanced configuration menu
        /// </summary>
        public const string AdvancedConfigurationMenu = "AdvancedConfigurationMenu";

        /// <summary>
        /// Id of general menu
        /// </summary>
        public const string ParameterGeneralMenu = "ParameterGeneralMenu";

        /// <summary>
        /// Id of MRP domains section
        /// </summary>
        public const string SectionMRPDomains = "sec_MrpDomainsHeader";

        #endregion // PN dialog pages

        #region Isochronous

        /// <summary>
        /// Central IO system has no number
        /// </summary>
        public const int CentralIOSystemNumber = 0;

        /// <summary>
        /// subXML Dictionary for saving isochroneMode constant
        /// </summary>
        public const string IsochronMode = @"IsoMode";

        /// <summary>
        /// subXML Dictionary for saving isochronApplicationCycle constant
        /// </summary>
        public const string IsochronApplicationCycle = @"IsochronApplicationCycle";

        /// <summary>
        /// subXML Dictionary for saving isochronDelayTime constant
        /// </summary>
        public const string IsochronDelayTime = @"IsochronDelayTime";

        /// <summary>
        /// Command service id
        /// </summary>
        public const string IdCommandProcessor = "Siemens.Automation.CommonServices.CommandProcessor";

        /// <summary>
        /// Frame group manager service id
        /// </summary>
        public const string IdFrameGroupManager = "Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.ViewManagement.FrameGroupManager";

        /// <summary>
        /// Id of ECPL block within isochron compiler
        /// </summary>
        public const string IdIECPLBlockEditorFrame = "Siemens.Welrator.PlcLanguages.BlockEditorFrame.EditorStarterFacade";

        /// <summary>
        /// The menu for isochronous mode
        /// </summary>
        public const string ParameterIsochronMenu = "ParameterIsochronMenu";

        /// <summary>
        /// Id of:
        /// Heading_ProfinetInterface
        /// </summary>
        public const string HeadingProfinetInterface = "Heading_ProfinetInterface";

        /// <summary>
        /// Id of:
        /// Heading_OperateInIsochronousMode
        /// </summary>
        public const string HeadingOperateInIsochronousMode = "Heading_OperateInIsochronousMode";

        /// <summary>
        /// Id of:
        /// Heading_IsochronousMode
        /// </summary>
        public const string HeadingIsochronousMode = "Heading_IsochronousMode";

        /// <summary>
        /// Id of:
        /// Heading_TiToValuesLabel
        /// </summary>
        public const string HeadingTiToValuesLabel = "Heading_TiToValuesLabel";

        /// <summary>
        /// Id of:
        /// Heading_TimeTiLabel
        /// </summary>
        public const string HeadingTimeTiLabel = "Heading_TimeTiLabel";

        /// <summary>
        /// Id of:
        /// Heading_TimeToLabel
        /// </summary>
        public const string HeadingTimeToLabel= "Heading_TimeToLabel"; 
        
        /// <summary>
        /// Id of:
        /// Heading_IsoColumn_Name
        /// </summary>
        public const string HeadingIsoColumnName="Heading_IsoColumn_Name";

        /// <summary>
        /// Id of:
        /// Heading_IsoColumn_Slot
        /// </summary>
        public const string HeadingIsoColumnSlot="Heading_IsoColumn_Slot";

        /// <summary>
        /// Id of:
        /// Heading_IsoColumn_IsoMode
        /// </summary>
        public const string HeadingIsoColumnIsoMode="Heading_IsoColumn_IsoMode";

        /// <summary>
        /// Id of:
        /// Heading_LocalSendClock
        /// </summary>
        public const string HeadingLocalSendClock="Heading_LocalSendClock";

        /// <summary>
        /// Id of:
        /// Heading_UseSendClockOfPNInterfaceX
        /// </summary>
        public const string HeadingUseSendClockOfPNInterfaceX="Heading_UseSendClockOfPNInterfaceX";

        /// <summary>
        /// Id of:
        /// Heading_IoCommunicationSendClockOfPNInterfaceX
        /// </summary>
        public const string HeadingIoCommunicationSendClockOfPNInterfaceX = "Heading_IoCommunicationSendClockOfPNInterfaceX";

        /// <summary>
        /// Id of:
        /// PipList
        /// </summary>
        public const string PipList="PipList";

        /// <summary>
        /// Id of:
        /// MinDelayTime
        /// </summary>
        public const string MinDelayTime="MinDelayTime";

        /// <summary>
        /// Id of:
        /// MaxDelayTime
        /// </summary>
        public const string MaxDelayTime="MaxDelayTime";

        /// <summary>
        /// Id of:
        /// PnIsoTcaValid
        /// </summary>
        public const string PnIsoTcaValid="PnIsoTcaValid";

        /// <summary>
        /// Id of:
        /// Name
        /// </summary>
        public const String Name="Name";

        /// <summary>
        /// Id of:
        /// IOSystemNumber
        /// </summary>
        public const String IOSystemNumber="IOSystemNumber";

        /// <summary>
        /// Id of:
        /// SelectedNumber
        /// </summary>
        public const String SelectedNumber="SelectedNumber";

        /// <summary>
        /// Id of:
        /// IsochronousModeActive
        /// </summary>
        public const string ControlIsochronActiveCheckBox="IsoIsochronActiveCheckBox";

        /// <summary>
        /// Id of:
        /// NavigateSendclockSettingsPictureContainer
        /// </summary>
        public const String NavigateSendclockSettingsPictureContainer="NavigateSendclockSettingsPictureContainer";

        /// <summary>
        /// Id of:
        /// ControlTimeTi
        /// </summary>
        public const string ControlTimeTiNumericUpDown="IsoTimeTiNumericUpDown";

        /// <summary>
        /// Id of:
        /// ControlTimeTo
        /// </summary>
        public const string ControlTimeToNumericUpDown="IsoTimeToNumericUpDown";

        /// <summary>
        /// Id of:
        /// ControlTiRanges
        /// </summary>
        public const string ControlTiRangesTextBox="IsoTiRangesTextBox";

        /// <summary>
        /// Id of:
        /// ControlToRanges
        /// </summary>
        public const string ControlToRangesTextBox="IsoToRangesTextBox";

        /// <summary>
        /// Id of:
        /// ControlTiToValuesMode
        /// </summary>
        public const string ControlTiToValuesModeComboBox="IsoTiToValuesModeComboBox";

        /// <summary>
        /// Id of:
        /// ControlTiToValuesMode
        /// </summary>
        public const string ControlTiToValuesModeComboBoxCentral="IsoTiToValuesModeComboBoxCentral";
        
        /// <summary>
        /// Id of:
        /// ControlSendclock
        /// </summary>
        public const string ControlSendclockTextBox="IsoSendclockTextBox";

        /// <summary>
        /// Id of:
        /// ControlSendclock
        /// </summary>
        public const string ControlSendclockComboBox="IsoSendclockComboBox";
        
        /// <summary>
        /// Id of:
        /// ControlAppcycle
        /// </summary>
        public const string ControlAppcycleTextBox="IsoAppcycleTextBox";

        /// <summary>
        /// Id of:
        /// ControlAppcycle
        /// </summary>
        public const string ControlAppcycleLabel="IsoAppcycleLabel";

        /// <summary>
        /// Id of:
        /// NavigateAppcycleSettingsPictureContainer
        /// </summary>
        public const String ControlAppcycleNavigation="NavigateAppcycleSettingsPictureContainer";

        /// <summary>
        /// Id of:
        /// ControlSyncMode
        /// </summary>
        public const string ControlSyncModeComboBox="IsoSyncModeComboBox";

        /// <summary>
        /// Id of:
        /// IsoSyncModeLabel
        /// </summary>
        public const String ControlSyncModeLabel="IsoSyncModeLabel";
        
        /// <summary>
        /// IsoModulesContainerTargetId   
        /// </summary>
        public const string IsoModulesContainerTargetId = "IsoModulesContainerTargetId";
        
        /// <summary>
        /// NavigateSendclockSettingsPictureContainerTargetId   
        /// </summary>
        public const string NavigateSendclockSettingsPictureContainerTargetId = "NavigateSendclockSettingsPictureContainerTargetId";
        
        /// <summary>
        /// NavigateAppcycleSettingsPictureContainerTargetId   
        /// </summary>
        public const string NavigateAppcycleSettingsPictureContainerTargetId = "NavigateAppcycleSettingsPictureContainerTargetId";

        /// <summary>
        /// IsoTimeTiNumericUpDownTargetID   
        /// </summary>
        public const string IsoTimeTiNumericUpDownTargetID = "IsoTimeTiNumericUpDownTargetID";

        /// <summary>
        /// IsoTimeToNumericUpDownTargetID   
        /// </summary>
        public const string IsoTimeToNumericUpDownTargetID = "IsoTimeToNumericUpDownTargetID";

        #endregion

        #region Device exchange signal path for unidirectional Device-to-Device communication via IO-Link module with function technology

        /// <summary>
        /// Service ID for PnDxIoDataFeedback
        /// </summary>
        public const string PnDxIoDataFeedbackServiceID = "PnDxIoDataFeedback";

        /// <summary>
        /// MessageID of the DX multicast capability lost message
        /// </summary>
        public const string CCDXCapabilityLostFeedbackMessageID = "CC_DX_MSG_ERROR_MULTICAST_CAPABILITY_LOST";

        /// <summary>
        /// The ID of the section DX relation for FT detail view
        /// </summary>
        public const String DetailDxRelationSection = "DetailDxRelationSection";

        #endregion

        #region PN synchronization domains

        /// <summary>
        /// Prefix of synchronization domain sections
        /// </summary>
        public const string SectionPrefixSyncdomain = "secSync_";

        /// <summary>
        /// Prefix of MRP domain sections
        /// </summary>
        public const string SectionPrefixMrpdomain = "secMrp_";

        /// <summary>
        /// Prefix of MRP interconnection domain sections
        /// </summary>
        public const string SectionPrefixMrpInterconnectiondomain = "secMrpInterconnection_";
        
        #endregion // PN synchronization domains

        #region Receive PDEV Dialog

        /// <summary>
        /// PN Port Dialog Control
        /// </summary>
        public const string IdPortDialog = "PN_Port_Dialog";

        #endregion

        #region Port dialog

        /// <summary>
        /// Id of the interconnection section.
        /// </summary>
        public const String IdPortInterconnectionSection = "sec_PortInterconnectionHeader";

        /// <summary>
        /// Id of the MRP interconnection section.
        /// </summary>
        public const String IdPortMrpInterconnectionSection = "sec_MediaRedundancyInterconnectionHeader";

        /// <summary>
        /// MainHeader or Port dialog section 
        /// </summary>
        public const string IdMainHeader = "_MainHeader";

        /// <summary>
        /// Id of the interconnection section.
        /// </summary>
        public const string IdPortInterconnectionWithoutPDEVSection = "sec_PortInterconnectionWithoutPDEVHeader";


        /// <summary>
        /// Id of the interconnection sub section.
        /// </summary>
        public const string IdPortInterconnectionSubSection = "sec_PortInterconnection";

        /// <summary>
        /// Enabled attribute of the dialog control
        /// </summary>
        public const string PropertyEnabled = "Enabled";

        /// <summary>
        /// Checked attribute of the dialog control
        /// </summary>
        public const string PropertyChecked = "Checked";

        /// <summary>
        /// Visible attribute of the dialog control
        /// </summary>
        public const string PropertyVisible = "Visible";

        /// <summary>
        /// The section identifier of the port's general attributes in the port dialog.
        /// </summary>
        public const String IdGeneralSection = "sec_General";

        /// <summary>
        /// The section identifier of the port's local attributes in the port dialog.
        /// </summary>
        public const String IdLocalPortSection = "sec_LocalPort";

        /// <summary>
        /// The section identifier of the port's partner attributes in the port dialog.
        /// </summary>
        public const String IdPartnerPortSection = "sec_PartnerPort";

        /// <summary>
        /// The section identifier of the port's tool changer attributes in the port dialog.
        /// </summary>
        public const String IdToolChangerSection = "sec_ToolChangerHeader";
        
        /// <summary>
        /// The section identifier of the port's Port Options attributes in the port dialog.
        /// </summary>
        public const String IdPortOptionsSection = "sec_PortOptionsHeader";
        
        /// <summary>
        /// The section identifier of the port's Port Options attributes in the port dialog.
        /// </summary>
        public const String IdPortOptionsWithoutPDEVSection = "sec_PortOptionsWithoutPDEVHeader";

        /// <summary>
        /// The section identifier of the port's Port Options attributes in the port dialog.
        /// </summary>
        public const String IdPortOptionsSubSection = "sec_PortOptions";
       
        /// <summary>
        /// The section identifier of the port's connection settings in the port dialog.
        /// </summary>
        public const String IdConnectionSection = "sec_Connection";

        /// <summary>
        /// The section identifier of the port's auto assignement in the port dialog.
        /// </summary>
        public const String IdActivateSection = "sec_Activate";

        /// <summary>
        /// The section identifier of the port's limitations in the port dialog.
        /// </summary>
        public const String IdLimitationsSection = "sec_Limitations";
        #endregion

        /// <summary>
        /// The section identifier of the port diagnostics option settings in the details view.
        /// </summary>
        public const string IdSFPDiagnosticsOptions = "sec_SFPDiagnosticsOptions";

        /// <summary>
        /// Port setting code for automatic settings. It is a numeric code, not a section id, so it
        /// must not be mixed with the "sec_" string ids above. Its value has to stay distinct from
        /// the other port setting codes here (254, 255, 16), or a stored setting would be read as
        /// the wrong mode.
        /// </summary>
        public const int IdPortAutomaticSettings = 8;

        /// <summary>
        /// Port setting code for automatic settings with monitoring. It sits next to
        /// IdPortDeactivated (255) at the top of the byte range, and the two must not collide.
        /// </summary>
        public const int IdPortAutomaticSettingsMonitor = 254;

        /// <summary>
        /// Port setting code for a deactivated port. At 255 it is the largest value a byte can
        /// hold, so a wider type would be needed before it could ever grow.
        /// </summary>
        public const int IdPortDeactivated = 255;

        /// <summary>
        /// Port setting code for a fixed 100 Mbit full duplex setting. Like the other port codes it
        /// is an int constant, so callers comparing it against a byte-sized value rely on the
        /// implicit widening to int.
        /// </summary>
        public const int Id100_Mbit_Fullduplex = 16;
        
        /// <summary>
        /// Xdd
        /// </summary>
        public const string Xdd = "Xdd:";

        /// <summary>
        /// Enumerated
        /// </summary>
        public const string Enumerated = "/Enumerated";
        #region Initial configuration feedback

        /// <summary>
        /// The unique feedback identifier for interface submodule feedback.
        /// </summary>
        public const String InterfaceSubmodulesFeedbackServiceID = "PnFunctionsInterfaceSubmodulesFeedback";

        /// <summary>
        /// The unique feedback identifier for port feedback.
        /// </summary>
        public const String PortFeedbackServiceID = "PNFunctionsPortFeedback";

        /// <summary>
        /// The unique feedback identifier for PN shared device feedback.
        /// </summary>
        public const String SharedDeviceFeedbackServiceID = "Hwcn-PnFunctions-SharedDeviceFeedback";

        /// <summary>
        /// The unique feedback identifier for compiler service SLC.
        /// </summary>
        public const String SLCCytatoFeedbackServiceID = "PnFunctionsSLCCytato";

        /// <summary>
        /// The unique feedback identifier for compiler service CiR.
        /// </summary>
        public const String CirFeedbackServiceID = "PnFunctionsCirFeedback";

        /// <summary>
        /// The unique feedback identifier for compiler service Systemredundancy.
        /// </summary>
        public const String SysredFeedbackServiceID = "PnFunctionsSystemRedundancyFeedback";

        /// <summary>
        /// The unique feedback identifier for security events.
        /// </summary>
        public const String SecurityEventsFeedbackServiceID = "PnFunctionsSecurityEventsFeedback";

        /// <summary>
        /// The unique feedback identifier for compiler service PN centralsync settings.
        /// </summary>
        public const string CentralIsochronFeedbackServiceID = "PnFunctionsCentralIsochronFeedback";

        /// <summary>
        /// Exchange issue No S2 exchange
        /// </summary>
        public const int No_ExchangeIssue = -1;

        /// <summary>
        /// Exchange issue S2 connection for a PN DPT has got partners connected for P1 ang P2 at same interface
        /// </summary> 
        public const int S2_ExchangeIssue_1 = 1;

        /// <summary>
        /// Exchange issue S2 connection for a PN DPT has got partners connected for P1 ang P2 at different interface
        /// </summary> 
        public const int S2_ExchangeIssue_2 = 2;

        /// <summary>
        /// Exchange issue S2 connection for a CPU has set remote partners in P1 and P2 but change over is active
        /// </summary> 
        public const int S2_ExchangeIssue_3 = 3;

        #endregion

        /// <summary>
        /// Id of menu generation port interconnect
        /// </summary>
        public const string IdPortInterconnAndToolChangerMenu = "PNPortInterconnectionMenu";

        /// <summary>
        /// Id of menu generation port options
        /// </summary>
        public const string IdPortOptionsMenu = "PNPortOptionsMenu";

        /// <summary>
        /// Id of menu generation mrp interconnect
        /// </summary>
        public const string IdMrpInterconnMenu = "ParameterMediaRedundancyInterconnectionMenu";

        #region Pn IDeviceCommunication

        /// <summary>
        /// PnIDeviceCommunication
        /// </summary>
        public const string PnIDeviceCommunication = "PnIDeviceCommunication";

        /// <summary>
        /// Command for Port Connection Action
        /// </summary>
        public const string ConnectPort = "Hwcn.ConnectPort";

        /// <summary>
        /// Command for Port Disconnection Action
        /// </summary>
        public const string DisconnectPort = "Hwcn.DisconnectPort";

        /// <summary>
        /// Command for Port switching Action
        /// </summary>
        public const string SwitchPort = "Hwcn.SwitchPort";

        /// <summary>
        /// Command for Port switching Action
        /// </summary>
        public const string SwitchBetweenAnyPartnerPartnerSetByUserProgram = "Hwcn.SwitchBetweenAnyPartnerPartnerSetByUserProgram";

        /// <summary>
        /// Command for IsProgrammablePeerSelected Action
        /// </summary>
        public const string IsProgrammablePeerSelected = "Hwcn.IsProgrammablePeerSelected";

        /// <summary>
        /// PositionNumber
        /// </summary>
        public const string PositionNumber = "PositionNumber";

        /// <summary>
        /// Port
        /// </summary>
        public const string Port = "Port";

        /// <summary>
        /// NewPartnerPort
        /// </summary>
        public const string NewPartnerPort = "NewPartnerPort";

        /// <summary>
        /// OldPartnerPort
        /// </summary>
        public const string OldPartnerPort = "OldPartnerPort";

        /// <summary>
        /// ConnectToSubnet
        /// </summary>
        public const string ConnectToSubnet = "ConnectToSubnet";

        /// <summary>
        /// PnNameExtension
        /// </summary>
        public const string PnNameExtension = "PnNameExtension";

        /// <summary>
        /// IDevice WriteWhole Inconsistencies
        /// </summary>
        public const string PnWWInconsistencies = "PnWWInconsistencies";

        /// <summary>
        /// Id of Logical Editor
        /// </summary>
        public const string LogicalNetEditor = "LogicalNet";

        /// <summary>
        /// Id of Topological Editor
        /// </summary>
        public const string TopologicalEditor = "Topological";

        /// <summary>
        /// select first src port id for switch
        /// </summary>
        public const string CommandIDFirstAddress = "FirstAddress";

        /// <summary>
        /// select second src port id for switch
        /// </summary>
        public const string CommandIDSecondAddress = "SecondAddress";

        #endregion

        #region PN constants with values taken from WinSPS

        /// <summary>
        /// PN max devices, valid for all CPUs
        /// </summary>
        public const int DefaultPnMaxDevices = 4096;

        /// <summary>
        /// Advanced menu for pn operating modes
        /// </summary>
        public const String PNOperatingModeMenu = "PNOperatingModeMenu";

        /// <summary>
        /// Maximum PN watchdog time
        /// </summary>
        public const int MaxAllowedWatchdogTime = 1920;
        
        /// <summary>
        /// Minmum PN watchdog time
        /// </summary>
        public const int MinAllowedWatchdogTime = 200;

        /// <summary>
        /// Maximum PN watchdog factor
        /// </summary>
        public const long MaxAllowedWatchdogFactor = 255;
        
        /// <summary>
        /// Minimum PN watchdog factor
        /// </summary>
        public const long MinAllowedWatchdogFactor = 3;

        /// <summary>
        /// PN time base
        /// </summary>
        public const float PnTimeBase = 0.03125f; 

        /// <summary>
        /// PN time base in nanoseconds
        /// </summary>
        public const int PnTimeBaseNano = 31250; 

        /// <summary>
        /// Default PN PDP:PDIR Data:CACF
        /// </summary>
        public const uint MaxAllowedCACF = 14; // Set in project but set to the old value 02.05.19 for incompatibility with old projects

        /// <summary>
        /// Default PN PDP:PDIR Data:SendClock
        /// </summary>
        public const long DefaultSendClockFactor = 32;

        /// <summary>
        /// Minimum frame payload length in octets
        /// </summary>
        public const int MinFramePayloadLength = 40;

        /// <summary>
        /// Length of security class data: EntryAges(n*10), IndividualRecords(n*12)
        /// </summary>
        public const int SecurityClassDataLength = 24;

        /// <summary>
        /// PN IRT sync line depth soft limit Brixham v4.0
        /// </summary>
        public const int PnIrtSyncLineDepthLimit = 64;


        #endregion 

        #region Additional PN constants taken from SPEConstants

        /// <summary>
        /// Default PN PDP Data:ColoringTimes:YellowTime
        /// </summary>
        public const uint DefaultPDIRDataYellowTime = 125000; // equals 4 ms

        /// <summary>
        /// Default PN PDP:PDIR Data:ColoringTimes:MinYellowTime
        /// </summary>
        public const uint DefaultMinYellowTime = 9600;   // STEP 4 mimimum time

        /// <summary>
        /// Minmum PN PDP:PDIR Data:ColoringTimes:MinYellowTime
        /// </summary>
        public const uint MinMinYellowTime = 9440;   // Minimum because min yellow time depends on depth of sync line

        /// <summary>
        /// Default PN PDP:PDIR Data:ColoringTimes:YellowSafetyMargin
        /// </summary>
        public const uint DefaultYellowSafetyMargin = 160;

        /// <summary>
        /// Default PN PDP:PDIR Data:ColoringTimes:MaxRedPeriodLength/>
        /// </summary>
        public const uint DefaultMaxRedPeriodLength = 3875;  // STEP 4 maximum time
        
        /// <summary>
        /// Default PN PDP:PDIR Data:ColoringTimes:MaxFrameStartTime
        /// </summary>
        public const uint DefaultMaxFrameStartTime = 1600;

        /// <summary>
        /// Default PN PDP:PDIR Data:MaxTimeLag
        /// </summary>
        public const uint PnIrtMaxTimeLag = 4000000; // equals 128 ms /> Maximum IRT time lag

        /// <summary>
        /// Default PN PDP:PDIR Data:MaxTimeLag
        /// </summary>
        public const uint DefaultMaxTimeLag = 20000; // equals 640 us /> CiR synchronization default time lag

        /// <summary>
        /// Maximum data size of PDP:PDIR data:IRT communication section:DFP:max. send data
        /// </summary>
        public const uint DfpMaxInboundSize = 1440;

        /// <summary>
        /// Maximum data size of PDP:PDIR data:IRT communication section:DFP:max. receive data
        /// </summary>
        public const uint DfpMaxOutboundSize = 1440;

        /// <summary>
        /// Maximum number of switches of PDP:PDIR data:DFP group:packed receive grp (the sender may switch
        /// at most one time less than the receiver, since the receiver always has to switch once more
        /// than the master)
        /// </summary> 
        public const uint MaxPackgroupSwitches = 63;

        #endregion

        #region PN constants SAC

        /// <summary>
        /// Name of EOM or ModulePlug
        /// </summary>
        public const string s_Name = "Name";

        /// <summary>
        /// DynamicMaxAddressRange eom name
        /// </summary>
        public const string DynamicMaxAddressRange = "DynamicMaxAddressRange";

        /// <summary>
        /// Name of model attribute PnMrpRole
        /// </summary>
        public const string PnMrpRole = "PnMrpRole";

        /// <summary>
        /// Name of eom redundancy level
        /// </summary>
        public const string PnIrtMrpdRedundancyLevel = "PnIrtMrpdRedundancyLevel";

        /// <summary>
        /// Resource key: redundancy full
        /// </summary>
        public const string FullRedundancy = "Text_Redundancy_Full";

        /// <summary>
        /// Resource key: redundancy partial
        /// </summary>
        public const string PartialRedundancy = "Text_Redundancy_Partial";

        /// <summary>
        /// Resource key: redundancy none
        /// </summary>
        public const string NoneRedundancy = "Text_Redundancy_No";

        /// <summary>
        /// PnMulticastMaxSender
        /// </summary>
        public const string PnMulticastMaxSender = "PnMulticastMaxSender";

        /// <summary>
        /// PnMulticastMaxSenderMRPD
        /// </summary>
        public const string PnMulticastMaxSenderMRPD = "PnMulticastMaxSenderMRPD";

        /// <summary>
        /// PnMulticastMaxOutputLength
        /// </summary>
        public const string PnMulticastMaxOutputLength = "PnMulticastMaxOutputLength";

        /// <summary>
        /// PnMulticastMaxReceiver
        /// </summary>
        public const string PnMulticastMaxReceiver = "PnMulticastMaxReceiver";

        /// <summary>
        /// PnMulticastMaxReceiverMRPD
        /// </summary>
        public const string PnMulticastMaxReceiverMRPD = "PnMulticastMaxReceiverMRPD";

        /// <summary>
        /// Model attribute name for the maximum number of shared RTC3 consumers. The string is
        /// looked up by name, so it has to match the attribute name exactly, including case.
        /// </summary>
        public const string PnIoMaxSharedRTC3Consumer = "PnIoMaxSharedRTC3Consumer";
        /// <summary>
        /// Model attribute name for the maximum number of shared RTC3 providers. It is paired with
        /// the consumer limit above, and both are read by name.
        /// </summary>
        public const string PnIoMaxSharedRTC3Provider = "PnIoMaxSharedRTC3Provider";

        /// <summary>
        /// Model attribute name for the maximum number of shared RTC1 consumers. It is matched by
        /// exact name like the RTC3 pair.
        /// </summary>
        public const string PnIoMaxSharedRTC1Consumer = "PnIoMaxSharedRTC1Consumer";
        /// <summary>
        /// Model attribute name for the maximum number of shared RTC1 providers. It is paired with
        /// the RTC1 consumer limit above.
        /// </summary>
        public const string PnIoMaxSharedRTC1Provider = "PnIoMaxSharedRTC1Provider";

        /// <summary>
        /// Model attribute name for the shared consumer limit that applies across RT classes
        /// ("RTCx"). It is kept separate from the per-class RTC1 and RTC3 limits.
        /// </summary>
        public const string PnIoMaxSharedRTCxConsumer = "PnIoMaxSharedRTCxConsumer";
        /// <summary>
        /// Model attribute name for the shared provider limit that applies across RT classes. It is
        /// paired with the RTCx consumer limit above.
        /// </summary>
        public const string PnIoMaxSharedRTCxProvider = "PnIoMaxSharedRTCxProvider";

        /// <summary>
        /// Model attribute name of a flag telling whether DFP groups count against the RTC3 shared
        /// resource limits above. The name must match the model attribute exactly.
        /// </summary>
        public const string PnIoCountDfpGroupsAsRTC3SharedResource = "PnIoCountDfpGroupsAsRTC3SharedResource";

        #endregion

        /// <summary>
        /// Maximum value of signal delay for resolution Forwarder V1
        /// </summary>
        public const uint RelativeForwarderMaxSignalDelay = 18000;  // equals 576 microseconds

        /// <summary>
        /// Upper limit for signal delay values, kept for compatibility. It holds the same number as
        /// PnIrtMaxTimeLag (4000000), but the two are separate constants, so changing one does not
        /// change the other. It is far above RelativeForwarderMaxSignalDelay (18000), so the two
        /// limits are not interchangeable. Unlike the uint delay constants, it is an int, which
        /// still holds 4000000 without overflow.
        /// </summary>
        public const int SignalDelayUpperLimitForCompatibility = 4000000;

        /// <summary>
        /// Attribute set for PN Functions IDevice information
        /// </summary>
        public const string IDeviceItemDataAttributeSet = "Siemens.Welrator.HwConfiguration.Model.IDeviceItemData";

        /// <summary>
        /// The block ID for the isochronous OB1
        /// </summary>
        public const int IsochronousBlockID = 32816;
        
        /// <summary>
        /// Default value for Brixham
        /// </summary>
        public const uint DefaultPnIrtSignalDelayTimeCU = 600;
 

        /// <summary>
        /// Default value for Brixham
        /// </summary>
        public const uint DefaultPnIrtSignalDelayTimePOF   = 300;

        /// <summary>
        /// Default value for Brixham
        /// </summary>
        public const uint DefaultPnIrtSignalDelayTimeFO    = 18000;

        /// <summary>
        /// Default value for Brixham
        /// </summary>
        public const uint DefaultPnIrtLineDelaySelection   = 0;  // Auto detect

        /// <summary>
        /// Constant for the model attribute holding the information if a PN IO-system has an at least one isochoronous slave
        /// </summary>
        public const String CachedSyncMaster = "CachedSyncMaster";

        /// <summary>
        /// key for checking if Variable is from Compile 
        /// </summary>
        public const string IsCompile = @"IsCompile";

        /// <summary>
        /// Dummy project for dummy parameter
        /// </summary>
        public const string Dummy = "Dummy";

        /// <summary>
        /// string constants for OB filter
        /// </summary>
        public const string OBFilterSupportsPIP = "SupportsPIP";

        /// <summary>
        /// subtype when configured as a synchronous cycle OB
        /// </summary>
        public const string OBSubtypeSynchronousCycle="OB.SynchronousCycle";

        /// <summary>
        /// subtype when configured as a servo OB
        /// </summary>
        public const string OBSubtypeSMCServo  = "OB.SMC.Servo.V1.0";

        /// <summary>
        /// maximum app. cycle time for controller
        /// </summary>
        public const Int32 MaxControllerAppCycleTime = 32000;

        /// <summary>
        /// OB access service
        /// </summary>
        public const string OBAccessService = "Siemens.Welrator.PlcLanguages.BlockLogic.OBManager";

        /// <summary>
        /// Identifier of the IO system adapter
        /// </summary>
        public const string OBIOSystemAdapter = "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIO";

        /// <summary>
        /// Constant for the application object "NonProgrammable Target Data"
        /// </summary>
        public const String ObjectTypeNonProgrammableTargetData = "Siemens.Welrator.HwConfiguration.Model.NonProgrammableTargetData";

        #endregion

        /// <summary>
        /// Brixham: Upper limit of the IWLAN user data's size.
        /// The length of each submodule's data area is limited to 1440 (=PNIO_SUB_DATLEN_MAX) 
        /// from the point of view of acyclic access to substitute values and the like.
        /// </summary>
        public const int MaxIODataLengthDeviceindependent = 1440;

        /// <summary>
        /// Maximum IO data length for security class device
        /// </summary>
        /// Security Class has to configure up to 4 byte [VersionID SLC = 00h, Mode = 00h/01h, FrameSec = 00h/01h, Reserved = 00h]                                                               
        /// + Receiver Filters (560 + 4 byte) with 561 Filter (Identifier, ActivationType, Reserved)                                                                                                 
        /// + Room for special cases | eg. IRT+                                                                                                                                                      
        public const int MaxIODataLengthSecurityClassDevice = 1464;

        /// <summary>
        /// The subslot number minimum for a PNIO device sub module
        /// </summary>
        public const int PDEVSubmoduleSubslotNumberMinimum = 0x8000;

        /// <summary>
        /// The subslot number maximum for a PNIO device sub module
        /// </summary>
        public const int PDEVSubmoduleSubslotNumberMaximum = 0x9002;

        #region PN constants SHERLOCK 2909168
        
        /// <summary>
        /// Section of shared access/ Column Header
        /// </summary>
        internal const string s_Heading_SharedColumn_Name = "Heading_SharedColumn_Name";

        /// <summary>
        /// Section of shared access/ Column Header
        /// </summary>
        internal const string s_Heading_SharedColumn_Failsafe = "Heading_SharedColumn_Failsafe";

        /// <summary>
        /// Section of shared access/ Column Header
        /// </summary>
        internal const string s_Heading_SharedColumn_Access = "Heading_SharedColumn_Access";

        /// <summary>
        /// Section of shared access/ Main Header
        /// </summary>
        internal const string s_Heading_SharedDevice = "Heading_SharedDevice";

        /// <summary>
        /// Sectionf of Shared Access
        /// </summary>
        internal const string s_Section_SharedAccess = "sec_SharedAccess";

        /// <summary>
        /// Sectionf of Shared Access Io cycle
        /// </summary>
        internal const string s_Section_IOCycleSharedAccess = "sec_IoCycleSharedAccess";

        /// <summary>
        /// Sectionf of Shared Access Io cycle PIP optimal assignment
        /// </summary>
        internal const string SharedIoAssignmentAdapter = "SharedIoAssignmentAdapter";

        /// <summary>
        /// IO Cycle Shared IDeviceCommunication
        /// </summary>
        internal const string s_Section_IoCycleSharedIDevice = "sec_IoCycleSharedIDevice";

        /// <summary>
        /// memphis navigation link start at sharedDevice header
        /// </summary>
        internal const string s_StartDrive_SharedDevice = "SharedDevice";

        /// <summary>
        /// memphis navigation link start at PDevParametrization header
        /// </summary>
        internal const string s_StartDrive_PDevParametrization = "MCTP_PDev_Parametrization_Anchor";

        /// <summary>
        /// memphis navigation link start at Cyclic data exchange
        /// </summary>
        internal const string s_StartDrive_CyclicDataExchange = "CyclicDataExchange";

        #endregion

        #region PN related constants DISTRIBUTOR_ID

        /// <summary>
        /// Maximum length of DistributorID
        /// </summary>
        public const int MaxDistributorIDLength = 40;

        /// <summary>
        /// Minimum length of DistributorID
        /// </summary>
        public const int MinDistributorIDLength = 1;

        /// <summary>
        /// Emits a feedback information DistributorID
        /// </summary>
        public const string CC_IDEVICE_INFORMATION_LOG_DISTRIBUTORID_INFO = "CC_IDEVICE_INFORMATION_LOG_DISTRIBUTORID_INFO";

        /// <summary>
        /// Resource raised if distributor id is gained
        /// </summary>
        public const string DISTRIBUTORID_SUPPORT_GAINED = "DISTRIBUTORID_SUPPORT_GAINED";

        /// <summary>
        /// Resource raised if distributorId is lost
        /// </summary>
        public const string DISTRIBUTORID_SUPPORT_LOST = "DISTRIBUTORID_SUPPORT_LOST";

        #endregion

        #region MRP constants (PN_MRP feature)

        /// <summary>
        /// Id of:
        /// Heading_Station_DeviceNames
        /// </summary>
        internal const string s_Heading_Station_DeviceNames = "Heading_Station_DeviceNames";
        
        /// <summary>
        /// Id of:
        /// Heading_MrpInstance
        /// </summary>
        internal const string s_Heading_MrpInstance = "Heading_MrpInstance";

        /// <summary>
        /// Id of:
        /// Heading_MrpRole
        /// </summary>
        internal const string s_Heading_MrpRole = "Heading_MrpRole";

        /// <summary>
        /// Id of:
        /// Heading_MrpDomain
        /// </summary>
        internal const string s_Heading_MrpDomain = "Heading_MrpDomain";

        /// <summary>
        /// Id of:
        /// Heading_MrpRingport1
        /// </summary>
        internal const string s_Heading_MrpRingport1 = "Heading_MrpRingport1";

        /// <summary>
        /// Id of:
        /// Heading_MrpRingport2
        /// </summary>
        internal const string s_Heading_MrpRingport2 = "Heading_MrpRingport2";

        /// <summary>
        /// Not Defined domain
        /// </summary>
        internal const string s_NotDefinedMrpDomain = "---";

        /// <summary>
        /// Id of:
        /// Max. allowed members per MRP ring
        /// </summary>
        internal const int s_MaxAllowedMembersInMrpRing = 50;
 
        #endregion

        #region SSYNC constants (PN_SYNC feature)

        /// <summary>
        /// Id of:
        /// Heading_DomainName
        /// </summary>
        internal const string s_Heading_DomainName = "Heading_DomainName";

        /// <summary>
        /// Id of:
        /// Heading_DefaultDomainGrid
        /// </summary>
        internal const string s_Heading_DefaultDomainGrid = "Heading_DefaultDomainGrid";

        /// <summary>
        /// Id of:
        /// Heading_DeleteDomainGrid
        /// </summary>
        internal const string s_Heading_DeleteDomainGrid = "Heading_DeleteDomainGrid";

        /// <summary>
        /// Id of:
        /// Heading_Station_IoSystems
        /// </summary>
        internal const string s_Heading_Station_IoSystems = "Heading_Station_IoSystems";
    
        /// <summary>
        /// Id of:
        /// Heading_SyncMaster
        /// </summary>
        internal const string s_Heading_SyncMaster = "Heading_SyncMaster";
    
        /// <summary>
        /// Id of:
        /// Heading_RtClasses
        /// </summary>
        internal const string s_Heading_RtClasses = "Heading_RtClasses";
    
        /// <summary>
        /// Id of:
        /// Heading_SyncType
        /// </summary>
        internal const string s_Heading_SyncType = "Heading_SyncType";    
    
        /// <summary>
        /// Id of:
        /// Heading_RedundancyLevel
        /// </summary>
        internal const string s_Heading_RedundancyLevel = "Heading_RedundancyLevel";
    
        /// <summary>
        /// Id of:
        /// Heading_DfpGroup
        /// </summary>
        internal const string s_Heading_DfpGroup = "Heading_DfpGroup";
   
        /// <summary>
        /// Sync domain name prefix generated by application for EOMs/better to say the modelattribute
        /// </summary>
        internal const string AcfSyncDomain = "AcfSyncDomain";

        #endregion

        #region:MRP Interconnection constants (PN_MRP feature)

        /// <summary>
        /// Name of the MrpInterconnection feature
        /// </summary>
        internal const string s_Hwcn_PnFunctions_EnableMrpInterconnection_FeatureId = "Hwcn-PnFunctions-EnableMrpInterconnection";

        /// <summary>
        /// Resource key: ColumnHeaderMrpInterconnectionDomainName
        /// </summary>
        internal const string s_Heading_MrpInterconnectionDomainName = "Heading_MrpInterconnectionDomainName";

        /// <summary>
        /// Resource key: ColumnHeaderMrpInterconnectionIdGrid
        /// </summary>
        internal const string s_Heading_MrpInterconnectionIdGrid = "Heading_MrpInterconnectionIdGrid";

        /// <summary>
        /// Resource key: ColumnHeaderMrpRole
        /// </summary>
        internal const string s_Heading_MrpInterconnectionRole = "Heading_MrpInterconnectionRole";

        /// <summary>
        /// Resource key: ColumnHeaderMrpInterconnPortWithRole
        /// </summary>
        internal const string s_Heading_MrpInterconnectionPortWithRole = "Heading_MrpInterconnectionPortWithRole";

         /// <summary>
        /// Id of:
        /// Heading_MrpInterconnectionGoToDevice
        /// </summary>
        internal const string s_Heading_MrpInterconnectionGoToDevice = "Heading_MrpInterconnectionGoToDevice";

        /// <summary>
        /// Id of:
        /// Max. allowed ring members per MRP interconnection domain
        /// </summary>
        internal const int s_MaxAllowedMembersInMrpInterconnectionDomain = 4;

        #endregion MRPD constants (PN_MRP feature)        

        #region Miscellaneous

        #region IOSystemDialog

        /// <summary>
        /// IO system dialog name
        /// </summary>
        public const string IOSystemDialogName = "PN_IOSystem_Dialog";

        /// <summary>
        /// IO system wlan parameter dialog name
        /// </summary>
        public const string IOSystemWlanParamDialaogName = "PN_IOSystem_Dialog_WlanParam";

        /// <summary>
        /// IO system container page name
        /// </summary>
        public const string IOSystemContainerPageName = "sec_IOSystemContainer";

        /// <summary>
        /// IO system general attributes page name
        /// </summary>
        public const string IOSystemGeneralPageName = "sec_IOSystemGeneralHeader";

        /// <summary>
        /// IO system profinet attributes page name
        /// </summary>
        public const string IOSystemProfinetPageName = "sec_ProfinetHeader";

        /// <summary>
        /// IO system wlan parameter page name
        /// </summary>
        public const string IOSystemWlanParamPageName = "sec_IOSystemWlanParamHeader";

        /// <summary>
        /// IO system profinet IO system application attributes page name
        /// </summary>
        public const string IOSystemProfinetIOSystemAppSectionName = "sec_ProfinetIOSystemApp";

        /// <summary>
        /// IO system profinet hardwareidentifier page name
        /// </summary>
        public const string IOSystemProfinetHardwareIdentifierPageName = "sec_HardwareIdentifierHeader";

        /// <summary>
        /// IO system address overview page name
        /// </summary>
        public const string IOSystemAddressOverviewPageName = "sec_Addresses";

        #endregion

        #region Brixham v5.0
        /// <summary>
        /// Minimum number of IWLAN links per wlan segment
        /// </summary>
        public const int IoSystemMinNumberIWlanLinksPerSegment = 1;

        /// <summary>
        /// Maximum number of IWLAN links per Wlan segment. This is limited to 256
        /// since wlan message counter is an unit8_t in IWLAN DLL .
        /// </summary>
        public const int IoSystemMaxNumberIWlanLinksPerSegment = 256;

        #endregion
        /// <summary>
        /// Acf name for L-Address Initialiser data element.
        /// </summary>
        internal const string AcfLAddressInitialiserName = "AcfLAddressInitialiser";

        /// <summary>
        /// Acf name for L-Address DeviceItem data element.
        /// </summary>
        internal const string AcfLAddressDeviceItemName = "AcfLAddressDeviceItem";

        #region Constants to fetch data elements from Cytato DLL

        /// <summary>
        /// S7-300 subtype CPU Simotion D
        /// </summary>
        internal const String s_CPU_Simotion_D_Subtype = "S7300.CPU.Simotion_D";

        /// <summary>
        /// S7-300 subtype CPU Simotion C
        /// </summary>
        internal const String s_CPU_Simotion_C_Subtype = "S7300.CPU.Simotion_C";

        /// <summary>
        /// PC rack subtype Simotion P
        /// </summary>
        internal const String s_Rack_Simotion_P_Subtype = "PC.PCRack.Simotion";

        /// <summary>
        /// PC subtype CPU Interface IE Plus
        /// </summary>
        internal const String s_PCCPUInterfaceIEPlus_Subtype = @"PC.CPU.Interface.IE.Plus";

        /// <summary>
        /// S7-300 subtype CPU Interface
        /// </summary>
        internal const String s_CPU_S7300_Interface_Subtype = @"S7300.CPU.Interface";

        /// <summary>
        /// Internal Virtual PnDxDevice is the channel that is CIR sync source
        /// </summary>
        internal const String s_PnDxDevice_Sender_Subtype = "Internal.Virtual.PnDxDevice.Sender";

        /// <summary>
        /// Internal Virtual PnDxDevice is the channel that is target to CIR sync
        /// </summary>
        internal const String s_PnDxDevice_Receiver_Subtype = "Internal.Virtual.PnDxDevice.Receiver";

        /// <summary>
        /// Internal IO-Controller 
        /// </summary>
        internal const String s_Internal_IOController_Subtype = "Internal.IOController";

        /// <summary>
        /// Internal sync domain
        /// </summary>
        internal const String s_SyncDomain_Subtype = "Internal.SyncDomain";

        /// <summary>
        /// Io system subtype
        /// </summary>
        internal const String s_IOSystem_Subtype = "BusSystem.IOSystem"; 

        /// <summary>
        /// Model attribute name
        /// </summary>
        internal const String s_Name_Attribute = "Name"; 

        /// <summary>
        /// Model attribute parent
        /// </summary>
        internal const String s_Parent_Attribute = "Parent";

        /// <summary>
        /// Model attribute subtype
        /// </summary>
        internal const String s_Subtype_Attribute = "Subtype";

        /// <summary>
        /// Model attribute isReceiver for Internal.Virtual.PnDxDevice.Receiver
        /// </summary>
        internal const String s_IsReceiver_Attribute = "IsReceiver";

        /// <summary>
        /// Model attribute isSender for Internal.Virtual.PnDxDevice.Sender
        /// </summary>
        internal const String s_IsSender_Attribute = "IsSender";

        /// <summary>
        /// Model attribute PnIrtSyncRole
        /// </summary>
        internal const String s_PnIrtSyncRole_Attribute = "PnIrtSyncRole";

        /// <summary>
        /// Frame class attribute of model attribute PnIoFrameClass
        /// </summary>
        internal const String s_PnIoFrameClass_Attribute = "PnIoFrameClass"; 

        /// <summary>
        /// Name of EOM "DCPReadOnlyActive" of SendClockSync module
        /// </summary>
        internal const string s_DCPEnableReadOnlyEomName = "DCPReadOnlyActive"; 
        
        /// <summary>
        /// Name of EOM "DCPSynchronizeActive" of SendClockSync module
        /// </summary>
        internal const string s_DCPSynchronizeActiveEomName = "DCPSynchronizeActive";

        /// <summary>
        /// Name of the eom for safety settings for b-25
        /// </summary>
        internal const string PnIrtSignalDelayMonitoringActivated = "PnIrtSignalDelayMonitoringActivated"; 

        /// <summary>
        /// Name of the safety data record for b-25
        /// </summary>
        internal const string s_InitializeDiagnosticAlarmBlock = "InitializeDiagnosticAlarmBlock";
        
        /// <summary>
        /// Name of the parameter block data record for b-25
        /// </summary>
        internal const string s_ParameterBlock = "ParameterBlock";


        #endregion
        #region Network optimized
        /// <summary>
        /// Default value for max IO data netto length: not defined
        /// </summary>
        public const int DefaultPnIoMaxDeviceNettoDataNotDefined = 0;

        /// <summary>
        /// PD Interface fsu adjust constant
        /// </summary>
        public const int PDInterfaceFSUDataAdjust = 0x8090; 
        #endregion

        #endregion

        #region Start of DLC constants

        /// <summary>
        /// IO device manager DLC ID
        /// </summary>
        public const string DlcIdIODeviceManager = "Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.IODeviceManager";

        /// <summary>
        /// The DLCID for isochron compilation
        /// </summary>
        public const string DlcIdIsochronCompileService = "Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.IsochronCompileServiceDlc";

        /// <summary>
        /// HWCN isochron send clock propeties provider
        /// </summary>
        public const string DlcIdHwcnIsoInfoProvider = "Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.HwcnIsoInfoProvider";

        #endregion

        #region IWLAN destination addressing topology optimized v6.0

        /// <summary>
        /// Resource raised if IRT-Communication/Frozen support is gained/config change 
        /// possible to gain.
        /// </summary>
        public const string IPLESSCOMMUNICATION_SUPPORT_GAINED = "IPLESSCOMMUNICATION_SUPPORT_GAINED";

        /// <summary>
        /// Resource raised if IRT-Communication/Frozen support is lost/config change 
        /// needed to gain support again
        /// </summary>
        public const string IPLESSCOMMUNICATION_SUPPORT_LOST = "IPLESSCOMMUNICATION_SUPPORT_LOST";
        
        /// <summary>
        /// Resource raised if IRT-Communication/Frozen support is lost/config change 
        /// needed to gain support again/system restart necessary to gain support again
        /// </summary>
        public const string IPLESSCOMMUNICATION_SUPPORT_LOST_WITH_RESET = "IPLESSCOMMUNICATION_SUPPORT_LOST_WITH_RESET";
        
        /// <summary>
        /// RSI status resource key: "Old supports RSI + new supports RSI, no toggle of IPLess RSI configuration setting."
        /// </summary>
        public const string OldSupportsRSINewSupportsRSINoToggle = "OLD_SUPP_RSI_NEW_SUPP_RSI_NO_TOGGLE";

        /// <summary>
        /// RSI status resource key: "Old supports RSI + new doesn't support RSI, no toggle of IPLess RSI configuration setting."
        /// </summary>
        public const string OldSupportsRSINewNotSupportsRSI = "OLD_SUPP_RSI_NEW_NOT_SUPP_RSI";

        /// <summary>
        /// RSI status resource key: "Old doesn't support RSI + new supports RSI, no toggle of IPLess RSI configuration setting."
        /// </summary>
        public const string OldNotSupportsRSINewSupportsRSINoToggle = "OLD_NOT_SUPP_RSI_NEW_SUPP_RSI_NO_TOGGLE";

        /// <summary>
        /// RSI status resource key: "Old doesn't support RSI + new supports RSI."
        /// </summary>
        public const string OldNotSupportsRSINewSupportsRSI = "OLD_NOT_SUPP_RSI_NEW_SUPP_RSI";        

        #endregion
    }
}
