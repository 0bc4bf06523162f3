/*
 * Gives each of the thirteen names its own number from 0 to 12, so IRT (1) and Irt (2), though
 * spelled alike, are different values.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Irt Supported Sync Protocols attribute.</summary>
    public enum PnIrtSupportedSyncProtocols
    {
        IEEE1588_2019 = 0,
        IRT = 1,
        Irt = 2,
        KC_K32 = 3,
        MasterAndSlaveSupported = 4,
        Master_Slave = 5,
        None_standard = 6,
        PNIO_IRT = 7,
        PnIrtTiming = 8,
        RT = 9,
        SupportsRT_Class_3 = 10,
        SynchronousUnsynchronized = 11,
        syncMaster = 12
    }
}
