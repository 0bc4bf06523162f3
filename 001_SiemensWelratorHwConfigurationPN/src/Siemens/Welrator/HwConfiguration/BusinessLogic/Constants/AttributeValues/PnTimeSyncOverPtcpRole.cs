namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Time Sync Over Ptcp Role attribute.</summary>
    public enum PnTimeSyncOverPtcpRole
    {
        Undefined = 0,
        Master = 1,
        NotSynchronized = 2,
        Off = 3,
        Slave = 4,
        SyncDevice = 5,
        SyncMaster = 6
    }
}
