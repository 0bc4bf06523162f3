using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Constants;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    /// <summary>One address of an I-device transfer area: direction, length in bytes, start address and process image partition.</summary>
    public interface IIDeviceTransferAreaAddressParameters
    {
        IDeviceTransferAreaIoType IoType { get; }

        int Length { get; }

        int StartAddress { get; }

        int ProcessImagePartNumber { get; }
    }
}
