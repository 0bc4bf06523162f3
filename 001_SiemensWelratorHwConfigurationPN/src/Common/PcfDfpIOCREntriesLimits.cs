namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>The IOCR references of a device's DFP IOCR entries: its provider (input) CR and its consumer (output) CR.</summary>
    internal enum PcfDfpIOCREntriesLimits : ushort
    {
        Provider = 1,
        Consumer = 2
    }
}
