/*
 * Immutable holder for a transfer area's length, start address and process image part number, set
 * once by the constructor through get-only auto-properties and stored without range checks.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas
{
    internal class TransferAreaAddressParameters : ITransferAreaAddressParameters
    {
        public int Length { get; }
        public int StartAddress { get; }
        public int ProcessImagePartNumber { get; }

        public TransferAreaAddressParameters(int length, int startAddress, int processImagePartNumber)
        {
            Length = length;
            StartAddress = startAddress;
            ProcessImagePartNumber = processImagePartNumber;
        }
    }
}
