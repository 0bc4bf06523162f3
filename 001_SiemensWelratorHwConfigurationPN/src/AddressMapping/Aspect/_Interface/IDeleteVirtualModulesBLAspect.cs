/*
 * Contract for deleting virtual modules, given the virtual submodules to delete.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect._Interface
{
    internal interface IDeleteVirtualModulesBLAspect
    {
        void DeleteVirtualModules(List<IConfigObject> virtualSubmodulesToDelete);
    }
}
