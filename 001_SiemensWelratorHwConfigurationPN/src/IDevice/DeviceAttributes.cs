namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>Names of the PROFINET attributes the I-device watches and reads (each name is its value).</summary>
    internal static class DeviceAttributes
    {
        public const string DCPEnableReadOnly = "DCPEnableReadOnly";
        public const string DCPEnableReadOnlyDefaultSetting = "DCPEnableReadOnlyDefaultSetting";
        public const string DCPSynchronizeSettings = "DCPSynchronizeSettings";
        public const string PnDistributorID = "PnDistributorID";
        public const string PnSecurityClass1SyncSupported = "PnSecurityClass1SyncSupported";
        public const string PnUseDistributorID = "PnUseDistributorID";
    }
}
