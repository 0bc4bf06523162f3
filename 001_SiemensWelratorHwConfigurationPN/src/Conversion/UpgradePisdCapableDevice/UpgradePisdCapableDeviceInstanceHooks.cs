/*
 * Per-object hooks used while a project is converted. ConvertPreCheck succeeds only when no core
 * object in the working context has a config object yet. Convert migrates the old connectors of an
 * interface submodule and, unless the submodule sits at the parking place, links the device items
 * assigned to the IO device to one connector over the second AR relation. The Fix methods patch
 * expando attributes on head modules and their device items and remove legacy AR links from dummy
 * ports. FixPnIoIntegratedSharedDeviceCapableFlag queues a request that the phase hooks later
 * handle under the same request-type name.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using SharedIoAssignment = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.SharedIoAssignment;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.HwConfiguration.IODeviceModule.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.UpgradePisdCapableDevice
{
    internal static class UpgradePisdCapableDeviceInstanceHooks
    {
        public static bool ConvertPreCheck(ICoreObject coreObject, out ICoreObject[] coreObjectsWithBusinessLogic)
        {
            coreObjectsWithBusinessLogic = Array.Empty<ICoreObject>();
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            // Every core object in the whole context is scanned, not only the objects below
            // coreObject; ToArray drains the lazy query so that its collection is disposed before
            // filtering.
            var allCoreObjects = AllCoreObjects(coreObject).ToArray();
            coreObjectsWithBusinessLogic = allCoreObjects.Where(a => a.GetExistingConfigObject() != null).ToArray();
            // True means no object has business logic attached yet; on false the out array lists
            // the objects that do.
            return coreObjectsWithBusinessLogic.Length == 0;
        }

        public static void Convert(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            try
            {
                // Runs first so that AddDeviceItemToAssignedArRelations picks its connector from
                // the already converted set.
                UpgradePisdCapableDeviceHelper.ConvertOldConnectors(interfaceSubmodule);
            }
            catch (InvalidOperationException ex)
            {
                // Only the message is carried into the hook failure; the original exception is not
                // attached as an inner exception.
                throw new ConversionHookFailedException(ex.Message);
            }

            // Items at the parking place get no AR links. An InvalidOperationException thrown by
            // the connector lookup in AddDeviceItemToAssignedArRelations is not wrapped like the
            // one above.
            if (!IsOnParkingPlace(interfaceSubmodule))
            {
                AddDeviceItemToAssignedArRelations(interfaceSubmodule);
            }
        }

        public static bool IsOnParkingPlace(ICoreObject deviceItem)
        {
            return deviceItem.IsAtParkingPlace();
        }

        /// <summary>
        /// Returns false when the head module is null, when it has no expando metadata or when no
        /// request collector exists; returns true when there is nothing to fix or when the request
        /// was queued.
        /// </summary>
        public static bool FixPnIoIntegratedSharedDeviceCapableFlag([NotNullWhen(true)] ICoreObject? headmodule)
        {
            if (headmodule == null)
            {
                return false;
            }

            var attInfo = headmodule.Persistence?.Meta?.GetAttributeSet("Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData");
            if (attInfo == null)
            {
                return false;
            }

            var attSet = (IGenericAttributeSet)headmodule.GetAttributeSet(attInfo, GenericInterfaceMode.GenericOnly, GenericAccessMode.MandatoryMode);
            // A missing attribute set or a missing attribute means there is nothing to fix, and
            // that counts as success.
            if (attSet == null || attSet.GetAttribute("PnIoIntegratedSharedDeviceCapable") == null)
            {
                return true;
            }

            // The value is written before the collector is looked up, so a false return caused by
            // a missing collector still leaves the attribute set to true.
            attSet.SetAttribute("PnIoIntegratedSharedDeviceCapable", true);
            var collector = headmodule.GetWorkingContext().DlcResolver.Get<IRequestCollector>();
            if (collector == null)
            {
                return false;
            }

            // This request name matches a case in UpgradePisdCapableDevicePhaseHooks.Convert. That
            // case later removes the attribute from the head module's config object when the
            // attribute is persistent.
            collector.AddRequest("UpgradeToPisdCapableDevice_FixPnIoIntegratedSharedDeviceCapableFlag", headmodule, string.Empty);
            return true;
        }

        public static bool FixSharedIoAssignmentAttribute(ICoreObject? headmodule)
        {
            if (headmodule == null)
            {
                return false;
            }

            var headmoduleSubtype = Subtype.Get(headmodule);
            // Only GSD or GSDML head modules are processed; every other head module returns true
            // without any change.
            if (!headmoduleSubtype.GSD && !headmoduleSubtype.GSDML)
            {
                return true;
            }

            var device = headmodule.GetDevice();
            using (var logicalElements = device.GetLinkedObjects(
                       Siemens.Automation.DomainModel.HWObjectData.LogicalElements,
                       GetLinkedObjectsFlags.Physical))
            {
                foreach (ICoreObject item in logicalElements)
                {
                    // This check can itself write a SharedIoAssignment attribute, so an item may
                    // be changed even when IsSharedDeviceCapable already exists on it.
                    if (IsSharedIoAssignmentSetOrNeedsToBeSet(item))
                    {
                        // IsSharedDeviceCapable is added as true only when reading it does not
                        // succeed; an existing value, even false, is kept.
                        if (CoreAttributeAccess.GetAttribute<bool>(item, "IsSharedDeviceCapable", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out bool _, true, true) != CoreAttributeAccess.AccessCode.SUCCESS)
                        {
                            CoreAttributeAccess.AddAttribute<bool>(item, "IsSharedDeviceCapable", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", true, true);
                        }
                    }
                }
            }

            return true;
        }

        public static void FixRelationOnDummyPort(ICoreObject interfaceSubmodule)
        {
            var portModules = interfaceSubmodule.GetPortModulesCore();
            if (portModules == null || portModules.Count == 0)
            {
                return;
            }

            foreach (ICoreObject portModule in portModules)
            {
                var sharedAccessInfo = portModule.GetSharedAccessInfo();
                // Only a dummy port that still has the legacy AR link but no shared assignment
                // value loses that link, and the link removed is the one to the connector reached
                // over the legacy relation.
                if (UpgradePisdCapableDeviceHelper.IsDummyPort(portModule)
                    && !sharedAccessInfo.HasSharedAssignmentValue
                    && sharedAccessInfo.HasDeviceItemToAssignedArRelationLegacy)
                {
                    portModule.RemoveLink(DeviceItemData.DeviceItemToAssignedAr, sharedAccessInfo.AssignedIODeviceConnectorViaLegacyArRelation);
                }
            }
        }

        [ExcludeFromCodeCoverage]
        internal static void GetConnectorsHavingLegacyArRelation(
            ICoreObject interfaceSubmodule,
            out IDictionary<ICoreObject, IList<ICoreObject>> deviceItemsOfConnector)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            // Connectors without linked items are left out, so every entry holds at least one
            // device item.
            deviceItemsOfConnector = new Dictionary<ICoreObject, IList<ICoreObject>>();
            foreach (var conn in interfaceSubmodule.GetIODevices())
            {
                var connection = new KeyValuePair<ICoreObject, IList<ICoreObject>>(
                    conn,
                    new List<ICoreObject>());
                using (var linkedObjects = conn.GetLinkedObjects(
                           IODeviceModuleData.ArToAssignedDeviceItems,
                           GetLinkedObjectsFlags.Physical))
                {
                    if (linkedObjects != null && linkedObjects.Count > 0)
                    {
                        foreach (ICoreObject item in linkedObjects)
                        {
                            connection.Value.Add(item);
                        }

                        deviceItemsOfConnector.Add(connection);
                    }
                }
            }
        }

        [ExcludeFromCodeCoverage]
        internal static void UpgradeConnectorsToNewArlinkPair(
            IDictionary<ICoreObject, IList<ICoreObject>> deviceItemsOfConnector)
        {
            if (deviceItemsOfConnector == null)
            {
                throw new ArgumentNullException(nameof(deviceItemsOfConnector));
            }

            // Each connector's items move from the first AR relation to the second. The removal
            // comes first, and the add uses the same snapshot array, so both calls cover exactly
            // the same items.
            foreach (var pair in deviceItemsOfConnector)
            {
                // Empty lists are skipped; GetConnectorsHavingLegacyArRelation never produces
                // them, so this matters only for dictionaries built elsewhere.
                if (pair.Value.Count != 0)
                {
                    ICoreObject connector = pair.Key;
                    ICoreObject[] connected = pair.Value.ToArray();
                    connector.RemoveLinks(
                        IODeviceModuleData.ArToAssignedDeviceItems,
                        connected);
                    connector.AddLinks(
                        IODeviceModuleData.ArToAssignedDeviceItemsTwo,
                        connected);
                }
            }
        }

        private static IEnumerable<ICoreObject> AllCoreObjects(ICoreObject startingCoreObject)
        {
            // The query selects every object derived from CoreObject in the context; null entries
            // in the collection are dropped before they are yielded.
            var query = startingCoreObject.Context.CreateQuery(
                "USING Siemens.Automation.ObjectFrame SELECT OBJECTS FROM DERIVED(CoreObject)");

            using (var coreObjects = startingCoreObject.Context.GetCoreObjectCollection(
                       query,
                       CollectionFlag.Default))
            {
                if (coreObjects != null)
                {
                    foreach (ICoreObject coreObject in coreObjects)
                    {
                        if (coreObject != null)
                        {
                            yield return coreObject;
                        }
                    }
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private static void AddDeviceItemToAssignedArRelations(ICoreObject interfaceSubmodule)
        {
            // First throws InvalidOperationException when every connector is ES-only. Otherwise
            // the first connector that is not ES-only becomes the single AR target for all items.
            var anyConnector = UpgradePisdCapableDeviceHelper.GetAllConnectors(interfaceSubmodule).First(a => !a.IsEsObjectOnly());
            // When that connector has no master system, no links are created at all.
            if (anyConnector.GetMastersystemFromIODevice() == null)
            {
                return;
            }

            var device = interfaceSubmodule.GetDevice();
            using (var logicalElements = device.GetLinkedObjects(Siemens.Automation.DomainModel.HWObjectData.LogicalElements, GetLinkedObjectsFlags.Physical))
            {
                // The candidates are submodules, ports and modules that have no real submodule.
                foreach (var deviceItem in logicalElements.Cast<ICoreObject>().Where(item => item.IsSubModule() || item.IsPort() || IsModuleWithoutSubmodule(item)))
                {
                    var sharedAccessInfo = deviceItem.GetSharedAccessInfo();
                    // Only items whose shared assignment is IoDevice are linked; items with no
                    // value or with another value are left alone.
                    if (sharedAccessInfo.HasSharedAssignmentValue && sharedAccessInfo.AssignmentValue == SharedIoAssignment.IoDevice)
                    {
                        deviceItem.AddLink(DeviceItemBaseData.DeviceItemToAssignedArTwo, anyConnector);
                    }
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private static bool IsModuleWithoutSubmodule(ICoreObject module)
        {
            if (!module.IsModule())
            {
                return false;
            }

            using (var elements = module.GetLinkedObjects(DeviceItemData.Elements))
            {
                // ES-only submodules are ignored, so a module whose only submodules are ES-only
                // counts as a module without submodules.
                return !elements.ToArray().Any(item => item.IsSubModule() && !item.IsEsObjectOnly());
            }
        }

        [ExcludeFromCodeCoverage]
        private static bool IsSharedIoAssignmentSetOrNeedsToBeSet(ICoreObject module)
        {
            var subtype = DeviceItemType.Get(module);
            // Submodules and sub-submodules are judged by their own value, and modules are judged
            // by their submodules; every other device-item type returns false.
            if (subtype.Submodule || subtype.SubSubmodule)
            {
                var sharedAccessInfo = module.GetSharedAccessInfo();
                if (sharedAccessInfo.HasSharedAssignmentValue)
                {
                    return true;
                }

                if (!sharedAccessInfo.HasSharedAssignmentValue && TryFixSharedIoAssignment(module))
                {
                    return true;
                }
            }
            else if (subtype.Module)
            {
                // Returns at the first submodule that has a value or receives one, so the
                // remaining submodules of the same module are neither visited nor fixed.
                foreach (var submodule in module.GetSubmodules(false))
                {
                    var accessInfo = submodule.GetSharedAccessInfo();
                    if (accessInfo.HasSharedAssignmentValue)
                    {
                        return true;
                    }

                    if (!accessInfo.HasSharedAssignmentValue && TryFixSharedIoAssignment(submodule))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        [ExcludeFromCodeCoverage]
        private static bool TryFixSharedIoAssignment(ICoreObject item)
        {
            // Items without IConfigBaseData or without AdditionalInfos are never fixed.
            if (item.GetAttributeSet(typeof(IConfigBaseData)) is IConfigBaseData dataModelBase)
            {
                var attributes = dataModelBase.AdditionalInfos;
                if (attributes != null)
                {
                    // Example: a CreatedByVersion of 1200.0.3 parses to Major 1200 and Minor 0, so
                    // the item is fixed. A value of 1200.1 is not fixed, and neither is a bare
                    // 1200, which Version.TryParse rejects. Dummy ports are never fixed.
                    if (!UpgradePisdCapableDeviceHelper.IsDummyPort(item) && Version.TryParse(new CompositeAttributeMap(attributes)["CreatedByVersion"].Value, out var createdByVersion) && createdByVersion.Major == 1200 && createdByVersion.Minor == 0)
                    {
                        // Writes IoDevice as the assignment; returning true makes the caller treat
                        // the item as one that needs IsSharedDeviceCapable.
                        CoreAttributeAccess.AddAttribute<uint>(item, "SharedIoAssignment", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", (uint)SharedIoAssignment.IoDevice, false);
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
