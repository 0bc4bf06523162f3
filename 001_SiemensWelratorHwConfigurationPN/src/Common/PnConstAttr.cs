namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>Names of PROFINET attributes the I-device SDB strategies read.</summary>
    internal static class PnConstAttr
    {
        public const string PnIrtForwardingMode = "PnIrtForwardingMode";
        public const string PnSubslotNumber = "PnSubslotNumber";
    }
}
