/*
 * An aspect that connects a device to an IO system or controller, with a separate check entry
 * point; both take the same target and return a boolean.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.Aspect
{
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;

    internal interface IIODeviceConnectToMastersystemBLAspect : IBLAspect
    {
        bool ConnectToIoSystem(ICoreObject ioSystemOrController);
        bool CheckCanConnectToIoSystem(ICoreObject ioSystemOrController);
    }
}
