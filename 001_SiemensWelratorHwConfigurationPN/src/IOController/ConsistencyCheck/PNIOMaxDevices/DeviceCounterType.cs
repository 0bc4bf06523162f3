/*
 * Names the three kinds of device counter that IDeviceCounterFactory.CreateDeviceCounter can be
 * asked to build.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices.Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices
{
    public enum DeviceCounterType
    {
        DevicePNStationNumberCounter,
        LocalVirtualDeviceCounter,
        VirtualDxDeviceCounter
    }
}
