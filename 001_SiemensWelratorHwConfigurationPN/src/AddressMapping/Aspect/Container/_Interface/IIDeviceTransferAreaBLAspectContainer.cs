/*
 * Contract for the container that hands out the transfer-area creation aspect and its two utility
 * aspects, each as a read-only property.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect.Container._Interface
{
    internal interface IIDeviceTransferAreaBLAspectContainer
    {
        ICreateIDeviceTransferAreaBLAspect CreateTransferAreaBLAspect { get; }

        IIDeviceTransferAreaCreationUtilsBLAspect IDeviceTransferAreaCreationUtilsBLAspect { get; }

        IIDeviceVirutalPnSubmoduleUtilsBLAspect IDeviceVirutalPnSubmoduleUtilsBLAspect { get; }
    }
}
