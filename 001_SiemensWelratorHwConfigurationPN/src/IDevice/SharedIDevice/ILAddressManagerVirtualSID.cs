namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>The logical-address manager of a virtual device (I-device transfer areas).</summary>
    internal interface ILAddressManagerVirtualSID : ILAddressManagerSID
    {
    }
}
