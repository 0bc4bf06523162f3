/*
 * Counts the PN station numbers of every IO device in the list. Each device is wrapped in a typed
 * IO-connector model object, and the sizes of their PnStationNumbers sequences are added up.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices.Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices
{
    internal class DevicePNStationNumberCounter : IDeviceCounter
    {
        #region Public interface implementation

        public int Count(IDeviceCounterDto deviceCounterDto)
        {
            if (deviceCounterDto == null) { throw new ArgumentNullException(nameof(deviceCounterDto)); }

            int counter = 0;

            foreach (ICoreObject deviceItem in deviceCounterDto.IoDeviceList)
            {
                // The typed model object is disposed after each device, so only one wrapper is
                // alive at a time.
                using (var typedModelObjectIOConnector = TypedModelObjectUtility
                    .GetTypedModelObject<Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors.ITypedModelObjectIOConnector>(
                        deviceItem, deviceCounterDto.ControllerInterfaceSubmodule.HwcnBasicsFacade))
                {
                    // A device with several station numbers adds all of them. For example, devices
                    // with 1, 2 and 0 numbers give 3. An empty device list gives 0.
                    counter += typedModelObjectIOConnector.PnStationNumbers.Count();
                }
            }

            return counter;
        }

        #endregion
    }
}
