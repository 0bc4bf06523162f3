/*
 * Decides whether a PROFINET controller interface submodule exceeds its maximum device count. It
 * builds three counters from the factory and combines their results into one total. When the limit
 * is passed, it logs one error through the message logger. The limit is fixed per instance at
 * construction. The counters also add to the shared CheckData tally.
 */
using System;
using System.Linq;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices.Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices
{
    public class PnIOMaxDevicesConsistencyChecker
    {
        #region Members

        private readonly IDeviceCounterFactory m_DeviceCounterFactory;
        private readonly IMessageLogger m_MessageLogger;
        private readonly int m_PnIoMaxDevices;

        #endregion

        #region Construction

        public PnIOMaxDevicesConsistencyChecker(
            IDeviceCounterFactory deviceCounterFactory, IMessageLogger messageLogger, int pnIoMaxDevices)
        {
            m_DeviceCounterFactory = deviceCounterFactory ?? throw new ArgumentNullException(nameof(deviceCounterFactory));
            m_MessageLogger = messageLogger ?? throw new ArgumentNullException(nameof(messageLogger));
            m_PnIoMaxDevices = pnIoMaxDevices;
        }

        #endregion

        #region Public interface

        public bool IsConsistent(IDeviceCounterDto deviceCounterDto)
        {
            if (deviceCounterDto == null) { throw new ArgumentNullException(nameof(deviceCounterDto)); }

            // The counters come from the factory instead of being created here, so another factory
            // can swap them out, for example for NullCounter.
            var pnStationNumberCounter = m_DeviceCounterFactory.CreateDeviceCounter(DeviceCounterType.DevicePNStationNumberCounter);
            var virtualDxDeviceCounter = m_DeviceCounterFactory.CreateDeviceCounter(DeviceCounterType.VirtualDxDeviceCounter);
            var localVirtualDeviceCounter = m_DeviceCounterFactory.CreateDeviceCounter(DeviceCounterType.LocalVirtualDeviceCounter);

            int countPnStationNumbers = pnStationNumberCounter.Count(deviceCounterDto);
            // The virtual DX counter runs before the local one, and both add to
            // "CountProfinetStations" in CheckData.
            int countVirtualDxDevices = virtualDxDeviceCounter.Count(deviceCounterDto);
            int localVirtualDevice = localVirtualDeviceCounter.Count(deviceCounterDto);

            // Station numbers compete with real devices plus DX devices, and the larger value
            // wins. For example, 4 devices, 1 DX device and 6 station numbers give max(5, 6) = 6.
            int countDevices = Math.Max(deviceCounterDto.IoDeviceList.Count + countVirtualDxDevices, countPnStationNumbers);
            // With no devices at all nothing can exceed the limit.
            if (countDevices == 0) { return true; }

            // The local virtual device's ARs are added on top. With a limit of 8, countDevices 6
            // and local 3, the total is 9 and the limit is exceeded by 1.
            if (countDevices + localVirtualDevice > m_PnIoMaxDevices)
            {
                var errorText = "CC_PNCONTROLLER_ERROR_MAX_DEVICES";
                var preferredSection = "sec_General";
                int exceededWithHowMany = countDevices + localVirtualDevice - m_PnIoMaxDevices;

                // If the local ARs alone cover the overshoot (3 >= 1 in the example), the message
                // names the ARs and points to the IO cycle section of the operating-mode menu.
                // With no local ARs, the general message is used.
                if ((localVirtualDevice > 0) &&
                    (localVirtualDevice >= exceededWithHowMany))
                {
                    errorText = "CC_PNCONTROLLER_ERROR_MAX_DEVICES_AND_ARS";
                    preferredSection = $"{PnConstants.PNOperatingModeMenu}.sec_IoCycleHeader";
                }

                m_MessageLogger.CreateCCMessage(errorText, preferredSection, m_PnIoMaxDevices, exceededWithHowMany);
                return false;
            }

            return true;
        }
        
        #endregion
    }
}
