/*
 * Wraps one device interface submodule and a list of controller interfaces into abstractions,
 * which are returned together as one tuple.
 */
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.AssignmentStrategy
{
    internal interface IInterfaceAbstractionFactory
    {
        (IR1IoDeviceInterface, List<IControllerInterface>) GetInterfaceAbstractions(ICoreObject interfaceSubmodule, IList<ICoreObject> controllerInterfaces);
    }
}
