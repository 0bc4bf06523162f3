namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants
{
    /// <summary>
    /// Names of hardware-model attributes the functions read and write (each the attribute's name as the model
    /// stores it).
    /// </summary>
    public static class Attributes
    {
        public const string Name = "Name";

        public const string PnIoAsomAlarmCrDataSupported = "PnIoAsomAlarmCrDataSupported";

        public const string PnIoCIR_Supported = "PnIoCIR_Supported";

        public const string PnIoDisableVgaGenerateForIOXS = "PnIoDisableVgaGenerateForIOXS";

        public const string PnIoGenerateIOConfigDataIDevice = "PnIoGenerateIOConfigDataIDevice";

        public const string PnIoGenerateSDB2003BlocksV1_1 = "PnIoGenerateSDB2003BlocksV1_1";

        public const string PnIoKeepARAtError = "PnIoKeepARAtError";

        public const string PnIoMaxRecordSupported = "PnIoMaxRecordSupported";

        public const string PnIoPrmBeginPrmEndSequenceSupported = "PnIoPrmBeginPrmEndSequenceSupported";

        public const string PnIrtSendClockSynchronizationMode = "PnIrtSendClockSynchronizationMode";

        public const string PnIsMultipleConnectionEnabled = "PnIsMultipleConnectionEnabled";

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
    }
}
