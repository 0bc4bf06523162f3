namespace Siemens.Welrator.HwConfiguration.PNFunctions {
    internal partial class PNFunctions {
        
        internal static string Msg_NoPortForInterface {
            get {
                return ResourceManager.GetString("Msg_NoPortForInterface", resourceCulture);
            }
        }
        
        internal static string Msg_NoSViaOtherPathActiveWithIRTTop {
            get {
                return ResourceManager.GetString("Msg_NoSViaOtherPathActiveWithIRTTop", resourceCulture);
            }
        }
        
        internal static string Msg_NotCommonStartupMode {
            get {
                return ResourceManager.GetString("Msg_NotCommonStartupMode", resourceCulture);
            }
        }
        
        internal static string Msg_Ob_Appcycle_Incorrect {
            get {
                return ResourceManager.GetString("Msg_Ob_Appcycle_Incorrect", resourceCulture);
            }
        }
        
        internal static string Msg_Ob_Appcycle_Too_High {
            get {
                return ResourceManager.GetString("Msg_Ob_Appcycle_Too_High", resourceCulture);
            }
        }
        
        internal static string Msg_Ob_Appcycle_Too_Low {
            get {
                return ResourceManager.GetString("Msg_Ob_Appcycle_Too_Low", resourceCulture);
            }
        }
        
        internal static string Msg_OB_ASSIGNMENT_MISSING_OF_ISOCHRONOUS_DEVICE {
            get {
                return ResourceManager.GetString("Msg_OB_ASSIGNMENT_MISSING_OF_ISOCHRONOUS_DEVICE", resourceCulture);
            }
        }
        
        internal static string Msg_OB_AT_LEAST_ONE_PROCESSIMAGE_MUST_BE_ASSIGNED {
            get {
                return ResourceManager.GetString("Msg_OB_AT_LEAST_ONE_PROCESSIMAGE_MUST_BE_ASSIGNED", resourceCulture);
            }
        }
        
        internal static string Msg_OB_CONTROLLER_APPCYCLE_TOO_HIGH {
            get {
                return ResourceManager.GetString("Msg_OB_CONTROLLER_APPCYCLE_TOO_HIGH", resourceCulture);
            }
        }
        
        internal static string Msg_OB_DELAYTIME_NOT_IN_ALLOWED_INTERVAL {
            get {
                return ResourceManager.GetString("Msg_OB_DELAYTIME_NOT_IN_ALLOWED_INTERVAL", resourceCulture);
            }
        }
        
        internal static string Msg_OB_DEVICE_ASSIGNMENT_AT_INVALID_IOSYSTEM {
            get {
                return ResourceManager.GetString("Msg_OB_DEVICE_ASSIGNMENT_AT_INVALID_IOSYSTEM", resourceCulture);
            }
        }
        
        internal static string Msg_OB_INCOMING_TIME_NOT_IN_ALLOWED_INTERVAL {
            get {
                return ResourceManager.GetString("Msg_OB_INCOMING_TIME_NOT_IN_ALLOWED_INTERVAL", resourceCulture);
            }
        }
        
        internal static string Msg_OB_IOSYSTEM_ASSIGNMENT_TERMINATION_FAILED {
            get {
                return ResourceManager.GetString("Msg_OB_IOSYSTEM_ASSIGNMENT_TERMINATION_FAILED", resourceCulture);
            }
        }
        
        internal static string Msg_OB_NO_DEVICES_ASSIGNED {
            get {
                return ResourceManager.GetString("Msg_OB_NO_DEVICES_ASSIGNED", resourceCulture);
            }
        }
        
        internal static string Msg_OB_OUTGOING_TIME_NOT_IN_ALLOWED_INTERVAL {
            get {
                return ResourceManager.GetString("Msg_OB_OUTGOING_TIME_NOT_IN_ALLOWED_INTERVAL", resourceCulture);
            }
        }
        
        internal static string Msg_OldNotSupportsRSINewSupportsRSI {
            get {
                return ResourceManager.GetString("Msg_OldNotSupportsRSINewSupportsRSI", resourceCulture);
            }
        }
        
        internal static string Msg_OldNotSupportsRSINewSupportsRSINoToggle {
            get {
                return ResourceManager.GetString("Msg_OldNotSupportsRSINewSupportsRSINoToggle", resourceCulture);
            }
        }
        
        internal static string Msg_OldSupportsRSINewNotSupportsRSI {
            get {
                return ResourceManager.GetString("Msg_OldSupportsRSINewNotSupportsRSI", resourceCulture);
            }
        }
        
        internal static string Msg_OldSupportsRSINewSupportsRSINoToggle {
            get {
                return ResourceManager.GetString("Msg_OldSupportsRSINewSupportsRSINoToggle", resourceCulture);
            }
        }
        
        internal static string Msg_OperationMode_Not_Controller {
            get {
                return ResourceManager.GetString("Msg_OperationMode_Not_Controller", resourceCulture);
            }
        }
        
        internal static string Msg_OPN_AssignmentTargetInvalid {
            get {
                return ResourceManager.GetString("Msg_OPN_AssignmentTargetInvalid", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_CableLengthNotSupported {
            get {
                return ResourceManager.GetString("Msg_Opn_CableLengthNotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_CableNameNotSupported {
            get {
                return ResourceManager.GetString("Msg_Opn_CableNameNotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_CmdNotCleanConfiguration {
            get {
                return ResourceManager.GetString("Msg_Opn_CmdNotCleanConfiguration", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_EmptyExportPath {
            get {
                return ResourceManager.GetString("Msg_Opn_EmptyExportPath", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_ExportingPathAlreadyExists {
            get {
                return ResourceManager.GetString("Msg_Opn_ExportingPathAlreadyExists", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_ExternalSendclockCannotBeSet {
            get {
                return ResourceManager.GetString("Msg_Opn_ExternalSendclockCannotBeSet", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_GsdExportCmdError {
            get {
                return ResourceManager.GetString("Msg_Opn_GsdExportCmdError", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_Invalid_IsoCalcMode {
            get {
                return ResourceManager.GetString("Msg_Opn_Invalid_IsoCalcMode", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_Invalid_SourceOfSendClock {
            get {
                return ResourceManager.GetString("Msg_Opn_Invalid_SourceOfSendClock", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_InvalidKeepaAlives {
            get {
                return ResourceManager.GetString("Msg_Opn_InvalidKeepaAlives", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_MrpRoleNotSupported {
            get {
                return ResourceManager.GetString("Msg_Opn_MrpRoleNotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_NotAbsolutePath {
            get {
                return ResourceManager.GetString("Msg_Opn_NotAbsolutePath", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_NotIDeviceInterface {
            get {
                return ResourceManager.GetString("Msg_Opn_NotIDeviceInterface", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_OperatingModeNotSupported {
            get {
                return ResourceManager.GetString("Msg_Opn_OperatingModeNotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_RedundancyModeCannotBeSet {
            get {
                return ResourceManager.GetString("Msg_Opn_RedundancyModeCannotBeSet", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_RtClassCannotBeSet {
            get {
                return ResourceManager.GetString("Msg_Opn_RtClassCannotBeSet", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_SendclockCannotBeSet {
            get {
                return ResourceManager.GetString("Msg_Opn_SendclockCannotBeSet", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_SignalDelaySelection_Invalid_Value {
            get {
                return ResourceManager.GetString("Msg_Opn_SignalDelaySelection_Invalid_Value", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_SyncRoleCannotBeSet {
            get {
                return ResourceManager.GetString("Msg_Opn_SyncRoleCannotBeSet", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_TransmissionRateNotSupported {
            get {
                return ResourceManager.GetString("Msg_Opn_TransmissionRateNotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_UpdateTimeCannotBeSet {
            get {
                return ResourceManager.GetString("Msg_Opn_UpdateTimeCannotBeSet", resourceCulture);
            }
        }
        
        internal static string Msg_Opn_UpdateTimeModeCannotBeSet {
            get {
                return ResourceManager.GetString("Msg_Opn_UpdateTimeModeCannotBeSet", resourceCulture);
            }
        }
        
        internal static string Msg_Optional_Device_Incompatible_Mrp_Role {
            get {
                return ResourceManager.GetString("Msg_Optional_Device_Incompatible_Mrp_Role", resourceCulture);
            }
        }
        
        internal static string Msg_Optional_Device_Incompatible_Sync_Role {
            get {
                return ResourceManager.GetString("Msg_Optional_Device_Incompatible_Sync_Role", resourceCulture);
            }
        }
        
        internal static string Msg_Optional_Device_Interconnected_With_Tool_Changer_Port {
            get {
                return ResourceManager.GetString("Msg_Optional_Device_Interconnected_With_Tool_Changer_Port", resourceCulture);
            }
        }
        
        internal static string Msg_Optional_Device_Iod_Pdev_Assigned_Iocontroller {
            get {
                return ResourceManager.GetString("Msg_Optional_Device_Iod_Pdev_Assigned_Iocontroller", resourceCulture);
            }
        }
        
        internal static string Msg_Optional_Device_Mau_Type_Warning {
            get {
                return ResourceManager.GetString("Msg_Optional_Device_Mau_Type_Warning", resourceCulture);
            }
        }
        
        internal static string Msg_Optional_Device_Max_Fixed_Peer_Limit_Exceeded {
            get {
                return ResourceManager.GetString("Msg_Optional_Device_Max_Fixed_Peer_Limit_Exceeded", resourceCulture);
            }
        }
        
        internal static string Msg_Optional_Device_Mrp_Ring_Port_Error {
            get {
                return ResourceManager.GetString("Msg_Optional_Device_Mrp_Ring_Port_Error", resourceCulture);
            }
        }
        
        internal static string Msg_Optional_Device_With_Set_Boundaries {
            get {
                return ResourceManager.GetString("Msg_Optional_Device_With_Set_Boundaries", resourceCulture);
            }
        }
        
        internal static string Msg_Optional_Device_With_Tool_Changer_Port {
            get {
                return ResourceManager.GetString("Msg_Optional_Device_With_Tool_Changer_Port", resourceCulture);
            }
        }
        
        internal static string Msg_Optional_IDevice_With_No_SuperOrdinate {
            get {
                return ResourceManager.GetString("Msg_Optional_IDevice_With_No_SuperOrdinate", resourceCulture);
            }
        }
        
        internal static string Msg_OUTGOING_ADDRESS_RESERVED {
            get {
                return ResourceManager.GetString("Msg_OUTGOING_ADDRESS_RESERVED", resourceCulture);
            }
        }
        
        internal static string Msg_OUTGOING_TIME_AT_SUBMODUL_NOT_IN_ALLOWED_INTERVAL {
            get {
                return ResourceManager.GetString("Msg_OUTGOING_TIME_AT_SUBMODUL_NOT_IN_ALLOWED_INTERVAL", resourceCulture);
            }
        }
        
        internal static string Msg_OUTGOING_TIME_NOT_IN_ALLOWED_INTERVAL {
            get {
                return ResourceManager.GetString("Msg_OUTGOING_TIME_NOT_IN_ALLOWED_INTERVAL", resourceCulture);
            }
        }
        
        internal static string Msg_OutputAddressesWithSamePIP {
            get {
                return ResourceManager.GetString("Msg_OutputAddressesWithSamePIP", resourceCulture);
            }
        }
        
        internal static string Msg_OutputGrossFrameLengthExceeded {
            get {
                return ResourceManager.GetString("Msg_OutputGrossFrameLengthExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_OutputNetFrameLengthExceeded {
            get {
                return ResourceManager.GetString("Msg_OutputNetFrameLengthExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_OverwriteProfinetDeviceName {
            get {
                return ResourceManager.GetString("Msg_OverwriteProfinetDeviceName", resourceCulture);
            }
        }
        
        internal static string Msg_PdevAssignedToController {
            get {
                return ResourceManager.GetString("Msg_PdevAssignedToController", resourceCulture);
            }
        }
        
        internal static string Msg_PIPAssignmentWithIsochronActivated {
            get {
                return ResourceManager.GetString("Msg_PIPAssignmentWithIsochronActivated", resourceCulture);
            }
        }
        
        internal static string Msg_PisdConsistencyCheck_NonCapablePlcInPisdScenarioFound {
            get {
                return ResourceManager.GetString("Msg_PisdConsistencyCheck_NonCapablePlcInPisdScenarioFound", resourceCulture);
            }
        }
        
        internal static string Msg_PisdConsistencyCheck_NoOutsideOfProjectWithMaxArsFilled {
            get {
                return ResourceManager.GetString("Msg_PisdConsistencyCheck_NoOutsideOfProjectWithMaxArsFilled", resourceCulture);
            }
        }
        
        internal static string Msg_PisdConsistencyCheck_PisdMoreThanTwoPlcsNotSupported {
            get {
                return ResourceManager.GetString("Msg_PisdConsistencyCheck_PisdMoreThanTwoPlcsNotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_PisdConsistencyCheck_PisdPlcMustHaveAtLeastOneAssignedSubmodule {
            get {
                return ResourceManager.GetString("Msg_PisdConsistencyCheck_PisdPlcMustHaveAtLeastOneAssignedSubmodule", resourceCulture);
            }
        }
        
        internal static string Msg_PisdConsistencyCheck_PisdPlcMustNotUseNameExtensionInPisdCase {
            get {
                return ResourceManager.GetString("Msg_PisdConsistencyCheck_PisdPlcMustNotUseNameExtensionInPisdCase", resourceCulture);
            }
        }
        
        internal static string Msg_PisdConsistencyCheck_PisdPlcsMustNotHaveDifferentSendClockValues {
            get {
                return ResourceManager.GetString("Msg_PisdConsistencyCheck_PisdPlcsMustNotHaveDifferentSendClockValues", resourceCulture);
            }
        }
        
        internal static string Msg_PisdConsistencyCheck_PisdTooManyInternalAndExternalPlcsNotSupported {
            get {
                return ResourceManager.GetString("Msg_PisdConsistencyCheck_PisdTooManyInternalAndExternalPlcsNotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_PisdConsistencyCheck_PisdTriedToCompileNotAssignedSubmodule {
            get {
                return ResourceManager.GetString("Msg_PisdConsistencyCheck_PisdTriedToCompileNotAssignedSubmodule", resourceCulture);
            }
        }
        
        internal static string Msg_PNCONTROLLER_ERROR_MAX_DEVICES {
            get {
                return ResourceManager.GetString("Msg_PNCONTROLLER_ERROR_MAX_DEVICES", resourceCulture);
            }
        }
        
        internal static string Msg_PNCONTROLLER_ERROR_MAX_DEVICES_AND_ARS {
            get {
                return ResourceManager.GetString("Msg_PNCONTROLLER_ERROR_MAX_DEVICES_AND_ARS", resourceCulture);
            }
        }
        
        internal static string Msg_PnIpConfig_DeviceNameUsingDifferentMethod {
            get {
                return ResourceManager.GetString("Msg_PnIpConfig_DeviceNameUsingDifferentMethod", resourceCulture);
            }
        }
        
        internal static string Msg_PnIpConfig_IPAddressUsingDifferentMethod {
            get {
                return ResourceManager.GetString("Msg_PnIpConfig_IPAddressUsingDifferentMethod", resourceCulture);
            }
        }
        
        internal static string Msg_PnIpConfig_IPAddressViaOtherPath {
            get {
                return ResourceManager.GetString("Msg_PnIpConfig_IPAddressViaOtherPath", resourceCulture);
            }
        }
        
        internal static string Msg_PnIpConfig_IPAddressViaTailoringOrDifferentMethod {
            get {
                return ResourceManager.GetString("Msg_PnIpConfig_IPAddressViaTailoringOrDifferentMethod", resourceCulture);
            }
        }
        
        internal static string Msg_PnIpConfig_NoSActiveButIPSuiteNotActive {
            get {
                return ResourceManager.GetString("Msg_PnIpConfig_NoSActiveButIPSuiteNotActive", resourceCulture);
            }
        }
        
        internal static string Msg_PnMaxStationNumber {
            get {
                return ResourceManager.GetString("Msg_PnMaxStationNumber", resourceCulture);
            }
        }
        
        internal static string Msg_PNPN_COUPLER_WITH_SHARED_SUBMODULES {
            get {
                return ResourceManager.GetString("Msg_PNPN_COUPLER_WITH_SHARED_SUBMODULES", resourceCulture);
            }
        }
        
        internal static string Msg_PnStationNumberDuplicated {
            get {
                return ResourceManager.GetString("Msg_PnStationNumberDuplicated", resourceCulture);
            }
        }
        
        internal static string Msg_PnStationNumberRangeCrowded {
            get {
                return ResourceManager.GetString("Msg_PnStationNumberRangeCrowded", resourceCulture);
            }
        }
        
        internal static string Msg_PnTcpKeepAlive {
            get {
                return ResourceManager.GetString("Msg_PnTcpKeepAlive", resourceCulture);
            }
        }
        
        internal static string Msg_PORT_INTERCONNECTED_PORT_DEACTIVATED {
            get {
                return ResourceManager.GetString("Msg_PORT_INTERCONNECTED_PORT_DEACTIVATED", resourceCulture);
            }
        }
        
        internal static string Msg_PORT_MAU_NOT_SET_OR_AUTONEGOTIATION_ACTIVATED {
            get {
                return ResourceManager.GetString("Msg_PORT_MAU_NOT_SET_OR_AUTONEGOTIATION_ACTIVATED", resourceCulture);
            }
        }
        
        internal static string Msg_Port_Maynotbe_Boundary_Portoptions_K3 {
            get {
                return ResourceManager.GetString("Msg_Port_Maynotbe_Boundary_Portoptions_K3", resourceCulture);
            }
        }
        
        internal static string Msg_PORT_MEDIUM_DIFFERENT {
            get {
                return ResourceManager.GetString("Msg_PORT_MEDIUM_DIFFERENT", resourceCulture);
            }
        }
        
        internal static string Msg_Port_PartnerPortFOCableTypeNotSupported {
            get {
                return ResourceManager.GetString("Msg_Port_PartnerPortFOCableTypeNotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_PORT_PNIO_INCOMPATIBLE_TRANSFER_MEDIUM {
            get {
                return ResourceManager.GetString("Msg_PORT_PNIO_INCOMPATIBLE_TRANSFER_MEDIUM", resourceCulture);
            }
        }
        
        internal static string Msg_Port_ProgrammablePeer_Not_In_Ring {
            get {
                return ResourceManager.GetString("Msg_Port_ProgrammablePeer_Not_In_Ring", resourceCulture);
            }
        }
        
        internal static string Msg_Port_ProgrammablePeer_Not_ToolDevice {
            get {
                return ResourceManager.GetString("Msg_Port_ProgrammablePeer_Not_ToolDevice", resourceCulture);
            }
        }
        
        internal static string Msg_Port_ProgrammablePeer_PdevAssignedToController {
            get {
                return ResourceManager.GetString("Msg_Port_ProgrammablePeer_PdevAssignedToController", resourceCulture);
            }
        }
        
        internal static string Msg_PORT_TOOLCHANGER_RULE1 {
            get {
                return ResourceManager.GetString("Msg_PORT_TOOLCHANGER_RULE1", resourceCulture);
            }
        }
        
        internal static string Msg_PORT_TOOLCHANGER_RULE2 {
            get {
                return ResourceManager.GetString("Msg_PORT_TOOLCHANGER_RULE2", resourceCulture);
            }
        }
        
        internal static string Msg_PORT_TOOLCHANGER_RULE3 {
            get {
                return ResourceManager.GetString("Msg_PORT_TOOLCHANGER_RULE3", resourceCulture);
            }
        }
        
        internal static string Msg_PORT_TOOLCHANGER_RULE4 {
            get {
                return ResourceManager.GetString("Msg_PORT_TOOLCHANGER_RULE4", resourceCulture);
            }
        }
        
        internal static string Msg_PORT_TOOLCHANGER_RULE5 {
            get {
                return ResourceManager.GetString("Msg_PORT_TOOLCHANGER_RULE5", resourceCulture);
            }
        }
        
        internal static string Msg_PORT_TOOLCHANGER_RULE6 {
            get {
                return ResourceManager.GetString("Msg_PORT_TOOLCHANGER_RULE6", resourceCulture);
            }
        }
        
        internal static string Msg_PORT_TOOLCHANGER_RULE7 {
            get {
                return ResourceManager.GetString("Msg_PORT_TOOLCHANGER_RULE7", resourceCulture);
            }
        }
        
        internal static string Msg_PORT_TOOLCHANGER_RULE7B {
            get {
                return ResourceManager.GetString("Msg_PORT_TOOLCHANGER_RULE7B", resourceCulture);
            }
        }
        
        internal static string Msg_PORT_TOOLCHANGER_RULE8 {
            get {
                return ResourceManager.GetString("Msg_PORT_TOOLCHANGER_RULE8", resourceCulture);
            }
        }
        
        internal static string Msg_PORT_TRANSFER_MEDIUM_DIFFERENT {
            get {
                return ResourceManager.GetString("Msg_PORT_TRANSFER_MEDIUM_DIFFERENT", resourceCulture);
            }
        }
        
        internal static string Msg_PortInterconn_LostOrUnfinished_Upload {
            get {
                return ResourceManager.GetString("Msg_PortInterconn_LostOrUnfinished_Upload", resourceCulture);
            }
        }
        
        internal static string Msg_PortInterconn_SubnetDifferent_K2 {
            get {
                return ResourceManager.GetString("Msg_PortInterconn_SubnetDifferent_K2", resourceCulture);
            }
        }
        
        internal static string Msg_PortInterconnection_PartnerPortFromSameIoSystem {
            get {
                return ResourceManager.GetString("Msg_PortInterconnection_PartnerPortFromSameIoSystem", resourceCulture);
            }
        }
        
        internal static string Msg_PortInterconnection_SignalDelayTimeOutsideOfPermittedRange {
            get {
                return ResourceManager.GetString("Msg_PortInterconnection_SignalDelayTimeOutsideOfPermittedRange", resourceCulture);
            }
        }
        
        internal static string Msg_PortInterconnection_TopologyReachableFromController {
            get {
                return ResourceManager.GetString("Msg_PortInterconnection_TopologyReachableFromController", resourceCulture);
            }
        }
        
        internal static string Msg_PortOptions_Autonegotiation_Activate {
            get {
                return ResourceManager.GetString("Msg_PortOptions_Autonegotiation_Activate", resourceCulture);
            }
        }
        
        internal static string Msg_PortOptions_Autonegotiation_Deactivate {
            get {
                return ResourceManager.GetString("Msg_PortOptions_Autonegotiation_Deactivate", resourceCulture);
            }
        }
        
        internal static string Msg_PortOptions_Monitor_Activate {
            get {
                return ResourceManager.GetString("Msg_PortOptions_Monitor_Activate", resourceCulture);
            }
        }
        
        internal static string Msg_PortOptions_Monitor_Deactivate {
            get {
                return ResourceManager.GetString("Msg_PortOptions_Monitor_Deactivate", resourceCulture);
            }
        }
        
        internal static string Msg_PortOptions_Transferrate_Change {
            get {
                return ResourceManager.GetString("Msg_PortOptions_Transferrate_Change", resourceCulture);
            }
        }
        
        internal static string Msg_PortOptions_TransferRateDifferent_Automatic_K5 {
            get {
                return ResourceManager.GetString("Msg_PortOptions_TransferRateDifferent_Automatic_K5", resourceCulture);
            }
        }
        
        internal static string Msg_PortOptions_TransferRateDifferent_K4 {
            get {
                return ResourceManager.GetString("Msg_PortOptions_TransferRateDifferent_K4", resourceCulture);
            }
        }
        
        internal static string Msg_ProgrammablePeerPortDeactivated {
            get {
                return ResourceManager.GetString("Msg_ProgrammablePeerPortDeactivated", resourceCulture);
            }
        }
        
        internal static string Msg_R2_Config_not_supported {
            get {
                return ResourceManager.GetString("Msg_R2_Config_not_supported", resourceCulture);
            }
        }
        
        internal static string Msg_RemovePartner {
            get {
                return ResourceManager.GetString("Msg_RemovePartner", resourceCulture);
            }
        }
        
        internal static string Msg_Router_Settings_Not_Synced_R1 {
            get {
                return ResourceManager.GetString("Msg_Router_Settings_Not_Synced_R1", resourceCulture);
            }
        }
        
        internal static string Msg_RT_AdvancedStarupMode_NotSupported_Niocr_NotAllowed {
            get {
                return ResourceManager.GetString("Msg_RT_AdvancedStarupMode_NotSupported_Niocr_NotAllowed", resourceCulture);
            }
        }
        
        internal static string Msg_RTC3_AdvancedStartup {
            get {
                return ResourceManager.GetString("Msg_RTC3_AdvancedStartup", resourceCulture);
            }
        }
        
        internal static string Msg_RTC3_PortMandatoryPartner {
            get {
                return ResourceManager.GetString("Msg_RTC3_PortMandatoryPartner", resourceCulture);
            }
        }
        
        internal static string Msg_S2_ConfigurationWithHSystemNotSupportedByVirtualDevice {
            get {
                return ResourceManager.GetString("Msg_S2_ConfigurationWithHSystemNotSupportedByVirtualDevice", resourceCulture);
            }
        }
        
        internal static string Msg_SameIsochronPIPAssignmentRequired {
            get {
                return ResourceManager.GetString("Msg_SameIsochronPIPAssignmentRequired", resourceCulture);
            }
        }
        
        internal static string Msg_SamePIPInDifferentOBs {
            get {
                return ResourceManager.GetString("Msg_SamePIPInDifferentOBs", resourceCulture);
            }
        }
        
        internal static string Msg_SecEvents_Duplicated_Address {
            get {
                return ResourceManager.GetString("Msg_SecEvents_Duplicated_Address", resourceCulture);
            }
        }
        
        internal static string Msg_SecEvents_Invalid_IPAddress {
            get {
                return ResourceManager.GetString("Msg_SecEvents_Invalid_IPAddress", resourceCulture);
            }
        }
        
        internal static string Msg_SecEvents_Invalid_Port {
            get {
                return ResourceManager.GetString("Msg_SecEvents_Invalid_Port", resourceCulture);
            }
        }
        
        internal static string Msg_SecEvents_To_Many_Address {
            get {
                return ResourceManager.GetString("Msg_SecEvents_To_Many_Address", resourceCulture);
            }
        }
        
        internal static string Msg_SENDCLOCK_IS_INVALID_IN_THE_SYNCDOMAIN {
            get {
                return ResourceManager.GetString("Msg_SENDCLOCK_IS_INVALID_IN_THE_SYNCDOMAIN", resourceCulture);
            }
        }
        
        internal static string Msg_SENDCLOCK_IS_NOT_EQAUL {
            get {
                return ResourceManager.GetString("Msg_SENDCLOCK_IS_NOT_EQAUL", resourceCulture);
            }
        }
        
        internal static string Msg_SENDCLOCK_MISSING_AT_DOMAIN_SETTINGS {
            get {
                return ResourceManager.GetString("Msg_SENDCLOCK_MISSING_AT_DOMAIN_SETTINGS", resourceCulture);
            }
        }
        
        internal static string Msg_SendClock_Not_Supported_at_Isochronous_CPU {
            get {
                return ResourceManager.GetString("Msg_SendClock_Not_Supported_at_Isochronous_CPU", resourceCulture);
            }
        }
        
        internal static string Msg_SendClockAndUpdateTimeSettingsAccepted {
            get {
                return ResourceManager.GetString("Msg_SendClockAndUpdateTimeSettingsAccepted", resourceCulture);
            }
        }
        
        internal static string Msg_SendClockNotSupported {
            get {
                return ResourceManager.GetString("Msg_SendClockNotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_SendClockSmaller250us_Not_Supported_In_N_IOCRs {
            get {
                return ResourceManager.GetString("Msg_SendClockSmaller250us_Not_Supported_In_N_IOCRs", resourceCulture);
            }
        }
        
        internal static string Msg_SetNameOfDeviceViaOtherMethodWhenTopology {
            get {
                return ResourceManager.GetString("Msg_SetNameOfDeviceViaOtherMethodWhenTopology", resourceCulture);
            }
        }
        
        internal static string Msg_SfpDiagNotSupported {
            get {
                return ResourceManager.GetString("Msg_SfpDiagNotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_SfpDiagNotSupported_OnIOSystemsController {
            get {
                return ResourceManager.GetString("Msg_SfpDiagNotSupported_OnIOSystemsController", resourceCulture);
            }
        }
        
        internal static string Msg_SharedAssignmentOnOtherThanPdev {
            get {
                return ResourceManager.GetString("Msg_SharedAssignmentOnOtherThanPdev", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDevice_AllSubmodulesAndPDevOoP {
            get {
                return ResourceManager.GetString("Msg_SharedDevice_AllSubmodulesAndPDevOoP", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDevice_AllSubmodulesShared {
            get {
                return ResourceManager.GetString("Msg_SharedDevice_AllSubmodulesShared", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDevice_IRTNotPossibleWhenInterfaceNotAssigned {
            get {
                return ResourceManager.GetString("Msg_SharedDevice_IRTNotPossibleWhenInterfaceNotAssigned", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDevice_IsoModuleNotPossibleWithSharedIF {
            get {
                return ResourceManager.GetString("Msg_SharedDevice_IsoModuleNotPossibleWithSharedIF", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDevice_IsoNotPossibleWithSharedIF {
            get {
                return ResourceManager.GetString("Msg_SharedDevice_IsoNotPossibleWithSharedIF", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDevice_IsoNotPossibleWithSharedModule {
            get {
                return ResourceManager.GetString("Msg_SharedDevice_IsoNotPossibleWithSharedModule", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDevice_PrioritizedStartupDeactivated {
            get {
                return ResourceManager.GetString("Msg_SharedDevice_PrioritizedStartupDeactivated", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDevice_PrioritizedStartupNotPossible {
            get {
                return ResourceManager.GetString("Msg_SharedDevice_PrioritizedStartupNotPossible", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDevice_UnevenSendclockNotPossibleWithNotAssignedSubmodules {
            get {
                return ResourceManager.GetString("Msg_SharedDevice_UnevenSendclockNotPossibleWithNotAssignedSubmodules", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDeviceFeatureLostController {
            get {
                return ResourceManager.GetString("Msg_SharedDeviceFeatureLostController", resourceCulture);
            }
        }
    }
}
