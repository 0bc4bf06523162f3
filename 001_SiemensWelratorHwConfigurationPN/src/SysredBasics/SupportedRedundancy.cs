using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics
{
    /// <summary>
    /// Bit flags, so values combine by OR; each member must keep its own power of two, and None (0)
    /// means no redundancy is supported.
    /// </summary>
    [Flags]
    public enum SupportedRedundancy
    {
        None = 0,
        NotNormConform = 1,
        NormConform = 2,
        S1 = 4, // is set if any controller can serve as a S1 redundancy partner
        SwitchedS1 = 8, // is set if both partners support switchedS1 response
        S2 = 16, // is set if any controller can serve as a non-norm-conform S2 redundancy partner
        S2IDevice = 32, // is set if any controller with IOSystem can serve as a non-norm-conform ID-IDevice S2 redundancy partner
        R1 = 64,
        R2 = 128
    }
}
