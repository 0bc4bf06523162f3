using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Constants;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    /// <summary>One side (local or remote) of an I-device transfer area: its direction and its input and output address, either of which may be null.</summary>
    public interface ITransferAreaSiteDto
    {
        IDeviceTransferAreaIoType IoType { get; }

        IIDeviceTransferAreaAddressParameters InputAddressParameters { get; }

        IIDeviceTransferAreaAddressParameters OutputAddressParameters { get; }
    }
}
