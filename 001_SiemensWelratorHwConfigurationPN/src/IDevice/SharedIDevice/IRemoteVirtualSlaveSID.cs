namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>A virtual slave of an I-device that another project's controller accesses.</summary>
    internal interface IRemoteVirtualSlaveSID : IVirtualSlaveSID
    {
    }
}
