namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>The block types of the parameter blocks the SDBs hold (PROFINET block types; the F-parameter block 0x0601 as the SDB strategies write it).</summary>
    internal enum BlockPropertiesType
    {
        AdjustDomainBoundary = 0x0209,
        AdjustMulticastBoundary = 0x0210,
        AdjustPeerToPeerBoundary = 0x0224,
        AdjustDCPBoundary = 0x0225,
        AdjustPreambleLength = 0x0226,
        PDInterfaceAdjust = 0x0250,
        IRInfoBlock = 0x0506,
        PROFIsafeFSParameter = 0x0601,
        SubmodulePropertiesSDB = 0x0610
    }
}
