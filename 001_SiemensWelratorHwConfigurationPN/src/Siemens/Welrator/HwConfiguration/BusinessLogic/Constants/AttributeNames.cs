/*
 * Gathers the hardware model's attribute names as string constants, so every caller that reads or
 * writes an attribute uses one spelling. Each value is exactly its own identifier, so nameof on a
 * constant gives its value. Because they are const, the strings are copied into each calling
 * assembly when it is compiled, and a changed value reaches a caller only after that caller is
 * rebuilt. The entries are in ordinal order in two runs, and the second run starts again at
 * ClockSyncMode.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants
{
    /// <summary>
    /// Names of the hardware model's attributes (and of the method arguments that carry them) as the functions
    /// read and write them: each name is the attribute's name as the model stores it.
    /// </summary>
    public static class AttributeNames
    {
        /// <summary>
        /// This name, PositionNumberMapping and PositionNumber are three distinct strings, so each
        /// addresses its own attribute.
        /// </summary>
        public const string AvailablePositionNumbers = "AvailablePositionNumbers";

        public const string Container = "Container";

        public const string DPVersionRunning = "DPVersionRunning";

        public const string DataCheckArwb = "DataCheckArwb";

        public const string DisableSlaveParam = "DisableSlaveParam";

        public const string IsMasterSecretConfigured = "IsMasterSecretConfigured";

        public const string OrderNumber = "OrderNumber";

        public const string PositionNumberMapping = "PositionNumberMapping";

        public const string PossiblePasswordDigestAlgorithmVersion = "PossiblePasswordDigestAlgorithmVersion";

        /// <summary>
        /// ProtectAllPLCConfigurationData and ProtectPlcConfiguration differ in wording and case,
        /// so they are two separate attribute names and not two spellings of one.
        /// </summary>
        public const string ProtectAllPLCConfigurationData = "ProtectAllPLCConfigurationData";

        public const string ProtectPlcConfiguration = "ProtectPlcConfiguration";

        public const string PullPlugAlarm = "PullPlugAlarm";

        public const string ClockSyncMode = "ClockSyncMode";

        public const string CpuRtSlotNumber = "CpuRtSlotNumber";

        /// <summary>
        /// CtrlSharedDeviceAssignmentSupp and PnIoSharedDeviceAssignmentSupp share a suffix but are
        /// separate names.
        /// </summary>
        public const string CtrlSharedDeviceAssignmentSupp = "CtrlSharedDeviceAssignmentSupp";

        public const string FixOfRQ1757691 = "FixOfRQ1757691";

        public const string GuiltyParts = "GuiltyParts";

        public const string IOController = "IOController";

        /// <summary>
        /// IRTBandwidth and RTBandwidth name two attributes, and using one in place of the other
        /// reads the other bandwidth value.
        /// </summary>
        public const string IRTBandwidth = "IRTBandwidth";

        public const string InAddressRange = "InAddressRange";

        public const string IoTypeStorage = "IoTypeStorage";

        public const string Name = "Name";

        public const string NodeType = "NodeType";

        public const string OutAddressRange = "OutAddressRange";

        public const string PnAPI = "PnAPI";

        public const string PnAddressMappingNumber = "PnAddressMappingNumber";

        public const string PnAlternativeRedundancy = "PnAlternativeRedundancy";

        /// <summary>
        /// The AttributeValues enum of the same name lists this attribute's values: ioCtrl is 0 and
        /// ioDevice is 1.
        /// </summary>
        public const string PnConnectorType = "PnConnectorType";

        /// <summary>
        /// The PnDomainType enum gives several names to one number, so a value read under this name
        /// compares equal whichever of those names a caller uses; for example, Sync and SyncDomain
        /// are both 1.
        /// </summary>
        public const string PnDomainType = "PnDomainType";

        /// <summary>
        /// This is not the PnIoExchangeWithoutMMC attribute: the two strings differ in prefix, in
        /// the case of Mmc and in the Supported suffix.
        /// </summary>
        public const string PnExchangeWithoutMmcSupported = "PnExchangeWithoutMmcSupported";

        public const string PnFrameMultiplier = "PnFrameMultiplier";

        public const string PnIDeviceModus3 = "PnIDeviceModus3";

        public const string PnIoAllowSlot0WithoutSubmodule1 = "PnIoAllowSlot0WithoutSubmodule1";

        public const string PnIoDCPHelloSupported = "PnIoDCPHelloSupported";

        public const string PnIoDeviceFSUPriority = "PnIoDeviceFSUPriority";

        /// <summary>
        /// Differs from PnIoSubmoduleLocalReductionRatio only in Device versus Submodule, and the
        /// two are distinct strings.
        /// </summary>
        public const string PnIoDeviceLocalReductionRatio = "PnIoDeviceLocalReductionRatio";

        public const string PnIoExchangeWithoutMMC = "PnIoExchangeWithoutMMC";

        public const string PnIoExternalSendClockFactor = "PnIoExternalSendClockFactor";

        public const string PnIoFrameClass = "PnIoFrameClass";

        public const string PnIoMaxDeviceInputDataLength = "PnIoMaxDeviceInputDataLength";

        public const string PnIoMaxDeviceOutputDataLength = "PnIoMaxDeviceOutputDataLength";

        /// <summary>
        /// PnIoMaxNumberOfAR and PnIoNumberOfAR differ only in Max, and using one for the other
        /// reads a different attribute.
        /// </summary>
        public const string PnIoMaxNumberOfAR = "PnIoMaxNumberOfAR";

        public const string PnIoMinFrameIntFactor = "PnIoMinFrameIntFactor";

        public const string PnIoNettoDataLengthIncludesIOxS = "PnIoNettoDataLengthIncludesIOxS";

        public const string PnIoNumberOfAR = "PnIoNumberOfAR";

        public const string PnIoOperatingMode = "PnIoOperatingMode";

        /// <summary>
        /// PnIoReportingSystemSupportedIOC is this string with IOC added, and the two are separate
        /// names.
        /// </summary>
        public const string PnIoReportingSystemSupported = "PnIoReportingSystemSupported";

        public const string PnIoReportingSystemSupportedIOC = "PnIoReportingSystemSupportedIOC";

        /// <summary>
        /// A value of this attribute can be compared with PnIoSendClockFactor.SendClockFactor32,
        /// which is a long constant of 32.
        /// </summary>
        public const string PnIoSendClockFactor = "PnIoSendClockFactor";

        public const string PnIoSharedDeviceAssignmentSupp = "PnIoSharedDeviceAssignmentSupp";

        public const string PnIoSharedDeviceSupported = "PnIoSharedDeviceSupported";

        public const string PnIoStartupModeDisabled = "PnIoStartupModeDisabled";

        public const string PnIoSubmoduleLocalReductionRatio = "PnIoSubmoduleLocalReductionRatio";

        public const string PnIoSubmoduleModelSupp = "PnIoSubmoduleModelSupp";

        public const string PnIoSubmoduleUpdateMode = "PnIoSubmoduleUpdateMode";

        public const string PnIoSubmoduleUpdateTime = "PnIoSubmoduleUpdateTime";

        public const string PnIoSuppStartupModes = "PnIoSuppStartupModes";

        public const string PnIoUserAdjustedUpdTime = "PnIoUserAdjustedUpdTime";

        public const string PnIoWatchdogFactor = "PnIoWatchdogFactor";

        /// <summary>
        /// The values are listed by the PnIrtSupportedSyncProtocols enum, in which each member has
        /// its own number from 0 to 12.
        /// </summary>
        public const string PnIrtSupportedSyncProtocols = "PnIrtSupportedSyncProtocols";

        public const string PnIrtSyncRole = "PnIrtSyncRole";

        public const string PnIsProxy = "PnIsProxy";

        public const string PnIsReverseDirectionVirtualSubmodule = "PnIsReverseDirectionVirtualSubmodule";

        public const string PnIsoDataModel = "PnIsoDataModel";

        public const string PnIsoRecordNotSupported = "PnIsoRecordNotSupported";

        /// <summary>
        /// PnIsoTi and PnIsoTo differ by one letter only.
        /// </summary>
        public const string PnIsoTi = "PnIsoTi";

        public const string PnIsoTo = "PnIsoTo";

        public const string PnIsochron = "PnIsochron";

        public const string PnLinkStateDiagnosisCapability = "PnLinkStateDiagnosisCapability";

        public const string PnMrpDiagnosis = "PnMrpDiagnosis";

        public const string PnMrpDomain = "PnMrpDomain";

        public const string PnMrpInterconnDiagnosis = "PnMrpInterconnDiagnosis";

        public const string PnMrpInterconnSelectedRole = "PnMrpInterconnSelectedRole";

        public const string PnMrpIsDefaultRingPort = "PnMrpIsDefaultRingPort";

        public const string PnMrpIsSelectedRingPort = "PnMrpIsSelectedRingPort";

        public const string PnMrpManagerOutsideProject = "PnMrpManagerOutsideProject";

        /// <summary>
        /// Read through the PnMrpRole enum, the many names collapse to a few numbers, so NotInRing,
        /// None and Off all read back as 0.
        /// </summary>
        public const string PnMrpRole = "PnMrpRole";

        public const string PnMrpSupported = "PnMrpSupported";

        public const string PnMrpSupportsRingConfig = "PnMrpSupportsRingConfig";

        public const string PnPdevParametrizationDecentral = "PnPdevParametrizationDecentral";

        public const string PnPdevSupportedModel = "PnPdevSupportedModel";

        public const string PnPortMrpInterconnSupported = "PnPortMrpInterconnSupported";

        public const string PnStationNumber = "PnStationNumber";

        public const string PnSubmoduleIdentNumber = "PnSubmoduleIdentNumber";

        public const string PnSubordinatedIoSystemsCount = "PnSubordinatedIoSystemsCount";

        public const string PnSubordinatedSubmodulesCount = "PnSubordinatedSubmodulesCount";

        public const string PnSubslotNumber = "PnSubslotNumber";

        /// <summary>
        /// The PnTimeSyncOverPtcpRole enum maps Off to 0, Master to 1, Slave to 2 and NA to 255.
        /// </summary>
        public const string PnTimeSyncOverPtcpRole = "PnTimeSyncOverPtcpRole";

        public const string PnUpdateTimeMode = "PnUpdateTimeMode";

        public const string PnVirtualSubmoduleGuiForwardIoType = "PnVirtualSubmoduleGuiForwardIoType";

        public const string PnioForceUseClass1FramesForIoDevice = "PnioForceUseClass1FramesForIoDevice";

        public const string PositionNumber = "PositionNumber";

        public const string RTBandwidth = "RTBandwidth";

        public const string VirtualInterface = "VirtualInterface";
    }
}
