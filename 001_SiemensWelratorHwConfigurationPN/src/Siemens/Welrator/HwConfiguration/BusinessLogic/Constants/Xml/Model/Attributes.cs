namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Xml.Model
{
    /// <summary>
    /// Names of the attributes the hardware model's description declares for its objects, as the functions read
    /// and write them: each name is the attribute's name as the model stores it.
    /// </summary>
    public static class Attributes
    {
        public const string Name = "Name";

        public const string PnFrameMultiplier = "PnFrameMultiplier";

        public const string PnIoAsomAlarmCrDataSupported = "PnIoAsomAlarmCrDataSupported";

        public const string PnIoCIR_Supported = "PnIoCIR_Supported";

        public const string PnIoFrameClass = "PnIoFrameClass";

        public const string PnIoGenerateIOConfigDataIDevice = "PnIoGenerateIOConfigDataIDevice";

        public const string PnIoKeepARAtError = "PnIoKeepARAtError";

        public const string PnIoMaxDeviceInputDataLength = "PnIoMaxDeviceInputDataLength";

        public const string PnIoMaxDeviceOutputDataLength = "PnIoMaxDeviceOutputDataLength";

        public const string PnIoMaxRecordSupported = "PnIoMaxRecordSupported";

        public const string PnIoMinFrameIntFactor = "PnIoMinFrameIntFactor";

        public const string PnIoPrmBeginPrmEndSequenceSupported = "PnIoPrmBeginPrmEndSequenceSupported";

        public const string PnIoWatchdogFactor = "PnIoWatchdogFactor";

        public const string PnIrtSendClockSynchronizationMode = "PnIrtSendClockSynchronizationMode";

        public const string PnIrtSyncRole = "PnIrtSyncRole";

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
    }
}
