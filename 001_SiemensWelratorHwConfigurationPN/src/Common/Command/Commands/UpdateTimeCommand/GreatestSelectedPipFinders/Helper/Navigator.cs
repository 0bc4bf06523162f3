/*
 * Navigates the device model for the update-time calculation: a station's logical elements, the
 * non-system addresses of modules and submodules, and the PROFIBUS stations behind an IE/PB link.
 * GetAssignedPBStations chains three steps, from the link's PROFIBUS interface to its master
 * system to its head modules. Each step passes a null on, so a missing link ends in an empty
 * sequence. Methods that return sequences return an empty one rather than null.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainModel.Configuration.Services.GUIOptimizing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using DeviceData = Siemens.Welrator.HwConfiguration.Model.DeviceData;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand.GreatestSelectedPipFinders.Helper
{
    internal class Navigator : INavigator
    {
        /// <summary>
        /// Subtype string that marks the PROFIBUS-side interface among a station's logical
        /// elements.
        /// </summary>
        private const string s_IepbProfibusInterfaceSubType = "Link.IePb.Interface.PB";

        public IEnumerable<ICoreObject> GetModules(ICoreObject station)
        {
            // A null station yields an empty sequence here, whereas GetAddressContainers and
            // GetAssignedPBStations throw on null input.
            return Get(station);

            IEnumerable<ICoreObject> Get(ICoreObject stationObject) =>
                stationObject
                ?.GetLinkedObjects(DeviceData.LogicalElements)
                ?.Cast<ICoreObject>()
                ?? Enumerable.Empty<ICoreObject>();
        }

        public IEnumerable<IPropertyContainer> GetAddressContainers(ICoreObject module)
        {
            if (module == null)
            {
                throw new ArgumentNullException(nameof(module));
            }

            IEnumerable<IPropertyContainer> addressContainers = null;
            DeviceItemType deviceItemType = DeviceItemType.Get(module);

            // Only modules and submodules contribute addresses; any other device item gives an
            // empty sequence. Addresses with IoType.System are dropped.
            if (deviceItemType.Submodule || deviceItemType.Module)
            {
                addressContainers = Basics.Utilities.Addresses.AddressUtility
                    .GetAllAddresses(module)
                    ?.Where(a => a.GetIoType() != IoType.System);
            }

            return addressContainers ?? Enumerable.Empty<IPropertyContainer>();
        }

        public IEnumerable<ICoreObject> GetAssignedPBStations(ICoreObject station)
        {
            if (station == null)
            {
                throw new ArgumentNullException(nameof(station));
            }

            // If the station has no such interface, the null flows through GetMasterSystem and
            // GetAssignedHeadmodules and gives an empty result.
            var profibusInterface = GetIepbProfibusInterface(station);
            var masterSystem = GetMasterSystem(profibusInterface);
            var headModules = GetAssignedHeadmodules(masterSystem);

            // Each head module is mapped to the object it links to as its logical container.
            return headModules?
                .Select(hm => hm.GetLinkedObject(BaseDeviceItemData.LogicalContainer))
                ?? Enumerable.Empty<ICoreObject>();
        }

        public ICoreObject GetMasterSystem(ICoreObject interfaceSubmodule)
        {
            return
                interfaceSubmodule
                ?.GetLinkedObject(DeviceItemData.MasterToMastersystem, GetLinkedObjectsFlags.OnlyUseLinkedObjectsIfNeeded);
        }

        public IEnumerable<ICoreObject> GetAssignedHeadmodules(ICoreObject masterSystem)
        {
            IEnumerable<ICoreObject> headModules;

            // ToList forces enumeration inside the using block, before the collection is disposed.
            using (var headModuleCollection =
                masterSystem?.GetLinkedObjects(MastersystemData.HeadModules, GetLinkedObjectsFlags.OnlyUseLinkedObjectsIfNeeded))
            {
                headModules = headModuleCollection
                    ?.Cast<ICoreObject>()
                    .ToList();
                
                headModules = headModules ?? Enumerable.Empty<ICoreObject>();
            }

            return headModules;
        }
        
        private ICoreObject GetIepbProfibusInterface(ICoreObject station)
        {
            // Unlike GetModules, this does not guard against a null station; GetAssignedPBStations
            // checks the station before calling.
            ICoreObjectCollection els = station.GetLinkedObjects(DeviceData.LogicalElements);

            if (els == null)
            {
                return null;
            }

            // The first element whose subtype matches is used; if none matches, null is returned.
            return els.Cast<ICoreObject>()
                .FirstOrDefault(e => Equals(PnIsochronUtilities.GetSubType(e), s_IepbProfibusInterfaceSubType));
        }
    }
}
