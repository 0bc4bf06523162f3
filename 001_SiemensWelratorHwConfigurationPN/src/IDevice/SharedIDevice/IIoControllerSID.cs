namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// This interface represents the IO controller device item.
    /// </summary>
    internal interface IIoControllerSID : IDeviceItemSID
    {
        /// <summary>
        /// Gets the mastersystem of this IO controller.
        /// </summary>
        IMastersystemSID Mastersystem { get; }
    }
}
