namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>A virtual slave of an I-device whose controller is in the same project.</summary>
    internal interface ILocalVirtualSlaveSID : IVirtualSlaveSID
    {
    }
}
