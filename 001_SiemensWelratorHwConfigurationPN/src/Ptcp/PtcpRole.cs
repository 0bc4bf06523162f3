namespace Siemens.Welrator.HwConfiguration.PNFunctions.Ptcp
{
    /// <summary>PTCP time-synchronization role of an interface, read from its PnTimeSyncOverPtcpRole attribute.</summary>
    public enum PtcpRole
    {
        NotInSync = 0
    }
}
