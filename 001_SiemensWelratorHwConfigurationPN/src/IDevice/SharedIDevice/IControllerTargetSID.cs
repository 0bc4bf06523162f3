using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// PLC device item that can hold shared device interfaces.
    /// </summary>
    internal interface IControllerTargetSID : IDeviceItemSID
    {
        /// <summary>
        /// Gets the interface submodules.
        /// </summary>
        IEnumerable<IInterfaceSubmoduleSID> InterfaceSubmodules { get; }

        /// <summary>
        /// Gets the pn interface submodules.
        /// </summary>
        IEnumerable<IInterfaceSubmoduleSID> PnInterfaceSubmodules { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is a CPU which can host the sharedIDevice component.
        /// </summary>
        bool IsTargetSupportingIntegratedSharedDevice { get; }
    }
}
