namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Versions of the PDEV IRT data records: high byte major, low byte minor. The global data record of forwarding mode
    /// (1.2) adds the delays of each port, the frame data record of forwarding mode (1.1) its properties subblock.
    /// </summary>
    internal enum PdevVersions
    {
        IDGlobalDataVersionStatic = 0x0101,
        IDGlobalDataVersionFW = 0x0102,
        IDFrameDataVersionStatic = 0x0100,
        IDFrameDataVersionFW = 0x0101
    }
}
