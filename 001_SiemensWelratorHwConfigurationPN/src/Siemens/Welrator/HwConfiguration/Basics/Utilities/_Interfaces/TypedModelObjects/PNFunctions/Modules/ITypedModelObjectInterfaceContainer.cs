/*
 * A module that holds PROFINET interfaces, so it also has the module's runtime submodules and
 * Accept. PnInterfaces is an IEnumerable, so a caller needing a count or an index must materialize
 * it first.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Modules;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Modules
{
    public interface ITypedModelObjectInterfaceContainer : ITypedModelObjectModule
    {
        /// <summary>Whether the container supports shared devices ("PnIoSharedDeviceSupported").</summary>
        bool PnIoSharedDeviceSupported { get; }

        /// <summary>The PROFINET interfaces of the container.</summary>
        IEnumerable<ITypedModelObjectPNInterface> PnInterfaces { get; }
    }
}
