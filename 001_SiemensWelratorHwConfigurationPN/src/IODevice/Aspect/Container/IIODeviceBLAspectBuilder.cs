/*
 * Builds an aspect container from device-side and controller-side flag bundles passed in together.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.Aspect.Container
{
    internal interface IIODeviceBLAspectBuilder
    {
        IIODeviceBLAspectContainer Build(IIODeviceBLAspectDto iODeviceBLAspectDto, IIOControllerBLAspectDto ioControllerDto);
    }
}
