namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Flags of a run of the IRT planning (Cytato and SLC) for the slaves of a sync domain: scan the slaves again, and do so
    /// for all of them (as a byte, in place of the set of info files to generate).
    /// </summary>
    [System.Flags]
    internal enum SlaveFlags : byte
    {
        Scan = 1,
        ForeceForAllSlaves = 2
    }
}
