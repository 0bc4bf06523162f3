/*
 * Holds the built aspects; the only one it exposes is the connect-to-master-system aspect.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.Aspect;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.Aspect.Container
{
    internal interface IIODeviceBLAspectContainer
    {
        IIODeviceConnectToMastersystemBLAspect ConnectToMastersystemBLAspect { get; }
    }
}
