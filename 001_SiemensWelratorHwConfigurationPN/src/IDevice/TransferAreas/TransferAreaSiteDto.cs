/*
 * Holds the direction and the input and output address parameters of one side of an I-device
 * transfer area. The values are set once in the constructor and have getters only, so the object
 * cannot change afterwards.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Constants;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    /// <summary>The values of one side of an I-device transfer area, stored as given.</summary>
    internal class TransferAreaSiteDto : ITransferAreaSiteDto
    {
        /// <summary>
        /// Any argument, including null, is stored without a check.
        /// </summary>
        internal TransferAreaSiteDto(IDeviceTransferAreaIoType ioType, IIDeviceTransferAreaAddressParameters inputAddressParameters, IIDeviceTransferAreaAddressParameters outputAddressParameters)
        {
            IoType = ioType;
            InputAddressParameters = inputAddressParameters;
            OutputAddressParameters = outputAddressParameters;
        }

        public IDeviceTransferAreaIoType IoType { get; }

        public IIDeviceTransferAreaAddressParameters InputAddressParameters { get; }

        public IIDeviceTransferAreaAddressParameters OutputAddressParameters { get; }
    }
}
