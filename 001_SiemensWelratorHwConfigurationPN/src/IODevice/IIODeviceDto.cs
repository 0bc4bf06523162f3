/*
 * Two device views that both expose an assigned controller DTO and a flag for whether one is
 * assigned; the PISD variant also carries its config object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    internal interface IIODeviceDto
    {
        bool HasControllerAssigned { get; }

        IIOControllerDto AssignedController { get; }
    }

    internal interface IIODeviceDtoPISD
    {
        bool AssignedToController { get; }
        
        IIOControllerDto AssignedController { get; }
        
        IConfigObject ConfigObject { get; }
    }
}
