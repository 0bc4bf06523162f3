/*
 * Declares a counter that turns one bundle of inputs into an integer count. The bundle is
 * read-only and holds the controller interface submodule, the check data and a list of IO device
 * objects.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices.Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices.Service;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices.Interfaces
{
    public interface IDeviceCounter
    {
        int Count(IDeviceCounterDto deviceCounterDto);
    }

    public interface IDeviceCounterDto
    {
        /// <summary>
        /// Only getters are declared, so a counter can read these inputs but cannot replace them
        /// through this interface.
        /// </summary>
        IConfigBase ControllerInterfaceSubmodule { get; }

        Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.IMethodData CheckData { get; }

        IList<ICoreObject> IoDeviceList { get; }
    }
}
