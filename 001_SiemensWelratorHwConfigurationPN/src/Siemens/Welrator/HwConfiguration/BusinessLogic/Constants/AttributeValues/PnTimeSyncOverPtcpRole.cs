namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Role of an interface in the time synchronization over PTCP; a device is synchronized by its controller.</summary>
    public enum PnTimeSyncOverPtcpRole
    {
        NotSynchronized = 0,
        Off = 0,
        SyncMaster = 1,
        Master = 1,
        SyncDevice = 2,
        Slave = 2,
        Undefined = 255,
        NA = 255
    }
}
