namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Interface Type attribute.</summary>
    public enum PnInterfaceType
    {
        ARProvider = 0,
        Central = 1,
        Controller = 2,
        Ctrl = 3,
        Decentral = 4,
        DevIf = 5,
        DevItf = 6,
        Device = 7,
        Ex = 8,
        IOController = 9,
        IODevice = 10,
        IRT = 11,
        PnInterfaceType_IoController = 12,
        Sender = 13,
        SyncMaster = 14,
        SyncMasterSubdomain = 15,
        SyncSlave = 16
    }
}
