using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics
{
    /// <summary>
    /// Navigation of the direct data exchange (DX) objects. An interface submodule holds its virtual devices as
    /// device items (their Subtype names Sender or Receiver), each virtual device its virtual modules (the one at
    /// position 0 carries the device's diagnostic DDX submodule), each virtual module one virtual submodule. An
    /// output submodule (IoTypeStorage 2) reaches its receiving inputs by TransferDeviceItems, an input (1) its
    /// sender by TransferredIOData.
    /// </summary>
    public static class PnDxUtility
    {
        private const int c_IoTypeInput = 1;
        private const int c_IoTypeOutput = 2;
        private static readonly string s_ExpandoSet = typeof(IPersistentExpandoData).FullName;

        /// <summary>The rows the DX table shows for a virtual submodule.</summary>
        public enum DdxMapTableEntry
        {
            DdxMapping,
            DdxDiagnostic
        }

        #region attributes

        private static T Get<T>(ICoreObject coreObject, string name, T defaultValue)
        {
            T value = defaultValue;
            if (coreObject != null)
            {
                CoreAttributeAccess.GetAttribute(coreObject, name, s_ExpandoSet, out value, defaultValue, false);
            }
            return value;
        }

        private static int IoTypeOf(ICoreObject submodule) => Get(submodule, "IoTypeStorage", 0);

        private static int PositionOf(ICoreObject coreObject)
        {
            IConfigObject configObject = coreObject?.GetConfigObject();
            return configObject == null ? Get(coreObject, "PositionNumber", -1) : configObject.GetPositionNumber();
        }

        private static string SubtypeOf(ICoreObject coreObject)
        {
            string subtype = string.Empty;
            if (coreObject != null)
            {
                CoreAttributeAccess.GetAttribute(coreObject, "Subtype", typeof(ICoreAttributes).FullName, out subtype, string.Empty, false);
            }
            return subtype ?? string.Empty;
        }

        #endregion

        #region links

        private static List<ICoreObject> Linked(ICoreObject coreObject, Automation.ObjectFrame.Meta.RelationId relation, GetLinkedObjectsFlags flags)
        {
            List<ICoreObject> result = new List<ICoreObject>();
            if (coreObject == null)
            {
                return result;
            }
            using (ICoreObjectCollection linked = coreObject.GetLinkedObjects(relation, flags))
            {
                if (linked != null)
                {
                    result.AddRange(linked.Cast<ICoreObject>().Where(o => o != null && !o.IsDeleting));
                }
            }
            return result;
        }

        private static List<ICoreObject> Children(ICoreObject coreObject) => Linked(coreObject, ConfigDeviceItemData.DeviceItems, GetLinkedObjectsFlags.Children);

        #endregion

        #region predicates

        public static bool IsOutput(ICoreObject virtualSubmodule) => IoTypeOf(virtualSubmodule) == c_IoTypeOutput;
        public static bool IsOutput(IConfigBase virtualSubmodule) => virtualSubmodule != null && IsOutput(virtualSubmodule.CoreObject);

        /// <summary>Whether the virtual submodule is the device's diagnostic (DDX) submodule: it sits in the module at position 0.</summary>
        public static bool IsDiagnostic(ICoreObject virtualSubmodule) => virtualSubmodule?.GetParent() != null && PositionOf(virtualSubmodule.GetParent()) == 0;
        public static bool IsDiagnostic(IConfigBase virtualSubmodule) => virtualSubmodule != null && IsDiagnostic(virtualSubmodule.CoreObject);

        /// <summary>Whether the object is a virtual device that sends (or receives) direct data exchange.</summary>
        public static bool IsVirtualDxDeviceSender(ICoreObject virtualDevice) => SubtypeOf(virtualDevice).Contains("Sender");
        public static bool IsVirtualDxDeviceSender(IConfigBase virtualDevice) => virtualDevice != null && IsVirtualDxDeviceSender(virtualDevice.CoreObject);
        public static bool IsVirtualDxDeviceReceiver(ICoreObject virtualDevice) => SubtypeOf(virtualDevice).Contains("Receiver");
        public static bool IsVirtualDxDeviceReceiver(IConfigBase virtualDevice) => virtualDevice != null && IsVirtualDxDeviceReceiver(virtualDevice.CoreObject);

        /// <summary>Whether the interface submodule is marked as sender (<paramref name="isSender"/>) or receiver of direct data exchange.</summary>
        public static bool IsSenderOrReceiverInterfaceSubmodule(ICoreObject interfaceSubmodule, bool isSender)
        {
            return Get(interfaceSubmodule, isSender ? IPersistentExpandoData.C_IsSender : IPersistentExpandoData.C_IsReceiver, false);
        }

        public static bool IsDxInterface(ICoreObject interfaceSubmodule)
        {
            return IsSenderOrReceiverInterfaceSubmodule(interfaceSubmodule, true) || IsSenderOrReceiverInterfaceSubmodule(interfaceSubmodule, false);
        }

        /// <summary>Whether the interface submodule takes part in a direct data exchange (holds virtual devices).</summary>
        public static bool ExistsDirectDataExchange(ICoreObject interfaceSubmodule) => GetAllVirtualDevices(interfaceSubmodule, true).Count > 0;
        public static bool ExistsDirectDataExchange(IConfigBase interfaceSubmodule) => interfaceSubmodule != null && ExistsDirectDataExchange(interfaceSubmodule.CoreObject);

        public static bool IsInterfaceSubmodule(IConfigBase configObject) => DeviceItemType.IsInterfaceSubmodule(configObject);
        public static bool IsInterfaceSubmodule(ICoreObject coreObject) => DeviceItemType.IsInterfaceSubmodule(coreObject);
        public static bool IsCpu(IConfigBase configObject) => DeviceItemType.IsCpu(configObject);
        public static bool IsCpu(ICoreObject coreObject) => DeviceItemType.IsCpu(coreObject);
        public static bool IsDecentralPDEV(IConfigBase interfaceSubmodule) => interfaceSubmodule != null && AttributeUtilities.IsDecentralPDEV(interfaceSubmodule);

        /// <summary>Whether the transfer area (a virtual submodule that is no DDX one) misses its partner side.</summary>
        public static bool CheckPartnerSideTAIsMissing(ICoreObject virtualSubmodule) => virtualSubmodule != null && !IsDiagnostic(virtualSubmodule) && GetPartnerVirtualSubmoduleDDx(virtualSubmodule) == null;

        /// <summary>Whether the sender device of the item (interface, virtual device, module or submodule) has no receiving partner.</summary>
        public static bool ExistsOnlySenderSide(ICoreObject item)
        {
            ICoreObject device = item;
            while (device != null && !IsVirtualDxDeviceSender(device) && !DeviceItemType.IsInterfaceSubmodule(device))
            {
                device = device.GetParent();
            }
            if (device != null && DeviceItemType.IsInterfaceSubmodule(device))
            {
                device = GetVirtualDeviceSender(device);
            }
            return device != null && !GetPartnerVirtualDevices(device).Any();
        }

        /// <summary>Whether the object is an IO system: no device item, but the master system of a controller.</summary>
        public static bool IsIOSystem(IConfigBase configObject) => configObject != null && !DeviceItemType.IsDeviceItem(configObject) && NavigationUtilities.GetMasterOfMasterSystem(configObject) != null;

        /// <summary>Whether the object is a sync domain (it carries the sync-domain ACF).</summary>
        public static bool IsSyncDomain(IConfigBase configObject) => configObject?.ConfigObject?.AcfManager.GetAcfByName("AcfSyncDomain") != null;

        /// <summary>The subnet the node carrier (an interface submodule or its node) is connected to; null when it is on none.</summary>
        public static IConfigBase GetSubnetFromNodeCarrier(IConfigBase nodeCarrier) => nodeCarrier == null ? null : NavigationUtilities.GetSubnet(nodeCarrier);

        /// <summary>The sync-domain ACF of the domain the interface submodule belongs to; null when it is in none.</summary>
        public static DomainManagement.AcfSyncDomain GetAcfSyncDomain(IConfigBase interfaceSubmodule)
        {
            return NavigationUtilities.GetSyncDomainOfInterface(interfaceSubmodule)?.AcfManager.GetAcfByName("AcfSyncDomain") as DomainManagement.AcfSyncDomain;
        }

        /// <summary>Whether the virtual submodule was created with its partner's (its IoType is set by the partner, not by the user).</summary>
        public static bool IsAutoCreated(ICoreObject virtualSubmodule) => !IsOutput(virtualSubmodule) && !IsDiagnostic(virtualSubmodule) && GetPartnerVirtualSubmoduleDDx(virtualSubmodule) != null;
        public static bool IsAutoCreated(IConfigBase virtualSubmodule) => virtualSubmodule != null && IsAutoCreated(virtualSubmodule.CoreObject);

        /// <summary>Whether <paramref name="sender"/> sends to <paramref name="receiver"/>: an output of one of its virtual devices links to an input under the receiver.</summary>
        public static bool IsSenderOfReceiver(IConfigBase sender, IConfigBase receiver)
        {
            if (sender == null || receiver == null)
            {
                return false;
            }
            foreach (ICoreObject output in GetAllVirtualDevices(sender.CoreObject, true).SelectMany(d => GetVirtualSubmodulesOfVirtualDevice(d)).Where(IsOutput))
            {
                if (Linked(output, ConfigDeviceItemData.TransferDeviceItems, GetLinkedObjectsFlags.Children).Any(input => GetInterfaceSubmodule(input) == receiver.CoreObject))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region navigation

        /// <summary>The virtual devices under the interface submodule (the include flag keeps the shared ones, which this model does not tell apart).</summary>
        public static List<ICoreObject> GetAllVirtualDevices(ICoreObject interfaceSubmodule, bool includeSF)
        {
            return Children(interfaceSubmodule).Where(d => IsVirtualDxDeviceSender(d) || IsVirtualDxDeviceReceiver(d)).ToList();
        }

        /// <summary>The virtual DX devices of the interface: senders only (true), receivers only (false), or all (null).</summary>
        public static List<ICoreObject> GetVirtualDxDevices(ICoreObject interfaceSubmodule, bool? sender = null)
        {
            return GetAllVirtualDevices(interfaceSubmodule, true)
                .Where(d => sender == null || (sender.Value ? IsVirtualDxDeviceSender(d) : IsVirtualDxDeviceReceiver(d))).ToList();
        }

        public static ICoreObject GetVirtualDevice(ICoreObject interfaceSubmodule) => GetAllVirtualDevices(interfaceSubmodule, true).FirstOrDefault();
        public static ICoreObject GetVirtualDeviceSender(ICoreObject interfaceSubmodule) => GetVirtualDxDevices(interfaceSubmodule, true).FirstOrDefault();
        public static ICoreObject GetVirtualDeviceReceiver(ICoreObject interfaceSubmodule) => GetVirtualDxDevices(interfaceSubmodule, false).FirstOrDefault();
        public static IList<ICoreObject> GetVirtualDeviceReceivers(ICoreObject interfaceSubmodule) => GetVirtualDxDevices(interfaceSubmodule, false);

        /// <summary>The virtual modules of the virtual device, by position.</summary>
        public static List<ICoreObject> GetVirtualModules(ICoreObject virtualDevice) => Children(virtualDevice).OrderBy(PositionOf).ToList();

        /// <summary>The virtual submodule of the virtual module (its first device item).</summary>
        public static ICoreObject GetVirtualSubmodule(ICoreObject virtualModule) => Children(virtualModule).FirstOrDefault();

        /// <summary>The virtual submodules of the device (a virtual device, or the interface's first), without the DDX one on request.</summary>
        public static List<ICoreObject> GetVirtualSubmodulesOfVirtualDevice(ICoreObject virtualDevice, bool withoutDDXSubmodule = false)
        {
            if (virtualDevice != null && DeviceItemType.IsInterfaceSubmodule(virtualDevice))
            {
                virtualDevice = GetVirtualDevice(virtualDevice);
            }
            return GetVirtualModules(virtualDevice).Select(GetVirtualSubmodule)
                .Where(s => s != null && !(withoutDDXSubmodule && IsDiagnostic(s))).ToList();
        }

        public static IList<IConfigObject> GetVirtualSubmodules(ICoreObject virtualDevice)
        {
            return GetVirtualSubmodulesOfVirtualDevice(virtualDevice).Select(s => s.GetConfigObject()).Where(s => s != null).ToList();
        }

        /// <summary>The virtual submodules of the interface's virtual device with the PROFINET station number.</summary>
        public static IList<ICoreObject> GetVirtualSubmodules(ICoreObject interfaceSubmodule, int stationNumber)
        {
            return GetVirtualSubmodulesOfVirtualDevice(GetVirtualDeviceFromStationNumber(stationNumber, interfaceSubmodule));
        }

        /// <summary>The DDX (diagnostic) submodule of the virtual device.</summary>
        public static ICoreObject GetDiagnosticVirtualSubmodule(ICoreObject virtualDevice) => GetVirtualSubmodulesOfVirtualDevice(virtualDevice).FirstOrDefault(IsDiagnostic);

        /// <summary>The DDX submodule of the device the virtual module (or submodule) belongs to.</summary>
        public static ICoreObject GetDDXVirtualSubmodule(ICoreObject virtualModuleOrDevice)
        {
            if (IsVirtualDxDeviceSender(virtualModuleOrDevice) || IsVirtualDxDeviceReceiver(virtualModuleOrDevice))
            {
                return GetDiagnosticVirtualSubmodule(virtualModuleOrDevice);
            }
            return GetDiagnosticVirtualSubmodule(GetVirtualDeviceFromVirtualSubmodule(virtualModuleOrDevice) ?? virtualModuleOrDevice?.GetParent());
        }

        /// <summary>The virtual device of the virtual submodule (submodule - module - device).</summary>
        public static ICoreObject GetVirtualDeviceFromVirtualSubmodule(ICoreObject virtualSubmodule) => virtualSubmodule?.GetParent()?.GetParent();

        /// <summary>The interface submodule the virtual submodule belongs to.</summary>
        public static ICoreObject GetInterfaceSubmodule(ICoreObject virtualSubmodule) => GetVirtualDeviceFromVirtualSubmodule(virtualSubmodule)?.GetParent();
        public static ICoreObject GetInterfaceFromVirtualSubmodule(ICoreObject virtualSubmodule) => GetInterfaceSubmodule(virtualSubmodule);

        /// <summary>The CPU that holds the interface of the virtual module or submodule.</summary>
        public static ICoreObject GetCpuFromVirtualModule(ICoreObject virtualModule)
        {
            ICoreObject item = virtualModule;
            while (item != null && !DeviceItemType.IsInterfaceSubmodule(item))
            {
                item = item.GetParent();
            }
            return item == null ? null : NavigationUtilities.GetCpu(item);
        }

        public static IConfigObject GetCpuOfModule(IConfigBase module) => NavigationUtilities.GetCpuOfModule(module);
        public static IConfigBase GetCpu(IConfigBase deviceItem) => NavigationUtilities.GetCpu(deviceItem);
        public static ICoreObject GetCpu(ICoreObject deviceItem) => NavigationUtilities.GetCpu(deviceItem);
        public static IConfigBase GetIOController(IConfigBase interfaceSubmodule) => NavigationUtilities.GetIOController(interfaceSubmodule);

        /// <summary>The partners the virtual submodule exchanges with: an output's receiving inputs, an input's sending output.</summary>
        public static ICoreObjectCollection GetPartnersVirtualSubmoduleDDX(ICoreObject virtualSubmodule)
        {
            if (virtualSubmodule == null)
            {
                return null;
            }
            return virtualSubmodule.GetLinkedObjects(IsOutput(virtualSubmodule) ? ConfigDeviceItemData.TransferDeviceItems : ConfigDeviceItemData.TransferredIOData, GetLinkedObjectsFlags.Children);
        }

        /// <summary>The partner of the virtual submodule with the index (the first by default); null when it has none.</summary>
        public static ICoreObject GetPartnerVirtualSubmoduleDDx(ICoreObject virtualSubmodule, int index = 0)
        {
            List<ICoreObject> partners = Linked(virtualSubmodule, IsOutput(virtualSubmodule) ? ConfigDeviceItemData.TransferDeviceItems : ConfigDeviceItemData.TransferredIOData, GetLinkedObjectsFlags.Children);
            return index >= 0 && index < partners.Count ? partners[index] : null;
        }

        public static ICoreObject GetPartnerVirtualSubmodule(ICoreObject virtualSubmodule, int numberOfPartner) => GetPartnerVirtualSubmoduleDDx(virtualSubmodule, numberOfPartner);

        /// <summary>The virtual devices that hold the partners of the virtual device's submodules.</summary>
        public static IEnumerable<ICoreObject> GetPartnerVirtualDevices(ICoreObject virtualDevice)
        {
            return GetVirtualSubmodulesOfVirtualDevice(virtualDevice)
                .SelectMany(s => Linked(s, IsOutput(s) ? ConfigDeviceItemData.TransferDeviceItems : ConfigDeviceItemData.TransferredIOData, GetLinkedObjectsFlags.Children))
                .Select(GetVirtualDeviceFromVirtualSubmodule).Where(d => d != null).Distinct().ToList();
        }

        public static ICoreObject GetPartnerVirtualDevice(ICoreObject virtualDevice) => GetPartnerVirtualDevices(virtualDevice).FirstOrDefault();

        /// <summary>The interface submodule that sends to the given (receiving) interface submodule or virtual submodule.</summary>
        public static ICoreObject GetSenderInterfaceSubmodule(ICoreObject item)
        {
            if (item != null && !DeviceItemType.IsInterfaceSubmodule(item))
            {
                item = GetInterfaceSubmodule(item);
            }
            if (IsSenderOrReceiverInterfaceSubmodule(item, true))
            {
                return item;
            }
            ICoreObject sender = GetPartnerVirtualDevices(GetVirtualDeviceReceiver(item)).FirstOrDefault();
            return sender?.GetParent();
        }

        /// <summary>The local sender (receiver) DDX submodule of the interface submodule.</summary>
        public static ICoreObject GetLocalVirtualSubmoduleDxSender(ICoreObject interfaceSubmodule) => GetDiagnosticVirtualSubmodule(GetVirtualDeviceSender(interfaceSubmodule));
        public static ICoreObject GetLocalVirtualSubmoduleDxReceiver(ICoreObject interfaceSubmodule) => GetDiagnosticVirtualSubmodule(GetVirtualDeviceReceiver(interfaceSubmodule));

        /// <summary>The local virtual devices of the interface submodule.</summary>
        public static IList<IConfigBase> GetLocalVirtualDevices(IConfigBase interfaceSubmodule)
        {
            return interfaceSubmodule == null
                ? new List<IConfigBase>()
                : GetAllVirtualDevices(interfaceSubmodule.CoreObject, true).Select(d => (IConfigBase)interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(d)).ToList();
        }

        /// <summary>The receiver submodules the partner submodules of the given virtual submodules are (inputs only).</summary>
        public static IList GetAllReceiverPartnerVirtualSubmodules(IList virtualSubmodules)
        {
            ArrayList result = new ArrayList();
            foreach (IConfigBase submodule in virtualSubmodules ?? new ArrayList())
            {
                if (submodule != null && !IsOutput(submodule) && !IsDiagnostic(submodule))
                {
                    result.Add(submodule);
                }
            }
            return result;
        }

        /// <summary>All the virtual submodules linked to the given one; <paramref name="isUnistate"/> when it has exactly one.</summary>
        public static List<ICoreObject> GetAllLinkedVirtualSubmodules(ICoreObject virtualSubmodule, out bool isUnistate)
        {
            List<ICoreObject> links = Linked(virtualSubmodule, ConfigDeviceItemData.TransferDeviceItems, GetLinkedObjectsFlags.Children);
            links.AddRange(Linked(virtualSubmodule, ConfigDeviceItemData.TransferredIOData, GetLinkedObjectsFlags.Children).Where(l => !links.Contains(l)));
            isUnistate = links.Count == 1;
            return links;
        }

        #endregion

        #region station numbers

        /// <summary>The PROFINET station number of the virtual device; 0 when it has none.</summary>
        public static int GetVirtualDevicePnStationNumber(ICoreObject virtualDevice) => Get(virtualDevice, "PnStationNumber", 0);
        public static int GetVirtualDevicePnStationNumber(IConfigBase virtualDevice) => virtualDevice == null ? 0 : GetVirtualDevicePnStationNumber(virtualDevice.CoreObject);
        public static int GetPnStationNumber(ICoreObject virtualDevice) => GetVirtualDevicePnStationNumber(virtualDevice);
        public static int GetPnStationNumber(IConfigBase virtualDevice) => GetVirtualDevicePnStationNumber(virtualDevice);

        /// <summary>The virtual device of the interface submodule with the PROFINET station number; null when there is none.</summary>
        public static ICoreObject GetVirtualDeviceFromStationNumber(int stationNumber, ICoreObject interfaceSubmodule)
        {
            return GetAllVirtualDevices(interfaceSubmodule, true).FirstOrDefault(d => GetVirtualDevicePnStationNumber(d) == stationNumber);
        }

        /// <summary>The station numbers the IO devices and virtual devices of the interface of the virtual device already use.</summary>
        public static List<int> GetIoDevicePnStationNumbers(IConfigBase virtualDeviceConfig)
        {
            ICoreObject virtualDevice = virtualDeviceConfig?.CoreObject;
            ICoreObject interfaceSubmodule = virtualDevice?.GetParent();
            List<int> numbers = GetAllVirtualDevices(interfaceSubmodule, true).Where(d => d != virtualDevice).Select(GetVirtualDevicePnStationNumber).ToList();
            foreach (ICoreObject ioDevice in interfaceSubmodule == null ? new List<ICoreObject>() : NavigationUtilities.GetIODevices(interfaceSubmodule))
            {
                numbers.Add(Get(ioDevice, "PnStationNumber", 0));
            }
            return numbers;
        }

        /// <summary>Gives the virtual device the lowest station number from 1 up that the list doesn't hold.</summary>
        public static void CreateNewStationNumber(IConfigBase virtualDevice, List<int> usedStationNumbers)
        {
            if (virtualDevice == null)
            {
                return;
            }
            int number = 1;
            while (usedStationNumbers != null && usedStationNumbers.Contains(number))
            {
                number++;
            }
            virtualDevice.AttributeAccess.SetAnyAttribute("PnStationNumber", number);
        }

        /// <summary>Gives the virtual device the station number of its partner device.</summary>
        public static void SetPnStationNumber(IConfigBase partnerVirtualDevice, IConfigBase virtualDevice)
        {
            if (partnerVirtualDevice != null && virtualDevice != null)
            {
                virtualDevice.AttributeAccess.SetAnyAttribute("PnStationNumber", GetVirtualDevicePnStationNumber(partnerVirtualDevice));
            }
        }

        /// <summary>The modules of the interface's virtual device with the station number.</summary>
        public static List<ICoreObject> GetModules(ICoreObject interfaceSubmodule, int stationNumber) => GetVirtualModules(GetVirtualDeviceFromStationNumber(stationNumber, interfaceSubmodule));

        public static List<IConfigBase> GetModules(IConfigBase interfaceSubmodule, int stationNumber)
        {
            return interfaceSubmodule == null
                ? new List<IConfigBase>()
                : GetModules(interfaceSubmodule.CoreObject, stationNumber).Select(m => (IConfigBase)interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(m)).ToList();
        }

        /// <summary>The modules sorted by position.</summary>
        public static List<ICoreObject> GetModulesFromCoreObjectsSorted(this IEnumerable<ICoreObject> modules, IConfigBase interfaceSubmodule = null) => (modules ?? Enumerable.Empty<ICoreObject>()).OrderBy(PositionOf).ToList();

        /// <summary>The smallest position from 1 up that no child of the parent holds.</summary>
        public static int GetNextFreePositionNumber(IConfigBase parent, string name)
        {
            HashSet<int> used = new HashSet<int>(Children(parent?.CoreObject).Select(PositionOf));
            int position = 1;
            while (used.Contains(position))
            {
                position++;
            }
            return position;
        }

        /// <summary>The next free position of a virtual submodule of the device (the DDX module counts too unless asked).</summary>
        public static int GetNextFreeNumberForVirtualSubmodule(ICoreObject virtualDevice, bool withoutDDXSubmodule, ICoreObject ignoredModule)
        {
            HashSet<int> used = new HashSet<int>(GetVirtualModules(virtualDevice).Where(m => m != ignoredModule).Select(PositionOf));
            int position = withoutDDXSubmodule ? 0 : 1;
            while (used.Contains(position))
            {
                position++;
            }
            return position;
        }

        #endregion

        #region changes

        /// <summary>Links the output virtual submodule to the receiving input (both ways).</summary>
        public static bool CreateVirtualSubmoduleLink(IConfigBase outputVirtualSubmodule, IConfigBase inputVirtualSubmodule)
        {
            if (outputVirtualSubmodule == null || inputVirtualSubmodule == null)
            {
                return false;
            }
            outputVirtualSubmodule.CoreObject.AddLink(ConfigDeviceItemData.TransferDeviceItems, inputVirtualSubmodule.CoreObject);
            inputVirtualSubmodule.CoreObject.AddLink(ConfigDeviceItemData.TransferredIOData, outputVirtualSubmodule.CoreObject);
            return true;
        }

        /// <summary>Removes the links <see cref="CreateVirtualSubmoduleLink"/> makes.</summary>
        public static void RemoveVirtualSubmoduleLink(IConfigBase outputVirtualSubmodule, IConfigBase inputVirtualSubmodule)
        {
            if (outputVirtualSubmodule == null || inputVirtualSubmodule == null)
            {
                return;
            }
            outputVirtualSubmodule.CoreObject.RemoveLink(ConfigDeviceItemData.TransferDeviceItems, inputVirtualSubmodule.CoreObject);
            inputVirtualSubmodule.CoreObject.RemoveLink(ConfigDeviceItemData.TransferredIOData, outputVirtualSubmodule.CoreObject);
        }

        public static void SetIsSender(IConfigBase interfaceSubmodule, bool value) => interfaceSubmodule?.AttributeAccess.SetAnyAttribute(IPersistentExpandoData.C_IsSender, value);
        public static void SetIsReceiver(IConfigBase interfaceSubmodule, bool value) => interfaceSubmodule?.AttributeAccess.SetAnyAttribute(IPersistentExpandoData.C_IsReceiver, value);

        /// <summary>Recomputes the interface's sender and receiver marks from the virtual devices it holds.</summary>
        public static void CheckIsSenderOrIsReceiver(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                return;
            }
            List<ICoreObject> devices = Children(interfaceSubmodule.CoreObject);
            SetIsSender(interfaceSubmodule, devices.Any(IsVirtualDxDeviceSender));
            SetIsReceiver(interfaceSubmodule, devices.Any(IsVirtualDxDeviceReceiver));
        }

        /// <summary>
        /// Creates a virtual module with its virtual submodule of the I/O type in the virtual device (a sender's when
        /// <paramref name="isSender"/>, else a receiver's) of the interface submodule. A <paramref name="virtualDevice"/> that
        /// is null (or stands for no object) is created first, under the interface, and handed back; its first module is
        /// its DDX (diagnostic) module at position 0 where <paramref name="isDiagnostic"/>, else the module takes the next
        /// free position. <paramref name="virtualSubmodule"/> is the submodule created. <paramref name="partnerVirtualSubmodule"/> is
        /// the sender's submodule a new receiver serves; the callers link the two. The name (or, when empty, Sender or
        /// Receiver) names the created objects. False where the interface has no object to hold them.
        /// </summary>
        public static bool CreateVirtualModules(IConfigBase interfaceSubmodule, IoType ioType, bool isSender, ref IConfigBase virtualDevice,
            out IConfigBase virtualSubmodule, IConfigBase partnerVirtualSubmodule, string name, bool isDiagnostic = true, IFeedbackContext feedbackContext = null)
        {
            virtualSubmodule = null;
            ICoreObject parent = interfaceSubmodule?.CoreObject;
            if (parent == null || parent.Context == null)
            {
                return false;
            }
            IHwcnBasicsFacade facade = interfaceSubmodule.HwcnBasicsFacade;
            ICoreObject device = virtualDevice?.CoreObject;
            bool newDevice = device == null;
            if (newDevice)
            {
                string deviceType = isSender ? PnDxCommonStrings.VirtualDeviceSenderName : PnDxCommonStrings.VirtualDeviceReceiverName;
                device = CreateDeviceItem(parent, deviceType, string.IsNullOrEmpty(name) ? (isSender ? PnDxCommonStrings.Sender : PnDxCommonStrings.Receiver) : name,
                    GetNextFreePositionNumber(interfaceSubmodule, name));
                CoreAttributeAccess.SetAttribute(device, "Subtype", typeof(ICoreAttributes).FullName, isSender ? PnDxCommonStrings.Sender : PnDxCommonStrings.Receiver);
                virtualDevice = facade.GetConfigObject(device);
            }
            int position = newDevice && isDiagnostic ? 0 : GetNextFreeNumberForVirtualSubmodule(device, true, null);
            string moduleName = (string.IsNullOrEmpty(name) ? GetName(device) : name) + "_" + position;
            ICoreObject module = CreateDeviceItem(device, PnDxCommonStrings.VirtualModuleName, moduleName, position);
            ICoreObject submodule = CreateDeviceItem(module, PnDxCommonStrings.VirtualSubmoduleName, moduleName, 1);
            CoreAttributeAccess.SetAttribute(submodule, "IoTypeStorage", s_ExpandoSet, ioType == IoType.Output ? c_IoTypeOutput : c_IoTypeInput);
            virtualSubmodule = facade.GetConfigObject(submodule);
            return true;
        }

        /// <summary>A device item of the type under the parent (as one of its device items), with its name and position.</summary>
        private static ICoreObject CreateDeviceItem(ICoreObject parent, string configObjectTypeName, string name, int position)
        {
            ICoreObject item = parent.Context.CreateObject(Automation.ObjectFrame.Meta.TypeId.InvalidId, parent, new CreateParams { ChildRelationId = ConfigDeviceItemData.DeviceItems });
            CoreAttributeAccess.SetAttribute(item, "ConfigObjectTypeName", null, configObjectTypeName);
            CoreAttributeAccess.SetAttribute(item, "Name", null, name);
            CoreAttributeAccess.SetAttribute(item, "PositionNumber", null, position);
            CoreAttributeAccess.SetAttribute(item, "PositionNumber", s_ExpandoSet, position);
            return item;
        }

        /// <summary>The ACFs an interface submodule takes part in direct data exchange with (the DX device, its SDB and its SDB strategy).</summary>
        private static readonly string[] s_DxInterfaceAcfs = { "AcfPnDxDeviceBase", "AcfPnDxDeviceSdbBase", "AcfPnDxSdbStrategyDevice" };

        /// <summary>Gives an interface submodule marked as DX sender or receiver the DX ACFs; one marked as neither loses them.</summary>
        public static void LoadDxAcfs(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                return;
            }
            if (!IsDxInterface(interfaceSubmodule.CoreObject))
            {
                UnloadDxAcfs(interfaceSubmodule);
                return;
            }
            foreach (string acf in s_DxInterfaceAcfs)
            {
                AcfUtility.AddAcf(interfaceSubmodule, new AcfAttribute(acf));
            }
        }

        /// <summary>Takes the DX ACFs <see cref="LoadDxAcfs"/> gives from the interface submodule.</summary>
        public static void UnloadDxAcfs(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                return;
            }
            foreach (string acf in s_DxInterfaceAcfs)
            {
                AcfUtility.RemoveAcf(interfaceSubmodule, new AcfAttribute(acf));
            }
        }

        /// <summary>
        /// Registers the interface submodule as the sending (<paramref name="isSender"/>) or receiving end of the DX object (a DX
        /// connection or one of its virtual submodules): the interface links to it by Publisher2DirectDataExchange or
        /// Consumer2DirectDataExchange, once.
        /// </summary>
        public static void SetSenderOrReceiver(IConfigBase dxObject, IConfigBase interfaceSubmodule, bool isSender)
        {
            if (dxObject == null || interfaceSubmodule == null)
            {
                return;
            }
            var relation = isSender ? ConfigDeviceItemData.Publisher2DirectDataExchange : ConfigDeviceItemData.Consumer2DirectDataExchange;
            if (!Linked(interfaceSubmodule.CoreObject, relation, GetLinkedObjectsFlags.None).Contains(dxObject.CoreObject))
            {
                interfaceSubmodule.CoreObject.AddLink(relation, dxObject.CoreObject);
            }
        }

        #endregion

        #region values

        /// <summary>The DX text of the part's resources with the key.</summary>
        public static string GetResourceString(string key) => PNFunctions.ResourceManager.GetString(key) ?? key;

        /// <summary>The name of the object; empty when it has none.</summary>
        public static string GetName(ICoreObject coreObject) => AttributeUtilities.GetName(coreObject);
        public static string GetName(IConfigBase configObject) => configObject == null ? string.Empty : configObject.GetName();

        /// <summary>Whether the length (in bytes, or in words when not <paramref name="isByte"/>) lies in 1 .. <paramref name="maxLength"/> bytes.</summary>
        public static bool ValidateLength(int length, bool isByte, int maxLength)
        {
            long bytes = isByte ? length : 2L * length;
            return bytes > 0 && bytes <= maxLength;
        }

        /// <summary>The smallest number from 1 up that no relation's name (the default name followed by its number) holds.</summary>
        public static int GetNextFreeIndex(IList<IConfigBase> relations, string defaultName)
        {
            string prefix = defaultName ?? string.Empty;
            HashSet<int> used = new HashSet<int>();
            foreach (IConfigBase relation in relations ?? new List<IConfigBase>())
            {
                string name = relation == null ? string.Empty : relation.GetName();
                if (name.StartsWith(prefix, StringComparison.Ordinal) && int.TryParse(name.Substring(prefix.Length).Trim(), out int index))
                {
                    used.Add(index);
                }
            }
            int next = 1;
            while (used.Contains(next))
            {
                next++;
            }
            return next;
        }

        /// <summary>
        /// The first input and output address of the virtual submodule (see <see cref="AddressUtility.GetAddressObjectsOfModule"/>);
        /// <paramref name="isInput"/> tells whether it is an input, i.e. not the output of a sender. False when it has no address.
        /// </summary>
        public static bool GetAddressObjectsOfModule(ICoreObject virtualSubmodule, out IPropertyContainer inputAddress, out IPropertyContainer outputAddress, out bool isInput)
        {
            isInput = virtualSubmodule != null && !IsOutput(virtualSubmodule);
            return AddressUtility.GetAddressObjectsOfModule(virtualSubmodule, out inputAddress, out outputAddress, out bool _);
        }

        public static bool GetAddressObjectsOfModule(IConfigBase virtualSubmodule, out IPropertyContainer inputAddress, out IPropertyContainer outputAddress, out bool isInput)
        {
            return GetAddressObjectsOfModule(virtualSubmodule?.CoreObject, out inputAddress, out outputAddress, out isInput);
        }

        /// <summary>Whether the virtual submodule has a valid IoType (input or output).</summary>
        public static bool CheckAddressIoType(IConfigBase virtualSubmodule)
        {
            int ioType = virtualSubmodule == null ? 0 : IoTypeOf(virtualSubmodule.CoreObject);
            return ioType == c_IoTypeInput || ioType == c_IoTypeOutput;
        }

        #endregion
    }
}
