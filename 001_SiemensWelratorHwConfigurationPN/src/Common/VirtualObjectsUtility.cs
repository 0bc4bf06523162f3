/*
 * Navigates the virtual part of a configuration tree. In that tree an interface submodule parents
 * a virtual device, the device parents virtual modules, and each module parents virtual
 * submodules. How submodules are addressed depends on the I-device model read from the interface.
 * Submodule works inside a single virtual module by subslot, Module takes one submodule per
 * module, and SlotBased uses every submodule of every module, with slot and subslot packed as
 * (slot << 16) + subslot. The listing methods sort by PositionNumber or PnAddressMappingNumber
 * through Utility comparers. The lookup methods find a submodule by address mapping number plus
 * direction flag, or by a packed position.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.UploadProxy;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    internal static class VirtualObjectsUtility
    {
        /// <summary>
        /// True only when the item's DeviceItemType has both the Virtual and the Module flag. The
        /// submodule check below does the same with the Submodule flag.
        /// </summary>
        internal static bool IsVirtualModule( IConfigBase module)
        {
            DeviceItemType deviceItemType = DeviceItemType.Get(module);
            return deviceItemType.Virtual && deviceItemType.Module;
        }

        internal static bool IsVirtualSubmodule( IConfigObject submodule)
        {
            DeviceItemType deviceItemType = DeviceItemType.Get(submodule);
            return deviceItemType.Virtual && deviceItemType.Submodule;
        }

        internal static bool IsVirtualDevice( IConfigObject module)
        {
            AttributeAccessCode accessMode = new AttributeAccessCode();
            // The attribute's value is discarded. The result depends only on whether the access
            // code reports IsOkay after the read of PnIsLocalVirtualIDevice.
            module.AttributeAccess.GetAnyAttribute("PnIsLocalVirtualIDevice", accessMode, false);
            return accessMode.IsOkay;
        }

        /// <summary>
        /// Chooses which module position the single-module (Submodule model) lookups use. It
        /// returns 1 when the interface's PnIDeviceModus3 reads true. It returns 2 when that
        /// attribute is false or missing (default false) or when there is no interface.
        /// </summary>
        internal static int GetRequiredPositionNumberOfSingleVirtualModule ( IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                return 2;
            }

            return interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIDeviceModus3", new AttributeAccessCode(), false)
                       ? 1
                       : 2;
        }

        internal static IConfigBase GetReverseVirtualSubmodule( IConfigBase virtualSubmodule, bool useSubslot)
        {
            // Walks up the tree: submodule to module, module to device, and below the device to
            // its parent interface, which carries PnIDeviceModus3.
            IConfigObject virtualModule = (IConfigObject)virtualSubmodule.LinkAccess.ParentObject;
            IConfigObject virtualDevice = virtualModule.LinkAccess.ParentObject;
            int addressMappingNumber = PnAttributeUtility.GetAddressMappingNumber(virtualSubmodule, useSubslot);
            AttributeAccessCode accessMode = new AttributeAccessCode();
            bool isReverseDirectionVirtualSubmodule =
                virtualSubmodule.AttributeAccess.GetAnyAttribute("PnIsReverseDirectionVirtualSubmodule", accessMode, false);
            // Uses a fresh access code from GetNew, so the result code of the direction read above
            // is not mixed into this read.
            bool isIDevModus3 =
                ((IConfigObject)virtualDevice.LinkAccess.ParentObject)
                .AttributeAccess.GetAnyAttribute("PnIDeviceModus3", accessMode.GetNew(), false);
            // Passing the negated direction flag finds the counterpart: the submodule with the
            // same address mapping number but the opposite direction. With Modus3, the submodule's
            // slot-based mapping number (useSubslot false) is passed as the module to search.
            // GetVirtualSubmodule uses that value only in its useSubslot branch.
            return GetVirtualSubmodule(virtualDevice,
                                                addressMappingNumber,
                                                !isReverseDirectionVirtualSubmodule,
                                                useSubslot,
                                                isIDevModus3
                                                    ? (int?)PnAttributeUtility.GetAddressMappingNumber((IConfigObject)virtualSubmodule.ConfigObject, false)
                                                    : null);
        }

        internal static List<IConfigBase> GetVirtualSubmodulesSortedUseSlot( this IConfigBase virtualDevice, string sortCriterionAttributeName)
        {
            List<IConfigObject> virtualModules = NavigationUtilities.GetVirtualModules(virtualDevice);

            // Sorts the module list in place. Any criterion other than the two names keeps the
            // order GetVirtualModules returned.
            switch (sortCriterionAttributeName)
            {
                case "PositionNumber":
                    virtualModules.Sort(Utility.CompareVirtualModulesPositionNumber);
                    break;
                case "PnAddressMappingNumber":
                    virtualModules.Sort(Utility.CompareVirtualModulesAddressMappingNumber);
                    break;
            }

            var virtualSubmodulesSorted = new List<IConfigBase>(virtualModules.Count);

            foreach (IConfigObject module in virtualModules)
            {
                IBaseConfigObjectCollection deviceItems = module.LinkAccess.GetObjectCollection((int)DeviceItemData.DeviceItems);
                // Only the first device item of each module is taken, and modules with a null or
                // empty collection are skipped. The result can therefore hold fewer entries than
                // there are modules.
                if (deviceItems != null && deviceItems.Count != 0)
                {
                    virtualSubmodulesSorted.Add(deviceItems[0]);
                }
            }

            return virtualSubmodulesSorted;
        }

        /// <summary>
        /// Produces submodules grouped by module. Modules come in sorted order, and within each
        /// module its submodules are sorted separately by the same criterion. Example by position:
        /// modules 2 and 1 give all of module 1's submodules in subslot order, then all of module
        /// 2's.
        /// </summary>
        internal static List<IConfigBase> GetVirtualSubmodulesSortedModus3( IConfigBase virtualDevice, string sortCriterionAttributeName)
        {
            List<IConfigObject> virtualModules = NavigationUtilities.GetVirtualModules(virtualDevice);

            switch (sortCriterionAttributeName)
            {
                case "PositionNumber":
                    virtualModules.Sort(Utility.CompareVirtualModulesPositionNumber);
                    break;
                case "PnAddressMappingNumber":
                    virtualModules.Sort(Utility.CompareVirtualModulesAddressMappingNumber);
                    break;
            }

            var sortedModusTemp = new List<IConfigBase>();
            var virtualSubmodulesSorted = new List<IConfigBase>();

            foreach (IConfigObject virtualModule in virtualModules)
            {
                foreach (IConfigBase virtualSubmodule in virtualModule.LinkAccess.GetObjectCollection((int)DeviceItemData.DeviceItems))
                {
                    sortedModusTemp.Add(virtualSubmodule);
                }
                switch (sortCriterionAttributeName)
                {
                    case "PositionNumber":
                        sortedModusTemp.Sort(Utility.CompareVirtualSubmodulesPositionNumber);
                        break;
                    case "PnAddressMappingNumber":
                        sortedModusTemp.Sort(Utility.CompareVirtualSubmodulesAddressMappingNumber);
                        break;
                }
                foreach (IConfigBase virtualSubmodule in sortedModusTemp)
                {
                    virtualSubmodulesSorted.Add(virtualSubmodule);
                }
                // Clearing keeps each sort limited to one module. Without it, earlier modules'
                // submodules would be sorted again and appended a second time.
                sortedModusTemp.Clear();
            }

            return virtualSubmodulesSorted;
        }

        /// <summary>
        /// Liste von virtuellen Submodule eines virtuellen Modules, sortiert nach einem Sortierkriterium (useSubslot == true)
        /// </summary>
        internal static List<IConfigBase> GetVirtualSubmodulesSortedUseSubslot(IConfigBase virtualDevice, string sortCriterionAttributeName)
        {
            // Lists only the single virtual module's submodules. That module sits at position 1 or
            // 2 depending on the interface's Modus3 flag, and a null device yields position 2.
            IConfigObject interfaceSubmodule = null;
            if (virtualDevice != null)
            {
                interfaceSubmodule = virtualDevice.LinkAccess.ParentObject;
            }
            int positionNumber = GetRequiredPositionNumberOfSingleVirtualModule(interfaceSubmodule);
            IConfigBase virtualModule = PnNavigationUtility.GetVirtualModule(virtualDevice, positionNumber);
            return GetVirtualSubmodulesOfModuleSorted(virtualModule, sortCriterionAttributeName);
        }

        internal static List<IConfigBase> GetVirtualSubmodulesOfModuleSorted(IConfigBase virtualModule, string sortCriterionAttributeName)
        {
            // Returns null, not an empty list, when the module or its device-item collection is
            // missing, so callers must check for null.
            if (virtualModule == null)
            {
                return null;
            }
            var devItems = virtualModule.LinkAccess.GetObjectCollection((int)DeviceItemData.DeviceItems);
            if (devItems == null)
            {
                return null;
            }

            var virtualSubmodulesSorted = new List<IConfigBase>(devItems.Count);

            foreach (IConfigObject virtualSubmodule in devItems)
            {
                // Stores each item's ConfigObject rather than the collection entry itself, then
                // sorts. An unknown criterion keeps collection order.
                virtualSubmodulesSorted.Add(virtualSubmodule.ConfigObject);
            }
            switch (sortCriterionAttributeName)
            {
                case "PositionNumber":
                    virtualSubmodulesSorted.Sort(Utility.CompareVirtualSubmodulesPositionNumber);
                    break;
                case "PnAddressMappingNumber":
                    virtualSubmodulesSorted.Sort(Utility.CompareVirtualSubmodulesAddressMappingNumber);
                    break;
            }

            return virtualSubmodulesSorted;
        }

        internal static List<IConfigBase> GetVirtualSubmodulesSorted(IConfigBase virtualDevice, string sortCriterionAttributeName)
        {
            // Dispatches on the I-device model of the device's parent interface. Any model other
            // than the three handled returns null.
            switch (AddressMappingUtility.GetIDeviceModelFromInterface(virtualDevice.LinkAccess.ParentObject as IConfigObject))
            {
                case PnIDeviceModel.Submodule:
                    return GetVirtualSubmodulesSortedUseSubslot(virtualDevice, sortCriterionAttributeName);

                case PnIDeviceModel.Module:
                    return GetVirtualSubmodulesSortedUseSlot(virtualDevice, sortCriterionAttributeName);

                case PnIDeviceModel.SlotBased:
                    return GetVirtualSubmodulesSortedModus3(virtualDevice, sortCriterionAttributeName);
            }

            return null;
        }

        /// <summary>
        /// Assumes the list is already ordered by position, because each entry is compared only
        /// with the one before it. A repeated position is added once per extra occurrence, unless
        /// that submodule has the reverse-direction flag. Trace [1,2,2,2,3]: 1 and the first 2 set
        /// prev, the next two 2s each add 2, and 3 sets prev, giving [2,2].
        /// </summary>
        internal static List<int> GetMultipleAddressMappingNumbers(List<IConfigBase> virtualSubmodules, PnIDeviceModel iDevModel)
        {
            int prevPositionNumber = -1;
            int actPositionNumber = 0;
            var multipleAddressMappingNumbers = new List<int>();

            foreach (IConfigBase virtualSubmodule in virtualSubmodules)
            {
                // The position is read at subslot level for every model except Module, which uses
                // the slot position. prev starts at -1, so the first entry never counts as a
                // repeat.
                actPositionNumber =  PnAttributeUtility.GetPositionNumber(virtualSubmodule,
                                                              (iDevModel != PnIDeviceModel.Module));
                if (actPositionNumber == prevPositionNumber)
                {
                    if (!((IConfigObject)virtualSubmodule).AttributeAccess.GetAnyAttribute("PnIsReverseDirectionVirtualSubmodule",
                                                                      new AttributeAccessCode(),
                                                                      false))
                    {
                        multipleAddressMappingNumbers.Add(actPositionNumber);
                    }
                }
                else
                {
                    prevPositionNumber = actPositionNumber;
                }
            }
            return multipleAddressMappingNumbers;
        }

        /// <summary>
        /// Two lookup paths. With useSubslot, it searches one module, given by
        /// virtualModuleAddressMapping or else the default single-module position. It returns the
        /// first item there whose address mapping number matches and whose
        /// PnIsReverseDirectionVirtualSubmodule value equals the requested flag, or null. Without
        /// useSubslot, PnNavigationUtility picks the module by mapping number and direction, and
        /// that module's first device item is returned.
        /// </summary>
        internal static IConfigBase GetVirtualSubmodule(IConfigBase virtualDevice,
                                                        int addressMappingNumber,
                                                        bool isReverseDirectionVirtualSubmodule,
                                                        bool useSubslot,
                                                        int? virtualModuleAddressMapping = null)
        {
            IConfigBase virtualSubmodule = null;
            var aacUseSubslot = new AttributeAccessCode();

            if (useSubslot)
            {
                IConfigObject interfaceModule = null;
                if(virtualDevice != null)
                {
                    interfaceModule = virtualDevice.LinkAccess.ParentObject;
                }

                IConfigBase virtualModule = PnNavigationUtility.GetVirtualModule(virtualDevice,
                                                                                   virtualModuleAddressMapping ?? GetRequiredPositionNumberOfSingleVirtualModule(interfaceModule));

                if (virtualModule == null)
                {
                    return null;
                }

                IBaseConfigObjectCollection devItems = virtualModule.LinkAccess.GetObjectCollection((int)DeviceItemData.DeviceItems);
                if(devItems == null)
                {
                    return null;
                }

                foreach (IConfigObject submodule in devItems)
                {
                    // The access code is reset before each attribute read so a result left from
                    // the previous submodule does not carry over.
                    aacUseSubslot.Reset();

                    if (PnAttributeUtility.GetAddressMappingNumber((IConfigObject)submodule.ConfigObject)==addressMappingNumber)
                    {
                        aacUseSubslot.Reset();

                        if(submodule.AttributeAccess.GetAnyAttribute("PnIsReverseDirectionVirtualSubmodule", aacUseSubslot, false) == isReverseDirectionVirtualSubmodule)
                        {
                            virtualSubmodule = submodule.ConfigObject;
                            return virtualSubmodule;
                        }
                    }
                }
            }
            else
            {
                IConfigBase virtualModule = PnNavigationUtility.GetVirtualModule(virtualDevice, addressMappingNumber, isReverseDirectionVirtualSubmodule);
                if (virtualModule != null)
                {
                    // The slot path has one submodule per module, so index 0 is the submodule
                    // wanted. A missing module leaves the result null.
                    virtualSubmodule = ((IBaseConfigObjectCollection)((IConfigObject) virtualModule).LinkAccess.GetObjectCollection((int)DeviceItemData.DeviceItems))[0];
                }
            }

            return virtualSubmodule;
        }

        private static IEnumerable<IConfigBase> SortByPositionNumber( IConfigObjectCollection col)
        {
            // The SortedDictionary returns its values in ascending PositionNumber order. A missing
            // attribute counts as 0, and two items with the same number make Add throw
            // ArgumentException. A null collection yields an empty sequence.
            var sortedColObs = new SortedDictionary<int, IConfigBase>();
            if (col != null)
            {
                foreach (IConfigBase subModule in col)
                {
                    var accessCode = new AttributeAccessCode();
                    int number = ((IConfigObject)subModule).AttributeAccess.GetAnyAttribute("PositionNumber", accessCode, 0);
                    sortedColObs.Add(number, subModule);
                }
            }
            return sortedColObs.Values;
        }

        /// <summary>
        /// Erzeugt eine Liste von virtuellen Submodulen eines virtuellen Gerätes. Die Tupel enthalten (Slotnummer, Subslotnummer, virtuelles Submodul)
        /// </summary>
        public static List<Tuple<int, int, IConfigObject>> GetVirtualSubmodules(IConfigBase virtualDevice)
        {
            var virtualSubmodules = new List<Tuple<int, int, IConfigObject>>();
            // Modules are visited in ascending slot order and, within each module, submodules in
            // ascending subslot order, so the tuples come out sorted by (slot, subslot).
            foreach (IConfigBase virtualModule in SortByPositionNumber( virtualDevice.LinkAccess.GetObjectCollection((int)DeviceItemData.DeviceItems)))
            {
                int slot = AttributeUtilities.GetPositionNumber((IConfigObject)virtualModule);
                foreach (IConfigObject subModule in SortByPositionNumber(((IConfigObject)virtualModule).LinkAccess.GetObjectCollection((int)DeviceItemData.DeviceItems)))
                {
                    int subSlot = AttributeUtilities.GetPositionNumber(subModule);
                    virtualSubmodules.Add(new Tuple<int, int, IConfigObject>(slot, subSlot, subModule));
                }
            }
            return virtualSubmodules;
        }

        /// <summary>
        /// Liefert ein Baugruppenobjekt aus einem Container, der eine Position besitzt
        /// </summary>
        /// <param name="container">Container</param>
        /// <param name="pos">Position</param>
        private static IConfigObject GetDeviceItemWithPositionNumber(IConfigBase container, int pos)
        {
            // Resolves through the core object model and converts the found item back to its
            // config object.
            return NavigationUtilities.GetDeviceItemWithPositionNumber(container.ConfigObject.CoreObject, pos).GetConfigObject();
        }

        /// <summary>
        /// Liefert ein erstes (das einzige) Baugruppenobjekt aus einem Container
        /// </summary>
        /// <param name="container">Container</param>
        private static IConfigObject GetFirstDeviceItem(IConfigBase container)
        {
            // The null-conditional index returns null when the module has no device-item
            // collection.
            return ((IBaseConfigObjectCollection)container.LinkAccess.GetObjectCollection((int)DeviceItemData.DeviceItems))?[0];
        }

        /// <summary>
        /// Liefert ein virtuelles Submodul anhand eines virtuellen Devices und dessen Slotnummer
        /// </summary>
        /// <param name="virtualDevice">virtuelles Device</param>
        /// <param name="slotSubslot">Slot.Subslot</param>
        public static IConfigObject GetVirtualSubmodule(this IConfigBase virtualDevice, int slotSubslot)
        {
            // Throws ArgumentException, not ArgumentNullException, for a missing device.
            if (virtualDevice == null)
            {
                throw new ArgumentException(@"parameter is null", nameof(virtualDevice));
            }

            PnIDeviceModel model = AddressMappingUtility.GetIDeviceModelFromInterface(virtualDevice.LinkAccess.ParentObject as IConfigObject);
            switch (model)
            {
                // The meaning of slotSubslot depends on the model. For Submodule it is a subslot
                // position inside the device's first module. For Module it is a slot position, and
                // that module's first submodule is returned.
                case PnIDeviceModel.Submodule:
                    {
                        IConfigObject module = GetFirstDeviceItem(virtualDevice);
                        IConfigObject subModule = GetDeviceItemWithPositionNumber(module, slotSubslot);
                        return subModule;
                    }
                case PnIDeviceModel.Module:
                    {
                        IConfigObject  module = GetDeviceItemWithPositionNumber(virtualDevice, slotSubslot);
                        return GetFirstDeviceItem(module);
                    }
                case PnIDeviceModel.SlotBased:
                {
                    // For SlotBased the upper 16 bits hold the slot and the lower 16 the subslot.
                    // For example, 131073 = (2 << 16) + 1 becomes slot 2, subslot 1.
                    int slot = slotSubslot>>16;
                    int subSlot = slotSubslot & 0xFFFF;
                    return GetVirtualSubmodule(virtualDevice, slot, subSlot);
                }

                default:
                    // Any model value other than the three handled throws, so an unrecognised
                    // interface never yields a submodule.
                    throw new ConfigException("Unknown IDeviceModel");
            }
        }

        /// <summary>
        /// Liefert ein virtuelles Submodul anhand eines virtuellen Devices und dessen Slotnummer und Subslotnummer
        /// </summary>
        public static IConfigObject GetVirtualSubmodule(IConfigBase virtualDevice, int slot, int subslot)
        {
            // Delegates to NavigationUtilities on the device's core object and converts the result
            // back to a config object.
            return NavigationUtilities.GetVirtualSubmodule(virtualDevice.ConfigObject.CoreObject, slot, subslot).GetConfigObject();
        }

        /// <summary>
        /// Liefertt die Slot-nummer und Subslotnummer eines Virtuellen Submoduls als Tupel
        /// </summary>
        /// <param name="virtualSubmodule">virtuelles Submodul</param>
        public static Tuple<int, int> GetSlotSubslotFromVirtualSubmodule(IConfigObject virtualSubmodule)
        {
            if (virtualSubmodule == null)
            {
                throw new ArgumentNullException(@"virtualSubmodule");
            }
            // The slot is the PositionNumber of the parent module, and the subslot is the
            // submodule's own PositionNumber.
            int slotNumber = AttributeUtilities.GetPositionNumber((IConfigObject)virtualSubmodule.LinkAccess.ParentObject);
            int subslotNumber = AttributeUtilities.GetPositionNumber(virtualSubmodule);
            return new Tuple<int, int>(slotNumber, subslotNumber);
        }

        /// <summary>
        /// Position eines virtuellen Submoduls berechnen. Für Modus 3 werden die Bits des Slot an die ersten 16 Bit angehängt
        /// </summary>
        /// <param name="virtualSubmodule">virtuelles Submodul</param>
        /// <param name="IDeviceModel">Anzeigeformat</param>
        public static int GetVirtualSubmodulePosition(IConfigObject virtualSubmodule, PnIDeviceModel IDeviceModel)
        {
            if (virtualSubmodule == null)
            {
                throw new ArgumentNullException(@"virtualSubmodule");
            }

            Tuple<int, int> slotSubslot = GetSlotSubslotFromVirtualSubmodule(virtualSubmodule);
            // Produces the inverse of the packing decoded in GetVirtualSubmodule(this, int).
            // Submodule returns the subslot, Module returns the slot, and SlotBased packs both, so
            // slot 2 with subslot 1 gives 131073. The round trip holds while the subslot fits in
            // 16 bits.
            switch (IDeviceModel)
            {
                case PnIDeviceModel.Submodule:
                    return slotSubslot.Item2;
                case PnIDeviceModel.Module:
                    return slotSubslot.Item1;
                case PnIDeviceModel.SlotBased:
                {
                    return (slotSubslot.Item1<<16) + slotSubslot.Item2;
                }
                default:
                    throw new ArgumentException(@"Invalid parameter", nameof(IDeviceModel));
            }
        }
    }
}
