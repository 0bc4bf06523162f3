namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport
{
    /// <summary>The PROFINET IO versions the GSD export compares against (as the PnIoVersion attribute writes them), and the objects it navigates to.</summary>
    internal static class PnDefinitions
    {
        public const string PNIOVERSIONV2_3 = "V2.3";
        public const string PNIOVERSIONV2_31 = "V2.31";
        public const string PNIOVERSIONV2_32 = "V2.32";
        public const string PNIOVERSIONV2_33 = "V2.33";
        public const string PNIOVERSIONV2_41 = "V2.41";

        /// <summary>The PROFINET objects a device item is navigated to.</summary>
        public enum PNObjectType
        {
            IDevIFSubSlot
        }
    }
}
