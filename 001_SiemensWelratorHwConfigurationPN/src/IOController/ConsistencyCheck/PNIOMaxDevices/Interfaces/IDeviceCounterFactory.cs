/*
 * Maps a DeviceCounterType value to an IDeviceCounter, so a caller chooses a counting rule by enum
 * and then calls Count on the result.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices.Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices.Service;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices.Interfaces
{
    public interface IDeviceCounterFactory
    {
        IDeviceCounter CreateDeviceCounter(DeviceCounterType deviceCounterType);
    }
}
