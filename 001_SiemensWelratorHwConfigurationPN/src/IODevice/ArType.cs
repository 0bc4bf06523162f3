namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    /// <summary>The type of an application relation (PROFINET ARType): a single AR, one for RT class 3, or one of a system redundancy (S2) pair.</summary>
    internal enum ArType : ushort
    {
        IOCARSingle = 0x0001,
        IOCARSingleRTC3 = 0x0010,
        IOCARSR = 0x0020,
        SysRedundancyS2 = IOCARSR
    }
}
