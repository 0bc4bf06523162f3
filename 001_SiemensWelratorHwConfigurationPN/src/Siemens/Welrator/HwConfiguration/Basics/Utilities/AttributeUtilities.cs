using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>Reads and writes the attributes of configuration objects that many parts ask for.</summary>
    public static class AttributeUtilities
    {
        /// <summary>The link service access points of the CP as a mask (bit n for point n): reserved, or used by its connections.</summary>
        public static long GetLsapsReserved(IConfigObject cp, AttributeUtilitiesReservedLsapType type)
        {
            if (type == AttributeUtilitiesReservedLsapType.ReservedLsaps)
            {
                return cp.AttributeAccess.GetAnyAttribute<long>("PcLsapsReserved", new AttributeAccessCode(), 0L);
            }
            long used = 0L;
            var connections = GeneralUtilities.GetConnectionService(cp)?.ConnLinkModel.GetConnsFromCp(cp, null);
            foreach (IConfigObject connection in connections ?? Enumerable.Empty<IConfigObject>())
            {
                int lsap = connection.AttributeAccess.GetAnyAttribute<int>("ConnLocalLsap", new AttributeAccessCode(), -1);
                if (lsap >= 0 && lsap < 64)
                {
                    used |= 1L << lsap;
                }
            }
            return used;
        }

        /// <summary>The kind of the connection point, after the name of its object type; Unknown for any other type.</summary>
        public static ConnPointType GetConnectionType(IConfigBase connectionPoint)
        {
            ConnPointType type;
            string typeName = connectionPoint?.ConfigObjectType?.Name;
            return typeName != null && Enum.TryParse(typeName, out type) ? type : ConnPointType.Unknown;
        }

        /// <summary>The kind of PC station the object belongs to (its device's attribute "PCStationType"); 0 where it has none.</summary>
        public static int GetPcStationType(IConfigBase configObject)
        {
            IConfigObject device = NavigationUtilities.GetDevice(configObject);
            return device == null ? 0 : device.AttributeAccess.GetAnyAttribute<int>("PCStationType", new AttributeAccessCode(), 0);
        }

        /// <summary>Whether one of the PLC's elements synchronises the CPUs of an H system (its persistent attribute "IsHSync").</summary>
        public static bool HasHSyncInterfaces(ICoreObject plc)
        {
            using (ICoreObjectCollection elements = plc.GetLinkedObjects(Siemens.Automation.DomainModel.HWObjectData.Elements, GetLinkedObjectsFlags.InFwd))
            {
                foreach (ICoreObject element in elements)
                {
                    CoreAttributeAccess.GetAttribute<bool>(element, "IsHSync", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out bool isHSync, false, true);
                    if (isHSync)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>The object's name; empty when it has none.</summary>
        public static string GetName(this IConfigBase configObject)
        {
            return configObject.AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), string.Empty);
        }

        /// <summary>The object's position (slot or subslot) in its container; -1 when it has none.</summary>
        public static int GetPositionNumber(this IConfigBase configObject)
        {
            return configObject.AttributeAccess.GetAnyAttribute("PositionNumber", new AttributeAccessCode(), -1);
        }

        public static int GetPositionNumber(this ICoreObject coreObject)
        {
            return GetPositionNumber(coreObject.GetConfigObject());
        }

        /// <summary>How the PROFINET interface works (IO controller, IO device ...), as its attribute holds it.</summary>
        public static PnIoOperatingMode GetOperatingMode(this IConfigBase configObject)
        {
            return (PnIoOperatingMode)configObject.AttributeAccess.GetAnyAttribute("PnIoOperatingMode", new AttributeAccessCode(), 0U);
        }

        /// <summary>The PROFINET subslot number of the submodule; 0 when it has none.</summary>
        public static int GetPnSubslotNumber(this IConfigBase configObject)
        {
            return configObject.AttributeAccess.GetAnyAttribute("PnSubslotNumber", new AttributeAccessCode(), 0);
        }

        public static T GetAnyAttribute<T>(this IConfigBase configObject, string name, T defaultValue)
        {
            return configObject.AttributeAccess.GetAnyAttribute(name, new AttributeAccessCode(), defaultValue);
        }

        public static T GetAnyAttribute<T>(this IConfigBase configObject, string name, AttributeAccessCode accessCode, T defaultValue)
        {
            return configObject.AttributeAccess.GetAnyAttribute(name, accessCode, defaultValue);
        }

        public static AttributeAccessCode SetAnyAttribute<T>(this IConfigBase configObject, string name, T value)
        {
            return configObject.AttributeAccess.SetAnyAttribute(name, value);
        }
        /// <summary>The core object's name; empty when it has none.</summary>
        public static string GetName(ICoreObject coreObject)
        {
            return coreObject?.GetName() ?? string.Empty;
        }

        /// <summary>The submodule's name after the name of the module it lies in: "Module\Submodule".</summary>
        public static string GetSubmoduleNameWithContainer(this IConfigBase submodule)
        {
            return submodule == null ? string.Empty : GetSubmoduleNameWithContainer(submodule.CoreObject);
        }

        public static string GetSubmoduleNameWithContainer(ICoreObject submodule)
        {
            ICoreObject module = NavigationUtilities.GetModule(submodule);
            return module == null ? GetName(submodule) : GetName(module) + "\\" + GetName(submodule);
        }

        /// <summary>The submodule's name after its station's and its module's: "Station\Module\Submodule".</summary>
        public static string GetSubmoduleNameWithContainerAndStation(IConfigBase submodule)
        {
            return submodule == null ? string.Empty : GetSubmoduleNameWithContainerAndStation(submodule.CoreObject);
        }

        public static string GetSubmoduleNameWithContainerAndStation(this ICoreObject submodule)
        {
            ICoreObject device = NavigationUtilities.GetDeviceFromDeviceItem(submodule);
            string name = GetSubmoduleNameWithContainer(submodule);
            return device == null ? name : GetName(device) + "\\" + name;
        }

        /// <summary>The attribute of the named attribute set of the object; null when the object has no such set or attribute.</summary>
        public static object GetAttribute(this ICoreObject coreObject, string attributeSetName, string attributeName)
        {
            Type setType = FindType(attributeSetName);
            IAttributeSet set = setType == null ? null : coreObject?.GetAttributeSet(setType, false);
            if (set == null)
            {
                return null;
            }
            if (set is IGenericAttributeSet generic)
            {
                return generic.GetAttribute(attributeName);
            }
            PropertyInfo property = setType.GetProperty(attributeName) ?? set.GetType().GetProperty(attributeName);
            return property?.GetValue(set, null);
        }

        public static T GetAttribute<T>(this ICoreObject coreObject, string attributeSetName, string attributeName)
        {
            object value = GetAttribute(coreObject, attributeSetName, attributeName);
            return value is T typed ? typed : default(T);
        }

        public static object GetAttribute(IConfigBase configObject, string attributeSetName, string attributeName)
        {
            return GetAttribute(configObject?.CoreObject, attributeSetName, attributeName);
        }

        public static T GetAttribute<T>(IConfigBase configObject, string attributeSetName, string attributeName)
        {
            return GetAttribute<T>(configObject?.CoreObject, attributeSetName, attributeName);
        }

        /// <summary>The attribute of the object's type (as the meta data gives it); <paramref name="defaultValue"/> when the type has none.</summary>
        public static T GetTypeAttribute<T>(this IHwcnMetaService metaService, IConfigBase configObject, string name, T defaultValue)
        {
            ITypeAttributeInfo info = configObject?.AttributeAccess.GetTypeAttribute(name);
            if (info == null)
            {
                return defaultValue;
            }
            if (typeof(T) == typeof(string))
            {
                return info.GetValueAsString(out string text) ? (T)(object)text : defaultValue;
            }
            return info.GetValueAsInt32(out int number) ? (T)Convert.ChangeType(number, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
        }

        public static T GetTypeAttribute<T>(this IHwcnMetaService metaService, ICoreObject coreObject, string attributeName, T defaultValue)
        {
            return GetTypeAttribute(metaService, coreObject?.GetConfigObject(), attributeName, defaultValue);
        }

        /// <summary>The send clock factor the interface works with now (set while the sync domain is calculated).</summary>
        public static long GetTransientPnSendClockFactor(this IConfigBase interfaceSubmodule, long defaultValue = 32)
        {
            return interfaceSubmodule == null
                ? defaultValue
                : interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnSendClockFactorTransient", new AttributeAccessCode(), defaultValue);
        }

        public static AttributeAccessCode SetTransientPnSendClockFactor(this IConfigBase interfaceSubmodule, long sendClockFactor)
        {
            return interfaceSubmodule.AttributeAccess.SetAnyAttribute("PnSendClockFactorTransient", sendClockFactor);
        }

        /// <summary>An update time in milliseconds as the dialogs show it: invariant, with a dot and up to five decimals (e.g. "0.25", "2.0").</summary>
        public static string GetUpdateTimeFormatted(this float updateTime)
        {
            return updateTime.ToString("0.0####", CultureInfo.InvariantCulture);
        }

        /// <summary>The operating mode bits of the interface: 1 IO controller, 2 IO device.</summary>
        private static uint GetOperatingModeBits(IConfigBase interfaceSubmodule)
        {
            return interfaceSubmodule?.AttributeAccess.GetAnyAttribute("PnIoOperatingMode", new AttributeAccessCode(), 0U) ?? 0U;
        }

        public static bool IsControllerInterfaceSubmodule(this IConfigBase interfaceSubmodule)
        {
            return (GetOperatingModeBits(interfaceSubmodule) & 1U) != 0;
        }

        public static bool IsControllerInterfaceSubmodule(this ICoreObject interfaceSubmodule) => IsControllerInterfaceSubmodule(interfaceSubmodule?.GetConfigObject());

        public static bool IsDeviceInterfaceSubmodule(IConfigBase interfaceSubmodule)
        {
            return (GetOperatingModeBits(interfaceSubmodule) & 2U) != 0;
        }

        /// <summary>Whether the interface of a CPU or CP works as an IO device (an I-device), not the interface of a head module.</summary>
        public static bool IsIDevice(this IConfigBase interfaceSubmodule)
        {
            if (!IsDeviceInterfaceSubmodule(interfaceSubmodule))
            {
                return false;
            }
            DeviceItemType owner = DeviceItemType.Get(NavigationUtilities.GetModule(interfaceSubmodule.CoreObject));
            return (owner.Cpu || owner.Cp) && !owner.Headmodule;
        }

        /// <summary>Whether the interface's PDEV (its ports and interface submodule) is parameterised by the IO controller it is assigned to.</summary>
        public static bool IsDecentralPDEV(this IConfigBase interfaceSubmodule)
        {
            return interfaceSubmodule != null && interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnPdevParametrizationDecentral", new AttributeAccessCode(), 0U) != 0;
        }

        /// <summary>Whether the object is an interface submodule with a PROFINET operating mode.</summary>
        public static bool IsPnInterfaceSubmodule(this IConfigBase configObject)
        {
            return DeviceItemType.IsInterfaceSubmodule(configObject) && GetOperatingModeBits(configObject) != 0;
        }

        public static string GetFwVersion(IConfigBase configObject)
        {
            return configObject?.AttributeAccess.GetAnyAttribute("FwVersion", new AttributeAccessCode(), string.Empty) ?? string.Empty;
        }

        public static string GetOrderNumber(IConfigBase configObject)
        {
            return configObject?.AttributeAccess.GetAnyAttribute("OrderNumber", new AttributeAccessCode(), string.Empty) ?? string.Empty;
        }

        public static string GetTypeName(IConfigBase configObject)
        {
            return configObject?.AttributeAccess.GetAnyAttribute("TypeName", new AttributeAccessCode(), string.Empty) ?? string.Empty;
        }

        /// <summary>Reads major and minor of a firmware version such as "V2.1" or "2.1.3"; 0 for a part that is missing or not a number.</summary>
        public static void ParseFwVersion(string fwVersion, out int major, out int minor)
        {
            major = 0;
            minor = 0;
            if (string.IsNullOrEmpty(fwVersion))
            {
                return;
            }
            string[] parts = fwVersion.TrimStart('V', 'v').Split('.');
            int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out major);
            if (parts.Length > 1)
            {
                int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out minor);
            }
        }

        /// <summary>The position number of the rack the device item lies in (0 for the central rack); -1 when it lies in none.</summary>
        public static int GetRackNr(ICoreObject deviceItem)
        {
            ICoreObject rack = NavigationUtilities.GetRack(deviceItem);
            Siemens.Welrator.HwConfiguration.Model.IDeviceItemData position = rack?.GetAttributeSet(typeof(Siemens.Welrator.HwConfiguration.Model.IDeviceItemData), false) as Siemens.Welrator.HwConfiguration.Model.IDeviceItemData;
            return position?.PositionNumber ?? -1;
        }

        /// <summary>The slots the rack offers, from its "AvailablePositionNumbers" (e.g. "1;3;5;7-9;").</summary>
        public static List<int> GetAvailablePositionNumbers(IConfigBase rack)
        {
            return ParsePositionNumbers(rack?.AttributeAccess.GetAnyAttribute("AvailablePositionNumbers", new AttributeAccessCode(), string.Empty));
        }

        /// <summary>The slots of the rack that are not shown, from its "InvisiblePositionNumbers" (e.g. "1-32;4096").</summary>
        public static List<int> GetInvisiblePositionNumbers(IConfigBase rack)
        {
            return ParsePositionNumbers(rack?.AttributeAccess.GetAnyAttribute("InvisiblePositionNumbers", new AttributeAccessCode(), string.Empty));
        }

        public static List<int> GetVisibleAndAvailablePositionNumbers(IConfigBase rack)
        {
            List<int> invisible = GetInvisiblePositionNumbers(rack);
            return GetAvailablePositionNumbers(rack).Where(position => !invisible.Contains(position)).ToList();
        }

        /// <summary>The lowest slot the rack offers; -1 when it offers none.</summary>
        public static int GetLowestAvailablePositionNumber(IConfigBase rack)
        {
            IList<int> positions = GetAvailablePositionNumbers(rack);
            return positions.Count == 0 ? -1 : positions.Min();
        }

        /// <summary>The highest slot the rack offers; -1 when it offers none.</summary>
        public static int GetHighestAvailablePositionNumber(IConfigBase rack)
        {
            IList<int> positions = GetAvailablePositionNumbers(rack);
            return positions.Count == 0 ? -1 : positions.Max();
        }

        /// <summary>The PROFINET station (device) number of the IO device; -1 when it has none.</summary>
        public static int GetFirstPnStationNumber(this IConfigBase ioDevice)
        {
            return ioDevice == null ? -1 : ioDevice.AttributeAccess.GetAnyAttribute("PnStationNumber", new AttributeAccessCode(), -1);
        }

        /// <summary>The kind of the node (its "NodeType"); -1 when it has none.</summary>
        public static int GetNodeType(this IConfigBase node)
        {
            return node == null ? -1 : node.AttributeAccess.GetAnyAttribute("NodeType", new AttributeAccessCode(), -1);
        }

        /// <summary>The PDEV model the interface supports ("PnPdevSupportedModel"); 0 when it supports none.</summary>
        public static uint GetPnPdevSupportedModel(this IConfigBase interfaceSubmodule)
        {
            return interfaceSubmodule == null ? 0U : interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnPdevSupportedModel", new AttributeAccessCode(), 0U);
        }

        /// <summary>The name of the project the object belongs to; empty when there is none.</summary>
        public static string GetProjectName(ICoreObject coreObject)
        {
            ICoreObject project = coreObject;
            while (project?.GetParent() != null)
            {
                project = project.GetParent();
            }
            return GetName(project);
        }

        /// <summary>The isochronous synchronization mode of the interface ("PnIsoSynchronizationMode"); 0 when it has none.</summary>
        public static int GetPnIsoSynchronizationMode(this ICoreObject interfaceSubmodule)
        {
            IConfigObject configObject = ConfigObjectOf(interfaceSubmodule);
            return configObject == null ? 0 : configObject.AttributeAccess.GetAnyAttribute("PnIsoSynchronizationMode", new AttributeAccessCode(), 0);
        }

        // ---- sync domain dirty flags -------------------------------------------------------------------

        private const string c_DomainDirtyFlagDlc = "Siemens.Welrator.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc";

        /// <summary>Marks the sync domain dirty, so its frames are calculated again; a missing domain changes nothing.</summary>
        public static void IncreaseSLCCountersOfAddressContainersInSyncDomain(this IConfigBase syncDomain)
        {
            if (syncDomain?.CoreObject == null)
            {
                return;
            }
            IncreaseSLCCountersOfAddressContainersInSyncDomain(syncDomain.HwcnBasicsFacade.WorkingContext.DlcManager,
                syncDomain.CoreObject.Id.GetHashCode(), syncDomain.CoreObject.Id.GetHashCode(), GuiltyPart.Context, DirtyActionType.Default);
        }

        /// <summary>
        /// Marks the sync domain (its key is the hash of its core id) dirty and notes the part of the object that made it
        /// dirty, so that with guilty management only that object's frames are made again.
        /// </summary>
        public static void IncreaseSLCCountersOfAddressContainersInSyncDomain(this IDlcManager dlcManager, int syncDomainKey, int guiltyObjectKey, GuiltyPart guiltyPart, DirtyActionType actionType)
        {
            if (!(dlcManager?.Load(c_DomainDirtyFlagDlc) is IDomainDirtyFlag domainDirtyFlag))
            {
                return;
            }
            if (domainDirtyFlag.UseGuiltyManagement && domainDirtyFlag is Siemens.Welrator.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc dlc)
            {
                dlc.SetGuiltyDevice(guiltyObjectKey, guiltyPart);
            }
            domainDirtyFlag.SetDomainDirty(syncDomainKey);
        }

        /// <summary>The frames of the working context the object lives in (key: hash of the IO controller's core id); null without the frame store.</summary>
        public static Dictionary<int, List<IPnFrameData>> GetPnFrameList(IConfigBase interfaceSubmodule)
        {
            IDomainDirtyFlag domainDirtyFlag = interfaceSubmodule?.HwcnBasicsFacade.WorkingContext?.DlcManager.Load(c_DomainDirtyFlagDlc) as IDomainDirtyFlag;
            return domainDirtyFlag?.GetPnFrameList();
        }

        // ---- property view refresh ---------------------------------------------------------------------

        private const string c_PvcUpdateCounter = "PnPvcUpdateCounter";

        /// <summary>Tells the property views of the object to show it again: counts up its transient update counter.</summary>
        public static void SetDirtyFlagForPVCUpdate(IConfigBase configObject)
        {
            if (configObject == null)
            {
                return;
            }
            int counter = configObject.AttributeAccess.GetAnyAttribute(c_PvcUpdateCounter, new AttributeAccessCode(), 0);
            configObject.AttributeAccess.SetAnyAttribute(c_PvcUpdateCounter, unchecked(counter + 1));
        }

        /// <summary>As <see cref="SetDirtyFlagForPVCUpdate"/>, noting the transfer area that was added.</summary>
        public static void SetDirtyFlagForPVCAddTransferArea(IConfigBase configObject, string transferAreaName)
        {
            configObject?.AttributeAccess.SetAnyAttribute("PnPvcAddedTransferArea", transferAreaName ?? string.Empty);
            SetDirtyFlagForPVCUpdate(configObject);
        }

        /// <summary>As <see cref="SetDirtyFlagForPVCUpdate"/>, noting the transfer areas that were removed (their names, ';'-separated).</summary>
        public static void SetDirtyFlagForPVCRemovedTransferArea(IConfigBase configObject, object removedTransferAreas)
        {
            string names = !(removedTransferAreas is System.Collections.IEnumerable areas) ? Convert.ToString(removedTransferAreas, CultureInfo.InvariantCulture) ?? string.Empty
                : string.Join(";", areas.Cast<object>().Select(area => area is IConfigBase config ? config.GetName() : Convert.ToString(area, CultureInfo.InvariantCulture)));
            configObject?.AttributeAccess.SetAnyAttribute("PnPvcRemovedTransferArea", names);
            SetDirtyFlagForPVCUpdate(configObject);
        }

        // ---- interface properties ------------------------------------------------------------------------

        /// <summary>The operating modes the interface supports ("PnIoOperatingModesSupported", names or numbers separated by ';'); its current mode when none is given.</summary>
        public static List<PnIoOperatingMode> GetPnIoOperatingModesSupported(this IConfigBase interfaceSubmodule)
        {
            List<PnIoOperatingMode> modes = new List<PnIoOperatingMode>();
            if (interfaceSubmodule == null)
            {
                return modes;
            }
            string text = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIoOperatingModesSupported", new AttributeAccessCode(), string.Empty);
            foreach (string part in (text ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (Enum.TryParse(part.Trim(), true, out PnIoOperatingMode mode) && !modes.Contains(mode))
                {
                    modes.Add(mode);
                }
            }
            if (modes.Count == 0 && GetOperatingMode(interfaceSubmodule) != PnIoOperatingMode.None)
            {
                modes.Add(GetOperatingMode(interfaceSubmodule));
            }
            return modes;
        }

        /// <summary>
        /// A customizing attribute of the interface (vendor or device id, customizing on): the interface's own value;
        /// when it has none, the value its type holds under the catalog key; else <paramref name="defaultValue"/>.
        /// </summary>
        public static T GetPnCustomizeAttributeFromIF<T>(this IConfigBase interfaceSubmodule, string attributeName, string catalogKey, T defaultValue)
        {
            if (interfaceSubmodule == null)
            {
                return defaultValue;
            }
            AttributeAccessCode code = new AttributeAccessCode();
            T value = interfaceSubmodule.AttributeAccess.GetAnyAttribute(attributeName, code, defaultValue);
            if (code.IsOkay)
            {
                return value;
            }
            code = new AttributeAccessCode();
            value = interfaceSubmodule.AttributeAccess.GetAnyAttribute(catalogKey, code, defaultValue);
            return code.IsOkay ? value : defaultValue;
        }

        /// <summary>Whether the interface includes the APDU (status bytes) in its frames ("PnIncludeAPDU").</summary>
        public static bool IsAPDUController(IConfigBase interfaceSubmodule)
        {
            return interfaceSubmodule != null && interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIncludeAPDU", new AttributeAccessCode(), false);
        }

        /// <summary>Whether the IO controller of the device interface includes the APDU.</summary>
        public static bool HasDeviceAPDUController(IConfigBase deviceInterfaceSubmodule)
        {
            return deviceInterfaceSubmodule != null && IsAPDUController(NavigationUtilities.GetControllerInterfaceOfDeviceInterface(deviceInterfaceSubmodule));
        }

        /// <summary>Whether the interface sends direct data exchange ("IsSender").</summary>
        public static bool IsSender(IConfigBase interfaceSubmodule)
        {
            return interfaceSubmodule != null && interfaceSubmodule.AttributeAccess.GetAnyAttribute("IsSender", new AttributeAccessCode(), false);
        }

        /// <summary>Whether the interface receives direct data exchange ("IsReceiver").</summary>
        public static bool IsReceiver(IConfigBase interfaceSubmodule)
        {
            return interfaceSubmodule != null && interfaceSubmodule.AttributeAccess.GetAnyAttribute("IsReceiver", new AttributeAccessCode(), false);
        }

        /// <summary>Whether the PDEV of the interface is parameterised by its own station (not by the IO controller).</summary>
        public static bool IsCentralPDEV(IConfigBase interfaceSubmodule)
        {
            return interfaceSubmodule != null && !IsDecentralPDEV(interfaceSubmodule);
        }

        /// <summary>Whether the I-device works with the I-device model (its interface has a virtual I-device).</summary>
        public static bool IsIDeviceModelUsed(IConfigBase interfaceSubmodule)
        {
            return IsIDevice(interfaceSubmodule) && NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true) != null;
        }

        /// <summary>Whether the interface is a PROFINET interface that is switched on: it has an operating mode and is not deactivated.</summary>
        public static bool IsActiveProfinetInterfaceSubmodule(this IConfigBase interfaceSubmodule)
        {
            return interfaceSubmodule != null && IsPnInterfaceSubmodule(interfaceSubmodule)
                   && !interfaceSubmodule.AttributeAccess.GetAnyAttribute("IsDeactivated", new AttributeAccessCode(), false);
        }

        /// <summary>Whether the interface can run isochronously: its station offers isochronous mode ("PnIsochroneModeSupported") or it has a sync domain.</summary>
        public static bool? IsIsochronSupported(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                return null;
            }
            return interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIsochroneModeSupported", new AttributeAccessCode(), false);
        }

        /// <summary>Whether the module or submodule can run clock synchronized: it holds the "ClockSyncMode" attribute.</summary>
        public static bool SupportsClockSynchronizedMode(this IConfigBase module)
        {
            if (module == null)
            {
                return false;
            }
            AttributeAccessCode code = new AttributeAccessCode();
            module.AttributeAccess.GetAnyAttribute("ClockSyncMode", code, false);
            return code.IsOkay;
        }

        /// <summary>Whether the device lies in the station of its IO controller (a central device, e.g. the station's own CPU).</summary>
        public static bool IsCentralDevice(IConfigBase device)
        {
            return device != null && device.AttributeAccess.GetAnyAttribute("IsCentralDevice", new AttributeAccessCode(), false);
        }

        /// <summary>Whether the module is a fail-safe module ("Failsafe").</summary>
        public static bool IsFailsafeCapable(IConfigBase module)
        {
            return module != null && module.AttributeAccess.GetAnyAttribute("Failsafe", new AttributeAccessCode(), false);
        }

        /// <summary>Whether the link only works as a gateway ("PnIoGatewayOnlyMode"), so it holds no IO data of its own.</summary>
        public static bool IsInGatewayOnlyMode(this IConfigBase owner)
        {
            return owner != null && owner.AttributeAccess.GetAnyAttribute("PnIoGatewayOnlyMode", new AttributeAccessCode(), false);
        }

        // ---- submodules and their data -------------------------------------------------------------------

        private static int GetIoType(IConfigBase submodule)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            int ioType = submodule.AttributeAccess.GetAnyAttribute("IoType", code, 0);
            return code.IsOkay ? ioType : submodule.AttributeAccess.GetAnyAttribute("IoTypeStorage", new AttributeAccessCode(), 0);
        }

        /// <summary>Whether the submodule has input data (its "IoType" holds the input bit).</summary>
        public static bool HasInputSignals(IConfigBase submodule)
        {
            return submodule != null && (GetIoType(submodule) & (int)IoType.Input) != 0;
        }

        /// <summary>Whether the submodule has output data (its "IoType" holds the output bit).</summary>
        public static bool HasOutputSignals(IConfigBase submodule)
        {
            return submodule != null && (GetIoType(submodule) & (int)IoType.Output) != 0;
        }

        /// <summary>Whether the virtual submodule is a transfer module: it forwards the data of a real submodule in either direction.</summary>
        public static bool PnIoIsTransferModule(IConfigBase virtualSubmodule)
        {
            if (virtualSubmodule == null)
            {
                return false;
            }
            int type = virtualSubmodule.AttributeAccess.GetAnyAttribute("AMCommunicationType", new AttributeAccessCode(), -1);
            return type == (int)AMCommunicationType.FromCapableSubmoduleToVirtualSubmodule || type == (int)AMCommunicationType.FromVirtualSubmoduleToCapableSubmodule;
        }

        /// <summary>The virtual submodule of the interface's local virtual I-device at the position (or at the subslot with <paramref name="useSubslot"/>).</summary>
        private static IConfigObject GetTransferModule(IConfigBase interfaceSubmodule, int position, bool useSubslot)
        {
            IConfigObject virtualDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true);
            IConfigObjectCollection submodules = virtualDevice == null ? null : NavigationUtilities.GetVirtualSubmodules(virtualDevice);
            return submodules?.FirstOrDefault(s => (useSubslot ? GetPnSubslotNumber(s) : GetPositionNumber(s)) == position);
        }

        /// <summary>The routing time (ms) of the transfer module at the position ("PnIoRouterTransferModuleRoutingTime"); 0 when there is none.</summary>
        public static int GetTransferModuleRoutingTime(IConfigBase interfaceSubmodule, int position, bool useSubslot)
        {
            IConfigObject transferModule = interfaceSubmodule == null ? null : GetTransferModule(interfaceSubmodule, position, useSubslot);
            return transferModule == null ? 0 : transferModule.AttributeAccess.GetAnyAttribute("PnIoRouterTransferModuleRoutingTime", new AttributeAccessCode(), 0);
        }

        public static void SetTransferModuleRoutingTime(IConfigBase interfaceSubmodule, int position, bool useSubslot, int routingTime)
        {
            GetTransferModule(interfaceSubmodule, position, useSubslot)?.AttributeAccess.SetAnyAttribute("PnIoRouterTransferModuleRoutingTime", routingTime);
        }

        /// <summary>The smallest number from 1 up that no object's name (the prefix followed by its number) holds.</summary>
        public static int GetNextFreeIndex(IEnumerable<IConfigBase> objects, string prefix)
        {
            return Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.PnDxUtility.GetNextFreeIndex(objects?.ToList() ?? new List<IConfigBase>(), prefix);
        }

        // ---- PROFIBUS slaves behind a link ---------------------------------------------------------------

        /// <summary>The PROFIBUS address of the slave: the "Address" of its PROFIBUS node; -1 without one.</summary>
        public static int GetSlaveAddress(IConfigBase slave)
        {
            IConfigObject node = slave == null ? null : NavigationUtilities.GetNode(slave, NavigationUtilities.TraverseUplevel.MODULE);
            return node == null ? -1 : node.AttributeAccess.GetAnyAttribute("Address", new AttributeAccessCode(), -1);
        }

        /// <summary>The PROFIBUS baud rate (bit/s) of a baud rate index ("NetBaudrate"); -1 for an index without one.</summary>
        public static int GetBaudrateFromBaudIndex(this byte baudIndex)
        {
            switch (baudIndex)
            {
                case 0x00: return 9600;
                case 0x01: return 19200;
                case 0x02: return 93750;
                case 0x03: return 187500;
                case 0x04: return 500000;
                case 0x06: return 1500000;
                case 0x07: return 3000000;
                case 0x08: return 6000000;
                case 0x09: return 12000000;
                case 0x0A: return 31250;
                case 0x0B: return 45450;
                default: return -1;
            }
        }

        /// <summary>The PROFINET station number of a DP slave behind a link: its own "PnStationNumber", else its PROFIBUS address.</summary>
        public static int GetPnStationNumberOfDpSlave(this IConfigBase slave)
        {
            if (slave == null)
            {
                return -1;
            }
            AttributeAccessCode code = new AttributeAccessCode();
            int number = slave.AttributeAccess.GetAnyAttribute("PnStationNumber", code, -1);
            return code.IsOkay && number >= 0 ? number : GetSlaveAddress(slave);
        }

        /// <summary>The station numbers of the IO device: key 0 its own, then the slaves behind it (a link) by their PROFIBUS address.</summary>
        public static Dictionary<int, int> GetPnStationNumbers(IConfigBase ioDevice)
        {
            Dictionary<int, int> numbers = new Dictionary<int, int>();
            if (ioDevice == null)
            {
                return numbers;
            }
            numbers[0] = GetFirstPnStationNumber(ioDevice);
            IConfigObject master = NavigationUtilities.GetDpMasterSubmodule(NavigationUtilities.GetModule(ioDevice) ?? ioDevice.ConfigObject);
            IConfigObjectCollection slaves = master == null ? null : NavigationUtilities.GetSlavesOfDpMaster(master);
            foreach (IConfigObject slave in slaves ?? Enumerable.Empty<IConfigObject>())
            {
                int address = GetSlaveAddress(slave);
                if (address > 0)
                {
                    numbers[address] = GetPnStationNumberOfDpSlave(slave);
                }
            }
            return numbers;
        }

        /// <summary>The function status of the DP slave ("DeviceFunctionStatus", bit 0x10: slave works in DPV1 mode); 0 without one.</summary>
        public static int GetStationFunctionStatusOfDpSlave(IConfigBase slave)
        {
            return slave == null ? 0 : slave.AttributeAccess.GetAnyAttribute("DeviceFunctionStatus", new AttributeAccessCode(), 0);
        }

        /// <summary>
        /// The two PROFIBUS watchdog factors (1..255 each) whose product, times the base of 1 ms and of 10 ms, covers the
        /// watchdog time: <paramref name="multiplier"/> times <paramref name="timeMicroseconds"/>.
        /// </summary>
        public static void GetDPWatchdogFactors(byte multiplier, long timeMicroseconds, ref int factor1With1ms, ref int factor2With1ms, ref int factor1With10ms, ref int factor2With10ms)
        {
            long watchdogMicroseconds = Math.Max(1L, multiplier * timeMicroseconds);
            SplitWatchdogFactor((watchdogMicroseconds + 999L) / 1000L, out factor1With1ms, out factor2With1ms);
            SplitWatchdogFactor((watchdogMicroseconds + 9999L) / 10000L, out factor1With10ms, out factor2With10ms);
        }

        private static void SplitWatchdogFactor(long product, out int factor1, out int factor2)
        {
            product = Math.Min(Math.Max(product, 1L), 255L * 255L);
            factor1 = (int)Math.Max(1L, (product + 254L) / 255L);
            factor2 = (int)Math.Min(255L, (product + factor1 - 1) / factor1);
        }

        // ---- the forms other callers use --------------------------------------------------------------------

        public static bool IsPnInterfaceSubmodule(this ICoreObject deviceItem, IHwcnMetaService metaService) => IsPnInterfaceSubmodule(deviceItem?.GetConfigObject());

        public static bool IsPnInterfaceSubmodule(IConfigBase deviceItem, IHwcnMetaService metaService) => IsPnInterfaceSubmodule(deviceItem);

        /// <summary>The position number of the core object; <paramref name="accessCode"/> tells whether the object has one.</summary>
        public static int GetPositionNumber(ICoreObject coreObject, out CoreAttributeAccess.AccessCode accessCode)
        {
            IConfigObject configObject = coreObject?.GetConfigObject();
            AttributeAccessCode code = new AttributeAccessCode();
            int position = configObject == null ? -1 : configObject.AttributeAccess.GetAnyAttribute("PositionNumber", code, -1);
            accessCode = configObject != null && code.IsOkay ? CoreAttributeAccess.AccessCode.Okay : CoreAttributeAccess.AccessCode.AttributeNotFound;
            return position;
        }

        public static bool IsFailsafeCapable(ICoreObject module) => IsFailsafeCapable(module?.GetConfigObject());

        public static List<int> GetInvisiblePositionNumbers(this ICoreObject rack) => GetInvisiblePositionNumbers(rack?.GetConfigObject());

        public static List<int> GetVisibleAndAvailablePositionNumbers(this ICoreObject rack) => GetVisibleAndAvailablePositionNumbers(rack?.GetConfigObject());

        public static bool IsIDevice(Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base.ITypedModelObjectBase interfaceSubmodule) => IsIDevice(interfaceSubmodule?.ConfigObject);

        /// <summary>The attribute of the named attribute set of a core or configuration object; null for anything else.</summary>
        public static object GetAttribute(object coreOrConfigObject, string attributeSetName, string attributeName)
        {
            ICoreObject coreObject = coreOrConfigObject as ICoreObject ?? (coreOrConfigObject as IConfigBase)?.CoreObject;
            return coreObject == null ? null : GetAttribute(coreObject, attributeSetName, attributeName);
        }

        /// <summary>The configuration object of the core object, through the facade its working context loads; null without one.</summary>
        private static IConfigObject ConfigObjectOf(ICoreObject coreObject)
        {
            IWorkingContext workingContext = (coreObject?.Context as IDlc)?.WorkingContext;
            IHwcnBasicsFacade facade = workingContext?.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
            return facade?.GetConfigObject(coreObject);
        }

        /// <summary>Reads a list of positions such as "1;3;5;7-9;" (single numbers and ranges, separated by ';').</summary>
        private static List<int> ParsePositionNumbers(string text)
        {
            List<int> positions = new List<int>();
            if (string.IsNullOrEmpty(text))
            {
                return positions;
            }
            foreach (string part in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] range = part.Split('-');
                if (int.TryParse(range[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int first))
                {
                    int last = first;
                    if (range.Length > 1 && !int.TryParse(range[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out last))
                    {
                        last = first;
                    }
                    for (int position = first; position <= last; position++)
                    {
                        positions.Add(position);
                    }
                }
            }
            return positions;
        }

        /// <summary>Whether the submodule synchronises the CPUs of an H system (its persistent attribute "IsHSync").</summary>
        public static bool IsHSyncSupported(this ICoreObject submodule)
        {
            CoreAttributeAccess.GetAttribute<bool>(submodule, "IsHSync", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out bool isHSync, false, true);
            return isHSync;
        }

        /// <summary>
        /// Whether the CPU is one of the two CPUs of an H system: it is linked to its partner, the first CPU through
        /// "RedundantPartner", the second through "LeadingRedundantPartner".
        /// </summary>
        public static bool IsHighAvilabilityCpu(ICoreObject cpu)
        {
            return cpu != null && DeviceItemType.IsCpu(cpu)
                && (cpu.GetLinkedObject(Siemens.Welrator.HwConfiguration.Model.DeviceItemBaseData.RedundantPartner) != null
                    || cpu.GetLinkedObject(Siemens.Welrator.HwConfiguration.Model.DeviceItemBaseData.LeadingRedundantPartner) != null);
        }

        /// <summary>The DP master mode of the interface ("DPMasterMode": 0 passive, 1 none, 2 DP-V2); <see cref="DpMasterMode.NoDPMaster"/> where it has none.</summary>
        public static DpMasterMode GetDPMasterMode(this IConfigBase configObject)
        {
            if (configObject == null)
            {
                return DpMasterMode.NoDPMaster;
            }
            AttributeAccessCode accessCode = new AttributeAccessCode();
            uint mode = ((IConfigObject)configObject).AttributeAccess.GetAnyAttribute<uint>("DPMasterMode", accessCode, (uint)DpMasterMode.NoDPMaster);
            return accessCode.IsOkay ? (DpMasterMode)mode : DpMasterMode.NoDPMaster;
        }

        /// <summary>How many slots the device item takes in its rack ("DeviceItemWidth"); 1 where it tells none.</summary>
        public static int GetDeviceItemWidth(this IConfigBase deviceItem)
        {
            return deviceItem == null ? 1 : deviceItem.AttributeAccess.GetAnyAttribute("DeviceItemWidth", new AttributeAccessCode(), 1);
        }

        /// <summary>The highest slot the rack type offers (its type attribute "AvailablePositionNumbers"); -1 when it offers none.</summary>
        public static int GetHighestAvailablePositionNumber(IConfigObjectTypeInfo rackType)
        {
            string text = null;
            rackType?.GetTypeAttributeAsString("AvailablePositionNumbers", out text);
            List<int> positions = ParsePositionNumbers(text ?? string.Empty);
            return positions.Count == 0 ? -1 : positions.Max();
        }

        /// <summary>The PROFIBUS or MPI address of the node ("NodePBMpiAddress"); 0 without a node.</summary>
        public static int GetNodePBMpiAddress(IConfigBase node)
        {
            return node == null ? 0 : node.AttributeAccess.GetAnyAttribute<byte>("NodePBMpiAddress", new AttributeAccessCode(), 0);
        }

        /// <summary>The baud rate of the node's subnet as the bus parameters code it (the subnet's "NetBaudrate" index); -1 without a subnet.</summary>
        public static short GetBaudrateSimaticNetCoded(IConfigBase node)
        {
            IConfigObject subnet = node == null ? null : NavigationUtilities.GetSubnet(node);
            return subnet == null ? (short)-1 : subnet.AttributeAccess.GetAnyAttribute<byte>("NetBaudrate", new AttributeAccessCode(), 0);
        }

        /// <summary>The number of the CPU in its station: 1 for the CPU of the first rack, 2 for that of the second (an H system's partner).</summary>
        public static int GetCPUNumber(IConfigBase cpu)
        {
            return cpu == null ? 0 : GetRackNr(cpu.CoreObject) + 1;
        }

        /// <summary>Whether the module is a module of a PC station that is not connected to the station's softbus ("SoftbusConnection" false).</summary>
        public static bool IsPcModuleWithoutSoftbusConnection(IConfigBase module)
        {
            return module != null && !module.AttributeAccess.GetAnyAttribute("SoftbusConnection", new AttributeAccessCode(), true);
        }

        /// <summary>The S7 type code of the module ("S7TypeCode"), the module type its system data carry; 0 where it has none.</summary>
        public static int GetS7TypeCode(this IConfigBase module)
        {
            return module == null ? 0 : (int)module.AttributeAccess.GetAnyAttribute<uint>("S7TypeCode", new AttributeAccessCode(), 0);
        }

        private static Type FindType(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
            {
                return null;
            }
            return Type.GetType(fullName, false)
                   ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName, false)).FirstOrDefault(t => t != null);
        }
    }
}
