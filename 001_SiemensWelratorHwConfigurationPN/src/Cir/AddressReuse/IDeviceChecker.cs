/*
 * Declares a void check for one IO device, given its station, the IO system number and the
 * controller interface.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse
{
    internal interface IDeviceChecker
    {
        void CheckDevice(ICoreObject ioDevice, ICoreObject station, int ioSystemNumber, IConfigObject controllerInterface);
    }
}
