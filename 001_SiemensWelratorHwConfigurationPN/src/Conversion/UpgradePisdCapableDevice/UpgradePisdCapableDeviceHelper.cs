/*
 * Converts the connectors (IO-device objects) of an interface submodule when a device is upgraded
 * to or downgraded from being PISD-capable. ConvertOldConnectors drives the upgrade: for each
 * existing connector it creates a replacement, copies attributes with DoCopyAttributes, re-owns
 * address managers with MoveAddressManagerNg, moves the remaining relations with DoMoveLinks,
 * deletes the old object and finally normalises the EsObjectOnly feature bit across all
 * connectors. Attribute copying walks every attribute set of the source type and adjusts the
 * LAddressCapabilities expando according to the exchange mode. Further predicates classify objects
 * as shared-capable, PISD connectors, dummy ports, or GSD headmodules on the parking place that
 * still need conversion. The class holds no mutable state; every effect goes through the object
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Exchange;
using IConfigObject = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject;
using PisdHelperLocalIDeviceSid = Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using PisdHelperLocalIODeviceSid = Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using IODeviceCreatorService = Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.IODeviceConversion.IODeviceCreatorService;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.UpgradePisdCapableDevice
{
    /// <summary>
    /// Helper class for the upgrade and downgrade of a PISD-capable device. <br/>
    /// </summary>
    internal static class UpgradePisdCapableDeviceHelper
    {
        /// <summary>
        /// Lookup flags passed to GetLinkedObjects whenever address managers are read, both for the
        /// back-pointers in DoMoveLinks and for the owned managers in MoveAddressManagerNg, so both
        /// places query these relations the same way.
        /// </summary>
        private const GetLinkedObjectsFlags AddressManagerLookupFlags = (GetLinkedObjectsFlags)32;

        /// <summary>
        /// Flag that SetExpandoAttribute ORs into LAddressCapabilities on upgrade and toggles out
        /// on downgrade; it is always handled as a single bit of that flags value.
        /// </summary>
        private const AttributeValues.LAddressCapabilities PisdLAddressCapability = (AttributeValues.LAddressCapabilities)4L;

        /// <summary>
        /// Working-context environment value that IsInsideLibrary compares against; a headmodule
        /// whose context reports this value is treated as lying inside a library.
        /// </summary>
        private const Siemens.Automation.Basics.WorkingContextEnvironment LibraryEnvironment =
            (Siemens.Automation.Basics.WorkingContextEnvironment)5;

        #region IMPL

        /// <summary>
        /// Returns both shared-capability flags as a named tuple, taken from the shared-access info
        /// of the submodule's domain-object view, so callers get the IO-device and I-device answers
        /// in one lookup.
        /// </summary>
        public static (bool BelongsToIntegratedSharedCapableIODevice, bool BelongsToIntegratedSharedCapableIDevice) IsSharedCapable(
            ICoreObject interfaceSubmodule)
        {
            var casted = PisdHelperLocalIDeviceSid.DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule);
            // The factory yields null when the core object cannot be viewed as an interface
            // submodule; this is reported as an argument error rather than returning two false
            // flags.
            if (casted == null)
            {
                throw new ArgumentException("Must be an InterfaceSubmodule", nameof(interfaceSubmodule));
            }

            var info = IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(casted);

            return (info.BelongsToIntegratedSharedCapableIODevice, info.BelongsToIntegratedSharedCapableIDevice);
        }

        /// <summary>
        /// Pure delegation, kept here so conversion code has a single place that asks whether a
        /// connector belongs to the shared model.
        /// </summary>
        public static bool IsPisdConnector(ICoreObject connector)
        {
            return IntegratedSharedIAndIoDeviceService.IsIoConnectorForSharedModel(connector);
        }
        
        /// <summary>
        /// Duplicate the attributes of a source object to a destination object. <br/>
        /// </summary>
        public static void DoCopyAttributes(ICoreObject source, ICoreObject destination,
            PisdExchangeService.ExchangeMode mode)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (destination == null)
            {
                throw new ArgumentNullException(nameof(destination));
            }

            // Source and destination types are read once; the destination type is needed to
            // resolve each attribute set by full name and to check per-attribute writability.
            var currentSourceObjType = source.GetObjectType();
            var currentDestinationObjType = destination.GetObjectType();
            // Attribute names in the IConfigBaseData set that are never copied, so the destination
            // keeps its own type name and type version; the key is the attribute set name, the
            // value the names to skip inside it.
            var attributesToSkip = new Dictionary<string, HashSet<string>>
            {
                {"IConfigBaseData", new HashSet<string>{"ConfigObjectTypeName", "ConfigObjectTypeVersion"}},
            };

          
            // Each attribute set of the source type is handled independently, so a set that is
            // empty or absent on the destination does not stop the others from being copied.
            foreach (IAttributeSetInfo currentAttributeSetSourceInfo in  currentSourceObjType.AttributeSets)
            {
                CopyAttributeSet(source, destination, 
                    attributesToSkip, currentAttributeSetSourceInfo, currentDestinationObjType, mode);
            }
        }

        /// <summary>
        /// Move links from one object to another. <br/>
        /// </summary>
        public static void DoMoveLinks(ICoreObject oldConnector, ICoreObject newConnector)
        {
            if (oldConnector == null)
            {
                throw new ArgumentNullException(nameof(oldConnector));
            }

            if (newConnector == null)
            {
                throw new ArgumentNullException(nameof(newConnector));
            }
            
            // Walks every relation declared on the old connector's type, so the links that get
            // moved are the ones the source type defines, not the target's.
            foreach (IRelationInfo relations in oldConnector.GetObjectType().Relations)
            {
                // Abstract, parent and private relations and the Environment and InverseTarget
                // relations are left alone; they describe the object's own placement or
                // back-references that the object model manages itself.
                if (relations.IsAbstract || relations.IsParent || relations.IsPrivate
                                         || relations.Name.Equals("Environment")
                    || relations.Name.Equals("InverseTarget"))
                {
                    continue;
                }

                // Address managers point back at the connector through their RegisteredDeviceItems
                // list, so instead of moving the relation the old connector is swapped for the new
                // one inside each manager's list.
                if (relations.Name.Equals("AddressManagers"))
                {
                    // Null entries are filtered out because the lookup may return empty slots.
                    var allBackPointers = oldConnector.GetLinkedObjects(relations.Id, AddressManagerLookupFlags)
                                                      .Cast<ICoreObject>()
                                                      .Where(a => a != null);
                    foreach (ICoreObject backPointer in allBackPointers)
                    {
                        using (var col =
                            backPointer.GetLinkedObjects(AddressManagerData.RegisteredDeviceItems))
                        {
                            // Replacing the entry at its index keeps the connector at the same
                            // position in the manager's registration list; a manager that does not
                            // list the old connector is left unchanged.
                            var index = col.IndexOf(oldConnector);
                            if (index >= 0)
                            {
                                ((System.Collections.IList)col)[index] = newConnector;
                            }
                        }
                    }
                    continue;
                }

                // Only relations that actually hold objects are handed to CopyLinksGeneric, so
                // empty relations cost nothing and are never touched on the new connector.
                using (var objs = oldConnector.GetLinkedObjects(relations.Id))
                    if (objs.Count > 0)
                    {
                        CopyLinksGeneric(oldConnector, newConnector, relations, objs);
                    }
            }
        }

        public static bool IsEsObjectOnly(this ICoreObject submodule)
        {
            // Reads the EsObjectOnly flag from the decoded DeviceItemFeatures of the object.
            return DeviceItemFeature.Get(submodule)
                                    .EsObjectOnly;
        }

        public static void EnsureEsObjectOnly(ICoreObject connector, bool newValue)
        {
            if (connector == null)
            {
                throw new ArgumentNullException(nameof(connector));
            }

            // Writing only when the current value differs keeps the call idempotent, so repeated
            // normalisation causes no changes to the attribute.
            if (IsEsObjectOnly(connector) == newValue)
            {
                return;
            }

            if (newValue)
            {
                SetEsObjectOnly(connector);
            }
            else
            {
                ClearEsObjectOnly(connector);
            }
        }
        
        /// <summary>
        /// Sets the EsObjectOnly bit so that the connectors end up with a consistent state, based
        /// on which of them are assigned to a mastersystem; exactly one or two connectors are
        /// accepted.
        /// </summary>
        public static void EnsureCorrectEsObjectOnly(ICoreObject[] allConnectors)
        {
            if (allConnectors.Length < 1 || allConnectors.Length > 2)
            {
                throw new InvalidOperationException("Wrong connector cardinality");
            }

            // A connector counts as assigned when a mastersystem can be reached from it as an IO
            // device.
            ICoreObject[] assignedConnectors =
                allConnectors.Where(a => NavigationUtilities.GetMastersystemFromIODevice(a) != null)
                    .ToArray();

            // With no assigned connector the first one in the array becomes the regular object and
            // every further one is marked EsObjectOnly; for example, with two dangling connectors
            // the first gets false and the second true.
            if (assignedConnectors.Length == 0)
            {
                EnsureEsObjectOnly(allConnectors[0], false);
                foreach (var connector in allConnectors.Skip(1))
                {
                    EnsureEsObjectOnly(connector, true);
                }

                return;
            }

            // With exactly one assigned connector that one is cleared and the other, unassigned
            // connector is marked EsObjectOnly, regardless of array order.
            if (assignedConnectors.Length == 1)
            {
                EnsureEsObjectOnly(assignedConnectors[0], false);
                var removed = allConnectors.Except(assignedConnectors);
                foreach (var connector in removed)
                {
                    EnsureEsObjectOnly(connector, true);
                }

                return;
            }

            if (assignedConnectors.Length != 2)
            {
                return;
            }

            // Two assigned connectors on different stations both stay regular objects.
            if (IsAssignedToDifferentStations(assignedConnectors[0], assignedConnectors[1]))
            {
                foreach (ICoreObject connector in assignedConnectors)
                {
                    EnsureEsObjectOnly(connector, false);
                }
            }
            else
            {
                // When both are assigned to the same station, the one whose mastersystem target is
                // the redundant primary gets false and the other gets true, so only the primary
                // side remains a regular object.
                foreach (var targetObject in assignedConnectors)
                {
                    var newValue = !HSystemBasics.IsRedundantPrimary(
                        NavigationUtilities.GetMastersystemFromIODevice(targetObject)
                                           .GetTarget());
                    EnsureEsObjectOnly(targetObject, newValue);
                }
            }
        }

        /// <summary>
        /// Compares the stations reached from the two connectors by object Id.
        /// </summary>
        public static bool IsAssignedToDifferentStations(ICoreObject connector1, ICoreObject connector2)
        {
            if (connector1 == null)
            {
                throw new ArgumentNullException(nameof(connector1));
            }

            if (connector2 == null)
            {
                throw new ArgumentNullException(nameof(connector2));
            }

            ICoreObject assignedStation1 = IntegratedSharedIAndIoDeviceService.GetAssignedStationFromConnector(connector1);
            ICoreObject assignedStation2 = IntegratedSharedIAndIoDeviceService.GetAssignedStationFromConnector(connector2);

            // If either connector has no assigned station the answer is false, so dangling
            // connectors are never reported as being on different stations.
            if (assignedStation1 == null || assignedStation2 == null)
            {
                return false;
            }
        
            return assignedStation1.Id != assignedStation2.Id;
        }

        /// <summary>
        /// Both overloads return the IO devices (connectors) below an interface submodule, one for
        /// core objects and one for config objects.
        /// </summary>
        public static List<ICoreObject> GetAllConnectors(ICoreObject interfaceSubmodule)
        {
            return NavigationUtilities.GetIODevices(interfaceSubmodule);
        }

        public static List<IConfigObject> GetAllConnectors(IConfigObject interfaceSubmodule)
        {
            return NavigationUtilities.GetIODevices(interfaceSubmodule);
        }

        /// <summary>
        /// Also creates connectors without RT-capable assets (interface submodule ...). <br/>
        /// </summary>
        /// <param name="defaultConnector">
        /// Only used to copy the default attribute "IsEsObjectOnly". After initialisation you should care for correct value. <br/>
        /// </param>
        public static ICoreObject CreateIoDevice(ICoreObject interfaceSubmodule, ICoreObject defaultConnector)
        {
            // Builds an IO-device creator for the submodule using its HWCN basics facade and hands
            // it the default connector, from which the new device takes its initial values.
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            if (defaultConnector == null)
            {
                throw new ArgumentNullException(nameof(defaultConnector));
            }

            var creator = new IODeviceCreatorService(interfaceSubmodule.LoadHwcnBasicsFacadeDlc(),
                interfaceSubmodule, null);

            return creator.CreateIODevice(defaultConnector);
        }

        /// <summary>
        /// Convert OldConnectors -> NewConnectors of a device that is already PISD-capable. <see cref="CreateIoDevice"/>. <br/>
        /// </summary>
        public static void ConvertOldConnectors(ICoreObject interfaceSubmodule)
        {
            // Replaces every connector of a submodule with a freshly created one that carries the
            // old attributes, address managers and links, then deletes the old connector.
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            // The connector list is taken before the loop, so connectors created inside the loop
            // are not visited again.
            var oldConnectors = GetAllConnectors(interfaceSubmodule);
            // The connector returned here serves as the default template for CreateIoDevice; it is
            // tracked so that once it is replaced the new device is used as the template from then
            // on.
            var newConnector = NavigationUtilities.GetIODevice(interfaceSubmodule, null);
            foreach (var connector in oldConnectors)
            {
                var newDevice = CreateIoDevice(interfaceSubmodule, newConnector);
                if (newDevice == null)
                {
                    throw new InvalidOperationException("Can't create the new IO-Connector while converting the old one");
                }

                // The old template is deleted later in this iteration, so the reference is moved
                // to its replacement before that happens.
                if (connector == newConnector)
                {
                    newConnector = newDevice;
                }

                // Upgrade mode makes SetExpandoAttribute add the PISD flag to LAddressCapabilities
                // on the new device.
                DoCopyAttributes(connector, newDevice, PisdExchangeService.ExchangeMode.Upgrade);
                // Address managers are re-owned before DoMoveLinks runs, because DoMoveLinks
                // relies on the managers' registration lists and skips the AddressManagers
                // relation as a normal link.
                MoveAddressManagerNg(connector, newDevice);

                // A null mastersystem means the old connector was dangling; in that case the new
                // device is left without a mastersystem link.
                var sourceMastersystem = NavigationUtilities.GetMastersystemFromIODevice(connector);
                // somehow of a hack to find out if the ioDevice was dangling (not connected to a mastersystem)
                if (sourceMastersystem != null)
                {
                    newDevice.AddLink(DeviceItemData.HeadModuleToMastersystem, sourceMastersystem);

                }
                // The mastersystem relations are captured after the new device is linked but
                // before links are moved and the old connector deleted, and they are restored only
                // after the delete.
                MastersystemRelationsBackup relationsBackup = MastersystemRelationsBackup.FromIoDevice(connector);

                DoMoveLinks(connector, newDevice);

                connector.Delete();
                relationsBackup.Restore();
            }

            // The connector set is read again after conversion so the EsObjectOnly normalisation
            // sees the new devices; it throws if the count is not one or two.
            EnsureCorrectEsObjectOnly(GetAllConnectors(interfaceSubmodule)
                                          .ToArray());
        }

        /// <summary>
        /// Transfers ownership of the source connector's address managers to the target connector.
        /// </summary>
        public static void MoveAddressManagerNg(ICoreObject sourceConnector, ICoreObject targetConnector)
        {
            if (sourceConnector == null)
            {
                throw new ArgumentNullException(nameof(sourceConnector));
            }

            if (targetConnector == null)
            {
                throw new ArgumentNullException(nameof(targetConnector));
            }
            
            // Removes the conditionally created AddressManager
            using (var managers =
                targetConnector.GetLinkedObjects(DeviceItemBaseData.OwnedAddressManagers, AddressManagerLookupFlags))
                if (managers != null && managers.Count > 0)
                {
                    // Any managers the target already owns are deleted first; doing this after the
                    // transfer would also delete the managers just moved over.
                    foreach (ICoreObject manager in managers)
                    {
                        manager.Delete();
                    }
                }

            using (var managers =
                sourceConnector.GetLinkedObjects(DeviceItemBaseData.OwnedAddressManagers, AddressManagerLookupFlags))
                if (managers != null && managers.Count > 0)
                {
                    // Each manager's owner link is switched from the source to the target, so the
                    // managers move to the target rather than being copied.
                    foreach (ICoreObject manager in managers)
                    {
                        manager.RemoveLink(AddressManagerV2Data.AddressManagerOwners, sourceConnector);
                        manager.AddLink(AddressManagerV2Data.AddressManagerOwners, targetConnector);
                    }
                }
        }

        /// <summary>
        /// Returns true only when the ConfigObjectTypeName in IConfigBaseData can be read and
        /// contains "DummyPort"; any failed attribute access gives false.
        /// </summary>
        public static bool IsDummyPort(ICoreObject item)
        {
            string result;

            if (CoreAttributeAccess.GetAttribute(item, "ConfigObjectTypeName",
                      "Siemens.Simatic.HwConfiguration.Model.IConfigBaseData",
                      out result) == CoreAttributeAccess.AccessCode.Ok &&
                result.Contains("DummyPort"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether a GSD-based headmodule on the parking place stems from an older version
        /// and has to be converted to a PISD-capable device. <br/>
        /// Headmodules inside a library are skipped. <br/>
        /// </summary>
        public static bool IsHeadmoduleFromV18GsdBasedOnParkplatz(
            ICoreObject headmodule, IConvertInfo info)
        {
            // Decides from the stored old type version, the subtype, the placement and the working
            // context whether a headmodule needs conversion.
            if (headmodule == null)
            {
                throw new ArgumentNullException(nameof(headmodule));
            }
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // The version is the one recorded for the headmodule's type before conversion.
            Version oldVersion = info.GetOldVersion(headmodule.GetObjectType());

            const string oldPsmMinVersionString = "5.0.0.10";
            const string newPsmMinVersionString = "5.0.0.14";

            Version minVersion = new Version(oldPsmMinVersionString);
            Version maxVersion = new Version(newPsmMinVersionString);

            if (oldVersion < minVersion || oldVersion >= maxVersion)
            {
                return false;
            }

            #region INTERNAL    
            Subtype deviceType = Subtype.Get(headmodule);

            // Let's check typical GSD-specific stuff is set
            bool isGSDType = deviceType.GSD || deviceType.GSDML;
            // Only GSD or GSDML subtypes qualify; other device types are never converted here.
            if (isGSDType == false)
            {
                return false;
            }
            
            if (!UpgradePisdCapableDeviceInstanceHooks.IsOnParkingPlace(headmodule))
            {
                return false;
            }
            
            // Skip devices from a library
            if (IsInsideLibrary(headmodule))
            {
                return false;
            }

            return true;

            #endregion
        }
        #endregion

        #region internal

        #region COPY_ATTRIBUTES_STUFF
        
        /// <summary>
        /// Copies one attribute set from source to destination; non-expando attributes are matched
        /// by index through the destination's set info, expando attributes by name.
        /// </summary>
        private static void CopyAttributeSet(ICoreObject source, ICoreObject destination,
            Dictionary<string, HashSet<string>> attributesToSkip, IAttributeSetInfo attributeSetInfo, IObjectTypeInfo destinationObjectType, PisdExchangeService.ExchangeMode mode)
        {
            HashSet<string> value = null;
            // value stays null when the set has no skip entry, and the null-conditional checks
            // further down then copy every attribute.
            attributesToSkip?.TryGetValue(attributeSetInfo.Name, out value);

            var currentAttributeSetSource = (IGenericAttributeSet)source.GetAttributeSet(attributeSetInfo,
                GenericInterfaceMode.ByName, GenericAccessMode.ReadOnly, true);
            // An empty source set returns before the destination is touched, so expandos on the
            // destination are not removed in that case.
            if (currentAttributeSetSource.AttributeCount == 0)
            {
                return;
            }

            var currentAttributeSetDestination = (IGenericAttributeSet)destination.GetAttributeSet(attributeSetInfo,
                GenericInterfaceMode.ByName, GenericAccessMode.ReadOnly, true);

            IAttributeSetInfo destinationAttributeSetInfo = null;
            // Expando sets have no fixed declaration on the destination type, so only regular sets
            // are resolved there by full name.
            if (!attributeSetInfo.IsExpando)
            {
                destinationAttributeSetInfo = destinationObjectType.AttributeSets[attributeSetInfo.FullName];
            }
            var enumerator = currentAttributeSetSource.GetEnumerator();
            var copiedExpandoAttributes = new HashSet<string>();
            while (enumerator.MoveNext())
            {
                if (value?.Contains(enumerator.Name) == true)
                {
                    // attributesToSkip
                    continue;
                }

                // Every expando attribute is written by name and remembered, so the clean-up pass
                // below knows which destination expandos to keep.
                if (currentAttributeSetDestination != null && attributeSetInfo.IsExpando)
                {
                    SetExpandoAttribute(currentAttributeSetDestination, enumerator, attributeSetInfo.Name, mode);
                    copiedExpandoAttributes.Add(enumerator.Name);
                    continue;
                }
                
                // Rest is "Regular attribute" -- no expandos
                if (destinationAttributeSetInfo == null || currentAttributeSetDestination == null ||
                    destinationAttributeSetInfo.Attributes[enumerator.Index].IsIntrinsic ||
                    !destinationAttributeSetInfo.Attributes[enumerator.Index].IsWritable ||
                    destinationAttributeSetInfo.Attributes[enumerator.Index].DataType.IsCoreObject)
                {
                    continue;
                }

                currentAttributeSetDestination.SetAttribute(enumerator.Index, enumerator.Value);
            }

            // After copying, the destination's expando set is reduced to the names copied from the
            // source; for example, with source {A, B} and destination {A, B, C}, C is removed.
            if (attributeSetInfo.IsExpando)
            {
                #region REMOVE IN UPGRADE CASE
                // Remove expando attributes of the destination that were not copied from the source
                if (copiedExpandoAttributes.Count < currentAttributeSetDestination?.AttributeCount)
                {
                    enumerator = currentAttributeSetDestination.GetEnumerator();
                    // The list is presized to the number of destination expandos that were not
                    // copied.
                    List<string> removeList = new List<string>(currentAttributeSetDestination.AttributeCount - copiedExpandoAttributes.Count);
                    while (enumerator.MoveNext())
                    {
                        if (copiedExpandoAttributes.Contains(enumerator.Name))
                        {
                            continue;
                        }
                        removeList.Add(enumerator.Name);
                    }

                    // Remove here as can't remove when iterating
                    removeList.ForEach(x => CoreAttributeAccess.RemoveAttribute(destination, x, attributeSetInfo.FullName));
                }
                #endregion
            }
        }


        /// <summary>
        /// Set singular Expando Attribute by name. <br/>
        ///
        /// - LAddressCapabilities is adapted to the exchange mode
        /// </summary>
        private static void SetExpandoAttribute(IGenericAttributeSet currentDestinationAttributeSet, IGenericAttributeSetEnumerator enumerator, string attributeSetName, PisdExchangeService.ExchangeMode mode)
        {
            // Only LAddressCapabilities in IPersistentExpandoData is transformed; every other
            // expando is copied unchanged.
            if (attributeSetName == "IPersistentExpandoData" && enumerator.Name == "LAddressCapabilities")
            {
                ulong value = (ulong)enumerator.Value;

                if (mode == PisdExchangeService.ExchangeMode.Upgrade)
                {
                    // On upgrade the PISD flag is ORed in when it is absent; for example, a value
                    // of 1 becomes 5.
                    if (FlagsEnumUtility.IsNot((AttributeValues.LAddressCapabilities)(long)value, PisdLAddressCapability))
                    {
                        value |= (ulong)PisdLAddressCapability;
                    }
                }
                else if (mode == PisdExchangeService.ExchangeMode.Downgrade)
                {
                    // On downgrade the flag is XORed out only after checking it is set, so the
                    // toggle always clears it; for example, 5 becomes 1. Other modes write the
                    // value unchanged.
                    if (FlagsEnumUtility.Is((AttributeValues.LAddressCapabilities)(long)value, PisdLAddressCapability))
                    {
                        value ^= (ulong)PisdLAddressCapability; 
                    }
                }

                currentDestinationAttributeSet.SetAttribute(enumerator.Name, value);
                return;
            }
            {
                // Default free-copy
                currentDestinationAttributeSet.SetAttribute(enumerator.Name, enumerator.Value);
            }
        }
        #endregion
        
        #region DEVICEITEM_FEATURES_STUFF
        /// <summary>
        /// Sets bit 16 of DeviceItemFeatures and leaves all other bits as they are; for example, 0
        /// becomes 65536.
        /// </summary>
        private static void SetEsObjectOnly(ICoreObject connector)
        {
            if (connector == null)
            {
                throw new ArgumentNullException(nameof(connector));
            }

            IGenericAttributeSet deviceItemData = (IGenericAttributeSet) connector.GetAttributeSet(typeof(IDeviceItemData), false);
            long longValue = (long) deviceItemData.GetAttribute("DeviceItemFeatures");
            deviceItemData.SetAttribute("DeviceItemFeatures", longValue | 1L << 16);
        }

        /// <summary>
        /// Clears bit 16 of DeviceItemFeatures and keeps all other bits; for example, 65537 becomes
        /// 1.
        /// </summary>
        private static void ClearEsObjectOnly(ICoreObject connector)
        {
            if (connector == null)
            {
                throw new ArgumentNullException(nameof(connector));
            }

            IGenericAttributeSet deviceItemData = (IGenericAttributeSet) connector.GetAttributeSet(typeof(IDeviceItemData), false);
            long longValue = (long)deviceItemData.GetAttribute("DeviceItemFeatures");
            deviceItemData.SetAttribute("DeviceItemFeatures", longValue & ~(1L << 16));
        }
        #endregion

        #region RELATIONS_STUFF
        /// <summary>
        /// Moves the objects of one relation from the old connector to the new one; fixed-index
        /// collections are rebuilt position by position, other collections are moved as sets.
        /// </summary>
        private static void CopyLinksGeneric(ICoreObject oldConnector, ICoreObject newConnector, IRelationInfo relationInfo,
            ICoreObjectCollection linkedObjectsOld)
        {
            using(var linkedObjectsNew = newConnector.GetLinkedObjects(relationInfo.Id))
            {
                // For fixed-index collections the positions of the linked objects matter, so the
                // new collection is filled slot by slot.
                if (linkedObjectsOld is IFixedIndexCollection)
                {
                    // The backup is the last non-null object in the old collection; it is used as
                    // a placeholder to reproduce null slots that come before it.
                    ICoreObject backup = null;
                    foreach (ICoreObject obj in linkedObjectsOld)
                    {
                        if (obj != null)
                            backup = obj;
                    }

                    int indexMax = linkedObjectsOld.Count;
                    for (int i = 0; i < indexMax; i++)
                    {
                        var linkedObject = linkedObjectsOld[i];
                        if (linkedObject == null)
                        {
                            // For a null slot the backup is added and at once removed at the
                            // returned index, reproducing the empty slot in the new collection.
                            if (backup != null)
                            {
                                int indexForDeletion = linkedObjectsNew.Add(backup);
                                linkedObjectsNew.RemoveAt(indexForDeletion);
                            }
                        }
                        else
                        {
                            linkedObjectsNew.Add(linkedObject);
                            // Once the backup itself has been placed it is no longer available, so
                            // null slots after it are not reproduced.
                            if (ReferenceEquals(linkedObject, backup))
                            {
                                backup = null;
                            }
                        }
                    }

                    // Every object now held by the new connector is removed from the old
                    // collection, so no object is linked from both connectors.
                    foreach (ICoreObject _ in linkedObjectsNew)
                    {
                        if (_ != null)
                            linkedObjectsOld.Remove(_);
                    }

                    return;
                }
      
                // The objects are copied into an array first, because removing links while
                // enumerating the live collection would change it.
                var objectsToMove = linkedObjectsOld.ToArray();
                foreach (var coreObject in objectsToMove)
                {
                    // Target, InverseTarget and Environment are kept on the old connector, since
                    // they belong to the object's own placement.
                    if (ExcludeDependentRelation(relationInfo.Id))
                    {
                        continue;
                    }

                    // Only source rm is handled
                    oldConnector.RemoveLink(relationInfo.Id, coreObject);
                }

                foreach (var coreObject in objectsToMove)
                {
                    // Objects already linked to the new connector are not added again, avoiding
                    // duplicate links.
                    if (linkedObjectsNew.Contains(coreObject))
                        continue;

                    newConnector.AddLink(relationInfo.Id, coreObject);
                }
            }
        }

        /// <summary>
        /// Relations that describe an object's placement and are therefore never unlinked from the
        /// old connector during a move.
        /// </summary>
        private static bool ExcludeDependentRelation(RelationId relationId)
        {
            return relationId == CoreObject.Target || 
                   relationId == CoreObject.InRelations.InverseTarget || 
                   relationId == CoreObject.Environment;
        }
        #endregion

        /// <summary>
        /// Reports whether the object's working context has the library environment;
        /// IsHeadmoduleFromV18GsdBasedOnParkplatz uses it to skip library content.
        /// </summary>
        private static bool IsInsideLibrary(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            return GeneralUtilities.GetWorkingContext(coreObject).WorkingContextEnvironment == LibraryEnvironment;
        }
        #endregion
    }
}
