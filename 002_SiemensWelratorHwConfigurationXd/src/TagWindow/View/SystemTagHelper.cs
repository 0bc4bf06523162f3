/*
 * Gathers static queries over linked configuration objects. They resolve L addresses through
 * loaded access services or a method called by name, and turn tag objects into their IBLTag
 * business logic. They collect hardware identifiers and constant tags by walking the links of
 * submodules, Asi subnets, masters and slaves, and they classify objects, context menu commands
 * and PNDriver setups. No state is kept, and several walks build on GetLAddress and GetBlTag.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System.Collections.Generic;
using System.Linq;
using IConfigObject = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
    internal static class SystemTagHelper
    {
        /// <summary>
        /// Get the L address from the core object
        /// </summary>
        /// <param name="coreObject">Core object</param>
        /// <param name="workingContext">Working context</param>
        /// <returns>L address</returns>
        internal static long GetLAddress(ICoreObject coreObject, IWorkingContext workingContext)
        {
            // Do not call the method with hard coded name, dependency!
            ILAddressCoreAccess lAddressCoreAccess = workingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Addresses.LAddressCoreAccess", true) as ILAddressCoreAccess;
            // -1 marks an unavailable service; GetAutoCreatedSubmodulesHardwareIds and
            // GetHwIdentifiersFromAsiCompactSlave add this value to their lists unchanged.
            if (lAddressCoreAccess == null)
            {
                return -1;
            }

            // The single object is wrapped in an array, and element 0 of the result is its main
            // address.
            return lAddressCoreAccess.GetMainLAddresses(new ICoreObject[] { coreObject })[0];
        }

        /// <summary>
        /// Gets the extended L-address of the core object
        /// </summary>
        /// <param name="coreObject">Core object</param>
        /// <param name="index">Index</param>
        /// <returns>Extended L-address</returns>
        internal static long GetLAddressExWithIndex(ICoreObject coreObject, int index)
        {
            // 0 is returned whenever no address is found: no method data, a failed call, a missing
            // or empty list, or an index past its end.
            long laddr = 0;
            Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject configObject = coreObject.GetConfigObject();
            IMethodData methodData = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            if (methodData != null)
            {
                // The addresses come from a method invoked by name through the config object's
                // base actions; a return value that is not a long array is ignored.
                methodData.Name = "LAddressGetAddressesEx";
                if (configObject.BaseActions.CallMethod(methodData))
                {
                    long[] addressList = methodData.ReturnValue as long[];
                    // Example: a returned list {100, 200} gives 200 for index 1 and 0 for index 2.
                    if (addressList != null && addressList.Length > 0 && index < addressList.Length)
                    {
                        laddr = addressList[index];
                    }
                }
            }

            return laddr;
        }

        /// <summary>
        /// Get the L address from the core object
        /// </summary>
        /// <param name="coreObject">Core object</param>
        /// <param name="scope">Tag scope</param>
        /// <param name="workingContext">Working context</param>
        /// <returns>L address</returns>
        internal static long GetLAddressScoped(ICoreObject coreObject, ICoreObject scope, IWorkingContext workingContext)
        {
            // Unlike GetLAddress, this service is taken from the resolver by interface type rather
            // than loaded by type name.
            IScopedLAddressCoreAccess lAddressCoreAccess = workingContext.DlcResolver.Get<IScopedLAddressCoreAccess>();
            if (lAddressCoreAccess == null)
            {
                return -1;
            }

            long laddr = lAddressCoreAccess.FindLAddress(coreObject, scope);
            // Zero and negative results are both turned into -1, so callers test for one value
            // only; e.g. FindLAddress returning 0 yields -1.
            if (laddr <= 0)
            {
                return -1;
            }

            return laddr;
        }

        /// <summary>
        /// Returns the business logic of a tag object.
        /// </summary>
        /// <param name="tagCoreObject">Core object</param>
        /// <returns>Business logic for a tag object</returns>
        internal static IBLTag GetBlTag(ICoreObject tagCoreObject)
        {
            // Objects that are not business logic connectors, or whose tag service logic is not an
            // IBLTag, give null.
            IBusinessLogicConnector businessLogicConnector = tagCoreObject as IBusinessLogicConnector;
            if (businessLogicConnector != null)
            {
                return businessLogicConnector.GetBusinessLogic("Siemens.Automation.DomainServices.TagService") as IBLTag;
            }

            return null;
        }

        /// <summary>
        /// With no linked device items, the object's own main L address is the only entry.
        /// Otherwise each item contributes its main L address, followed by any numeric ids listed
        /// in its AdditionalConstantTags attribute.
        /// </summary>
        internal static IList<long> GetAutoCreatedSubmodulesHardwareIds(ICoreObject coreObject)
        {
            IList<long> laddrs = new List<long>();
            // The union of the DeviceItems and Elements links decides which branch runs below.
            IList<ICoreObject> deviceItems = TagUtility.GetLinkedObjectsUnion(coreObject, Siemens.Welrator.HwConfiguration.Model.ConfigDeviceItemData.DeviceItems,
                Siemens.Welrator.HwConfiguration.Model.ConfigDeviceItemData.Elements);
            IWorkingContext iwc = TagUtility.GetWorkingContextFromCoreObject(coreObject);
            if (deviceItems.Count == 0)
            {
                laddrs.Add(GetLAddress(coreObject, iwc));
            }
            else
            {
                foreach (ICoreObject deviceItem in deviceItems)
                {
                    laddrs.Add(GetLAddress(deviceItem, iwc));
                    // fetch 3rdparty auto ioChannels
                    ILeanConfigObject leanConfigObject = TagUtility.GetLeanConfigObjectFromCoreObject(deviceItem);
                    AttributeAccessCode accessCode = new AttributeAccessCode();
                    // A failed access code, a null array or a zero length skips the item's extra
                    // ids, but its L address was already added.
                    IArrayAccess<string> propList = leanConfigObject.AttributeAccess.GetArrayAttribute<string>("AdditionalConstantTags", accessCode, null);
                    if (accessCode.IsOkay && propList != null && propList.Length > 0)
                    {
                        for (int index = 0; index < propList.Length; index++)
                        {
                            string omsItem = null;
                            propList.TryGetValue(index, out omsItem);
                            if (!string.IsNullOrEmpty(omsItem))
                            {
                                // An entry must split on commas into exactly three tokens whose
                                // trimmed third token parses as a long; e.g. "a,b, 42" adds 42,
                                // while "a,b" or "a,b,x" add nothing.
                                string[] omsToken = omsItem.Split(",".ToCharArray());
                                long l;
                                if (omsToken.Length == 3 && long.TryParse(omsToken[2].Trim(), out l))
                                {
                                    laddrs.Add(l);
                                }
                            }
                        }
                    }
                }
            }

            return laddrs;
        }

        /// <summary>
        /// Get whether the ContextMenuCommandId is usable in the XddBusinessLogic
        /// </summary>
        /// <param name="id">The ContextMenuCommandId</param>
        /// <returns>boolean value</returns>
        internal static bool IsUnusedContextMenuItem(ContextMenuCommandId id)
        {
            // True for ten commands: Align, Min, Max, Copy, Cut, NewGroup, RemoveFromGroup,
            // CopyName, Delete and Paste; every other id returns false.
            return (id == ContextMenuCommandId.Align) ||
                   (id == ContextMenuCommandId.Min) ||
                   (id == ContextMenuCommandId.Max) ||
                   (id == ContextMenuCommandId.Copy) ||
                   (id == ContextMenuCommandId.Cut) ||
                   (id == ContextMenuCommandId.NewGroup) ||
                   (id == ContextMenuCommandId.RemoveFromGroup) ||
                   (id == ContextMenuCommandId.CopyName) ||
                   (id == ContextMenuCommandId.Delete) ||
                   (id == ContextMenuCommandId.Paste);
        }

        private static bool IsNodeOrSubnetData(ICoreObject coreObject)
        {
            // IsUnPluggedArea uses this to keep nodes and subnets out of the unplugged check.
            return coreObject.IsTypeOf(Siemens.Welrator.HwConfiguration.Model.NodeData.FullName) || coreObject.IsTypeOf(Siemens.Welrator.HwConfiguration.Model.SubnetData.FullName);
        }

        internal static bool IsMasterSystem(Siemens.Welrator.HwConfiguration.Basics.Utilities.Subtype moduleSubType)
        {
            // Any one of the three subtype flags is enough to count as a master system.
            return moduleSubType.Mastersystem || moduleSubType.BusSystem || moduleSubType.SyncDomain;
        }

        internal static List<IBLTag> GetBlTagListFromCoreObjectCollection(ICoreObjectCollection coreObjectCollection)
        {
            // Capacity is preset to the collection size, but objects without tag logic are
            // skipped, so the list can be shorter.
            List<IBLTag> constantTags = new List<IBLTag>(coreObjectCollection.Count);
            foreach (ICoreObject coreObbject in coreObjectCollection)
            {
                IBLTag tag = GetBlTag(coreObbject);
                if (tag != null)
                {
                    constantTags.Add(tag);
                }
            }

            return constantTags;
        }

        internal static IEnumerable<long> GetHardwareIdentifiersForAsiSubnet(ICoreObject coreObject)
        {
            IList<long> laddrs = new List<long>();
            // Walks from the subnet to its master systems and then to their masters, keeping the
            // LaddrOfMastersystem value stored on each master that is an interface submodule.
            using (ICoreObjectCollection masterSystemCollection = coreObject.GetLinkedObjects(Model.SubnetData.Mastersystems, GetLinkedObjectsFlags.None))
            {
                if (masterSystemCollection == null)
                {
                    return laddrs;
                }

                foreach (ICoreObject masterSystem in masterSystemCollection)
                {
                    using (ICoreObjectCollection coObjCollection = masterSystem.GetLinkedObjects(Model.MastersystemData.Master, GetLinkedObjectsFlags.None))
                    {
                        // A null master collection ends the whole walk and returns the ids
                        // gathered so far, not only those of the current master system.
                        if (coObjCollection == null)
                        {
                            return laddrs;
                        }

                        foreach (ICoreObject co in coObjCollection)
                        {
                            ILeanConfigObject leanConfigObject = TagUtility.GetLeanConfigObjectFromCoreObject(co);
                            if (DeviceItemType.IsInterfaceSubmodule(leanConfigObject))
                            {
                                AttributeAccessCode accessCode = new AttributeAccessCode();
                                uint ad = leanConfigObject.AttributeAccess.GetAnyAttribute<uint>("LaddrOfMastersystem", accessCode.GetNew(), 0);
                                // The unsigned attribute is widened to long; a failed read or a
                                // value of 0 adds nothing.
                                if (accessCode.IsOkay && ad != 0)
                                {
                                    laddrs.Add(ad);
                                }
                            }
                        }
                    }
                }
            }

            return laddrs;
        }

        internal static IEnumerable<IBLTag> GetAsiMasterConstantTags(ICoreObject module)
        {
            List<IBLTag> constantTags = new List<IBLTag>();
            // Each element linked to the module contributes the tags behind its ConstantTags
            // links, flattened into one list; a null element collection gives an empty list.
            using (ICoreObjectCollection allSlaves = module.GetLinkedObjects(Automation.DomainModel.HWObjectData.Elements, GetLinkedObjectsFlags.None))
            {
                if (allSlaves == null)
                {
                    return constantTags;
                }

                foreach (ICoreObject core in allSlaves)
                {
                    using (ICoreObjectCollection tags = core.GetLinkedObjects(Model.DeviceItemBaseData.ConstantTags, GetLinkedObjectsFlags.None))
                    {
                        // Empty tag collections are skipped, and
                        // GetBlTagListFromCoreObjectCollection drops linked objects that are not
                        // tags.
                        if (tags != null && tags.Count > 0)
                        {
                            constantTags.AddRange(GetBlTagListFromCoreObjectCollection(tags));
                        }
                    }
                }
            }

            return constantTags;
        }

        internal static IEnumerable<long> GetHwIdentifiersFromAsiCompactSlave(ICoreObject asiCoreObject)
        {
            IList<long> laddrs = new List<long>();
            // Example: two linked slaves whose LaddrTag_GenerateTag values are 1 and 0 give [first
            // slave's address, own address].
            using (ICoreObjectCollection assignedSlaves = asiCoreObject.GetLinkedObjects(Automation.DomainModel.HWObjectData.Elements, GetLinkedObjectsFlags.None))
            {
                if (assignedSlaves == null)
                {
                    return laddrs;
                }

                IWorkingContext iwc = TagUtility.GetWorkingContextFromCoreObject(asiCoreObject);
                foreach (ICoreObject assignedSlave in assignedSlaves)
                {
                    // The address is computed for every slave, including those the flag then
                    // leaves out, and is -1 when the access service cannot be loaded.
                    long ai = GetLAddress(assignedSlave, iwc);

                    ILeanConfigObject leanConfigObject = TagUtility.GetLeanConfigObjectFromCoreObject(assignedSlave);
                    if (leanConfigObject != null)
                    {
                        AttributeAccessCode accessCode = new AttributeAccessCode();
                        int mappingObjectNumber = leanConfigObject.AttributeAccess.GetAnyAttribute<int>("LaddrTag_GenerateTag", accessCode.GetNew(), 0);
                        // A slave is kept only when the read succeeds and the attribute equals
                        // exactly 1; objects without lean config data are skipped.
                        if (accessCode.IsOkay && mappingObjectNumber == 1)
                        {
                            laddrs.Add(ai);
                        }
                    }
                }

                // The object's own address is appended once, after all slaves, whenever the
                // element collection exists.
                laddrs.Add(GetLAddress(asiCoreObject, iwc));
            }

            return laddrs;
        }

        internal static IEnumerable<long> GetHwIdentifiersFromMultiAsiSlave(ICoreObject coreObject)
        {
            List<long> hwids = new List<long>();
            // Each linked element is treated as a compact slave, and the identifier lists are
            // joined in element order; a null element collection gives an empty list.
            using (ICoreObjectCollection allMasters = coreObject.GetLinkedObjects(Automation.DomainModel.HWObjectData.Elements, GetLinkedObjectsFlags.None))
            {
                if (allMasters == null)
                {
                    return hwids;
                }

                foreach (ICoreObject asiCoreObject in allMasters)
                {
                    IEnumerable<long> hwIdentifiers = GetHwIdentifiersFromAsiCompactSlave(asiCoreObject);
                    if (hwIdentifiers != null)
                    {
                        hwids.AddRange(hwIdentifiers);
                    }
                }
            }

            return hwids;
        }

        internal static bool IsUnPluggedArea(ICoreObject coreObject, Siemens.Welrator.HwConfiguration.Basics.Utilities.Subtype moduleSubType)
        {
            // Devices, nodes and subnets are never treated as unplugged.
            if (coreObject.IsTypeOf(Siemens.Welrator.HwConfiguration.Model.ConfigDeviceData.FullName) || IsNodeOrSubnetData(coreObject))
            {
                return false;
            }

            // Otherwise the object is unplugged only when it is not a master system, bus system or
            // sync domain, lacks the IePbLink flag, and has no Container link.
            return !IsMasterSystem(moduleSubType) &&
                    !moduleSubType.IePbLink &&
                    coreObject.GetLinkedObject(Automation.DomainModel.BaseDeviceItemData.Container) == null;
        }

        internal static bool IsPnDriveConfiguration(ICoreObject selectedDevice, ICoreObject controllerTarget)
        {
            // Checks stop at the first match: the selected device's own subtype, then the
            // controller target's subtype, then the IO controllers reached through the device's
            // interfaces.
            if (IsPnDriver(selectedDevice))
                return true;
            if (IsPndriverControllerTarget(controllerTarget))
                return true;
            if (IsInterfaceConnectedToPnDriver(selectedDevice))
                return true;
            
            return false;
        }

        private static bool IsPndriverControllerTarget(ICoreObject controllerTarget)
        {
            // A null target never matches; the test is a case-sensitive substring search in the
            // subtype text.
            return controllerTarget != null && Siemens.Welrator.HwConfiguration.Basics.Utilities.Subtype.Get(controllerTarget).ToString().Contains("PNDriver");
        }

        internal static bool IsInterfaceConnectedToPnDriver(ICoreObject selectedDevice)
        {
            var result = false;
            // Each local interface is followed to its master system and that system's controller.
            // Interfaces without a controller are skipped, and the loop ends at the first PNDriver
            // controller.
            foreach (IConfigObject interfaceItem in selectedDevice.GetConfigObject().LinkAccess.GetObjects("LinkNavigator", "GetInterfacesLocalExt"))
            {
                IConfigObject ioSystem = NavigationUtilities.GetControllerOfIOSystem(NavigationUtilities.GetSlaveMasterSystem(interfaceItem));
                if (ioSystem == null) continue;

                result = IsPnDriver(ioSystem.ConfigObject.CoreObject);

                if (result)
                    break;
            }

            return result;
        }

        private static bool IsPnDriver(ICoreObject coreObject)
        {
          // The same substring test as IsPndriverControllerTarget, but with no null check on the
          // object.
          return Siemens.Welrator.HwConfiguration.Basics.Utilities.Subtype.Get(coreObject).ToString().Contains("PNDriver");
        }

        internal static bool HasPnDriverASubnet(ICoreObject module)
        {
            // Returns true as soon as an interface submodule child of the module has a node child
            // attached to a subnet, and false once every child has been checked.
            using (ICoreObjectCollection children = module.GetLinkedObjects(Automation.DomainModel.DeviceItemData.Children, GetLinkedObjectsFlags.None))
            {
                foreach (ICoreObject child in children)
                {
                    if (DeviceItemType.Get(child).InterfaceSubmodule)
                    {
                        // Only interface submodules are searched one level deeper for their node
                        // children.
                        using (ICoreObjectCollection childOfChildren = child.GetLinkedObjects(Automation.DomainModel.DeviceItemData.Children, GetLinkedObjectsFlags.None))
                        {
                            foreach (ICoreObject childOfChild in childOfChildren)
                            {
                                if (childOfChild.IsTypeOf(Model.NodeData.FullName))
                                {
                                    if (NavigationUtilities.GetSubnet(childOfChild.GetConfigObject()) != null)
                                    {
                                        return true;
                                    };
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }
    }
}
