/*
 * Aspect for virtual interface submodules that counts connectors by browsing linked device items
 * instead of asking for IO devices. The constructor resolves the submodule by ID. The current
 * count and the default ID both call GetIOConnectors, which keeps only configured IO controller
 * connector items that are IO devices and not master system carriers. The target is recomputed on
 * every read, either from the shared I-device object or from redundancy support.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.Aspects
{
    /// <inheritdoc />
    internal class VirtualInterfaceBLAspect : IDecentralInterfaceSubmoduleBLAspect
    {
        #region Fields

        private readonly ICoreObject m_InterfaceSubmodule;

        #endregion

        #region Implementation of IDecentralInterfaceSubmoduleBLAspect

        /// <inheritdoc />
        public string ID { get; }

        /// <inheritdoc />
        public int CurrentNumberOfIOConnectors => GetIOConnectors().Count();

        /// <inheritdoc />
        public string DefaultIOConnectorId => GetIOConnectors().Select(a => a.Id.ToString()).FirstOrDefault();

        /// <inheritdoc />
        public int NumberOfIOConnectorsToCreate
        {
            get
            {
                // Null when no shared I-device object can be built from the submodule, which drops
                // through to the redundancy rule.
                var isd = DomainObjectFactorySID.FromInterfaceSubmodule(m_InterfaceSubmodule);
                if (isd != null && isd.IsSharedIDeviceCapable)
                {
                    AttributeValue<uint> maxNumberOfAr = isd.PnIoMaxNumberOfAr;
                    // Example: PnIoMaxNumberOfAr 3 gives 3, 0 gives 1, and an unreadable attribute
                    // gives 2.
                    return maxNumberOfAr.IsOkay ? (int)Math.Max(maxNumberOfAr.Value, 1) : 2;
                }

                // Example: the system redundancy feature and the submodule attribute both true
                // give 2; otherwise 1.
                return IsRedundantConfigurationSupported() ? 2 : 1;
            }
        }

        /// <inheritdoc />
        public VirtualInterfaceBLAspect(IRepository repository, string id)
        {
            if (repository == null)
                throw new ArgumentNullException(nameof(repository));
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            m_InterfaceSubmodule = repository.GetObjectByID(id);
            ID = id;
        }

        #endregion

        #region Private methods

        private bool IsRedundantConfigurationSupported()
        {
            // The && short-circuits, so the submodule attribute is read only when the system-wide
            // check passes.
            return new Basics.SystemData.SystemRedundancy.SystemRedundancyFeatureChecks().IsSdrSystemRedundancySupported() &&
                   m_InterfaceSubmodule.GetConfigObject().AttributeAccess.GetAnyAttribute("PnIoRedundantConfigurationSupported", new AttributeAccessCode(), false);
        }

        private IEnumerable<ICoreObject> GetIOConnectors()
        {
            // The using statement disposes the collection, so ToList below copies the filtered
            // items before disposal and the result does not rely on the disposed collection.
            using (var coreObjectCollection = m_InterfaceSubmodule?.TryGetLinkedObjects(Model.DeviceItemData.DeviceItems, GetLinkedObjectsFlags.ConfiguredObjectsOnly))
            {
                if (coreObjectCollection != null)
                    return coreObjectCollection.Cast<ICoreObject>().Where(DeviceItemType.IsIOControllerConnector).Where(IsIoDeviceConnector).ToList();
            }

            // Reached for a null submodule or no linked objects, giving a count of 0 and a null
            // default ID.
            return Enumerable.Empty<ICoreObject>();
        }

        private bool IsIoDeviceConnector(ICoreObject deviceItem)
        {
            DeviceItemType deviceItemType = DeviceItemType.Get(deviceItem);
            // True only for IO controller device items that are not master system carriers, so
            // carriers are left out of the count.
            return deviceItemType.IOControllerDevice && !deviceItemType.MasterSystemCarrier;
        }

        #endregion
    }
}
