namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Constants
{
    /// <summary>Direction of an address of an I-device transfer area.</summary>
    public enum IDeviceTransferAreaIoType
    {
        Unknown = 0,
        Input = 1,
        Output = 2
    }
}
