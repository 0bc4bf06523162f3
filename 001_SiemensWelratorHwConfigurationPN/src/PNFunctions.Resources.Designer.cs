namespace Siemens.Welrator.HwConfiguration.PNFunctions {
    internal partial class PNFunctions {
        
        internal static string Msg_SharedDeviceFeatureLostDevice {
            get {
                return ResourceManager.GetString("Msg_SharedDeviceFeatureLostDevice", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDeviceFrameLengthExceeded {
            get {
                return ResourceManager.GetString("Msg_SharedDeviceFrameLengthExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDeviceHigherConnectorsConnected {
            get {
                return ResourceManager.GetString("Msg_SharedDeviceHigherConnectorsConnected", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDeviceIllegalHSystemSingleAssignScenario {
            get {
                return ResourceManager.GetString("Msg_SharedDeviceIllegalHSystemSingleAssignScenario", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDeviceIllegalMultiAssignScenario {
            get {
                return ResourceManager.GetString("Msg_SharedDeviceIllegalMultiAssignScenario", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDeviceIllegalOoPScenario {
            get {
                return ResourceManager.GetString("Msg_SharedDeviceIllegalOoPScenario", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDeviceIllegalPlcSingleAssignScenario {
            get {
                return ResourceManager.GetString("Msg_SharedDeviceIllegalPlcSingleAssignScenario", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDeviceIllegalStrictMultiAssignScenario {
            get {
                return ResourceManager.GetString("Msg_SharedDeviceIllegalStrictMultiAssignScenario", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDeviceNumberOfAssignedControllers {
            get {
                return ResourceManager.GetString("Msg_SharedDeviceNumberOfAssignedControllers", resourceCulture);
            }
        }
        
        internal static string Msg_SharedDeviceWrongNumberOfAr {
            get {
                return ResourceManager.GetString("Msg_SharedDeviceWrongNumberOfAr", resourceCulture);
            }
        }
        
        internal static string Msg_SharedIDeviceFeatureLost {
            get {
                return ResourceManager.GetString("Msg_SharedIDeviceFeatureLost", resourceCulture);
            }
        }
        
        internal static string Msg_SharedModuleWithNonSharedController {
            get {
                return ResourceManager.GetString("Msg_SharedModuleWithNonSharedController", resourceCulture);
            }
        }
        
        internal static string Msg_SignalDelayTimeInvalidFormat {
            get {
                return ResourceManager.GetString("Msg_SignalDelayTimeInvalidFormat", resourceCulture);
            }
        }
        
        internal static string Msg_SignalDelayTimeLessThanMinValue {
            get {
                return ResourceManager.GetString("Msg_SignalDelayTimeLessThanMinValue", resourceCulture);
            }
        }
        
        internal static string Msg_SignalDelayTimeMoreThanMaxValue {
            get {
                return ResourceManager.GetString("Msg_SignalDelayTimeMoreThanMaxValue", resourceCulture);
            }
        }
        
        internal static string Msg_SLC_INITIAL_SENDCLOCK {
            get {
                return ResourceManager.GetString("Msg_SLC_INITIAL_SENDCLOCK", resourceCulture);
            }
        }
        
        internal static string Msg_SLC_IRT_UNSYNC_PHASE_PROBLEM {
            get {
                return ResourceManager.GetString("Msg_SLC_IRT_UNSYNC_PHASE_PROBLEM", resourceCulture);
            }
        }
        
        internal static string Msg_SLC_IRT_UNSYNC_PROBLEM {
            get {
                return ResourceManager.GetString("Msg_SLC_IRT_UNSYNC_PROBLEM", resourceCulture);
            }
        }
        
        internal static string Msg_SLC_PHASE_DISTRIBUTION {
            get {
                return ResourceManager.GetString("Msg_SLC_PHASE_DISTRIBUTION", resourceCulture);
            }
        }
        
        internal static string Msg_SLC_PHASE_DISTRIBUTION_1 {
            get {
                return ResourceManager.GetString("Msg_SLC_PHASE_DISTRIBUTION_1", resourceCulture);
            }
        }
        
        internal static string Msg_SLC_PHASE_DISTRIBUTION_11 {
            get {
                return ResourceManager.GetString("Msg_SLC_PHASE_DISTRIBUTION_11", resourceCulture);
            }
        }
        
        internal static string Msg_SLC_PHASE_DISTRIBUTION_12 {
            get {
                return ResourceManager.GetString("Msg_SLC_PHASE_DISTRIBUTION_12", resourceCulture);
            }
        }
        
        internal static string Msg_SLC_PHASE_DISTRIBUTION_2 {
            get {
                return ResourceManager.GetString("Msg_SLC_PHASE_DISTRIBUTION_2", resourceCulture);
            }
        }
        
        internal static string Msg_SLC_PHASE_DISTRIBUTION_21 {
            get {
                return ResourceManager.GetString("Msg_SLC_PHASE_DISTRIBUTION_21", resourceCulture);
            }
        }
        
        internal static string Msg_SLC_PHASE_DISTRIBUTION_22 {
            get {
                return ResourceManager.GetString("Msg_SLC_PHASE_DISTRIBUTION_22", resourceCulture);
            }
        }
        
        internal static string Msg_SLC_SENDCLOCK_ADAPTION {
            get {
                return ResourceManager.GetString("Msg_SLC_SENDCLOCK_ADAPTION", resourceCulture);
            }
        }
        
        internal static string Msg_SLC_UPDATETIME_CHANGED_AUTOMATICALLY {
            get {
                return ResourceManager.GetString("Msg_SLC_UPDATETIME_CHANGED_AUTOMATICALLY", resourceCulture);
            }
        }
        
        internal static string Msg_SUBMODUL_FAILURE_DATACYCLE_AT_DEVICE_MUST_BE_RECALCULATED {
            get {
                return ResourceManager.GetString("Msg_SUBMODUL_FAILURE_DATACYCLE_AT_DEVICE_MUST_BE_RECALCULATED", resourceCulture);
            }
        }
        
        internal static string Msg_SUBMODUL_ISOCHRONOUS_WHILE_DEVICE_NOT_ISOCHRONOUS {
            get {
                return ResourceManager.GetString("Msg_SUBMODUL_ISOCHRONOUS_WHILE_DEVICE_NOT_ISOCHRONOUS", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainDevicesMustBeInTheSameDomainReceiverSender {
            get {
                return ResourceManager.GetString("Msg_SyncDomainDevicesMustBeInTheSameDomainReceiverSender", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainDevicesMustBeInTheSameDomainSenderReceiver {
            get {
                return ResourceManager.GetString("Msg_SyncDomainDevicesMustBeInTheSameDomainSenderReceiver", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainErrorMaxCalculatedvsPossibleBw {
            get {
                return ResourceManager.GetString("Msg_SyncDomainErrorMaxCalculatedvsPossibleBw", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainErrorMaxDisplayedvsCalculatedBw {
            get {
                return ResourceManager.GetString("Msg_SyncDomainErrorMaxDisplayedvsCalculatedBw", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainErrorMaxDisplayedvsCalculatedBw_Phase {
            get {
                return ResourceManager.GetString("Msg_SyncDomainErrorMaxDisplayedvsCalculatedBw_Phase", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainMaxRedBwExceeded {
            get {
                return ResourceManager.GetString("Msg_SyncDomainMaxRedBwExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainMaxRedBwExceeded_Input {
            get {
                return ResourceManager.GetString("Msg_SyncDomainMaxRedBwExceeded_Input", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainMaxRedBwExceeded_Output {
            get {
                return ResourceManager.GetString("Msg_SyncDomainMaxRedBwExceeded_Output", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainNoConnection {
            get {
                return ResourceManager.GetString("Msg_SyncDomainNoConnection", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainNoRtcyFragModeWithRtcyDeviceExists {
            get {
                return ResourceManager.GetString("Msg_SyncDomainNoRtcyFragModeWithRtcyDeviceExists", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainNoSecSyncMasterWithIrtFlex {
            get {
                return ResourceManager.GetString("Msg_SyncDomainNoSecSyncMasterWithIrtFlex", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainNoSyncMaster {
            get {
                return ResourceManager.GetString("Msg_SyncDomainNoSyncMaster", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainNoSyncMasterUpload {
            get {
                return ResourceManager.GetString("Msg_SyncDomainNoSyncMasterUpload", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainNotAllowedPortInterconnection {
            get {
                return ResourceManager.GetString("Msg_SyncDomainNotAllowedPortInterconnection", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainOnePortFragModeWithMultiplePortsActive {
            get {
                return ResourceManager.GetString("Msg_SyncDomainOnePortFragModeWithMultiplePortsActive", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainParticipantsMissing {
            get {
                return ResourceManager.GetString("Msg_SyncDomainParticipantsMissing", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainResBandwidthExceeded {
            get {
                return ResourceManager.GetString("Msg_SyncDomainResBandwidthExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainSecondarySyncMasterCount {
            get {
                return ResourceManager.GetString("Msg_SyncDomainSecondarySyncMasterCount", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainSmallSendClocksNotSupported {
            get {
                return ResourceManager.GetString("Msg_SyncDomainSmallSendClocksNotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainSyncMasterCount {
            get {
                return ResourceManager.GetString("Msg_SyncDomainSyncMasterCount", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainSyncMasterIsNotComprised {
            get {
                return ResourceManager.GetString("Msg_SyncDomainSyncMasterIsNotComprised", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainTcpIpRatioLow {
            get {
                return ResourceManager.GetString("Msg_SyncDomainTcpIpRatioLow", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainTcpIpRatioTooLow {
            get {
                return ResourceManager.GetString("Msg_SyncDomainTcpIpRatioTooLow", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainUuidChanged {
            get {
                return ResourceManager.GetString("Msg_SyncDomainUuidChanged", resourceCulture);
            }
        }
        
        internal static string Msg_SyncDomainWarningMaxDisplayedvsPossibleBw {
            get {
                return ResourceManager.GetString("Msg_SyncDomainWarningMaxDisplayedvsPossibleBw", resourceCulture);
            }
        }
        
        internal static string Msg_SynchronousOBWithSynchronizedCPU {
            get {
                return ResourceManager.GetString("Msg_SynchronousOBWithSynchronizedCPU", resourceCulture);
            }
        }
        
        internal static string Msg_SyncMasterDistanceVeryHigh {
            get {
                return ResourceManager.GetString("Msg_SyncMasterDistanceVeryHigh", resourceCulture);
            }
        }
        
        internal static string Msg_SyncRoleNotSupported {
            get {
                return ResourceManager.GetString("Msg_SyncRoleNotSupported", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_Cross_Assigned_R1 {
            get {
                return ResourceManager.GetString("Msg_SysRed_Cross_Assigned_R1", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_Invalid_R1 {
            get {
                return ResourceManager.GetString("Msg_SysRed_Invalid_R1", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_Invalid_S2 {
            get {
                return ResourceManager.GetString("Msg_SysRed_Invalid_S2", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_Must_Assigned_Both_PLCs {
            get {
                return ResourceManager.GetString("Msg_SysRed_Must_Assigned_Both_PLCs", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_One_Big_Ring_Prohibited_Plc {
            get {
                return ResourceManager.GetString("Msg_SysRed_One_Big_Ring_Prohibited_Plc", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_R1 {
            get {
                return ResourceManager.GetString("Msg_SysRed_R1", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_R1_Capability_Lost {
            get {
                return ResourceManager.GetString("Msg_SysRed_R1_Capability_Lost", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_R2 {
            get {
                return ResourceManager.GetString("Msg_SysRed_R2", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_S1 {
            get {
                return ResourceManager.GetString("Msg_SysRed_S1", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_S2_Capability_Lost_1 {
            get {
                return ResourceManager.GetString("Msg_SysRed_S2_Capability_Lost_1", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_S2_Capability_Lost_2 {
            get {
                return ResourceManager.GetString("Msg_SysRed_S2_Capability_Lost_2", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_S2_Capability_Lost_3 {
            get {
                return ResourceManager.GetString("Msg_SysRed_S2_Capability_Lost_3", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_Same_Mrp_Domain_On_Interfaces_Of_R1_Device {
            get {
                return ResourceManager.GetString("Msg_SysRed_Same_Mrp_Domain_On_Interfaces_Of_R1_Device", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_Same_MRP_DomainName_On_Different_Subnet {
            get {
                return ResourceManager.GetString("Msg_SysRed_Same_MRP_DomainName_On_Different_Subnet", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_SwitchedS1_Capability_Lost {
            get {
                return ResourceManager.GetString("Msg_SysRed_SwitchedS1_Capability_Lost", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_UnSupported_Conformity {
            get {
                return ResourceManager.GetString("Msg_SysRed_UnSupported_Conformity", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_UnSupported_RedundancyLevel {
            get {
                return ResourceManager.GetString("Msg_SysRed_UnSupported_RedundancyLevel", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_UnSupported_RedundancyLevel_Hwcn {
            get {
                return ResourceManager.GetString("Msg_SysRed_UnSupported_RedundancyLevel_Hwcn", resourceCulture);
            }
        }
        
        internal static string Msg_SysRed_Unsupported_S2_Line_Topology {
            get {
                return ResourceManager.GetString("Msg_SysRed_Unsupported_S2_Line_Topology", resourceCulture);
            }
        }
        
        internal static string Msg_TimeSyncOverPTCP_Not_Supported_With_IRT {
            get {
                return ResourceManager.GetString("Msg_TimeSyncOverPTCP_Not_Supported_With_IRT", resourceCulture);
            }
        }
        
        internal static string Msg_TiToCannotBeCalculated {
            get {
                return ResourceManager.GetString("Msg_TiToCannotBeCalculated", resourceCulture);
            }
        }
        
        internal static string Msg_TiToCannotBeCalculated_Central {
            get {
                return ResourceManager.GetString("Msg_TiToCannotBeCalculated_Central", resourceCulture);
            }
        }
        
        internal static string Msg_TiToGreaterThanAppCycle {
            get {
                return ResourceManager.GetString("Msg_TiToGreaterThanAppCycle", resourceCulture);
            }
        }
        
        internal static string Msg_TotalGrossFrameLengthExceeded {
            get {
                return ResourceManager.GetString("Msg_TotalGrossFrameLengthExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_TotalNetFrameLengthExceeded {
            get {
                return ResourceManager.GetString("Msg_TotalNetFrameLengthExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_UPDATETIME_VALUES_ARE_NOT_EQUAL {
            get {
                return ResourceManager.GetString("Msg_UPDATETIME_VALUES_ARE_NOT_EQUAL", resourceCulture);
            }
        }
        
        internal static string Msg_UpdateTimeMode_ModuleGranular_Niocr_NotSupported_NotAllowed {
            get {
                return ResourceManager.GetString("Msg_UpdateTimeMode_ModuleGranular_Niocr_NotSupported_NotAllowed", resourceCulture);
            }
        }
        
        internal static string Msg_UpdateTimeUnavailableWithCurrentSendClock {
            get {
                return ResourceManager.GetString("Msg_UpdateTimeUnavailableWithCurrentSendClock", resourceCulture);
            }
        }
        
        internal static string Msg_UploadedCpHasNoController {
            get {
                return ResourceManager.GetString("Msg_UploadedCpHasNoController", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationError_AddressAlreadyInUse {
            get {
                return ResourceManager.GetString("Msg_ValidationError_AddressAlreadyInUse", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationError_AllowOverwriteCheckBox {
            get {
                return ResourceManager.GetString("Msg_ValidationError_AllowOverwriteCheckBox", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationError_DeviceExchangeCheckBox {
            get {
                return ResourceManager.GetString("Msg_ValidationError_DeviceExchangeCheckBox", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationError_InvalidAddressValue {
            get {
                return ResourceManager.GetString("Msg_ValidationError_InvalidAddressValue", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationError_MissingPartner {
            get {
                return ResourceManager.GetString("Msg_ValidationError_MissingPartner", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationError_One_Big_Ring_Prohibited_Plc {
            get {
                return ResourceManager.GetString("Msg_ValidationError_One_Big_Ring_Prohibited_Plc", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationError_SysRed_Same_Mrp_Domain_On_Interfaces_Of_R1_Device {
            get {
                return ResourceManager.GetString("Msg_ValidationError_SysRed_Same_Mrp_Domain_On_Interfaces_Of_R1_Device", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationError_TransferAreaNameTooLong {
            get {
                return ResourceManager.GetString("Msg_ValidationError_TransferAreaNameTooLong", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorAddressRangeCrowded {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorAddressRangeCrowded", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorAlignmentOfSendClockNotValid {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorAlignmentOfSendClockNotValid", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorBandwidthForCyclic {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorBandwidthForCyclic", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorDelayStartForValueNotAValidDecisecond {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorDelayStartForValueNotAValidDecisecond", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorDifferentSubnetAddress {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorDifferentSubnetAddress", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorDistributorIdInvalid {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorDistributorIdInvalid", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorDistributorIdMinMaxLength {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorDistributorIdMinMaxLength", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorDomainDeleteDefault {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorDomainDeleteDefault", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorDomainRemoveFromDefault {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorDomainRemoveFromDefault", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorInputPipSizeAgainstCpu {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorInputPipSizeAgainstCpu", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorInvalidDelayStartForValue {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorInvalidDelayStartForValue", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorInvalidDelayStartForValueNotIdentical {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorInvalidDelayStartForValueNotIdentical", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorInvalidTi {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorInvalidTi", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorInvalidTiValue {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorInvalidTiValue", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorInvalidTo {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorInvalidTo", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorInvalidToValue {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorInvalidToValue", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMaxBandwidthExceeded {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMaxBandwidthExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMaxBwLevelExceeded {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMaxBwLevelExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMaxDisplayedvsCalculatedBw {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMaxDisplayedvsCalculatedBw", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMaxDisplayedvsPossibleBwLevel {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMaxDisplayedvsPossibleBwLevel", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMaxLineDepth {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMaxLineDepth", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMaxLineDepthForCyclic {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMaxLineDepthForCyclic", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMaxNetQuantitativeData {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMaxNetQuantitativeData", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMaxSenderFrames {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMaxSenderFrames", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMaxSubmodulDataLength {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMaxSubmodulDataLength", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMrpDomainName {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMrpDomainName", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMrpDomainNameExists {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMrpDomainNameExists", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMrpDomainNameTooLong {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMrpDomainNameTooLong", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMrpInstancesNotInTheSameDomain {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMrpInstancesNotInTheSameDomain", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMrpInterconnectionDomainName {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMrpInterconnectionDomainName", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMrpInterconnectionDomainNameExists {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMrpInterconnectionDomainNameExists", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMrpInterconnectionDomainNameTooLong {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMrpInterconnectionDomainNameTooLong", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMrpInterconnectionId {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMrpInterconnectionId", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorMrpInterconnectionIdOutOfRange {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorMrpInterconnectionIdOutOfRange", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorNoUpdateTime {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorNoUpdateTime", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorOutputPipSizeAgainstCpu {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorOutputPipSizeAgainstCpu", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorPartnerMaxAddressRange {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorPartnerMaxAddressRange", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorSelectedDomainDelete {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorSelectedDomainDelete", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorSendClockForCyclic {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorSendClockForCyclic", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorSendClockForCyclic1 {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorSendClockForCyclic1", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorSendClockIsNotPossible {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorSendClockIsNotPossible", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorSendClockNotApplicable {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorSendClockNotApplicable", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorSendClockNotValid {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorSendClockNotValid", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorSendClockNotValid1 {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorSendClockNotValid1", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorSyncDomainConvertedNameTooLong {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorSyncDomainConvertedNameTooLong", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorSyncDomainName {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorSyncDomainName", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorSyncDomainNameExists {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorSyncDomainNameExists", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorSyncDomainNameTooLong {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorSyncDomainNameTooLong", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorTdcAgainstTdcmin {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorTdcAgainstTdcmin", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorTiNotMultiplesOfRaster {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorTiNotMultiplesOfRaster", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorToNotMultiplesOfRaster {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorToNotMultiplesOfRaster", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorUpdateTimeNotApplicable {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorUpdateTimeNotApplicable", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationErrorUpdateTimeNotEqualSendClock {
            get {
                return ResourceManager.GetString("Msg_ValidationErrorUpdateTimeNotEqualSendClock", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationExpertModeSupportedBwLevel {
            get {
                return ResourceManager.GetString("Msg_ValidationExpertModeSupportedBwLevel", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationExpertModeSupportedSC {
            get {
                return ResourceManager.GetString("Msg_ValidationExpertModeSupportedSC", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationInfo_ValueRange {
            get {
                return ResourceManager.GetString("Msg_ValidationInfo_ValueRange", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationInfoValueRange {
            get {
                return ResourceManager.GetString("Msg_ValidationInfoValueRange", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationReachMaxReceiver {
            get {
                return ResourceManager.GetString("Msg_ValidationReachMaxReceiver", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationWarningMaxDisplayedvsPossibleBw {
            get {
                return ResourceManager.GetString("Msg_ValidationWarningMaxDisplayedvsPossibleBw", resourceCulture);
            }
        }
        
        internal static string Msg_ControllerErrorAlignedSendClockNotValid {
            get {
                return ResourceManager.GetString("Msg_ControllerErrorAlignedSendClockNotValid", resourceCulture);
            }
        }
        
        internal static string Msg_ControllerErrorChainCoupling {
            get {
                return ResourceManager.GetString("Msg_ControllerErrorChainCoupling", resourceCulture);
            }
        }
        
        internal static string Msg_ControllerErrorCircularAlignmentNotValid {
            get {
                return ResourceManager.GetString("Msg_ControllerErrorCircularAlignmentNotValid", resourceCulture);
            }
        }
        
        internal static string Msg_ControllerErrorCircularSynchronizationNotValid {
            get {
                return ResourceManager.GetString("Msg_ControllerErrorCircularSynchronizationNotValid", resourceCulture);
            }
        }
        
        internal static string Msg_ControllersWithAccess {
            get {
                return ResourceManager.GetString("Msg_ControllersWithAccess", resourceCulture);
            }
        }
        
        internal static string Msg_DnsConfig_AddressInList {
            get {
                return ResourceManager.GetString("Msg_DnsConfig_AddressInList", resourceCulture);
            }
        }
        
        internal static string Msg_DnsConvert_CpuNameLengthExceeded {
            get {
                return ResourceManager.GetString("Msg_DnsConvert_CpuNameLengthExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_DnsConvert_TotalLengthExceeded {
            get {
                return ResourceManager.GetString("Msg_DnsConvert_TotalLengthExceeded", resourceCulture);
            }
        }
        
        internal static string Msg_ErrorAlignmentLeadingNotSynchronized {
            get {
                return ResourceManager.GetString("Msg_ErrorAlignmentLeadingNotSynchronized", resourceCulture);
            }
        }
        
        internal static string Msg_FastForwardingNotSupported {
            get {
                return ResourceManager.GetString("Msg_FastForwardingNotSupported", resourceCulture);
            }
        }
    }
}
