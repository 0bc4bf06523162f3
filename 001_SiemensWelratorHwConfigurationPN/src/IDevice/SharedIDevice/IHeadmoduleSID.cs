using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// This interface represents the Headmodule device item.
    /// </summary>
    internal interface IHeadmoduleSID : IModuleSID
    {
        /// <summary>
        /// The device items which depend on this Headmodule.
        /// </summary>
        IEnumerable<IDeviceItemSID> LogicallyDependentItems { get; }

        /// <summary>
        /// The Subsubmodules of this Headmodule. From hwobject tree
        /// </summary>
        IEnumerable<IInterfaceSubmoduleSID> InterfaceSubmodules {get;}

        /// <summary>
        /// Gets a value indicating whether this instance supports isochronous operation via feature code check.
        /// </summary>
        bool IsPisdCapable { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has a non-disabled pn-io interface submodule which supports the shared device feature.
        /// </summary>
        bool PnIoSharedDeviceSupported { get; }
    }
}
