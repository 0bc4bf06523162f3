using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Implements <see cref="IDeviceItemSID" />
    /// </summary>
    internal class DeviceItemSID : DomainObjectSID, IDeviceItemSID
    {
        /// <summary>
        /// The device item type is computed once per wrapper and then reused.
        /// </summary>
        private readonly ValueCache<DeviceItemType> m_DeviceItemType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceItemSID" /> class
        /// </summary>
        /// <param name="coreOrConfig">The core object or config object wrapped by this <see cref="IDomainObjectSID"/>.</param>
        public DeviceItemSID(CoreOrConfigObject coreOrConfig) : base(coreOrConfig)
        {
            // The lambda reads CoreObject, which is already set by the base constructor that runs
            // before this line.
            m_DeviceItemType = new ValueCache<DeviceItemType>(()=> DeviceItemType.Get(CoreObject), true);
        }

        public DeviceItemType DeviceItemType => m_DeviceItemType.Value;

        /// <summary>
        /// Returns all related L-address manager.
        /// </summary>
        public IEnumerable<ILAddressManagerSID> LAddressManagers
        {
            get { return GetLinkedObjects<ILAddressManagerSID>(DeviceItemBaseData.AddressManagers); }
        }

        /// <summary>
        /// Returns all owned L-address manager.
        /// </summary>
        public IEnumerable<ILAddressManagerSID> OwnedLAddressManagers
        {
            get { return GetLinkedObjects<ILAddressManagerSID>(DeviceItemBaseData.OwnedAddressManagers); }
        }

        /// <summary>
        /// Returns the related controller target of the device item
        /// </summary>
        public IControllerTargetSID ControllerTarget
        {
            get { return GetLinkedObject<IControllerTargetSID>(DeviceItemBaseData.Controller); }
        }

        /// <summary>
        /// Returns all headmodules aggregated by the device item.
        /// E.g. on the station level; most device items are aggregated by 0 or 1 headmodule.
        /// </summary>
        public IEnumerable<IHeadmoduleSID> Headmodules
        {
            get { return GetLinkedObjects<IHeadmoduleSID>(DeviceItemBaseData.Heads); }
        }

        /// <summary>
        /// Returns the headmodules of the device item or throws an exception if it has more than one headmodule.
        /// </summary>
        public IHeadmoduleSID Headmodule
        {
            // Throws when the item has more than one headmodule, as the summary states.
            get { return HeadmoduleSID.GetSingleHeadmodule(Headmodules); }
        }

        /// <summary>
        /// Returns the container (which is a parent, if existing) of the device item
        /// </summary>
        public IDomainObjectSID Container
        {
            // Only the first object linked as container is returned, wrapped as a general domain
            // object.
            get { return GetLinkedObject<IDomainObjectSID>(DeviceItemData.Container); }
        }

        /// <summary>
        /// Returns the elements (which are parents, if existing) of the device item
        /// </summary>
        public IEnumerable<IDeviceItemSID> Elements
        {
            get { return GetLinkedObjects<IDeviceItemSID>(DeviceItemData.Elements); }
        }

        /// <summary>
        /// Returns <c>true</c> if the device item is located at the parking place, <c>false</c> otherwise.
        /// </summary>
        public bool IsAtParkingPlace => GeneralUtilities.IsAtParkingPlace(this.CoreObject);

    }
}
