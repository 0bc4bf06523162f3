/*
 * Answers questions about IO device connectors and sync domains by following links in the object
 * model. It reports whether a connector is assigned to a master system, gives the owning device's
 * name, tells whether an assigned device's interface is in a sync domain, and finds the sync
 * domain of the assigned controller's interface. Both domain lookups read the Domains links of an
 * interface submodule and return the first domain whose PnDomainType is Sync. Domain collections
 * are disposed after use.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Automation.ObjectFrame;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SyncDomainAssignment
{
    internal class SyncDomainAssignmentHelper : ISyncDomainAssignmentHelper
    {
        public bool IsAssigned(ICoreObject ioConnector)
        {
            if (ioConnector == null)
            {
                throw new ArgumentNullException(nameof(ioConnector));
            }

            // The connector counts as assigned when its HeadModuleToMastersystem link is set.
            return ioConnector.GetLinkedObject(DeviceItemBaseData.HeadModuleToMastersystem) != null;
        }

        public string GetDeviceName(ICoreObject ioConnector)
        {
            if (ioConnector == null)
            {
                throw new ArgumentNullException(nameof(ioConnector));
            }

            // The name is read from the container linked from the connector's parent; a missing
            // attribute gives an empty string.
            CoreAttributeAccess.GetAttribute(ioConnector.GetParent().GetLinkedObject(BaseDeviceItemData.Container), "Name", "Siemens.Automation.ObjectFrame.ICoreAttributes", out string name, string.Empty, false);

            return name;
        }

        public bool IsIoDeviceAssignedAndInSyncDomain(ICoreObject ioConnector)
        {
            if (ioConnector == null)
            {
                throw new ArgumentNullException(nameof(ioConnector));
            }

            // An unassigned connector counts as consistent, so false comes only from an assigned
            // connector whose interface has no sync domain.
            if (!IsAssigned(ioConnector))
            {
                return true;
            }

            if (!IsInSyncDomain(ioConnector))
            {
                return false;
            }

            return true;
        }

        public ICoreObject GetIoControllerSyncDomain(ICoreObject ioConnector)
        {
            if (ioConnector == null)
            {
                throw new ArgumentNullException(nameof(ioConnector));
            }

            // Path: connector to master system to its master, then the parent interface submodule
            // and its Domains; the chain has no null checks, so the connector must be assigned.
            // The result is null when that interface has no sync domain.
            using (var domainList = ioConnector.GetLinkedObject(DeviceItemBaseData.HeadModuleToMastersystem)
                                               .GetLinkedObject(MastersystemData.Master)
                                               .GetParent()
                                               .GetLinkedObjects(DeviceItemBaseData.Domains))
            {
                return GetSyncDomain(domainList);
            }
        }

        private bool IsInSyncDomain(ICoreObject ioDeviceConnector)
        {
            // On the device side, the domains come from the connector's parent interface
            // submodule.
            using (var domainList = ioDeviceConnector.GetParent().GetLinkedObjects(DeviceItemBaseData.Domains))
            {
                return GetSyncDomain(domainList) != null;
            }
        }

        private ICoreObject GetSyncDomain(ICoreObjectCollection domainList)
        {
            if (domainList == null)
            {
                throw new ArgumentNullException(nameof(domainList));
            }

            ICoreObject syncDomain = null;

            // The first sync domain in collection order wins; an empty collection or one with no
            // sync domain gives null.
            foreach (ICoreObject domain in domainList)
            {
                if (IsSyncDomain(domain))
                {
                    syncDomain = domain;
                    break;
                }
            }

            return syncDomain;
        }

        private bool IsSyncDomain(ICoreObject domain)
        {
            // A domain without the attribute reads as Undefined, which is compared against Sync
            // like any other value.
            CoreAttributeAccess.GetAttribute(domain, "PnDomainType", "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", out byte domainType,
                              (byte)AttributeValues.PnDomainType.Undefined, true);

            return domainType == Convert.ToByte(AttributeValues.PnDomainType.Sync);
        }
    }
}
