/*
 * Connects a slave interface to a set of controller interfaces, and checkOnly selects a check-only
 * run; the boolean result reports the outcome in either case.
 */
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem.Aspect
{
    internal interface IIOSystemConnectionCreatorBLAspect : IBLAspect
    {
        bool ConnectInterfaceToControllerInterfaces(ICoreObject slaveInterface, IEnumerable<ICoreObject> controllerInterfaceCollection, bool checkOnly);
    }
}
