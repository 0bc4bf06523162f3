namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>
    /// The sync protocol a device description gives as the default of "PnIrtSupportedSyncProtocols" (a uint): none, or
    /// the protocol with a domain-wide clock id (DcId) that a sync master needs.
    /// </summary>
    internal enum PnIrtSupportedSyncProtocol : uint
    {
        None = 0,
        DcId = 1
    }
}
