/*
 * Derives module identifiers for address reuse checks and offers small lookups over the hardware
 * model: master systems, interface submodules, filtered system data blocks and addresses.
 * GetModuleId and GetModuleIdForLinkedSlave read slot, subslot and type attributes from a device
 * item, using GetContainingModule to climb to the module that holds a submodule. GetIePbModuleId
 * builds an identifier from precomputed link subslot data. Every other public method checks its
 * arguments for null and then passes the call on to a navigation, address or system data utility.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse
{
    /// <summary>
    /// Helper class for the access of data of the addres reuse checker.
    /// </summary>
    internal class AddressReuseCheckerHelper : IAddressReuseCheckerHelper
    {
        /// <summary>
        /// Builds a ModuleId from the element's attributes; an element that is neither a module,
        /// submodule nor subsubmodule yields a ModuleId whose slot, subslot, type and ident numbers
        /// are all 0.
        /// </summary>
        public ModuleId GetModuleId(ICoreObject logicalElement, IAttributeAccess logicalAttribAccess, int ioSystemNumber, int stationNumber, bool isProfinet, bool sourceIsPNSdb)
        {
            if (logicalElement == null)
            {
                throw new ArgumentNullException("logicalElement");
            }

            if (logicalAttribAccess == null)
            {
                throw new ArgumentNullException("logicalAttribAccess");
            }

            uint moduleIdentNumber = 0;
            uint s7TypeNumber = 0;
            uint slotNumber = 0;
            uint subSlotNumber = 0;
            if (DeviceItemType.IsSubModule(logicalElement) || DeviceItemType.IsSubSubModule(logicalElement))
            {
                // The slot of a submodule comes from the module above it, found through the
                // container relation or, failing that, the device's head module.
                ICoreObject containingModule = GetContainingModule(logicalElement);

                AttributeAccessCode code = new AttributeAccessCode();
                // Subslot falls back to PositionNumber when the element has no readable
                // PnSubslotNumber.
                subSlotNumber = (uint)logicalAttribAccess.GetAnyAttribute<int>("PnSubslotNumber", code);
                if (!code.IsOkay)
                {
                    subSlotNumber = (uint)logicalAttribAccess.GetAnyAttribute<int>("PositionNumber", code.GetNew());
                }

                if (isProfinet)
                {
                    // Only the low 16 bits of the ident number are kept, so 0x12345678 becomes
                    // 0x5678.
                    moduleIdentNumber = logicalAttribAccess.GetAnyAttribute<uint>("PnSubmoduleIdentNumber") & 0xFFFF;
                }
                else
                {
                    s7TypeNumber = logicalAttribAccess.GetAnyAttribute<uint>("S7TypeCode");
                }

                // With no containing module the slot stays 0.
                if (containingModule != null)
                {
                    slotNumber = (uint)containingModule.GetConfigObject().AttributeAccess.GetAnyAttribute<int>("PositionNumber");

                    if (isProfinet)
                    {
                        s7TypeNumber = containingModule.GetConfigObject().AttributeAccess.GetAnyAttribute<uint>("PnModuleIdentNumber") & 0xFFFF;
                    }
                    else
                    {
                        s7TypeNumber = containingModule.GetConfigObject().AttributeAccess.GetAnyAttribute<uint>("S7TypeCode");
                    }
                }
            }
            else if (DeviceItemType.IsModule(logicalElement))
            {
                if (isProfinet)
                {
                    s7TypeNumber = logicalAttribAccess.GetAnyAttribute<uint>("PnModuleIdentNumber");
                }
                else
                {
                    s7TypeNumber = logicalAttribAccess.GetAnyAttribute<uint>("S7TypeCode");
                }

                slotNumber = (uint)logicalAttribAccess.GetAnyAttribute<int>("PositionNumber");
                // 1 is passed as the default, so a module without a PnSubslotNumber attribute gets
                // subslot 1.
                subSlotNumber = (uint)logicalAttribAccess.GetAnyAttribute<int>("PnSubslotNumber", 1);
            }

            return new ModuleId(sourceIsPNSdb, ioSystemNumber, stationNumber, slotNumber, subSlotNumber, s7TypeNumber, moduleIdentNumber);
        }

        /// <summary>
        /// subSlotInfo is dereferenced without a null check, and the ModuleId is always marked as
        /// coming from a PN system data block.
        /// </summary>
        public ModuleId GetIePbModuleId(IAttributeAccess logicalAttribAccess, int ioSystemNumber, int stationNumber, IePbLinkSubSlotInfo subSlotInfo)
        {
            uint submoduleIdentNumber = logicalAttribAccess.GetAnyAttribute<uint>("PnSubmoduleIdentNumber") & 0xFFFF;
            return new ModuleId(true, ioSystemNumber, stationNumber, (uint)subSlotInfo.SlotNumber, (uint)subSlotInfo.SubSlotNumber, subSlotInfo.ModuleIdentNumber, submoduleIdentNumber);
        }

        /// <summary>
        /// Builds a ModuleId for a slave reached through a link, deriving type and ident numbers
        /// from address lengths when the device data holds no direct values.
        /// </summary>
        public ModuleId GetModuleIdForLinkedSlave(ICoreObject logicalElement, IAttributeAccess logicalAttribAccess, int ioSystemNumber, int stationNumber, bool isProfinet, bool sourceIsPNSdb, uint slotOffset)
        {
            uint moduleIdentNumber = 0;
            uint s7TypeNumber;
            uint slotNumber = 0;
            uint subSlotNumber = 1; // for devices without slots according to OLR

            int inputAddressLength = logicalAttribAccess.GetAnyAttribute<int>("InputLength");

            // Rounds the input length up to whole units of eight, so 12 gives 1 + 1 = 2 and 16
            // gives exactly 2.
            int byteInputAddressLength = (inputAddressLength / 8) + ((inputAddressLength % 8 > 0) ? 1 : 0);
            int outputAddressLength = logicalAttribAccess.GetAnyAttribute<int>("OutputLength");
            int byteOutputAddressLength = (outputAddressLength / 8) + ((outputAddressLength % 8 > 0) ? 1 : 0);

            bool hasInputAddresses = inputAddressLength > 0;
            bool hasOutputAddresses = outputAddressLength > 0;

            if (DeviceItemType.IsModule(logicalElement))
            {
                slotNumber = (uint)logicalAttribAccess.GetAnyAttribute<int>("PositionNumber");
            }
            else if (DeviceItemType.IsSubModule(logicalElement) || DeviceItemType.IsSubSubModule(logicalElement))
            {
                // Packs the output byte length into the high byte and the input byte length into
                // the low byte, so 2 input and 3 output bytes give 0x0302, which is 770.
                moduleIdentNumber = (uint)((byteOutputAddressLength << 8) + byteInputAddressLength);
                ICoreObject containingModule = GetContainingModule(logicalElement);
                if (containingModule != null && DeviceItemType.IsModule(containingModule))
                {
                    slotNumber = (uint)containingModule.GetConfigObject().AttributeAccess.GetAnyAttribute<int>("PositionNumber");
                }
                else if (DeviceItemType.IsModule(logicalElement))
                {
                    slotNumber = (uint)logicalAttribAccess.GetAnyAttribute<int>("PositionNumber");
                }
            }

            // For PN system data blocks the type comes from PnModuleIdentNumber, or S7TypeCode if
            // that read fails, and the ident number prefers the analog channel counts.
            if (sourceIsPNSdb)
            {
                AttributeAccessCode code = new AttributeAccessCode();
                s7TypeNumber = (uint)logicalAttribAccess.GetAnyAttribute<int>("PnModuleIdentNumber", code);
                if (!code.IsOkay)
                {
                    s7TypeNumber = (uint)logicalAttribAccess.GetAnyAttribute<int>("S7TypeCode", code.GetNew());
                }

                bool isOkay = false;
                uint analogInputLength = (uint)logicalAttribAccess.GetAnyAttribute<int>("CountInputChannelsAnalog", code.GetNew());
                // The status of each channel count read is ORed in, so a successful read of either
                // count makes the counts the source of the ident number.
                isOkay |= code.IsOkay;
                uint analogOutputLength = (uint)logicalAttribAccess.GetAnyAttribute<int>("CountOutputChannelsAnalog", code.GetNew());
                isOkay |= code.IsOkay;
                if (isOkay)
                {
                    // Same packing as the byte lengths, with the output count in the high byte: 4
                    // analog inputs and 2 outputs give 4 + 512 = 516.
                    moduleIdentNumber = analogInputLength + (analogOutputLength << 8);
                }
                else
                {
                    moduleIdentNumber = (uint)(byteInputAddressLength + (byteOutputAddressLength << 8));
                }
            }
            else
            {
                // A slot number of 0 means the element was not a module and had no module above
                // it.
                if (slotNumber == 0)
                {
                    s7TypeNumber = 0xB340; // degenerated link -> use a 4 Byte system status list
                    moduleIdentNumber = 0; // start address 0
                }
                else
                {
                    // The value is 8 with inputs only, 9 with outputs only, 10 with both and 15
                    // with neither; 10 gives (10 << 12) + 832 = 41792.
                    int checksum = (hasInputAddresses || hasOutputAddresses) ? 7 + (hasInputAddresses ? 1 : 0) + (hasOutputAddresses ? 2 : 0) : 15;
                    s7TypeNumber = (uint)((checksum << 12) + 832);
                }
            }

            // Profinet and PN system data block sources keep the raw slot number.
            if (isProfinet || sourceIsPNSdb)
            {
                return new ModuleId(sourceIsPNSdb, ioSystemNumber, stationNumber, slotNumber, subSlotNumber, s7TypeNumber, moduleIdentNumber);
            }

            // Other sources shift the slot by slotOffset and pass the extra true flag to ModuleId.
            return new ModuleId(sourceIsPNSdb, ioSystemNumber, stationNumber, slotNumber + slotOffset, subSlotNumber, s7TypeNumber, moduleIdentNumber, true);
        }

        /// <summary>
        /// True for interface submodules that do not carry a master system.
        /// </summary>
        public bool IsProfinetInterface(ICoreObject module)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            DeviceItemType deviceType = DeviceItemType.Get(module);
            return deviceType.InterfaceSubmodule && !deviceType.MasterSystemCarrier;
        }

        /// <summary>
        /// Profinet interfaces resolve to their IO system, and other interfaces to their master
        /// system.
        /// </summary>
        public ICoreObject GetMasterSystem(ICoreObject controllerInterface, bool isProfinetInterface)
        {
            if (controllerInterface == null)
            {
                throw new ArgumentNullException("controllerInterface");
            }

            if (isProfinetInterface)
            {
                return NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(controllerInterface);
            }

            return NavigationUtilities.GetMasterSystem(controllerInterface);
        }

        /// <summary>
        /// The element counts as accessed by this PLC only when its SharedIoAssignment is 0;
        /// ioConnector is only checked for null.
        /// </summary>
        public bool IsElementAcessedByPlc(ICoreObject ioConnector, ICoreObject logicalElement)
        {
            if (ioConnector == null)
            {
                throw new ArgumentNullException("ioConnector");
            }

            if (logicalElement == null)
            {
                throw new ArgumentNullException("logicalElement");
            }

            uint sharedIoAssignment = logicalElement.GetConfigObject().AttributeAccess.GetAnyAttribute<uint>("SharedIoAssignment");
            return sharedIoAssignment == 0;
        }

        public IList<ISystemDataBlock> GetFilteredSdbs(ICoreObject controller, IList<int> sdbTypeList)
        {
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }

            if (sdbTypeList == null)
            {
                throw new ArgumentNullException("sdbTypeList");
            }

            // Reads the controller's CIR reference blocks first and then keeps those whose type is
            // in sdbTypeList.
            return RCirUtilities.GetFilteredSdbs(RCirUtilities.GetCirReferenceSdbs(controller), sdbTypeList);
        }

        public IEnumerable<IPropertyContainer> GetAllAddresses(ICoreObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return AddressUtility.GetAllAddresses(element);
        }

        /// <summary>
        /// Collects the controller's own interface submodules and then those of every CP module on
        /// the controller's rack.
        /// </summary>
        public ICoreObjectCollection GetInterfaceSubmodules(ICoreObject controller)
        {
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }

            ICoreObjectCollection retVal = NavigationUtilities.GetInterfaceSubmodules(controller);
            // The CP module collection and each per-CP interface collection are disposed once
            // read, while retVal is returned undisposed to the caller.
            using (ICoreObjectCollection cpModules = NavigationUtilities.GetCPsOfRack(NavigationUtilities.GetRack(controller)))
            {
                foreach (ICoreObject module in cpModules)
                {
                    // A CP module that is itself an interface submodule is added directly instead
                    // of being searched for child interfaces.
                    if (DeviceItemType.IsInterfaceSubmodule(module))
                    {
                        retVal.Add(module);
                    }
                    else
                    {
                        using (ICoreObjectCollection cpInterfaces = NavigationUtilities.GetInterfaceSubmodules(module))
                        {
                            foreach (ICoreObject submodule in cpInterfaces)
                            {
                                retVal.Add(submodule);
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        #region Private methods

        /// <summary>
        /// Climbs the container relation until it reaches a module and returns it.
        /// </summary>
        private ICoreObject GetContainingModule(ICoreObject logicalElement)
        {
            IRelationInfoCollection relations = logicalElement.GetObjectType().Relations;

            // Objects whose type has no container relation skip the link lookup and are treated as
            // having no parent.
            ICoreObject parent = HasRelationId(relations, BaseDeviceItemData.Container.Id) ? logicalElement.GetLinkedObject(BaseDeviceItemData.Container) : null;
            if (parent == null)
            {
                // Without a parent, the first head module of the device is used, or null if the
                // device has none.
                return NavigationUtilities.GetModulesOfDevice(logicalElement, false).FirstOrDefault(item => DeviceItemType.IsHeadmodule(item));
            }

            if (DeviceItemType.IsModule(parent))
            {
                return parent;
            }

            // Recursion ends at the first module or at an object with no parent, so each step
            // moves one level up.
            return GetContainingModule(parent);
        }

        /// <summary>
        /// Helper method that checks if a relation id is contained in a relation collection.
        /// </summary>
        /// <param name="collection">a collection of relations</param>
        /// <param name="relationId">the id</param>
        /// <returns><c>true</c> if the id is contained, <c>false</c> otherwise.</returns>
        private bool HasRelationId(IRelationInfoCollection collection, RelationId relationId)
        {
            // Compares the inner Id of each relation entry, so the first match returns true and an
            // empty collection gives false.
            foreach (IRelationInfo item in collection)
            {
                if (item.Id.Id == relationId)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
