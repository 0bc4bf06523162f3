namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>The rack of a device.</summary>
    internal interface IRackSID : IDeviceItemSID
    {
    }
}
