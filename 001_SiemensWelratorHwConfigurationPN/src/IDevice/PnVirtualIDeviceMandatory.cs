namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// Values of an interface's PnVirtualIDeviceMandatory attribute: whether the interface, as an I-device,
    /// always works through its virtual I-device (the mode-device ACF is then loaded whenever it is an I-device).
    /// </summary>
    public enum PnVirtualIDeviceMandatory
    {
        NOT_MANDATORY = 0,
        VirtualIDeviceAlwaysUsed = 1
    }
}
