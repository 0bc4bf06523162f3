using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Virtual slave inside an interface submodule; its submodules can be looked up by position.
    /// </summary>
    internal interface IVirtualSlaveSID : IDeviceItemSID
    {
        /// <summary>
        /// Gets the interface submodule.
        /// </summary>
        IInterfaceSubmoduleSID InterfaceSubmodule { get; }

        /// <summary>
        /// Gets the virtual modules.
        /// </summary>
        IEnumerable<IVirtualModuleSID> VirtualModules { get; }

        /// <summary>
        /// Gets the virtual submodule.
        /// </summary>
        /// <param name="positionNumber">The position number.</param>
        IConfigObject GetVirtualSubmodule(int positionNumber);

        /// <summary>
        /// Gets a value indicating whether part of an virtual slave belonging to an shared IDevice.
        /// </summary>
        bool BelongsToSharedIDevice { get; }
    }
}
