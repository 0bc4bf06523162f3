using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Implements <see cref="ILAddressManagerSID" />
    /// </summary>
    internal class LAddressManagerSID : DomainObjectSID, ILAddressManagerSID
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LAddressManagerSID" /> class
        /// </summary>
        /// <param name="coreOrConfig">The core object or config object wrapped by this <see cref="IDomainObjectSID"/>.</param>
        /// <param name="type">The type of this address manager.</param>
        public LAddressManagerSID(CoreOrConfigObject coreOrConfig, AddressManagerTypes type) : base(coreOrConfig)
        {
            // The type is fixed at construction, so subclasses such as the virtual manager pass
            // their own constant.
            AddressManagerType = type;
        }

        public AddressManagerTypes AddressManagerType { get; }

        /// <summary>
        /// Returns the related central mastersystem
        /// </summary>
        public IMastersystemSID CentralMastersystem
        {
            get { return this.GetLinkedObject<IMastersystemSID>(AddressManagerData.CentralMastersystem); }
        }

        /// <summary>
        /// Returns related device items registered at this L-address manager.
        /// </summary>
        public IEnumerable<IDeviceItemSID> RegisteredDeviceItems
        {
            get { return GetLinkedObjects<IDeviceItemSID>(AddressManagerData.RegisteredDeviceItems); }
        }

        /// <summary>
        /// Returns all domain objects which own this L-address manager.
        /// </summary>
        public IEnumerable<IDomainObjectSID> AddressManagerOwners
        {
            // Not filtered by type, so owners may be any kind of domain object.
            get { return GetLinkedObjects(AddressManagerV2Data.AddressManagerOwners); }
        }
    }
}
