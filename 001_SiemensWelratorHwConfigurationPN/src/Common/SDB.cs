namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>Fixed values of the SDB's IO device data, as the device data block is filled with them.</summary>
    internal static class SDB
    {
        /// <summary>The system redundancy procedure written for a device with system redundancy or CiR (mode 2, as for S2 devices).</summary>
        internal const int SupportSRP = (int)SupportSRPAttributeEnum.SRP_Mode2;

        /// <summary>The high-priority scan cycle (in 10 ms) of a device with normal startup: none.</summary>
        internal const int HighPrioScanCycleIn10ms = 0;
    }
}
