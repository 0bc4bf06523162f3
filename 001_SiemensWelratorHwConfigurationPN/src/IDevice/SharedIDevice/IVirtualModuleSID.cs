using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Virtual module, which sits between a virtual slave and its virtual submodules.
    /// </summary>
    internal interface IVirtualModuleSID: IDeviceItemSID
    {
        /// <summary>
        /// Gets the parent.
        /// </summary>
        IVirtualSlaveSID Parent { get; }

        /// <summary>
        /// Gets the virtual submodules.
        /// </summary>
        IEnumerable<IVirtualSubmoduleSID> VirtualSubmodules { get; }

        /// <summary>
        /// If part of an virtual slave belonging to an shared IDevice
        /// </summary>
        bool BelongsToSharedIDevice { get; }
    }
}
