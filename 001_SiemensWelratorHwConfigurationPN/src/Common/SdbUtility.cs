/*
 * Builds PROFINET parameter blocks as byte arrays for media redundancy (MRP) and MRP
 * interconnection on interface and port submodules. It also has helpers for module addresses, port
 * slot numbers and bit and byte packing. Each Get… builder first calls its matching Has… check,
 * which reads attributes such as MRP support and role. Only when that check passes is a struct
 * filled and serialized; otherwise an empty array comes back with returnValueOk false. When
 * MultipleMrpSdbUtility.IsMrpBlocksV11 reports the newer block format, building is handed to that
 * class. Slot numbers and two port checks are cached in the facade's cache service under the
 * port's core object id and the keys declared below, so later calls that find an entry return it
 * without recomputing.
 */
using System;
using System.Text;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.ASOM_SDB;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.ASOM_SDB;
using Siemens.Welrator.HwConfiguration.PNFunctions.MRPInterconnection.ASOM_SDB;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    internal static partial class SdbUtility
    {
        /// <summary>
        /// Each key is paired with a core object id in the cache service. The two slot number keys
        /// are kept apart because the computed slot depends on the Motorola format flag.
        /// </summary>
        internal const string CacheKeyHasPDPortMrpDataAdjust = "CCMrpDA";
        internal const string CacheKeyHasPDPortMrpIcDataCheck = "CCMrpIcDC";
        internal const string CacheKeyMotorolaPortSlotNumber = "CCMotPortSlotN";
        internal const string CacheKeyNonMotorolaPortSlotNumber = "CCPortSlotN";
        internal const string CacheKeyMultiInterfaceModeNameOfDevice = "CCMulIntMND"; //Caches for ItemNr. of the device mode
        internal const int m_MasterStartupTimeNone = 0;
        internal const int m_MasterStartupTimeRedundant = 60;
        internal const int m_SyncId = 0;
        internal const int m_SyncPropertiesRoleSlave = 1;
        internal const int m_SyncPropertiesRoleMaster = 2;
        internal const int m_MasterPriorityNone = 0;
        internal const int m_MasterPriorityPrimary = 1;
        internal const int m_MasterPrioritySecondary = 2;
        internal const int m_MasterPriority2 = 255;
        internal const int m_IdPortAutomaticSettings = 8;


        /// <summary>
        /// Stops and returns true at the first address that starts at bit 0 and is of type input,
        /// output or diagnostics. A null addressee or a module with no such address gives false.
        /// </summary>
        internal static bool HasModuleInOutOrDiagAddress(this IConfigBase addressee)
        {
            if (addressee is null)
            {
                return false;
            }
            foreach (var item in Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses.AddressUtility.GetAllAddresses(addressee.ConfigObject.CoreObject))
            {
                // A missing bit offset reads as 0, so that address still counts. Addresses
                // starting inside a byte are skipped: an Input address at bit offset 3 never makes
                // the result true.
                var bitOffset = Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses.AddressDataExtension.GetBitOffset(item, 0);
                if (bitOffset > 0)
                {
                    continue;
                }
                var ioType = Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses.AddressDataExtension.GetIoType(item, IoType.undefined);
                switch (ioType)
                {
                    case IoType.Input:
                    case IoType.Output:
                    case IoType.Diagnostics:
                        return true;
                    default:
                        continue;
                }
            }
            return false;
        }


        /// <summary>
        /// True when GetAllAddresses yields at least one entry. Count enumerates the whole sequence
        /// to decide this. A null module gives false.
        /// </summary>
        internal static bool HasModuleAddresses(ICoreObject module)
        {
            if (module is null)
            {
                return false;
            }
            var allAddresses = Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses.AddressUtility.GetAllAddresses(module);
            return System.Linq.Enumerable.Count(allAddresses) > 0;
        }


        /// <summary>
        /// On a cache miss the slot is computed and stored, including the -1 that signals an
        /// unresolved interface or container. That -1 is then returned from the cache on later
        /// calls without another lookup.
        /// </summary>
        internal static int GetSlotNumberOfPort(this IConfigBase portSubmodule, PnInterfaceType interfaceType, bool isDSHeaderMotorolaFormat)
        {
            string cachekey = (isDSHeaderMotorolaFormat) ? SdbUtility.CacheKeyMotorolaPortSlotNumber : SdbUtility.CacheKeyNonMotorolaPortSlotNumber;
            int cachedSlotNumber = -1;
            var acc = portSubmodule.HwcnBasicsFacade.CacheService.LoadData<int>(portSubmodule.ConfigObject.CoreObject.Id, cachekey, out cachedSlotNumber);
            if (acc != CacheAccessCode.Okay)
            {
                cachedSlotNumber = GetSlotNumberOfPortInternal(portSubmodule, interfaceType, isDSHeaderMotorolaFormat);
                portSubmodule.HwcnBasicsFacade.CacheService.SaveData<int>(portSubmodule.CoreObject.Id, cachekey, cachedSlotNumber);
            }
            return cachedSlotNumber;
        }

        /// <summary>As <see cref="GetSlotNumberOfPort(IConfigBase, PnInterfaceType, bool)"/> for the interface type attribute's value (a device or another interface).</summary>
        internal static int GetSlotNumberOfPort(this IConfigBase portSubmodule, global::Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnInterfaceType interfaceType, bool isDSHeaderMotorolaFormat)
        {
            // Any interface type value other than Device is mapped to Controller. Caching and
            // lookup then follow the first overload.
            return GetSlotNumberOfPort(portSubmodule,
                interfaceType == global::Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnInterfaceType.Device ? PnInterfaceType.Device : PnInterfaceType.Controller,
                isDSHeaderMotorolaFormat);
        }

        /// <summary>
        /// Resolves the slot in stages. It starts from the container's PositionNumber (0 when
        /// absent), which CpuRtSlotNumber replaces when that read succeeds. For a device interface,
        /// a media module's position wins outright. Otherwise, for a Device type, the first virtual
        /// device item's FixedPositionNumber is used. Finally the Motorola format may override the
        /// result. Example: container position 3, no rt slot, device interface, no media module,
        /// virtual item fixed position 0, Motorola attribute 5 gives 5; without the Motorola flag
        /// it gives 0.
        /// </summary>
        private static int GetSlotNumberOfPortInternal(IConfigBase portSubmodule, PnInterfaceType interfaceType, bool isDSHeaderMotorolaFormat)
        {
            var pnInterfaceOfPort = NavigationUtilities.GetInterfaceOfPort(portSubmodule);
            if (pnInterfaceOfPort is null)
            {
                //We can not handle this - but perhaps the interface structure is not initialized
                return -1;
            }
            var containerOfInterfaceOfPort = NavigationUtilities.GetContainer(pnInterfaceOfPort);
            if (containerOfInterfaceOfPort is null)
            {
                // We can not handle this - but perhaps the container module structure is not initialized
                return -1;
            }
            int actualSlot = containerOfInterfaceOfPort.AttributeAccess.GetAnyAttribute<int>(AttributeIds.PositionNumber, new AttributeAccessCode(), 0);
            // Positionnumber of carrier equals possible rt-slot - but not the exact slot of the submodule
            // if positionnumber of carrier is not set then PositionNumber is used.
            AttributeAccessCode attAccessCode = new AttributeAccessCode();
            // A fresh access code is used so that IsOkay reflects only this read and not the
            // PositionNumber read above.
            var rtSlot = containerOfInterfaceOfPort.AttributeAccess.GetAnyAttribute<int>(AttributeIds.CpuRtSlotNumber, attAccessCode, 0);
            if (attAccessCode.IsOkay)
            {
                actualSlot = rtSlot;
            }
            // Interfaces that are not PROFINET device interface submodules return the carrier or
            // rt slot directly, without the media, virtual item or Motorola steps.
            if (!Utility.IsProfinetDeviceInterfaceSubmodule(pnInterfaceOfPort))
            {
                return actualSlot;
            }
            // A media module's PositionNumber, or -1 when it has none, is returned at once. The
            // Motorola override further down is then never applied.
            IConfigBase interfaceMedia = PnNavigationUtility.GetMediaModuleOfPort(portSubmodule);
            if (interfaceMedia != null)
            {
                var slotOfMedia = interfaceMedia.AttributeAccess.GetAnyAttribute<int>(AttributeIds.PositionNumber, new AttributeAccessCode(), -1);
                actualSlot = slotOfMedia;
                return actualSlot;
            }
            else if (interfaceType == PnInterfaceType.Device)
            {
                // Only the first virtual device item is used, because of the break. If none is
                // virtual, or the item lacks FixedPositionNumber, the container slot stays.
                var deviceItems = pnInterfaceOfPort.LinkAccess.GetLinkedObjects((int)DeviceItemData.DeviceItems);
                if (deviceItems != null)
                {
                    foreach (IConfigObject deviceItem in deviceItems)
                    {
                        if (Siemens.Welrator.HwConfiguration.Basics.Utilities.DeviceItemType.IsVirtual(deviceItem))
                        {
                            actualSlot = deviceItem.AttributeAccess.GetAnyAttribute<int>("FixedPositionNumber", new AttributeAccessCode(), actualSlot);
                            break;
                        }
                    }
                }
            }

            // Only in Motorola header format, the container's
            // PnIoSlotNumberForDecentralPDevDatasets replaces the slot when present; otherwise the
            // slot found so far is kept.
            if (isDSHeaderMotorolaFormat)
            {
                actualSlot = containerOfInterfaceOfPort.AttributeAccess.GetAnyAttribute<int>("PnIoSlotNumberForDecentralPDevDatasets", new AttributeAccessCode(), actualSlot);
            }
            return actualSlot;
        }

        /// <summary>
        /// Only ORs a bit in. With value false the existing bit is left as it is, not cleared.
        /// Valid bit numbers are 0 to maxBit - 1; anything else throws. Example:
        /// actualConfiguration 0b0001, bitNr 2, value true gives 0b0101.
        /// </summary>
        internal static void SetBit(ref int actualConfiguration, int maxBit, int bitNr, bool value)
        {
            if (bitNr < maxBit && bitNr >= 0)
            {
                actualConfiguration = actualConfiguration | ((value ? 1 : 0) << bitNr);
            }
            else
            {
                throw new InvalidOperationException(string.Format("Not supported bit number {0} ! (bitNr = (min)1 - (max){1})", bitNr, maxBit));
            }
        }

        /// <summary>
        /// Returns the first two bytes of BitConverter.GetBytes, which follows the machine's byte
        /// order. On a little-endian machine 0x1234 gives {0x34, 0x12}, the low-order byte first,
        /// and the upper 16 bits are dropped.
        /// </summary>
        internal static byte[] SwapBytes(int val)
        {
            byte[] bytes = BitConverter.GetBytes(val);
            byte[] port_id = new byte[2];
            Array.Copy(bytes, port_id, 2);
            return port_id;
        }

        /// <summary>
        /// Reads value[offset] as the high byte and value[offset + 1] as the low byte on a
        /// little-endian machine: {0x12, 0x34} at offset 0 gives 0x1234. The array needs at least
        /// offset + 2 bytes, or indexing throws.
        /// </summary>
        internal static UInt16 GetSwappedUInt16(byte[] value, int offset)
        {
            byte[] reverse = new byte[] { value[offset+1], value[offset] };
            return BitConverter.ToUInt16(reverse, 0);
        }


        /// <summary>
        /// A null interface gives an empty array and returnValueOk false. Otherwise
        /// HasPDInterfaceMrpDataAdjust decides whether a block exists and also supplies the MRP
        /// role that selects the role code and sub-block below.
        /// </summary>
        internal static byte[] GetPDInterfaceMrpDataAdjust(IConfigBase interfaceSubmodule, out bool returnValueOk)
        {
            returnValueOk = false;
            if (interfaceSubmodule is null)
            {
                return Array.Empty<byte>();
            }
            PnMrpRole mrpRole = PnMrpRole.Undefined;
            returnValueOk = HasPDInterfaceMrpDataAdjust(interfaceSubmodule, ref mrpRole);
            if (returnValueOk)
            {
                if (Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.ASOM_SDB.MultipleMrpSdbUtility.IsMrpBlocksV11(interfaceSubmodule))
                {
                    return Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.ASOM_SDB.MultipleMrpSdbUtility.GetPDInterfaceMultipleMrpDataAdjust(interfaceSubmodule);
                }
                else
                {
                    AttributeAccessCode attAccessCode = new AttributeAccessCode();
                    PDInterfaceMrpDataAdjustStruct mrpDataAdjust = new PDInterfaceMrpDataAdjustStruct();
                    mrpDataAdjust.ParaBlockType = 0x0211;
                    mrpDataAdjust.MrpDomainUUID = SdbUtility.GenerateMrpUuid(interfaceSubmodule, -1);
                    IConfigBase mrpDomain = NavigationUtilities.GetMediaRedundancyDomainOfInterface(interfaceSubmodule);
                    // The default domain name is used when the interface has no redundancy domain,
                    // and also when encoding the domain name yields null or empty.
                    if (mrpDomain is null)
                    {
                        mrpDataAdjust.MrpDomainName = PNFunctions.NT_DefaultMediaRedDomainName;
                    }
                    else
                    {
                        // The domain's name is encoded with the station name converter. Whether
                        // leading digits are allowed comes from the interface's
                        // PnAllowLeadingNumInNoI attribute, false when absent.
                        bool allowLeadingNumbers = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeIds.PnAllowLeadingNumInNoI, new AttributeAccessCode(), false);
                        string encodeName = string.Empty;
                        PnNameOfStationConverter.EncodePnNameOfStation(AttributeUtilities.GetName(mrpDomain.ConfigObject), null, null, out encodeName, allowLeadingNumbers);
                        mrpDataAdjust.MrpDomainName = string.IsNullOrEmpty(encodeName) ? PNFunctions.NT_DefaultMediaRedDomainName : encodeName;
                    }
                    // Role mapping: Undefined gives 0 with no sub-block. Client gives 1 with fixed
                    // client parameters 20, 20 and 4. Manager and ManagerAuto give 2, and
                    // VirtualClient gives 3, both with a manager parameter sub-block. Any other
                    // role returns an empty array while returnValueOk stays true.
                    switch (mrpRole)
                    {
                        case PnMrpRole.Undefined:
                            mrpDataAdjust.MrpRole = 0;
                            break;
                        case PnMrpRole.Client:
                            {
                                mrpDataAdjust.MrpRole = 1;
                                Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.ASOM_SDB.MrpClientParamsSubBlockStruct mrpClientParam = new MrpClientParamsSubBlockStruct();
                                mrpClientParam.MrpLNKdownT = 20;
                                mrpClientParam.MrpLNKupT = 20;
                                mrpClientParam.MrpLNKNRmax = 4;
                                mrpDataAdjust.AddSubblock(mrpClientParam.ToByteArray);
                                break;
                            }
                        case PnMrpRole.Manager:
                        case PnMrpRole.ManagerAuto:
                            {
                                mrpDataAdjust.MrpRole = 2;
                                Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.ASOM_SDB.MrpManagerParamsSubBlockStruct mrpManagerParam = GenerateMrpManagerParamsSubBlock(interfaceSubmodule, attAccessCode);
                                mrpDataAdjust.AddSubblock(mrpManagerParam.ToByteArray);
                                break;
                            }
                        case PnMrpRole.VirtualClient:
                            {
                                mrpDataAdjust.MrpRole = 3;
                                Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.ASOM_SDB.MrpManagerParamsSubBlockStruct mrpManagerParam = GenerateMrpManagerParamsSubBlock(interfaceSubmodule, attAccessCode);
                                mrpDataAdjust.AddSubblock(mrpManagerParam.ToByteArray);
                                break;
                            }
                        default:
                            return new byte[0];
                    }
                    return mrpDataAdjust.ToByteArray;
                }
            }
            return new byte[0];
        }

        internal static bool HasPDInterfaceMrpDataAdjust(IConfigBase interfaceSubmodule)
        {
            PnMrpRole role = PnMrpRole.Undefined;
            return HasPDInterfaceMrpDataAdjust(interfaceSubmodule, ref role);
        }

        /// <summary>
        /// True only when PnMrpSupported is true and the PnMrpRole read reports okay. The role is
        /// written through the ref only when MRP is supported. A stored Undefined role still yields
        /// true here.
        /// </summary>
        private static bool HasPDInterfaceMrpDataAdjust(IConfigBase interfaceSubmodule, ref PnMrpRole pnMrpRole)
        {
            bool retValue = false;
            AttributeAccessCode attAccessCode = new AttributeAccessCode();
            if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeIds.PnMrpSupported, attAccessCode, false))
            {
                pnMrpRole = (PnMrpRole) interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeIds.PnMrpRole, attAccessCode.GetNew(), 0);
                if (attAccessCode.IsOkay)
                {
                    retValue = true;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Null port or interface gives false. A true result needs every one of these:
        /// interconnection supported on the port; at least one interconnection instance on the
        /// interface (uint, so &lt;= 0 means 0); interconnection supported on the interface; a
        /// selected role that reads okay and is not Undefined; and an interconnection domain
        /// reachable from the port.
        /// </summary>
        private static bool HasPDPortMrpIcDataAdjust(IConfigBase portSubmodule, IConfigObject interfaceSubmodule, ref PnMrpInterconnectionRole pnMrpIcSelectedRole)
        {
            if (portSubmodule  is null)
            {
                return false;
            }
            if (interfaceSubmodule is null)
            {
                return false;
            }
            bool retValue = false;
            AttributeAccessCode attAccessCode = new AttributeAccessCode();
            if (portSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeIds.PnPortMrpInterconnSupported, attAccessCode, false))
            {
                uint maxInst = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeIds.PnMrpInterconnMaxInstances, attAccessCode, 0);
                if (maxInst <= 0)
                {
                    return false;
                }

                if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeIds.PnMrpInterconnSupported, attAccessCode, false))
                {
                    // The selected role is written through the ref before the remaining conditions
                    // are checked, so the caller may see a role even when the result is false.
                    pnMrpIcSelectedRole = (PnMrpInterconnectionRole)portSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeIds.PnMrpInterconnSelectedRole, attAccessCode.GetNew(), (uint)PnMrpInterconnectionRole.Undefined);
                    if (attAccessCode.IsOkay && pnMrpIcSelectedRole != PnMrpInterconnectionRole.Undefined && NavigationUtilities.GetMRPIDomainOfPort(portSubmodule) != null)
                    {
                        retValue = true;
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Public form of the check that discards the role and diagnosis values.
        /// </summary>
        internal static bool HasPDInterfaceMrpDataCheck(IConfigBase interfaceSubmodule)
        {
            PnMrpRole pnMrpRole = PnMrpRole.Undefined;
            bool mrpDiagnosis = false;
            return HasPDInterfaceMrpDataCheck(interfaceSubmodule, ref pnMrpRole, ref mrpDiagnosis);
        }

        /// <summary>
        /// Needs every condition of the data adjust check plus a successful PnMrpDiagnosis read. A
        /// diagnosis value of false still returns true; it only turns off the checks in the built
        /// block.
        /// </summary>
        private static bool HasPDInterfaceMrpDataCheck(IConfigBase interfaceSubmodule, ref PnMrpRole pnMrpRole, ref bool mrpDiagnosis)
        {
            bool retValue = HasPDInterfaceMrpDataAdjust(interfaceSubmodule, ref pnMrpRole);
            if (retValue)
            {
                AttributeAccessCode attAccessCode = new AttributeAccessCode();
                mrpDiagnosis = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeIds.PnMrpDiagnosis, attAccessCode, false);
                if (!attAccessCode.IsOkay)
                {
                    retValue = false;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Builds the check block, type 0x0213, from the role and diagnosis flag returned by the
        /// check. Example: a Client with diagnosis true gets manager check false and domain UUID
        /// check true. Any role outside the switch returns an empty array with returnValueOk still
        /// true.
        /// </summary>
        internal static byte[] GetPDInterfaceMrpDataCheck(IConfigBase interfaceSubmodule, out bool returnValueOk)
        {
            PnMrpRole pnMrpRole = PnMrpRole.Undefined;
            bool mrpDiagnosis = false;
            returnValueOk = HasPDInterfaceMrpDataCheck(interfaceSubmodule, ref pnMrpRole, ref mrpDiagnosis);
            if (returnValueOk)
            {
                if (Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.ASOM_SDB.MultipleMrpSdbUtility.IsMrpBlocksV11(interfaceSubmodule))
                {
                    return Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.ASOM_SDB.MultipleMrpSdbUtility.GetPDInterfaceMultipleMrpDataCheck(interfaceSubmodule, mrpDiagnosis);
                }
                else
                {
                    PDInterfaceMrpDataCheckStruct mrpDataCheck = new PDInterfaceMrpDataCheckStruct();
                    mrpDataCheck.ParaBlockType = 0x0213;

                    mrpDataCheck.MrpDomainUUID = SdbUtility.GenerateMrpUuid(interfaceSubmodule, -1);
                    switch (pnMrpRole)
                    {
                        case PnMrpRole.Undefined:
                            mrpDataCheck.MrpCheckMediaRedundancyManager = false;
                            mrpDataCheck.MrpCheckMrpDomainUUID = false;
                            break;
                        case PnMrpRole.Client:
                            mrpDataCheck.MrpCheckMediaRedundancyManager = false;
                            mrpDataCheck.MrpCheckMrpDomainUUID = mrpDiagnosis;
                            break;
                        case PnMrpRole.Manager:
                        case PnMrpRole.ManagerAuto:
                        case PnMrpRole.VirtualClient:
                            mrpDataCheck.MrpCheckMediaRedundancyManager = mrpDiagnosis;
                            mrpDataCheck.MrpCheckMrpDomainUUID = mrpDiagnosis;
                            break;
                        default:
                            return new byte[0];
                    }
                    return mrpDataCheck.ToByteArray;
                }
            }
            return new byte[0];
        }

        /// <summary>
        /// The result, true or false, is cached per port, so attribute changes made after the first
        /// call are not seen while the entry exists.
        /// </summary>
        internal static bool HasPDPortMrpDataAdjust(IConfigBase portSubmodule, IConfigBase interfaceSubmodule)
        {
            bool retValue = false;
            var cacheResult = portSubmodule.HwcnBasicsFacade.CacheService.LoadData<bool>(portSubmodule.CoreObject.Id, CacheKeyHasPDPortMrpDataAdjust, out retValue);
            if (cacheResult == CacheAccessCode.Okay)
            {
                return retValue;
            }
            else
            {   
                retValue = false;
                AttributeAccessCode attAccessCode = new AttributeAccessCode();
                if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeIds.PnMrpSupported, attAccessCode, false))
                {
                    // A missing role attribute reads as 2, so it takes this single-instance path
                    // rather than the multiple-instance one.
                    if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeIds.PnMrpRole, attAccessCode.GetNew(), 2) != (int)PnMrpRole.Undefined)
                    {
                        // The port must be a default ring port or support ring configuration. It
                        // must also be among the ports that the interface's GetSelectedRingPorts
                        // method returns.
                        if (portSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeIds.PnMrpIsDefaultRingPort, attAccessCode, false) || portSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeIds.PnMrpSupportsRingConfig, attAccessCode, false))
                        {
                            var method = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
                            method.Name = "GetSelectedRingPorts";
                            interfaceSubmodule.BaseActions.CallMethod(method);
                            var arg = method.Arguments["SelectedRingPorts"];
                            // A direct cast, so an argument of another non-null type throws
                            // instead of giving false.
                            var selectedRedundancyPorts = (IConfigObjectCollection)arg;
                            if (selectedRedundancyPorts != null && selectedRedundancyPorts.Contains(portSubmodule))
                            {
                                retValue = true;
                            }
                        }
                    }
                    else
                    {
                        // With the single role Undefined, the port can still qualify when multiple
                        // MRP instances are active and the port's instance, numbered from 1, has a
                        // defined role.
                        if (Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.MultipleMrpUtilities.AreMultipleInstancesActive(interfaceSubmodule))
                        {
                            int instanceNumber = Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.MultipleMrpDataUtilities.GetInstanceNumberOfPort(portSubmodule, interfaceSubmodule);
                            if ((instanceNumber > 0) && Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.MultipleMrpUtilities.GetMultipleRole(interfaceSubmodule, instanceNumber) != PnMrpRole.Undefined)
                            {
                                retValue = true;
                            }
                        }
                    }
                }
                portSubmodule.HwcnBasicsFacade.CacheService.SaveData<bool>(portSubmodule.CoreObject.Id, CacheKeyHasPDPortMrpDataAdjust, retValue);

                return retValue;
            }
        }

        /// <summary>
        /// Cached per port like the adjust check. A null interface, or an interface with zero
        /// interconnection instances, returns false without writing the cache.
        /// </summary>
        private static bool HasPDPortMrpIcDataCheck(IConfigBase portSubmodule, IConfigBase interfaceSubmodule)
        {
            bool hasData;
            var retValue = portSubmodule.ConfigObject.HwcnBasicsFacade.CacheService.LoadData<bool>(portSubmodule.ConfigObject.CoreObject.Id, CacheKeyHasPDPortMrpIcDataCheck, out hasData);
            if (retValue == CacheAccessCode.Okay)
            {
                return hasData;
            }
            else
            {
                if (interfaceSubmodule is null)
                {
                    return false;
                }
                hasData = false;
                AttributeAccessCode attAccessCode = new AttributeAccessCode();
                if (portSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeIds.PnPortMrpInterconnSupported, attAccessCode, false))
                {
                    uint maxInst = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeIds.PnMrpInterconnMaxInstances, attAccessCode, 0);
                    if (maxInst <= 0)
                    {
                        return false;
                    }
                    // Adds a true PnMrpInterconnDiagnosis on the port to the conditions of
                    // HasPDPortMrpIcDataAdjust. The interconnection domain must also be present.
                    if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeIds.PnMrpInterconnSupported, attAccessCode, false) &&
                        portSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeIds.PnMrpInterconnSelectedRole, attAccessCode.GetNew(), (uint)PnMrpInterconnectionRole.Undefined) != (int)PnMrpInterconnectionRole.Undefined &&
                        portSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeIds.PnPortMrpInterconnSupported, attAccessCode, false) &&
                        portSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeIds.PnMrpInterconnDiagnosis, attAccessCode, false) &&
                        NavigationUtilities.GetMRPIDomainOfPort(portSubmodule) != null)
                    {
                        hasData = true;
                    }
                }
                portSubmodule.ConfigObject.HwcnBasicsFacade.CacheService.SaveData<bool>(portSubmodule.ConfigObject.CoreObject.Id, CacheKeyHasPDPortMrpIcDataCheck, hasData);
                return hasData;
            }
        }

        /// <summary>
        /// The interface is looked up from the port and passed to both the check and the builders.
        /// The newer block path sets returnValueOk again through its own out parameter.
        /// </summary>
        internal static byte[] GetPDPortMrpDataAdjust(IConfigBase portSubmodule, out bool returnValueOk)
        {
            var interfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(portSubmodule);
            returnValueOk = HasPDPortMrpDataAdjust(portSubmodule, interfaceSubmodule);
            if (returnValueOk)
            {
                if (Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.ASOM_SDB.MultipleMrpSdbUtility.IsMrpBlocksV11(interfaceSubmodule))
                {
                   return Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.ASOM_SDB.MultipleMrpSdbUtility.GetPDPortMrpDataAdjust(portSubmodule, interfaceSubmodule, out returnValueOk);
                }
                else
                {
                    Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.ASOM_SDB.PDPortMrpDataAdjustStruct mrpDataAdjust = new PDPortMrpDataAdjustStruct();
                    // The older path fills only the block version and the domain UUID; the port
                    // block carries no role.
                    mrpDataAdjust.ParaBlockVersion = 0x0100;
                    mrpDataAdjust.MrpDomainUUID = SdbUtility.GenerateMrpUuid(interfaceSubmodule, -1);
                    return mrpDataAdjust.ToByteArray;
                }
            }
            return new byte[0];
        }

        /// <summary>
        /// The selected role from the check picks the block's role code and sub-block. The check
        /// already rejects Undefined, so only the client roles and ManagerWithFallback produce
        /// data. Any other accepted role returns an empty array with returnValueOk still true.
        /// </summary>
        internal static byte[] GetPDPortMrpIcDataAdjust(IConfigBase portSubmodule, out bool returnValueOk)
        {
            PnMrpInterconnectionRole pnMrpIcSelectedRole = PnMrpInterconnectionRole.Undefined;
            var pnInterface = NavigationUtilities.GetInterfaceOfPort(portSubmodule);
            returnValueOk = HasPDPortMrpIcDataAdjust(portSubmodule, pnInterface, ref pnMrpIcSelectedRole);
            if (returnValueOk)
            {
                PDPortMrpIcDataAdjustStruct mrpIcDataAdjust = new PDPortMrpIcDataAdjustStruct();

                mrpIcDataAdjust.MrpIcDomainId = GetDomainIdForMrpIc(portSubmodule);
                mrpIcDataAdjust.MrpIcDomainName = GetDomainNameForMrpIc(portSubmodule, pnInterface);
                switch (pnMrpIcSelectedRole)
                {
                    case PnMrpInterconnectionRole.Undefined:
                        {
                            mrpIcDataAdjust.MrpIcRole = 0;
                            break;
                        }
                    case PnMrpInterconnectionRole.Client:
                    case PnMrpInterconnectionRole.ClientWithMPost:
                    case PnMrpInterconnectionRole.TestClient:
                        {
                            mrpIcDataAdjust.MrpIcRole = 1; //Role = Client
                            MrpIcClientParamsSubBlockStruct mrpIcClientParam = new MrpIcClientParamsSubBlockStruct();
                            // The client sub-block holds the port's start delay and a position
                            // code from GetPositionOfTheClientPort: 0 for Client and
                            // ClientWithMPost, 1 for TestClient.
                            mrpIcClientParam.StartDelay = GetStartDelay(portSubmodule);
                            mrpIcClientParam.Position = GetPositionOfTheClientPort(pnMrpIcSelectedRole);
                            mrpIcDataAdjust.AddSubblock(mrpIcClientParam.ToByteArray);
                            break;
                        }
                    case PnMrpInterconnectionRole.ManagerWithFallback:
                        {
                            mrpIcDataAdjust.MrpIcRole = 2; //Role = Manager backup
                            MrpIcManagerParamsSubBlockStruct mrpIcManagerParam = new MrpIcManagerParamsSubBlockStruct();
                            mrpIcManagerParam.StartDelay = GetStartDelay(portSubmodule);
                            mrpIcDataAdjust.AddSubblock(mrpIcManagerParam.ToByteArray);
                            break;
                        }
                    default:
                        return Array.Empty<byte>();
                }
                return mrpIcDataAdjust.ToByteArray;
            }
            return Array.Empty<byte>();
        }

        /// <summary>
        /// Maps interconnection roles to a client position: Client and ClientWithMPost give 0,
        /// TestClient gives 1, and every other role gives 2. The caller above passes only client
        /// roles, so there the value is 0 or 1.
        /// </summary>
        private static int GetPositionOfTheClientPort(PnMrpInterconnectionRole pnMrpInterconnectionRole)
        {
            int retValue = 2;
            if (pnMrpInterconnectionRole == PnMrpInterconnectionRole.Client || pnMrpInterconnectionRole == PnMrpInterconnectionRole.ClientWithMPost)
            {
                retValue = 0;
            }
            else if (pnMrpInterconnectionRole == PnMrpInterconnectionRole.TestClient)
            {
                retValue = 1;
            }
            return retValue;
        }

    }
}
