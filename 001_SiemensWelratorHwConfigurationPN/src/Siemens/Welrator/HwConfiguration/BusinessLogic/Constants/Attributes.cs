/*
 * Holds hardware-model attribute names as string constants, each value spelled exactly like its
 * identifier. There is a flat top-level set, plus nested classes that group names by the kind of
 * object carrying them. Several names recur across groups with identical text, such as
 * PositionNumber in three places and PnIsMultipleConnectionEnabled in three. The copies therefore
 * address the same attribute, yet each is a separate constant that must be kept equal by hand.
 * Being const, callers compile the literal in, so a changed value only takes effect once every
 * referencing assembly is rebuilt.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants
{
    /// <summary>
    /// Names of hardware-model attributes the functions read and write (each the attribute's name as the model
    /// stores it).
    /// </summary>
    public static class Attributes
    {
        /// <summary>
        /// Another static class named Attributes lives in Constants.Xml.Model. Where both
        /// namespaces are imported, the bare name is ambiguous and must be qualified.
        /// </summary>
        public const string ClassicObjectType = "ClassicObjectType";

        public const string DPVersion = "DPVersion";

        public const string GSDIdentNumber = "GSDIdentNumber";

        public const string IsPASlave = "IsPASlave";

        public const string IsRedundantInterface = "IsRedundantInterface";

        public const string NetBaudrate = "NetBaudrate";

        public const string NetHsa = "NetHsa";

        public const string NodePBMpiAddress = "NodePBMpiAddress";

        public const string Subtype = "Subtype";

        public const string TypeName = "TypeName";

        /// <summary>
        /// Same text as Object.Name, so either constant reads and writes the one attribute.
        /// </summary>
        public const string Name = "Name";

        /// <summary>
        /// Repeated with identical text in Module and DeviceItem; all three copies must change
        /// together or lookups through them will diverge.
        /// </summary>
        public const string PositionNumber = "PositionNumber";

        /// <summary>
        /// Identical to Module.CpuRtSlotNumber; editing only one would make code using the other
        /// address a different attribute.
        /// </summary>
        public const string CpuRtSlotNumber = "CpuRtSlotNumber";

        /// <summary>
        /// Identical to Port.PnPortNumber.
        /// </summary>
        public const string PnPortNumber = "PnPortNumber";

        public const string PnIoAsomAlarmCrDataSupported = "PnIoAsomAlarmCrDataSupported";

        /// <summary>
        /// Identical to Module.PnIoCIR_Supported.
        /// </summary>
        public const string PnIoCIR_Supported = "PnIoCIR_Supported";

        public const string PnIoDisableVgaGenerateForIOXS = "PnIoDisableVgaGenerateForIOXS";

        public const string PnIoGenerateIOConfigDataIDevice = "PnIoGenerateIOConfigDataIDevice";

        public const string PnIoGenerateSDB2003BlocksV1_1 = "PnIoGenerateSDB2003BlocksV1_1";

        public const string PnIoKeepARAtError = "PnIoKeepARAtError";

        public const string PnIoMaxRecordSupported = "PnIoMaxRecordSupported";

        public const string PnIoPrmBeginPrmEndSequenceSupported = "PnIoPrmBeginPrmEndSequenceSupported";

        public const string PnIrtSendClockSynchronizationMode = "PnIrtSendClockSynchronizationMode";

        /// <summary>
        /// The same string is declared again in Module and in Port, three copies in all. A rename
        /// here alone would split reads and writes across two attribute names.
        /// </summary>
        public const string PnIsMultipleConnectionEnabled = "PnIsMultipleConnectionEnabled";

        /// <summary>
        /// Identical to Module.PnIsObFilterActivated.
        /// </summary>
        public const string PnIsObFilterActivated = "PnIsObFilterActivated";

        public const string PnLLDPLegacyEnforce = "PnLLDPLegacyEnforce";

        public const string PnLLDPNoDSupported = "PnLLDPNoDSupported";

        public const string PnLinkStateDiagnosisCapability = "PnLinkStateDiagnosisCapability";

        public const string PnMrpDiagnosis = "PnMrpDiagnosis";

        public const string PnMrpDomain = "PnMrpDomain";

        public const string PnMrpIsDefaultRingPort = "PnMrpIsDefaultRingPort";

        public const string PnMrpIsSelectedRingPort = "PnMrpIsSelectedRingPort";

        public const string PnMrpManagerOutsideProject = "PnMrpManagerOutsideProject";

        public const string PnMrpRole = "PnMrpRole";

        public const string PnMrpSupported = "PnMrpSupported";

        public const string PnMrpSupportsRingConfig = "PnMrpSupportsRingConfig";

        public const string PnNRTFeedInLoadLimitationActivated = "PnNRTFeedInLoadLimitationActivated";

        public const string PnNRTFeedInLoadLimitationSupported = "PnNRTFeedInLoadLimitationSupported";

        public const string PnNRTFeedInLoadLimitationVisible = "PnNRTFeedInLoadLimitationVisible";

        public const string PnOBFilterCheckBoxExcluded = "PnOBFilterCheckBoxExcluded";

        public const string PnTcpKeepAlive = "PnTcpKeepAlive";

        public const string PnTcpKeepAliveCheckBox = "PnTcpKeepAliveCheckBox";

        public const string PnWWInconsistencies = "PnWWInconsistencies";

        public const string Index = "Index";

        public const string PnFrameData = "PnFrameData";

        public const string PnIoArStartupMode = "PnIoArStartupMode";

        public const string PnIoArStartupModeEnumText = "PnIoArStartupModeEnumText";

        /// <summary>
        /// Identical to SubModule.PnIoArUuid.
        /// </summary>
        public const string PnIoArUuid = "PnIoArUuid";

        public const string PnIoWatchdogFactor = "PnIoWatchdogFactor";

        public const string PnModuleIdentNumber = "PnModuleIdentNumber";

        public const string PnSubmoduleIdentNumber = "PnSubmoduleIdentNumber";

        public const string PnSubslotNumber = "PnSubslotNumber";

        public const string QualityInformation = "QualityInformation";

        public const string RTATimeoutFactor = "RTATimeoutFactor";

        public const string SNMPReadOnlyCommunityName = "SNMPReadOnlyCommunityName";

        public const string SNMPReadWriteCommunityName = "SNMPReadWriteCommunityName";

        /// <summary>The attributes of modules and interface submodules.</summary>
        public static class Module
        {
            /// <summary>
            /// Six of this group's sixteen names repeat text declared elsewhere in this class; the
            /// other ten appear only here.
            /// </summary>
            public const string CpuRtSlotNumber = "CpuRtSlotNumber";

            public const string PnAlarmFilter = "PnAlarmFilter";

            public const string PnIncludeAPDU = "PnIncludeAPDU";

            public const string PnIoArRecordSupported = "PnIoArRecordSupported";

            public const string PnIoCIR_Supported = "PnIoCIR_Supported";

            public const string PnIoDCPHelloSupported = "PnIoDCPHelloSupported";

            public const string PnIoDeviceFSUPriority = "PnIoDeviceFSUPriority";

            /// <summary>
            /// Identical to Node.PnIoIpSuiteViaOtherPath.
            /// </summary>
            public const string PnIoIpSuiteViaOtherPath = "PnIoIpSuiteViaOtherPath";

            public const string PnIoParameterizationSpeedupSupported = "PnIoParameterizationSpeedupSupported";

            public const string PnIoSuppStartupModes = "PnIoSuppStartupModes";

            /// <summary>
            /// Identical to NodeIF.PnIrtForwardingMode, so module and interface code address the
            /// same attribute name.
            /// </summary>
            public const string PnIrtForwardingMode = "PnIrtForwardingMode";

            public const string PnIsLeadingPort = "PnIsLeadingPort";

            public const string PnIsMultipleConnectionEnabled = "PnIsMultipleConnectionEnabled";

            public const string PnIsObFilterActivated = "PnIsObFilterActivated";

            public const string PnNameOfStation = "PnNameOfStation";

            public const string PositionNumber = "PositionNumber";
        }

        /// <summary>The attributes of submodules.</summary>
        public static class SubModule
        {
            /// <summary>
            /// PnAPI appears only in this group; PnIoArUuid below repeats the top-level constant
            /// character for character.
            /// </summary>
            public const string PnAPI = "PnAPI";

            public const string PnIoArUuid = "PnIoArUuid";
        }

        /// <summary>The attributes of the node interface (interface submodule).</summary>
        public static class NodeIF
        {
            /// <summary>
            /// Names in this group appear nowhere else in the class, except PnIrtForwardingMode,
            /// which Module shares.
            /// </summary>
            public const string PnCustomizationEnabled = "PnCustomizationEnabled";

            public const string PnDeviceId = "PnDeviceId";

            public const string PnDeviceIdCustomized = "PnDeviceIdCustomized";

            public const string PnIrtForwardingMode = "PnIrtForwardingMode";

            public const string PnUseStationNameAsNoI = "PnUseStationNameAsNoI";

            public const string PnVendorId = "PnVendorId";

            public const string PnVendorIdCustomized = "PnVendorIdCustomized";
        }

        /// <summary>The attributes of ports.</summary>
        public static class Port
        {
            /// <summary>
            /// Only this name is unique to Port; the other two repeat names declared at the top
            /// level and in Module.
            /// </summary>
            public const string PnIrtSignalDelayTimeMaxValues = "PnIrtSignalDelayTimeMaxValues";

            public const string PnIsMultipleConnectionEnabled = "PnIsMultipleConnectionEnabled";

            public const string PnPortNumber = "PnPortNumber";
        }

        /// <summary>The attributes of every device item.</summary>
        public static class DeviceItem
        {
            /// <summary>
            /// OrderNumber is declared only here; PositionNumber repeats the top-level and Module
            /// constants.
            /// </summary>
            public const string OrderNumber = "OrderNumber";

            public const string PositionNumber = "PositionNumber";
        }

        /// <summary>The attributes of every object.</summary>
        public static class Object
        {
            /// <summary>
            /// Repeats the top-level Name constant with identical text.
            /// </summary>
            public const string Name = "Name";
        }

        /// <summary>The attributes of nodes (the IP settings).</summary>
        public static class Node
        {
            /// <summary>
            /// NodeIPConfiguration is declared only in this group.
            /// </summary>
            public const string NodeIPConfiguration = "NodeIPConfiguration";

            /// <summary>
            /// Identical to Module.PnIoIpSuiteViaOtherPath. The next constant differs from it in
            /// two letters, so the two strings address separate attributes and are not
            /// interchangeable.
            /// </summary>
            public const string PnIoIpSuiteViaOtherPath = "PnIoIpSuiteViaOtherPath";

            public const string PnPnIpSuiteViaOtherPath = "PnPnIpSuiteViaOtherPath";
        }
    }
}
