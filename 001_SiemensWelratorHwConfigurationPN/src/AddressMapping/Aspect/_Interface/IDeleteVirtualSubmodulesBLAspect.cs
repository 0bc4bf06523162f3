/*
 * Contract for deleting virtual submodules passed in as a list of config objects.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect._Interface
{
    internal interface IDeleteVirtualSubmodulesBLAspect
    {
        void DeleteVirtualSubmodules(List<IConfigObject> virtualSubmodulesToDelete);
    }
}
