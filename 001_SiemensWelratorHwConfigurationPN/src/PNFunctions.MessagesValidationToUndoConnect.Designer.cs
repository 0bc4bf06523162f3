namespace Siemens.Welrator.HwConfiguration.PNFunctions {
    internal partial class PNFunctions {
        
        internal static string Msg_ValidationWarningResBandwidthExceeded {
            get {
                return ResourceManager.GetString("Msg_ValidationWarningResBandwidthExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_WarningNotTheSameAutoneg {
            get {
                return ResourceManager.GetString("Msg_WarningNotTheSameAutoneg", resourceCulture);
            }
        }
        
        internal static string NT_Colon {
            get {
                return ResourceManager.GetString("NT_Colon", resourceCulture);
            }
        }
        
        internal static string NT_DefaultMediaRedDomainName {
            get {
                return ResourceManager.GetString("NT_DefaultMediaRedDomainName", resourceCulture);
            }
        }
        
        internal static string NT_DefaultMediaRedInterconnectionDomainName {
            get {
                return ResourceManager.GetString("NT_DefaultMediaRedInterconnectionDomainName", resourceCulture);
            }
        }
        
        internal static string NT_DefaultSyncDomainName {
            get {
                return ResourceManager.GetString("NT_DefaultSyncDomainName", resourceCulture);
            }
        }
        
        internal static string NT_Equal {
            get {
                return ResourceManager.GetString("NT_Equal", resourceCulture);
            }
        }
        
        internal static string NT_Heading_DefaultSyncDomainName {
            get {
                return ResourceManager.GetString("NT_Heading_DefaultSyncDomainName", resourceCulture);
            }
        }
        
        internal static string NT_Microseconds {
            get {
                return ResourceManager.GetString("NT_Microseconds", resourceCulture);
            }
        }
        
        internal static string NT_Percentage {
            get {
                return ResourceManager.GetString("NT_Percentage", resourceCulture);
            }
        }
        
        internal static string NT_Plus {
            get {
                return ResourceManager.GetString("NT_Plus", resourceCulture);
            }
        }
        
        internal static string PnMaxNumberWlanlinksPerSegmentOutsideRange {
            get {
                return ResourceManager.GetString("PnMaxNumberWlanlinksPerSegmentOutsideRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap PortInterconnection_MorePartners {
            get {
                object obj = ResourceManager.GetObject("PortInterconnection_MorePartners", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap PortInterconnection_NoPartners {
            get {
                object obj = ResourceManager.GetObject("PortInterconnection_NoPartners", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap PortInterconnection_OnePartner {
            get {
                object obj = ResourceManager.GetObject("PortInterconnection_OnePartner", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string RedoUndo_DnsConfig_AddingAddress {
            get {
                return ResourceManager.GetString("RedoUndo_DnsConfig_AddingAddress", resourceCulture);
            }
        }
        
        internal static string RedoUndo_DnsConfig_EditAddress {
            get {
                return ResourceManager.GetString("RedoUndo_DnsConfig_EditAddress", resourceCulture);
            }
        }
        
        internal static string RedoUndo_DnsConfig_RemovingAddresses {
            get {
                return ResourceManager.GetString("RedoUndo_DnsConfig_RemovingAddresses", resourceCulture);
            }
        }
        
        internal static string RollOut_DnsConfiguration_InvalidAddress {
            get {
                return ResourceManager.GetString("RollOut_DnsConfiguration_InvalidAddress", resourceCulture);
            }
        }
        
        internal static string RollOut_DnsConfiguration_InvalidBroadcast {
            get {
                return ResourceManager.GetString("RollOut_DnsConfiguration_InvalidBroadcast", resourceCulture);
            }
        }
        
        internal static string RollOut_DnsConfiguration_InvalidNetAddress {
            get {
                return ResourceManager.GetString("RollOut_DnsConfiguration_InvalidNetAddress", resourceCulture);
            }
        }
        
        internal static string RollOut_DnsConfiguration_NotInSubnet {
            get {
                return ResourceManager.GetString("RollOut_DnsConfiguration_NotInSubnet", resourceCulture);
            }
        }
        
        internal static string RollOut_DnsConfiguration_SameIpAddress {
            get {
                return ResourceManager.GetString("RollOut_DnsConfiguration_SameIpAddress", resourceCulture);
            }
        }
        
        internal static string RollOut_IDevice_TransferArea_Comment_Length {
            get {
                return ResourceManager.GetString("RollOut_IDevice_TransferArea_Comment_Length", resourceCulture);
            }
        }
        
        internal static string RollOut_SubModuleIdentNumber_Empty {
            get {
                return ResourceManager.GetString("RollOut_SubModuleIdentNumber_Empty", resourceCulture);
            }
        }
        
        internal static string RollOut_SubModuleIdentNumber_Invalid {
            get {
                return ResourceManager.GetString("RollOut_SubModuleIdentNumber_Invalid", resourceCulture);
            }
        }
        
        internal static string SyncDomain_Details_BandwidthLevel_Fair {
            get {
                return ResourceManager.GetString("SyncDomain_Details_BandwidthLevel_Fair", resourceCulture);
            }
        }
        
        internal static string SyncDomain_Details_BandwidthLevel_MaximumIO {
            get {
                return ResourceManager.GetString("SyncDomain_Details_BandwidthLevel_MaximumIO", resourceCulture);
            }
        }
        
        internal static string SyncDomain_Details_BandwidthLevel_MaximumNRT {
            get {
                return ResourceManager.GetString("SyncDomain_Details_BandwidthLevel_MaximumNRT", resourceCulture);
            }
        }
        
        internal static string SyncDomain_Details_BandwidthLevel_MoreIO {
            get {
                return ResourceManager.GetString("SyncDomain_Details_BandwidthLevel_MoreIO", resourceCulture);
            }
        }
        
        internal static string SyncDomain_Details_BandwidthLevel_MoreNRT {
            get {
                return ResourceManager.GetString("SyncDomain_Details_BandwidthLevel_MoreNRT", resourceCulture);
            }
        }
        
        internal static string SysRed_NotApplicable {
            get {
                return ResourceManager.GetString("SysRed_NotApplicable", resourceCulture);
            }
        }
        
        internal static string Text_100_Mbit_Fullduplex {
            get {
                return ResourceManager.GetString("Text_100_Mbit_Fullduplex", resourceCulture);
            }
        }
        
        internal static string Text_Redundancy_Full {
            get {
                return ResourceManager.GetString("Text_Redundancy_Full", resourceCulture);
            }
        }
        
        internal static string Text_Redundancy_No {
            get {
                return ResourceManager.GetString("Text_Redundancy_No", resourceCulture);
            }
        }
        
        internal static string Text_Redundancy_Partial {
            get {
                return ResourceManager.GetString("Text_Redundancy_Partial", resourceCulture);
            }
        }
        
        internal static string Tooltip_Activate {
            get {
                return ResourceManager.GetString("Tooltip_Activate", resourceCulture);
            }
        }
        
        internal static string Tooltip_ActivateDiagnostics {
            get {
                return ResourceManager.GetString("Tooltip_ActivateDiagnostics", resourceCulture);
            }
        }
        
        internal static string Tooltip_ActivateExpertMode {
            get {
                return ResourceManager.GetString("Tooltip_ActivateExpertMode", resourceCulture);
            }
        }
        
        internal static string Tooltip_ActivateLoadLimitation {
            get {
                return ResourceManager.GetString("Tooltip_ActivateLoadLimitation", resourceCulture);
            }
        }
        
        internal static string Tooltip_ActivateMrpInterconnectionDiagnostics {
            get {
                return ResourceManager.GetString("Tooltip_ActivateMrpInterconnectionDiagnostics", resourceCulture);
            }
        }
        
        internal static string Tooltip_AllowOverwriteNoIActive {
            get {
                return ResourceManager.GetString("Tooltip_AllowOverwriteNoIActive", resourceCulture);
            }
        }
        
        internal static string Tooltip_AlternativePartner {
            get {
                return ResourceManager.GetString("Tooltip_AlternativePartner", resourceCulture);
            }
        }
        
        internal static string Tooltip_AlternativeRedundancy {
            get {
                return ResourceManager.GetString("Tooltip_AlternativeRedundancy", resourceCulture);
            }
        }
        
        internal static string Tooltip_AutoConfigMrp {
            get {
                return ResourceManager.GetString("Tooltip_AutoConfigMrp", resourceCulture);
            }
        }
        
        internal static string Tooltip_Autonegotiation {
            get {
                return ResourceManager.GetString("Tooltip_Autonegotiation", resourceCulture);
            }
        }
        
        internal static string Tooltip_BandwidthLevel {
            get {
                return ResourceManager.GetString("Tooltip_BandwidthLevel", resourceCulture);
            }
        }
        
        internal static string Tooltip_CalcBandwidthForCyclic {
            get {
                return ResourceManager.GetString("Tooltip_CalcBandwidthForCyclic", resourceCulture);
            }
        }
        
        internal static string Tooltip_CalculatedBandwidth {
            get {
                return ResourceManager.GetString("Tooltip_CalculatedBandwidth", resourceCulture);
            }
        }
        
        internal static string Tooltip_CalculatedIrtBandwitdh {
            get {
                return ResourceManager.GetString("Tooltip_CalculatedIrtBandwitdh", resourceCulture);
            }
        }
        
        internal static string Tooltip_CalculatedRtBandwitdh {
            get {
                return ResourceManager.GetString("Tooltip_CalculatedRtBandwitdh", resourceCulture);
            }
        }
        
        internal static string Tooltip_Comment {
            get {
                return ResourceManager.GetString("Tooltip_Comment", resourceCulture);
            }
        }
        
        internal static string Tooltip_CommunicationDiagAdr {
            get {
                return ResourceManager.GetString("Tooltip_CommunicationDiagAdr", resourceCulture);
            }
        }
        
        internal static string Tooltip_CommunicationHwID {
            get {
                return ResourceManager.GetString("Tooltip_CommunicationHwID", resourceCulture);
            }
        }
        
        internal static string Tooltip_CommunicationModule {
            get {
                return ResourceManager.GetString("Tooltip_CommunicationModule", resourceCulture);
            }
        }
        
        internal static string Tooltip_DefaultDomains {
            get {
                return ResourceManager.GetString("Tooltip_DefaultDomains", resourceCulture);
            }
        }
        
        internal static string Tooltip_DeviceExchange {
            get {
                return ResourceManager.GetString("Tooltip_DeviceExchange", resourceCulture);
            }
        }
        
        internal static string Tooltip_DfpGroup {
            get {
                return ResourceManager.GetString("Tooltip_DfpGroup", resourceCulture);
            }
        }
        
        internal static string Tooltip_DistributorId {
            get {
                return ResourceManager.GetString("Tooltip_DistributorId", resourceCulture);
            }
        }
        
        internal static string Tooltip_DnsConfig_Name_Resolution {
            get {
                return ResourceManager.GetString("Tooltip_DnsConfig_Name_Resolution", resourceCulture);
            }
        }
        
        internal static string Tooltip_DomainName {
            get {
                return ResourceManager.GetString("Tooltip_DomainName", resourceCulture);
            }
        }
        
        internal static string Tooltip_DomainSettings {
            get {
                return ResourceManager.GetString("Tooltip_DomainSettings", resourceCulture);
            }
        }
        
        internal static string Tooltip_EndOfLifeListRegistration {
            get {
                return ResourceManager.GetString("Tooltip_EndOfLifeListRegistration", resourceCulture);
            }
        }
        
        internal static string Tooltip_EndOfTopologyDetection {
            get {
                return ResourceManager.GetString("Tooltip_EndOfTopologyDetection", resourceCulture);
            }
        }
        
        internal static string Tooltip_EnforceLegacyLLDP {
            get {
                return ResourceManager.GetString("Tooltip_EnforceLegacyLLDP", resourceCulture);
            }
        }
        
        internal static string Tooltip_ExternalIoController {
            get {
                return ResourceManager.GetString("Tooltip_ExternalIoController", resourceCulture);
            }
        }
        
        internal static string Tooltip_ExternalSendClock {
            get {
                return ResourceManager.GetString("Tooltip_ExternalSendClock", resourceCulture);
            }
        }
        
        internal static string Tooltip_FastStartUp {
            get {
                return ResourceManager.GetString("Tooltip_FastStartUp", resourceCulture);
            }
        }
        
        internal static string Tooltip_Graphics {
            get {
                return ResourceManager.GetString("Tooltip_Graphics", resourceCulture);
            }
        }
        
        internal static string Tooltip_GsdExportButton {
            get {
                return ResourceManager.GetString("Tooltip_GsdExportButton", resourceCulture);
            }
        }
        
        internal static string Tooltip_HardwareIdentifier {
            get {
                return ResourceManager.GetString("Tooltip_HardwareIdentifier", resourceCulture);
            }
        }
        
        internal static string Tooltip_IDevice_AddressType {
            get {
                return ResourceManager.GetString("Tooltip_IDevice_AddressType", resourceCulture);
            }
        }
        
        internal static string Tooltip_IDevice_Bidirectional {
            get {
                return ResourceManager.GetString("Tooltip_IDevice_Bidirectional", resourceCulture);
            }
        }
        
        internal static string Tooltip_IDevice_ControllersWithAccess {
            get {
                return ResourceManager.GetString("Tooltip_IDevice_ControllersWithAccess", resourceCulture);
            }
        }
        
        internal static string Tooltip_IDevice_ControllersWithAccess_PISID {
            get {
                return ResourceManager.GetString("Tooltip_IDevice_ControllersWithAccess_PISID", resourceCulture);
            }
        }
        
        internal static string Tooltip_IDevice_DataExchange {
            get {
                return ResourceManager.GetString("Tooltip_IDevice_DataExchange", resourceCulture);
            }
        }
        
        internal static string Tooltip_IDevice_Direction {
            get {
                return ResourceManager.GetString("Tooltip_IDevice_Direction", resourceCulture);
            }
        }
        
        internal static string Tooltip_IDevice_Failsafe {
            get {
                return ResourceManager.GetString("Tooltip_IDevice_Failsafe", resourceCulture);
            }
        }
        
        internal static string Tooltip_IDevice_FirstAddress {
            get {
                return ResourceManager.GetString("Tooltip_IDevice_FirstAddress", resourceCulture);
            }
        }
        
        internal static string Tooltip_IDevice_Length {
            get {
                return ResourceManager.GetString("Tooltip_IDevice_Length", resourceCulture);
            }
        }
        
        internal static string Tooltip_IDevice_Processimage {
            get {
                return ResourceManager.GetString("Tooltip_IDevice_Processimage", resourceCulture);
            }
        }
        
        internal static string Tooltip_IDevice_RelationName {
            get {
                return ResourceManager.GetString("Tooltip_IDevice_RelationName", resourceCulture);
            }
        }
        
        internal static string Tooltip_IDevice_SecondAddress {
            get {
                return ResourceManager.GetString("Tooltip_IDevice_SecondAddress", resourceCulture);
            }
        }
        
        internal static string Tooltip_IDevice_Slot {
            get {
                return ResourceManager.GetString("Tooltip_IDevice_Slot", resourceCulture);
            }
        }
        
        internal static string Tooltip_IDevice_StartAddress {
            get {
                return ResourceManager.GetString("Tooltip_IDevice_StartAddress", resourceCulture);
            }
        }
        
        internal static string Tooltip_IDevice_Type {
            get {
                return ResourceManager.GetString("Tooltip_IDevice_Type", resourceCulture);
            }
        }
        
        internal static string Tooltip_Invalid_SyncMaster {
            get {
                return ResourceManager.GetString("Tooltip_Invalid_SyncMaster", resourceCulture);
            }
        }
        
        internal static string ToolTip_IO_Devices {
            get {
                return ResourceManager.GetString("ToolTip_IO_Devices", resourceCulture);
            }
        }
        
        internal static string Tooltip_IOSystemName {
            get {
                return ResourceManager.GetString("Tooltip_IOSystemName", resourceCulture);
            }
        }
        
        internal static string Tooltip_IOSystemNumber {
            get {
                return ResourceManager.GetString("Tooltip_IOSystemNumber", resourceCulture);
            }
        }
        
        internal static string Tooltip_IOSystemWlanParam {
            get {
                return ResourceManager.GetString("Tooltip_IOSystemWlanParam", resourceCulture);
            }
        }
        
        internal static string Tooltip_IrtSyncMasterPictureContainer {
            get {
                return ResourceManager.GetString("Tooltip_IrtSyncMasterPictureContainer", resourceCulture);
            }
        }
        
        internal static string Tooltip_IrtTop {
            get {
                return ResourceManager.GetString("Tooltip_IrtTop", resourceCulture);
            }
        }
        
        internal static string Tooltip_IsoAppCycle {
            get {
                return ResourceManager.GetString("Tooltip_IsoAppCycle", resourceCulture);
            }
        }
        
        internal static string Tooltip_IsochronActive {
            get {
                return ResourceManager.GetString("Tooltip_IsochronActive", resourceCulture);
            }
        }
        
        internal static string Tooltip_IsoModules {
            get {
                return ResourceManager.GetString("Tooltip_IsoModules", resourceCulture);
            }
        }
        
        internal static string Tooltip_IsoSendclock {
            get {
                return ResourceManager.GetString("Tooltip_IsoSendclock", resourceCulture);
            }
        }
        
        internal static string Tooltip_IsoSyncMode {
            get {
                return ResourceManager.GetString("Tooltip_IsoSyncMode", resourceCulture);
            }
        }
        
        internal static string Tooltip_IsoTi {
            get {
                return ResourceManager.GetString("Tooltip_IsoTi", resourceCulture);
            }
        }
        
        internal static string Tooltip_IsoTiToMode {
            get {
                return ResourceManager.GetString("Tooltip_IsoTiToMode", resourceCulture);
            }
        }
        
        internal static string Tooltip_IsoTiToRanges {
            get {
                return ResourceManager.GetString("Tooltip_IsoTiToRanges", resourceCulture);
            }
        }
        
        internal static string Tooltip_IsoTo {
            get {
                return ResourceManager.GetString("Tooltip_IsoTo", resourceCulture);
            }
        }
        
        internal static string Tooltip_KeepAlive {
            get {
                return ResourceManager.GetString("Tooltip_KeepAlive", resourceCulture);
            }
        }
        
        internal static string Tooltip_LineLength {
            get {
                return ResourceManager.GetString("Tooltip_LineLength", resourceCulture);
            }
        }
        
        internal static string Tooltip_LocalCableName {
            get {
                return ResourceManager.GetString("Tooltip_LocalCableName", resourceCulture);
            }
        }
        
        internal static string Tooltip_LocalPort {
            get {
                return ResourceManager.GetString("Tooltip_LocalPort", resourceCulture);
            }
        }
        
        internal static string Tooltip_MaxLineDepth {
            get {
                return ResourceManager.GetString("Tooltip_MaxLineDepth", resourceCulture);
            }
        }
        
        internal static string Tooltip_MediaRedundancyInterconnectionRole {
            get {
                return ResourceManager.GetString("Tooltip_MediaRedundancyInterconnectionRole", resourceCulture);
            }
        }
        
        internal static string Tooltip_Medium {
            get {
                return ResourceManager.GetString("Tooltip_Medium", resourceCulture);
            }
        }
        
        internal static string Tooltip_ModuleIdent {
            get {
                return ResourceManager.GetString("Tooltip_ModuleIdent", resourceCulture);
            }
        }
        
        internal static string Tooltip_Monitor {
            get {
                return ResourceManager.GetString("Tooltip_Monitor", resourceCulture);
            }
        }
        
        internal static string Tooltip_MonitorPartnerPort {
            get {
                return ResourceManager.GetString("Tooltip_MonitorPartnerPort", resourceCulture);
            }
        }
        
        internal static string Tooltip_MrpDomainDefault {
            get {
                return ResourceManager.GetString("Tooltip_MrpDomainDefault", resourceCulture);
            }
        }
        
        internal static string Tooltip_MrpDomainDnsName {
            get {
                return ResourceManager.GetString("Tooltip_MrpDomainDnsName", resourceCulture);
            }
        }
        
        internal static string Tooltip_MrpDomainName {
            get {
                return ResourceManager.GetString("Tooltip_MrpDomainName", resourceCulture);
            }
        }
        
        internal static string Tooltip_MrpDomains {
            get {
                return ResourceManager.GetString("Tooltip_MrpDomains", resourceCulture);
            }
        }
        
        internal static string Tooltip_MrpDomainSettings {
            get {
                return ResourceManager.GetString("Tooltip_MrpDomainSettings", resourceCulture);
            }
        }
        
        internal static string Tooltip_MrpInterconnectionDelayStartFor {
            get {
                return ResourceManager.GetString("Tooltip_MrpInterconnectionDelayStartFor", resourceCulture);
            }
        }
        
        internal static string Tooltip_MrpInterconnectionDomainID {
            get {
                return ResourceManager.GetString("Tooltip_MrpInterconnectionDomainID", resourceCulture);
            }
        }
        
        internal static string Tooltip_MrpInterconnectionDomainName {
            get {
                return ResourceManager.GetString("Tooltip_MrpInterconnectionDomainName", resourceCulture);
            }
        }
        
        internal static string Tooltip_MrpInterconnectionPartlyOutsideThisProject {
            get {
                return ResourceManager.GetString("Tooltip_MrpInterconnectionPartlyOutsideThisProject", resourceCulture);
            }
        }
        
        internal static string Tooltip_MrpInterfacesInRings {
            get {
                return ResourceManager.GetString("Tooltip_MrpInterfacesInRings", resourceCulture);
            }
        }
        
        internal static string Tooltip_MrpInterfacesOutRings {
            get {
                return ResourceManager.GetString("Tooltip_MrpInterfacesOutRings", resourceCulture);
            }
        }
        
        internal static string Tooltip_MrpIoSystems {
            get {
                return ResourceManager.GetString("Tooltip_MrpIoSystems", resourceCulture);
            }
        }
        
        internal static string Tooltip_MrpNumberOfClients {
            get {
                return ResourceManager.GetString("Tooltip_MrpNumberOfClients", resourceCulture);
            }
        }
        
        internal static string Tooltip_MrpNumberOfManagers {
            get {
                return ResourceManager.GetString("Tooltip_MrpNumberOfManagers", resourceCulture);
            }
        }
        
        internal static string Tooltip_MrpNumberOfManagersAuto {
            get {
                return ResourceManager.GetString("Tooltip_MrpNumberOfManagersAuto", resourceCulture);
            }
        }
        
        internal static string Tooltip_MrpOutsideOfProject {
            get {
                return ResourceManager.GetString("Tooltip_MrpOutsideOfProject", resourceCulture);
            }
        }
        
        internal static string Tooltip_MrpRings {
            get {
                return ResourceManager.GetString("Tooltip_MrpRings", resourceCulture);
            }
        }
        
        internal static string Tooltip_MRTDiagnostics {
            get {
                return ResourceManager.GetString("Tooltip_MRTDiagnostics", resourceCulture);
            }
        }
        
        internal static string Tooltip_NavigateToIoControllerOfIOsystem {
            get {
                return ResourceManager.GetString("Tooltip_NavigateToIoControllerOfIOsystem", resourceCulture);
            }
        }
        
        internal static string Tooltip_NavigateToIOSystemButton {
            get {
                return ResourceManager.GetString("Tooltip_NavigateToIOSystemButton", resourceCulture);
            }
        }
        
        internal static string Tooltip_ObFilterMode {
            get {
                return ResourceManager.GetString("Tooltip_ObFilterMode", resourceCulture);
            }
        }
        
        internal static string Tooltip_PartnerMedium {
            get {
                return ResourceManager.GetString("Tooltip_PartnerMedium", resourceCulture);
            }
        }
        
        internal static string Tooltip_PartnerPort {
            get {
                return ResourceManager.GetString("Tooltip_PartnerPort", resourceCulture);
            }
        }
        
        internal static string Tooltip_PermitUsageOfFastForwarding {
            get {
                return ResourceManager.GetString("Tooltip_PermitUsageOfFastForwarding", resourceCulture);
            }
        }
        
        internal static string Tooltip_PnIoAddressTailoring {
            get {
                return ResourceManager.GetString("Tooltip_PnIoAddressTailoring", resourceCulture);
            }
        }
        
        internal static string Tooltip_PnIoKeepARAtError {
            get {
                return ResourceManager.GetString("Tooltip_PnIoKeepARAtError", resourceCulture);
            }
        }
        
        internal static string Tooltip_PnIoOptionalDevice {
            get {
                return ResourceManager.GetString("Tooltip_PnIoOptionalDevice", resourceCulture);
            }
        }
        
        internal static string Tooltip_PnIrtSignalDelayMonitoringActivated {
            get {
                return ResourceManager.GetString("Tooltip_PnIrtSignalDelayMonitoringActivated", resourceCulture);
            }
        }
        
        internal static string Tooltip_PnPortSFPRxLossMonActive {
            get {
                return ResourceManager.GetString("Tooltip_PnPortSFPRxLossMonActive", resourceCulture);
            }
        }
        
        internal static string Tooltip_PnPortSFPThresholdMonActive {
            get {
                return ResourceManager.GetString("Tooltip_PnPortSFPThresholdMonActive", resourceCulture);
            }
        }
        
        internal static string Tooltip_PnPortSFPTxFaultMonActive {
            get {
                return ResourceManager.GetString("Tooltip_PnPortSFPTxFaultMonActive", resourceCulture);
            }
        }
        
        internal static string Tooltip_PnTcpKeepAliveCheckBox {
            get {
                return ResourceManager.GetString("Tooltip_PnTcpKeepAliveCheckBox", resourceCulture);
            }
        }
        
        internal static string Tooltip_PrimaryMrpDomainName {
            get {
                return ResourceManager.GetString("Tooltip_PrimaryMrpDomainName", resourceCulture);
            }
        }
        
        internal static string Tooltip_PROFIEnergyUse {
            get {
                return ResourceManager.GetString("Tooltip_PROFIEnergyUse", resourceCulture);
            }
        }
        
        internal static string Tooltip_PTCPSyncRole {
            get {
                return ResourceManager.GetString("Tooltip_PTCPSyncRole", resourceCulture);
            }
        }
        
        internal static string Tooltip_RedundancyLevel {
            get {
                return ResourceManager.GetString("Tooltip_RedundancyLevel", resourceCulture);
            }
        }
        
        internal static string Tooltip_RedundancyRole {
            get {
                return ResourceManager.GetString("Tooltip_RedundancyRole", resourceCulture);
            }
        }
        
        internal static string Tooltip_RemoteStationDiagnostics {
            get {
                return ResourceManager.GetString("Tooltip_RemoteStationDiagnostics", resourceCulture);
            }
        }
        
        internal static string Tooltip_ReservedIrtBandwitdh {
            get {
                return ResourceManager.GetString("Tooltip_ReservedIrtBandwitdh", resourceCulture);
            }
        }
        
        internal static string Tooltip_RingPort1 {
            get {
                return ResourceManager.GetString("Tooltip_RingPort1", resourceCulture);
            }
        }
        
        internal static string Tooltip_RingPort2 {
            get {
                return ResourceManager.GetString("Tooltip_RingPort2", resourceCulture);
            }
        }
        
        internal static string Tooltip_RtClasses {
            get {
                return ResourceManager.GetString("Tooltip_RtClasses", resourceCulture);
            }
        }
        
        internal static string Tooltip_RtClassList {
            get {
                return ResourceManager.GetString("Tooltip_RtClassList", resourceCulture);
            }
        }
        
        internal static string Tooltip_SecondaryMrpDomainName {
            get {
                return ResourceManager.GetString("Tooltip_SecondaryMrpDomainName", resourceCulture);
            }
        }
        
        internal static string Tooltip_SendClock {
            get {
                return ResourceManager.GetString("Tooltip_SendClock", resourceCulture);
            }
        }
        
        internal static string Tooltip_SharedAccessGrid_Access {
            get {
                return ResourceManager.GetString("Tooltip_SharedAccessGrid_Access", resourceCulture);
            }
        }
        
        internal static string Tooltip_SharedAccessGrid_Name {
            get {
                return ResourceManager.GetString("Tooltip_SharedAccessGrid_Name", resourceCulture);
            }
        }
        
        internal static string Tooltip_SignalDelayTime {
            get {
                return ResourceManager.GetString("Tooltip_SignalDelayTime", resourceCulture);
            }
        }
        
        internal static string Tooltip_Station_DeviceNames {
            get {
                return ResourceManager.GetString("Tooltip_Station_DeviceNames", resourceCulture);
            }
        }
        
        internal static string Tooltip_Station_IoSystems {
            get {
                return ResourceManager.GetString("Tooltip_Station_IoSystems", resourceCulture);
            }
        }
        
        internal static string Tooltip_SyncDomain {
            get {
                return ResourceManager.GetString("Tooltip_SyncDomain", resourceCulture);
            }
        }
        
        internal static string Tooltip_SyncDomainDefault {
            get {
                return ResourceManager.GetString("Tooltip_SyncDomainDefault", resourceCulture);
            }
        }
        
        internal static string Tooltip_SyncDomainDnsName {
            get {
                return ResourceManager.GetString("Tooltip_SyncDomainDnsName", resourceCulture);
            }
        }
        
        internal static string Tooltip_SyncDomainEnd {
            get {
                return ResourceManager.GetString("Tooltip_SyncDomainEnd", resourceCulture);
            }
        }
        
        internal static string Tooltip_SyncDomainEndHelp {
            get {
                return ResourceManager.GetString("Tooltip_SyncDomainEndHelp", resourceCulture);
            }
        }
        
        internal static string Tooltip_SyncDomainName {
            get {
                return ResourceManager.GetString("Tooltip_SyncDomainName", resourceCulture);
            }
        }
        
        internal static string Tooltip_SyncDomains {
            get {
                return ResourceManager.GetString("Tooltip_SyncDomains", resourceCulture);
            }
        }
        
        internal static string Tooltip_Synchronization {
            get {
                return ResourceManager.GetString("Tooltip_Synchronization", resourceCulture);
            }
        }
        
        internal static string Tooltip_SyncMaster {
            get {
                return ResourceManager.GetString("Tooltip_SyncMaster", resourceCulture);
            }
        }
        
        internal static string Tooltip_SyncType {
            get {
                return ResourceManager.GetString("Tooltip_SyncType", resourceCulture);
            }
        }
        
        internal static string Tooltip_TimeSyncOverPTCPDomainName {
            get {
                return ResourceManager.GetString("Tooltip_TimeSyncOverPTCPDomainName", resourceCulture);
            }
        }
        
        internal static string ToolTip_TransferModuleUpdateTime {
            get {
                return ResourceManager.GetString("ToolTip_TransferModuleUpdateTime", resourceCulture);
            }
        }
        
        internal static string Tooltip_Transferrate {
            get {
                return ResourceManager.GetString("Tooltip_Transferrate", resourceCulture);
            }
        }
        
        internal static string Tooltip_UnusedPart {
            get {
                return ResourceManager.GetString("Tooltip_UnusedPart", resourceCulture);
            }
        }
        
        internal static string Tooltip_UpdateTimeAdjustable {
            get {
                return ResourceManager.GetString("Tooltip_UpdateTimeAdjustable", resourceCulture);
            }
        }
        
        internal static string Tooltip_UpdateTimeAutomatic {
            get {
                return ResourceManager.GetString("Tooltip_UpdateTimeAutomatic", resourceCulture);
            }
        }
        
        internal static string Tooltip_UpdateTimeFactorDependent {
            get {
                return ResourceManager.GetString("Tooltip_UpdateTimeFactorDependent", resourceCulture);
            }
        }
        
        internal static string Tooltip_UpdateTimeSection {
            get {
                return ResourceManager.GetString("Tooltip_UpdateTimeSection", resourceCulture);
            }
        }
        
        internal static string Tooltip_UseDistributorId {
            get {
                return ResourceManager.GetString("Tooltip_UseDistributorId", resourceCulture);
            }
        }
        
        internal static string Tooltip_UseNameInDeviceController {
            get {
                return ResourceManager.GetString("Tooltip_UseNameInDeviceController", resourceCulture);
            }
        }
        
        internal static string Tooltip_WatchdogFactor {
            get {
                return ResourceManager.GetString("Tooltip_WatchdogFactor", resourceCulture);
            }
        }
        
        internal static string Tooltip_WatchdogSection {
            get {
                return ResourceManager.GetString("Tooltip_WatchdogSection", resourceCulture);
            }
        }

        internal static string Undo_AddNew {
            get {
                return ResourceManager.GetString("Undo_AddNew", resourceCulture);
            }
        }

        internal static string Undo_Connect {
            get {
                return ResourceManager.GetString("Undo_Connect", resourceCulture);
            }
        }
    }
}
