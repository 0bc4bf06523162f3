using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Implements <see cref="IVirtualModuleSID" />
    /// </summary>
    internal class VirtualModuleSID : ModuleSID, IVirtualModuleSID
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualModuleSID" /> class
        /// </summary>
        /// <param name="coreOrConfig">The core object or config object wrapped by this <see cref="IDomainObjectSID"/>.</param>
        public VirtualModuleSID(CoreOrConfigObject coreOrConfig) : base(coreOrConfig)
        {
        }

        /// <summary>
        /// Returns the parent as <see cref="IVirtualSlaveSID"/>
        /// </summary>
        public IVirtualSlaveSID Parent => GetParent() as IVirtualSlaveSID;

        /// <summary>
        /// Returns the related virtual submodules aggregated by this virtual module
        /// </summary>
        public IEnumerable<IVirtualSubmoduleSID> VirtualSubmodules
        {
            // Only device item children whose type is virtual submodule are returned.
            get { return GetLinkedObjects<IVirtualSubmoduleSID>(HWObjectData.DeviceItems, DeviceItemTypes.VirtualSubmodule); }
        }

        /// <summary>
        /// Gets a value indicating whether this DomainObject is contained within a shared IO/I device assembly.
        /// </summary>
        public bool BelongsToSharedIDevice => Parent?.BelongsToSharedIDevice ?? false;
    }
}
