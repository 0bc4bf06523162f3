namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>The versions of the IO device data layout (the record's second word): 0x0100 the version 1.0 layout of an R1 configuration.</summary>
    internal enum EPNDataLayout
    {
        VersionR1Config = 0x0100
    }
}
