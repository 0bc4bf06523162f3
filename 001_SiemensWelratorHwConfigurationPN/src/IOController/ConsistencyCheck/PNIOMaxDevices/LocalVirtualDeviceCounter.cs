/*
 * Counts the application relations of a virtual I-device that belongs to the controller interface
 * submodule. It returns 0 when there is no such device.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices.Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices
{
    internal class LocalVirtualDeviceCounter : IDeviceCounter
    {
        #region Public interface implementation

        public int Count(IDeviceCounterDto deviceCounterDto)
        {
            if (deviceCounterDto == null) { throw new ArgumentNullException(nameof(deviceCounterDto)); }

            int counter = 0;

            if (NavigationUtilities.GetVirtualIDevice((IConfigObject)deviceCounterDto.ControllerInterfaceSubmodule, true) != null)
            {
                // The count is the submodule's PnIoNumberOfAR attribute, which defaults to 1 when
                // absent. So a virtual I-device without that attribute counts as 1.
                counter = (int)((IConfigObject)deviceCounterDto.ControllerInterfaceSubmodule).AttributeAccess.GetAnyAttribute<uint>(
                    BusinessLogic.Constants.AttributeNames.PnIoNumberOfAR, new AttributeAccessCode(), 1);

                if (deviceCounterDto.CheckData != null)
                {
                    // The station tally goes up by exactly 1, whatever the AR count. With
                    // PnIoNumberOfAR 3, the method returns 3 but adds only 1. The entry must
                    // already hold an int, or the cast throws.
                    deviceCounterDto.CheckData.Arguments["CountProfinetStations"] =
                        (int)deviceCounterDto.CheckData.Arguments["CountProfinetStations"] + 1;
                }
            }

            return counter;
        }

        #endregion
    }
}
