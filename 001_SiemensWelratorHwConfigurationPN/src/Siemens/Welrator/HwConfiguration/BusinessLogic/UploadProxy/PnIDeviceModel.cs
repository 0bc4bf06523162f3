namespace Siemens.Welrator.HwConfiguration.BusinessLogic.UploadProxy
{
    /// <summary>How the transfer areas of an I-device are laid out: per submodule, per module, slot based, and the other layouts devices name.</summary>
    public enum PnIDeviceModel
    {
        Submodule = 0,
        Module = 1,
        SlotBased = 2,
        SubslotModel = 3,
        SharedSubslotModel = 4,
        OneSubslot = 5,
        Modular = 6,
        Proxy = 7,
        UploadProxy = 8,
        IDeviceConnector = 9,
        IDeviceProxyConnector = 10,
        IDevice335 = 11,
        IDevice340 = 12
    }
}
