namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice
{
    /// <summary>Where a transfer area lies in the address space: start address, length and process image partition.</summary>
    public interface ITransferAreaAddressParameters
    {
        int Length { get; }

        int StartAddress { get; }

        int ProcessImagePartNumber { get; }
    }
}
