/*
 * Connector wrapper over a core-or-config object that reports itself shared-capable and exposes
 * the virtual submodules linked to it.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.IODeviceModule.Model;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Domain;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    internal class CapableIoDeviceConnectorSID : IoDeviceConnectorSID, ICapableIoDeviceConnectorSID
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CapableIoDeviceConnectorSID"/> class.
        /// </summary>
        /// <param name="coreOrConfig">The configure or core object.</param>
        public CapableIoDeviceConnectorSID(CoreOrConfigObject coreOrConfig) : base(coreOrConfig) { }

        /// <summary>
        /// Overrides the base answer unconditionally, so every instance of this type counts as
        /// shared-capable.
        /// </summary>
        public override Boolean IsSharedCapable => true;

        /// <summary>
        /// Follows the ArToAssignedDeviceItemsTwo link from this object and yields the linked
        /// objects as virtual submodules.
        /// </summary>
        public IEnumerable<IVirtualSubmoduleSID> AssignedVirtualSubmodules => GetLinkedObjects<IVirtualSubmoduleSID>(IODeviceModuleData.ArToAssignedDeviceItemsTwo);
    }
}
