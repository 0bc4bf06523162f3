/*
 * Carries one controller interface submodule, its method data and its list of IO devices to each
 * IDeviceCounter in a single object. The constructor throws ArgumentNullException for any null
 * argument, so counters can use all three properties without null checks.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices.Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices
{
    internal class DeviceCounterDto : IDeviceCounterDto
    {
        #region Public interface implementation

        public IConfigBase ControllerInterfaceSubmodule { get; }
        /// <summary>
        /// Counters add to the "CountProfinetStations" entry of CheckData.Arguments, so every
        /// counter given this object adds to the same total.
        /// </summary>
        public IMethodData CheckData { get; }
        public IList<ICoreObject> IoDeviceList { get; }

        #endregion
        
        #region Construction

        public DeviceCounterDto(IConfigBase controllerInterfaceSubmodule, IMethodData checkData, IList<ICoreObject> ioDeviceList)
        {
            ControllerInterfaceSubmodule = controllerInterfaceSubmodule ?? throw new ArgumentNullException(nameof(controllerInterfaceSubmodule));
            CheckData = checkData ?? throw new ArgumentNullException(nameof(checkData));
            IoDeviceList = ioDeviceList ?? throw new ArgumentNullException(nameof(ioDeviceList));
        }

        #endregion
    }
}
