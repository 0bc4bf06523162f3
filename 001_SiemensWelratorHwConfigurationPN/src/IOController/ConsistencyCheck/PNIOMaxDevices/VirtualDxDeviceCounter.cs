/*
 * Counts the virtual DX devices of a controller interface submodule, but only when its
 * PnCcdxConsistencyCheckRequired attribute is true and direct data exchange exists. The count is
 * also added to the "CountProfinetStations" tally in CheckData.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices.Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices
{
    internal class VirtualDxDeviceCounter : IDeviceCounter
    {
        #region Public interface implementation

        public int Count(IDeviceCounterDto deviceCounterDto)
        {
            if (deviceCounterDto == null) { throw new ArgumentNullException(nameof(deviceCounterDto)); }

            // Only for consistency check, NOT for continious check
            int counter = 0;

            // The flag defaults to false, so a submodule without the attribute contributes 0.
            bool pnCcdxConsistencyCheckRequired = ((IConfigObject)deviceCounterDto.ControllerInterfaceSubmodule).AttributeAccess.GetAnyAttribute<bool>(
                "PnCcdxConsistencyCheckRequired", new AttributeAccessCode(), false);
            if (!pnCcdxConsistencyCheckRequired) { return 0; }

            bool directDataExchange = PnDxUtility.ExistsDirectDataExchange(deviceCounterDto.ControllerInterfaceSubmodule);
            if (pnCcdxConsistencyCheckRequired && directDataExchange)
            {
                // The number of virtual DX devices becomes the count.
                var sources = PnDxUtility.GetVirtualDxDevices(deviceCounterDto.ControllerInterfaceSubmodule.CoreObject, null);
                counter = sources.Count;

                // Unlike the local virtual counter, this line reads CheckData without a null
                // check. The entry must already hold an int.
                deviceCounterDto.CheckData.Arguments["CountProfinetStations"] =
                    (int)deviceCounterDto.CheckData.Arguments["CountProfinetStations"] + counter;
            }

            return counter;
        }

        #endregion
    }
}
