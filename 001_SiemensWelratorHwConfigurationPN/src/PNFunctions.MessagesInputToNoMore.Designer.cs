namespace Siemens.Welrator.HwConfiguration.PNFunctions {
    partial class PNFunctions {
        
        internal static string Msg_InputAddressesWithSamePIP {
            get {
                return ResourceManager.GetString("Msg_InputAddressesWithSamePIP", resourceCulture);
            }
        }
        
        internal static string Msg_InputGrossFrameLengthExceeded {
            get {
                return ResourceManager.GetString("Msg_InputGrossFrameLengthExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_InputNetFrameLengthExceeded {
            get {
                return ResourceManager.GetString("Msg_InputNetFrameLengthExceeded", resourceCulture);
            }
        }

        internal static string Msg_Interface_Mrp_MultipleMrp_ProjectIsNotCompileClean {
            get {
                return ResourceManager.GetString("Msg_Interface_Mrp_MultipleMrp_ProjectIsNotCompileClean", resourceCulture);
            }
        }
        
        internal static string Msg_Interface_Mrp_MultipleMrpLost {
            get {
                return ResourceManager.GetString("Msg_Interface_Mrp_MultipleMrpLost", resourceCulture);
            }
        }
        
        internal static string Msg_Interface_Mrp_NormManagerAutoSupportLost {
            get {
                return ResourceManager.GetString("Msg_Interface_Mrp_NormManagerAutoSupportLost", resourceCulture);
            }
        }
        
        internal static string Msg_Interface_Multiple_Mrp_ManagerRoleLost {
            get {
                return ResourceManager.GetString("Msg_Interface_Multiple_Mrp_ManagerRoleLost", resourceCulture);
            }
        }
        
        internal static string Msg_InterfaceAlignmentSupportLost {
            get {
                return ResourceManager.GetString("Msg_InterfaceAlignmentSupportLost", resourceCulture);
            }
        }
        
        internal static string Msg_InterfaceOptions_DeviceReplacementWithoutExchangableMedium {
            get {
                return ResourceManager.GetString("Msg_InterfaceOptions_DeviceReplacementWithoutExchangableMedium", resourceCulture);
            }
        }
        
        internal static string Msg_InterfaceSubmodulePortsDeactivated {
            get {
                return ResourceManager.GetString("Msg_InterfaceSubmodulePortsDeactivated", resourceCulture);
            }
        }
        
        internal static string Msg_IntInSubnetAllPortsDeactivated {
            get {
                return ResourceManager.GetString("Msg_IntInSubnetAllPortsDeactivated", resourceCulture);
            }
        }
        
        internal static string Msg_INVALID_DATACYCLE {
            get {
                return ResourceManager.GetString("Msg_INVALID_DATACYCLE", resourceCulture);
            }
        }
        
        internal static string Msg_INVALID_OB_DECOUPLING {
            get {
                return ResourceManager.GetString("Msg_INVALID_OB_DECOUPLING", resourceCulture);
            }
        }
        
        internal static string Msg_INVALID_SUBMODUL_PROCESSIMAGE_ASSIGNMENT {
            get {
                return ResourceManager.GetString("Msg_INVALID_SUBMODUL_PROCESSIMAGE_ASSIGNMENT", resourceCulture);
            }
        }
        
        internal static string Msg_InvalidIDeviceDistributorIdValue {
            get {
                return ResourceManager.GetString("Msg_InvalidIDeviceDistributorIdValue", resourceCulture);
            }
        }
        
        internal static string Msg_InvalidIoSystemNumber {
            get {
                return ResourceManager.GetString("Msg_InvalidIoSystemNumber", resourceCulture);
            }
        }
        
        internal static string Msg_InvalidMaxIWlanLinks {
            get {
                return ResourceManager.GetString("Msg_InvalidMaxIWlanLinks", resourceCulture);
            }
        }
        
        internal static string Msg_InvalidWatchdogFactor {
            get {
                return ResourceManager.GetString("Msg_InvalidWatchdogFactor", resourceCulture);
            }
        }
        
        internal static string Msg_InvalidWatchdogFactor_LinkedDevices_S2 {
            get {
                return ResourceManager.GetString("Msg_InvalidWatchdogFactor_LinkedDevices_S2", resourceCulture);
            }
        }
        
        internal static string Msg_InvalidWatchdogFactor_S2 {
            get {
                return ResourceManager.GetString("Msg_InvalidWatchdogFactor_S2", resourceCulture);
            }
        }
        
        internal static string Msg_IO_SYSTEM_DATA_NOT_CONSISTENT {
            get {
                return ResourceManager.GetString("Msg_IO_SYSTEM_DATA_NOT_CONSISTENT", resourceCulture);
            }
        }
        
        internal static string Msg_IOControllerDoesNotSupportIODevice {
            get {
                return ResourceManager.GetString("Msg_IOControllerDoesNotSupportIODevice", resourceCulture);
            }
        }
        
        internal static string Msg_IOControllersOutsideOfProjectIsZeroWithSharedModule {
            get {
                return ResourceManager.GetString("Msg_IOControllersOutsideOfProjectIsZeroWithSharedModule", resourceCulture);
            }
        }
        
        internal static string Msg_IoRouterIoTypeOfSelectedModuleMismatch {
            get {
                return ResourceManager.GetString("Msg_IoRouterIoTypeOfSelectedModuleMismatch", resourceCulture);
            }
        }
        
        internal static string Msg_IoRouterIoTypeOfSelectedModuleMismatchCaption {
            get {
                return ResourceManager.GetString("Msg_IoRouterIoTypeOfSelectedModuleMismatchCaption", resourceCulture);
            }
        }
        
        internal static string Msg_IOSYSTEM_DATACYCLE_NOT_IN_ALLOWED_INTERVAL {
            get {
                return ResourceManager.GetString("Msg_IOSYSTEM_DATACYCLE_NOT_IN_ALLOWED_INTERVAL", resourceCulture);
            }
        }
        
        internal static string Msg_IOSystem_MachineTailoringEnabled_IOC {
            get {
                return ResourceManager.GetString("Msg_IOSystem_MachineTailoringEnabled_IOC", resourceCulture);
            }
        }
        
        internal static string Msg_IOSYSTEM_NAME {
            get {
                return ResourceManager.GetString("Msg_IOSYSTEM_NAME", resourceCulture);
            }
        }
        
        internal static string Msg_IOSystem_NoMultiDevice {
            get {
                return ResourceManager.GetString("Msg_IOSystem_NoMultiDevice", resourceCulture);
            }
        }
        
        internal static string Msg_IOSystem_NoSharedDevice {
            get {
                return ResourceManager.GetString("Msg_IOSystem_NoSharedDevice", resourceCulture);
            }
        }
        
        internal static string Msg_IOSystemNameLengthExceeded {
            get {
                return ResourceManager.GetString("Msg_IOSystemNameLengthExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_IpLessCommunicationSupportGained {
            get {
                return ResourceManager.GetString("Msg_IpLessCommunicationSupportGained", resourceCulture);
            }
        }
        
        internal static string Msg_IpLessCommunicationSupportLost {
            get {
                return ResourceManager.GetString("Msg_IpLessCommunicationSupportLost", resourceCulture);
            }
        }
        
        internal static string Msg_IpLessCommunicationSupportLostWithReset {
            get {
                return ResourceManager.GetString("Msg_IpLessCommunicationSupportLostWithReset", resourceCulture);
            }
        }
        
        internal static string Msg_IRT_AdvancedStarupMode_NotActive_Niocr_NotAllowed {
            get {
                return ResourceManager.GetString("Msg_IRT_AdvancedStarupMode_NotActive_Niocr_NotAllowed", resourceCulture);
            }
        }
        
        internal static string Msg_Irt_LineLength_Notspecified {
            get {
                return ResourceManager.GetString("Msg_Irt_LineLength_Notspecified", resourceCulture);
            }
        }
        
        internal static string Msg_Irt_With_Deactivated_Port {
            get {
                return ResourceManager.GetString("Msg_Irt_With_Deactivated_Port", resourceCulture);
            }
        }
        
        internal static string Msg_IrtFrameLengthExceeded {
            get {
                return ResourceManager.GetString("Msg_IrtFrameLengthExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_IRTNotPossible {
            get {
                return ResourceManager.GetString("Msg_IRTNotPossible", resourceCulture);
            }
        }
        
        internal static string Msg_ISOCHRONOUS_ACTIVATED_WITHOUT_PROCESS_IMAGE_ASSIGNMENT {
            get {
                return ResourceManager.GetString("Msg_ISOCHRONOUS_ACTIVATED_WITHOUT_PROCESS_IMAGE_ASSIGNMENT", resourceCulture);
            }
        }
        
        internal static string Msg_ISOCHRONOUS_AND_SHARED_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("Msg_ISOCHRONOUS_AND_SHARED_NOT_ALLOWED", resourceCulture);
            }
        }
        
        internal static string Msg_ISOCHRONOUS_DATA_CALCULATION_FAILED {
            get {
                return ResourceManager.GetString("Msg_ISOCHRONOUS_DATA_CALCULATION_FAILED", resourceCulture);
            }
        }
        
        internal static string Msg_Isochronous_Disabled_at_CPU {
            get {
                return ResourceManager.GetString("Msg_Isochronous_Disabled_at_CPU", resourceCulture);
            }
        }
        
        internal static string Msg_ISOCHRONOUS_DISABLED_AT_INTERFACE {
            get {
                return ResourceManager.GetString("Msg_ISOCHRONOUS_DISABLED_AT_INTERFACE", resourceCulture);
            }
        }
        
        internal static string Msg_Isochronous_No_Appropriate_Decentral_IOSystem {
            get {
                return ResourceManager.GetString("Msg_Isochronous_No_Appropriate_Decentral_IOSystem", resourceCulture);
            }
        }
        
        internal static string Msg_ISOCHRONOUS_NOT_AVAILABLE_CPU_DATA_FAILURE {
            get {
                return ResourceManager.GetString("Msg_ISOCHRONOUS_NOT_AVAILABLE_CPU_DATA_FAILURE", resourceCulture);
            }
        }
        
        internal static string Msg_ISOCHRONOUS_REQUIRED_AT_SUBMODUL {
            get {
                return ResourceManager.GetString("Msg_ISOCHRONOUS_REQUIRED_AT_SUBMODUL", resourceCulture);
            }
        }
        
        internal static string Msg_ISOCHRONOUS_SETTINGS_OF_COPIED_DEVICES_FAILED {
            get {
                return ResourceManager.GetString("Msg_ISOCHRONOUS_SETTINGS_OF_COPIED_DEVICES_FAILED", resourceCulture);
            }
        }
        
        internal static string Msg_Isochronous_Submodul_Not_Exists_at_Isochronous_CPU {
            get {
                return ResourceManager.GetString("Msg_Isochronous_Submodul_Not_Exists_at_Isochronous_CPU", resourceCulture);
            }
        }
        
        internal static string Msg_ISOCHRONOUS_SUBMODUL_NOT_EXISTS_AT_ISOCHRONOUS_DEVICE {
            get {
                return ResourceManager.GetString("Msg_ISOCHRONOUS_SUBMODUL_NOT_EXISTS_AT_ISOCHRONOUS_DEVICE", resourceCulture);
            }
        }
        
        internal static string Msg_ISOCHRONOUS_SUBMODUL_NOT_EXISTS_AT_ISOCHRONOUS_IDEVICE {
            get {
                return ResourceManager.GetString("Msg_ISOCHRONOUS_SUBMODUL_NOT_EXISTS_AT_ISOCHRONOUS_IDEVICE", resourceCulture);
            }
        }
        
        internal static string Msg_IsochronPIPHasModulesFromDifferentMastersystems {
            get {
                return ResourceManager.GetString("Msg_IsochronPIPHasModulesFromDifferentMastersystems", resourceCulture);
            }
        }
        
        internal static string Msg_IsochronPIPRequiresIsochronSubmodule {
            get {
                return ResourceManager.GetString("Msg_IsochronPIPRequiresIsochronSubmodule", resourceCulture);
            }
        }
        
        internal static string Msg_IsoCouplingNotSupported {
            get {
                return ResourceManager.GetString("Msg_IsoCouplingNotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_IsoModeIntroduced {
            get {
                return ResourceManager.GetString("Msg_IsoModeIntroduced", resourceCulture);
            }
        }
        
        internal static string Msg_IsoSettingsLost {
            get {
                return ResourceManager.GetString("Msg_IsoSettingsLost", resourceCulture);
            }
        }
        
        internal static string Msg_CytatoErtec400SyncProblem {
            get {
                return ResourceManager.GetString("Msg_CytatoErtec400SyncProblem", resourceCulture);
            }
        }
        
        internal static string Msg_CytatoMaxLineRxDelayExceeded {
            get {
                return ResourceManager.GetString("Msg_CytatoMaxLineRxDelayExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_CytatoMultipleIslands {
            get {
                return ResourceManager.GetString("Msg_CytatoMultipleIslands", resourceCulture);
            }
        }
        
        internal static string Msg_CytatoPortBottleneck {
            get {
                return ResourceManager.GetString("Msg_CytatoPortBottleneck", resourceCulture);
            }
        }
        
        internal static string Msg_CytatoSwitchBottleneck {
            get {
                return ResourceManager.GetString("Msg_CytatoSwitchBottleneck", resourceCulture);
            }
        }
        
        internal static string Msg_CytatoSwitchNotReachable {
            get {
                return ResourceManager.GetString("Msg_CytatoSwitchNotReachable", resourceCulture);
            }
        }
        
        internal static string Msg_CytatoToolChangerError {
            get {
                return ResourceManager.GetString("Msg_CytatoToolChangerError", resourceCulture);
            }
        }
        
        internal static string Msg_LoadLimitationDeactivated_WithPnIo {
            get {
                return ResourceManager.GetString("Msg_LoadLimitationDeactivated_WithPnIo", resourceCulture);
            }
        }
        
        internal static string Msg_MachineTailoringFeatureLost {
            get {
                return ResourceManager.GetString("Msg_MachineTailoringFeatureLost", resourceCulture);
            }
        }
        
        internal static string Msg_MAX_ALLOWED_AMOUNT_OF_DATA_EXCEEDED {
            get {
                return ResourceManager.GetString("Msg_MAX_ALLOWED_AMOUNT_OF_DATA_EXCEEDED", resourceCulture);
            }
        }
        
        internal static string Msg_MAX_NUMBER_OF_ADDRESSMAPPING_EXCEEDED {
            get {
                return ResourceManager.GetString("Msg_MAX_NUMBER_OF_ADDRESSMAPPING_EXCEEDED", resourceCulture);
            }
        }
        
        internal static string Msg_MAX_NUMBEROFAR {
            get {
                return ResourceManager.GetString("Msg_MAX_NUMBEROFAR", resourceCulture);
            }
        }
        
        internal static string Msg_Max_SyncSlaveNumber_Overstepped {
            get {
                return ResourceManager.GetString("Msg_Max_SyncSlaveNumber_Overstepped", resourceCulture);
            }
        }
        
        internal static string Msg_Max_TcpKeepAlive {
            get {
                return ResourceManager.GetString("Msg_Max_TcpKeepAlive", resourceCulture);
            }
        }
        
        internal static string Msg_MAX_WATCHDOGTIME {
            get {
                return ResourceManager.GetString("Msg_MAX_WATCHDOGTIME", resourceCulture);
            }
        }
        
        internal static string Msg_Maximum_Number_Of_CR_Exceeded {
            get {
                return ResourceManager.GetString("Msg_Maximum_Number_Of_CR_Exceeded", resourceCulture);
            }
        }
        
        internal static string Msg_MaxIrtSyncLineDepthExceeded {
            get {
                return ResourceManager.GetString("Msg_MaxIrtSyncLineDepthExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_MaxMRPDDeviceCountExceeded {
            get {
                return ResourceManager.GetString("Msg_MaxMRPDDeviceCountExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_MaxNoIrFrameDataExceeded {
            get {
                return ResourceManager.GetString("Msg_MaxNoIrFrameDataExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_MaxRangeIRFrameIDOutOfRange {
            get {
                return ResourceManager.GetString("Msg_MaxRangeIRFrameIDOutOfRange", resourceCulture);
            }
        }
        
        internal static string Msg_MIN_WATCHDOGTIME {
            get {
                return ResourceManager.GetString("Msg_MIN_WATCHDOGTIME", resourceCulture);
            }
        }
        
        internal static string Msg_MissingAlignedIOSystem {
            get {
                return ResourceManager.GetString("Msg_MissingAlignedIOSystem", resourceCulture);
            }
        }
        
        internal static string Msg_MixedOperation_IRTTop_IRTFlex_at_SyncDomain {
            get {
                return ResourceManager.GetString("Msg_MixedOperation_IRTTop_IRTFlex_at_SyncDomain", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_DefaultValueIsChanged {
            get {
                return ResourceManager.GetString("Msg_Mrp_DefaultValueIsChanged", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Domain_Used_In_Different_Instances {
            get {
                return ResourceManager.GetString("Msg_Mrp_Domain_Used_In_Different_Instances", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_FastStartup_NotAllowed {
            get {
                return ResourceManager.GetString("Msg_Mrp_FastStartup_NotAllowed", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Interconnection_Interface_Max_Instances_Exceeded {
            get {
                return ResourceManager.GetString("Msg_Mrp_Interconnection_Interface_Max_Instances_Exceeded", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Interconnection_Interface_MMRP_Is_Active {
            get {
                return ResourceManager.GetString("Msg_Mrp_Interconnection_Interface_MMRP_Is_Active", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Interconnection_Interface_Not_In_Mrp_Domain {
            get {
                return ResourceManager.GetString("Msg_Mrp_Interconnection_Interface_Not_In_Mrp_Domain", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Interconnection_Interface_NotSupported {
            get {
                return ResourceManager.GetString("Msg_Mrp_Interconnection_Interface_NotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Interconnection_Interface_Selected_Role_NotSupported {
            get {
                return ResourceManager.GetString("Msg_Mrp_Interconnection_Interface_Selected_Role_NotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Interconnection_Port_Is_RingPort {
            get {
                return ResourceManager.GetString("Msg_Mrp_Interconnection_Port_Is_RingPort", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Interconnection_Port_Multi_Assigned {
            get {
                return ResourceManager.GetString("Msg_Mrp_Interconnection_Port_Multi_Assigned", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Interconnection_Port_NotSupported {
            get {
                return ResourceManager.GetString("Msg_Mrp_Interconnection_Port_NotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Interconnection_Port_With_Invalid_Role {
            get {
                return ResourceManager.GetString("Msg_Mrp_Interconnection_Port_With_Invalid_Role", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Interconnection_Port_With_Invalid_Start_Delay {
            get {
                return ResourceManager.GetString("Msg_Mrp_Interconnection_Port_With_Invalid_Start_Delay", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_InterconnectionSupportLost {
            get {
                return ResourceManager.GetString("Msg_Mrp_InterconnectionSupportLost", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Manager_Role_Change_To_Manager_Auto_Role {
            get {
                return ResourceManager.GetString("Msg_Mrp_Manager_Role_Change_To_Manager_Auto_Role", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_ManagerAndManagerAuto {
            get {
                return ResourceManager.GetString("Msg_Mrp_ManagerAndManagerAuto", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_MaxSizeExceeded {
            get {
                return ResourceManager.GetString("Msg_Mrp_MaxSizeExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_MoreThanOneManager {
            get {
                return ResourceManager.GetString("Msg_Mrp_MoreThanOneManager", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_MoreThanOneRing {
            get {
                return ResourceManager.GetString("Msg_Mrp_MoreThanOneRing", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_MrpRole_Incorrect {
            get {
                return ResourceManager.GetString("Msg_Mrp_MrpRole_Incorrect", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_MrpRole_Is_Not_Supported {
            get {
                return ResourceManager.GetString("Msg_Mrp_MrpRole_Is_Not_Supported", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_MultipleMrpRole_Is_Not_Supported {
            get {
                return ResourceManager.GetString("Msg_Mrp_MultipleMrpRole_Is_Not_Supported", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_NoManager {
            get {
                return ResourceManager.GetString("Msg_Mrp_NoManager", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_NoNetwork {
            get {
                return ResourceManager.GetString("Msg_Mrp_NoNetwork", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_NoNetwork_Consistency {
            get {
                return ResourceManager.GetString("Msg_Mrp_NoNetwork_Consistency", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_NoSupportOfAlternativeRedundancy {
            get {
                return ResourceManager.GetString("Msg_Mrp_NoSupportOfAlternativeRedundancy", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Port_EndOfTopologyDiscovery {
            get {
                return ResourceManager.GetString("Msg_Mrp_Port_EndOfTopologyDiscovery", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Port_ShouldBeSelected {
            get {
                return ResourceManager.GetString("Msg_Mrp_Port_ShouldBeSelected", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Port_TransferRate_NotAllowed {
            get {
                return ResourceManager.GetString("Msg_Mrp_Port_TransferRate_NotAllowed", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_PortInterconn_DifferentSubnet {
            get {
                return ResourceManager.GetString("Msg_Mrp_PortInterconn_DifferentSubnet", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_PortInterconn_NonRingPort {
            get {
                return ResourceManager.GetString("Msg_Mrp_PortInterconn_NonRingPort", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_PortInterConn_RingError {
            get {
                return ResourceManager.GetString("Msg_Mrp_PortInterConn_RingError", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Ring_Port_Used_In_Different_Instances {
            get {
                return ResourceManager.GetString("Msg_Mrp_Ring_Port_Used_In_Different_Instances", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Ring_Port_Used_In_Multiple_Instances {
            get {
                return ResourceManager.GetString("Msg_Mrp_Ring_Port_Used_In_Multiple_Instances", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_RoleOutsideTheRing {
            get {
                return ResourceManager.GetString("Msg_Mrp_RoleOutsideTheRing", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_SamePortSelected {
            get {
                return ResourceManager.GetString("Msg_Mrp_SamePortSelected", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_Sync_NotAllowed {
            get {
                return ResourceManager.GetString("Msg_Mrp_Sync_NotAllowed", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_WithoutRoleInRing {
            get {
                return ResourceManager.GetString("Msg_Mrp_WithoutRoleInRing", resourceCulture);
            }
        }
        
        internal static string Msg_Mrp_WrongPortNumber {
            get {
                return ResourceManager.GetString("Msg_Mrp_WrongPortNumber", resourceCulture);
            }
        }
        
        internal static string Msg_Mrpd_InterfaceSubmodule_NotInRing {
            get {
                return ResourceManager.GetString("Msg_Mrpd_InterfaceSubmodule_NotInRing", resourceCulture);
            }
        }
        
        internal static string Msg_Mrpd_LegacyStartupModeNotSupported {
            get {
                return ResourceManager.GetString("Msg_Mrpd_LegacyStartupModeNotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_Mrpd_MoreThanOneSyncDomains {
            get {
                return ResourceManager.GetString("Msg_Mrpd_MoreThanOneSyncDomains", resourceCulture);
            }
        }
        
        internal static string Msg_Mrpd_Niocr_NotAllowed {
            get {
                return ResourceManager.GetString("Msg_Mrpd_Niocr_NotAllowed", resourceCulture);
            }
        }
        
        internal static string Msg_Mrpd_NotSupported {
            get {
                return ResourceManager.GetString("Msg_Mrpd_NotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_Mrpd_RTClassMismatchInMRPRing {
            get {
                return ResourceManager.GetString("Msg_Mrpd_RTClassMismatchInMRPRing", resourceCulture);
            }
        }
        
        internal static string Msg_Mrpd_RTClassMismatchInMRPRingWithoutIOSystem {
            get {
                return ResourceManager.GetString("Msg_Mrpd_RTClassMismatchInMRPRingWithoutIOSystem", resourceCulture);
            }
        }
        
        internal static string Msg_MRPDomain_Not_Synchronized {
            get {
                return ResourceManager.GetString("Msg_MRPDomain_Not_Synchronized", resourceCulture);
            }
        }
        
        internal static string Msg_MrpDomainParticipantsMissing {
            get {
                return ResourceManager.GetString("Msg_MrpDomainParticipantsMissing", resourceCulture);
            }
        }
        
        internal static string Msg_MrpInterconnectionDomainActiveParticipantsCountNotEqualToFour {
            get {
                return ResourceManager.GetString("Msg_MrpInterconnectionDomainActiveParticipantsCountNotEqualToFour", resourceCulture);
            }
        }
        
        internal static string Msg_MrpInterconnectionDomainParticipantsCountNotEqualToFour {
            get {
                return ResourceManager.GetString("Msg_MrpInterconnectionDomainParticipantsCountNotEqualToFour", resourceCulture);
            }
        }
        
        internal static string Msg_MrpInterconnectionDuplicateDomainId {
            get {
                return ResourceManager.GetString("Msg_MrpInterconnectionDuplicateDomainId", resourceCulture);
            }
        }
        
        internal static string Msg_MrpInterconnectionForwarderNotSupported {
            get {
                return ResourceManager.GetString("Msg_MrpInterconnectionForwarderNotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_MrpInterconnectionInterconnectedMrpRingsCountNotEqualToTwo {
            get {
                return ResourceManager.GetString("Msg_MrpInterconnectionInterconnectedMrpRingsCountNotEqualToTwo", resourceCulture);
            }
        }
        
        internal static string Msg_MrpInterconnectionInvalidDomainCount {
            get {
                return ResourceManager.GetString("Msg_MrpInterconnectionInvalidDomainCount", resourceCulture);
            }
        }
        
        internal static string Msg_MrpInterconnectionInvalidDomainId {
            get {
                return ResourceManager.GetString("Msg_MrpInterconnectionInvalidDomainId", resourceCulture);
            }
        }
        
        internal static string Msg_MrpInterconnectionInvalidDomainName {
            get {
                return ResourceManager.GetString("Msg_MrpInterconnectionInvalidDomainName", resourceCulture);
            }
        }
        
        internal static string Msg_MrpInterconnectionManagerAndPrimaryClientPositionsAreNotValid {
            get {
                return ResourceManager.GetString("Msg_MrpInterconnectionManagerAndPrimaryClientPositionsAreNotValid", resourceCulture);
            }
        }
        
        internal static string Msg_MrpInterconnectionNotSupportedByInterfaceSubmodule {
            get {
                return ResourceManager.GetString("Msg_MrpInterconnectionNotSupportedByInterfaceSubmodule", resourceCulture);
            }
        }
        
        internal static string Msg_MrpInterconnectionNotSupportedByPortSubmodule {
            get {
                return ResourceManager.GetString("Msg_MrpInterconnectionNotSupportedByPortSubmodule", resourceCulture);
            }
        }
        
        internal static string Msg_MrpInterconnectionPccAndSccPositionsAreNotValid {
            get {
                return ResourceManager.GetString("Msg_MrpInterconnectionPccAndSccPositionsAreNotValid", resourceCulture);
            }
        }
        
        internal static string Msg_MrpInterconnectionRolesAreNotUnique {
            get {
                return ResourceManager.GetString("Msg_MrpInterconnectionRolesAreNotUnique", resourceCulture);
            }
        }
        
        internal static string Msg_MrpInterconnectionStartDelayValuesAreNotSame {
            get {
                return ResourceManager.GetString("Msg_MrpInterconnectionStartDelayValuesAreNotSame", resourceCulture);
            }
        }
        
        internal static string Msg_MrpSettingsLost {
            get {
                return ResourceManager.GetString("Msg_MrpSettingsLost", resourceCulture);
            }
        }
        
        internal static string Msg_MultiDeployable_NoSharedDevice {
            get {
                return ResourceManager.GetString("Msg_MultiDeployable_NoSharedDevice", resourceCulture);
            }
        }
        
        internal static string Msg_MultipleAddressMappings {
            get {
                return ResourceManager.GetString("Msg_MultipleAddressMappings", resourceCulture);
            }
        }
        
        internal static string Msg_MultipleAddressMappingsModus3 {
            get {
                return ResourceManager.GetString("Msg_MultipleAddressMappingsModus3", resourceCulture);
            }
        }
        
        internal static string Msg_Niocr_Add {
            get {
                return ResourceManager.GetString("Msg_Niocr_Add", resourceCulture);
            }
        }
        
        internal static string Msg_Niocr_Add_Ioc {
            get {
                return ResourceManager.GetString("Msg_Niocr_Add_Ioc", resourceCulture);
            }
        }
        
        internal static string Msg_Niocr_Lost {
            get {
                return ResourceManager.GetString("Msg_Niocr_Lost", resourceCulture);
            }
        }
        
        internal static string Msg_Niocr_Lost_Ioc {
            get {
                return ResourceManager.GetString("Msg_Niocr_Lost_Ioc", resourceCulture);
            }
        }
        
        internal static string Msg_No_UploadProxyDevice_Compile {
            get {
                return ResourceManager.GetString("Msg_No_UploadProxyDevice_Compile", resourceCulture);
            }
        }
        
        internal static string Msg_NoCommonIoStartupModeFound {
            get {
                return ResourceManager.GetString("Msg_NoCommonIoStartupModeFound", resourceCulture);
            }
        }
        
        internal static string Msg_NoDnsConfig {
            get {
                return ResourceManager.GetString("Msg_NoDnsConfig", resourceCulture);
            }
        }
        
        internal static string Msg_NoMoreAvailableIOSystemNumbers {
            get {
                return ResourceManager.GetString("Msg_NoMoreAvailableIOSystemNumbers", resourceCulture);
            }
        }
    }
}
