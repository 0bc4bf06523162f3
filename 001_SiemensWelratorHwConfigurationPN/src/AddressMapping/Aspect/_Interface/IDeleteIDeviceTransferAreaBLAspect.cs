/*
 * Contract that deletes transfer areas for the listed virtual submodules of an IDevice interface
 * submodule and returns a bool.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect._Interface
{
    internal interface IDeleteIDeviceTransferAreaBLAspect
    {
        bool DeleteTransferAreas(IConfigBase iDeviceInterfaceSubmodule, List<IConfigObject> virtualSubmodulesToDelete);
    }
}
