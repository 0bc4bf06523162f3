/*
 * Holds the four values of one transfer-area address behind the
 * IIDeviceTransferAreaAddressParameters interface; because the properties are get-only, the values
 * cannot change after construction.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Constants
{
    /// <summary>The values of one address of an I-device transfer area, stored as given.</summary>
    internal class TransferAreaAddressParameters : IIDeviceTransferAreaAddressParameters
    {
        /// <summary>
        /// No argument is checked: for example, an Unknown IoType or a negative length is kept as
        /// passed.
        /// </summary>
        internal TransferAreaAddressParameters(IDeviceTransferAreaIoType ioType, int length, int startAddress, int processImagePartNumber)
        {
            IoType = ioType;
            Length = length;
            StartAddress = startAddress;
            ProcessImagePartNumber = processImagePartNumber;
        }

        public IDeviceTransferAreaIoType IoType { get; }

        public int Length { get; }

        public int StartAddress { get; }

        public int ProcessImagePartNumber { get; }
    }
}
