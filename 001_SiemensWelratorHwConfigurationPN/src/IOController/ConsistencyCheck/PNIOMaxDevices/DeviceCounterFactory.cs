/*
 * Maps each DeviceCounterType to a new counter instance, so every call returns a fresh object.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices.Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices
{
    internal class DeviceCounterFactory : IDeviceCounterFactory
    {
        #region Public interface implementation

        public IDeviceCounter CreateDeviceCounter(DeviceCounterType deviceCounterType)
        {
            switch (deviceCounterType)
            {
                case DeviceCounterType.DevicePNStationNumberCounter:
                    return new DevicePNStationNumberCounter();

                case DeviceCounterType.LocalVirtualDeviceCounter:
                    return new LocalVirtualDeviceCounter();

                case DeviceCounterType.VirtualDxDeviceCounter:
                    return new VirtualDxDeviceCounter();

                // An unrecognised type gets a NullCounter, which adds 0 to any total instead of
                // throwing.
                default:
                    return new NullCounter();
            }
        }

        #endregion
    }
}
