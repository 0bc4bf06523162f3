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
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using PnInterfaceType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnInterfaceType;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas;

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
        public static bool IsDiagnostic(this ICoreObject virtualSubmodule) => virtualSubmodule?.GetParent() != null && PositionOf(virtualSubmodule.GetParent()) == 0;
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
        public static ICoreObject GetVirtualSubmodule(this ICoreObject virtualModule) => Children(virtualModule).FirstOrDefault();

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

        #region frames, checks and DX connections

        /// <summary>The interface submodule the object belongs to: itself, or the first parent that is one.</summary>
        private static IConfigBase InterfaceOf(IConfigBase configObject)
        {
            ICoreObject item = configObject?.CoreObject;
            while (item != null && !IsInterfaceSubmodule(item))
            {
                item = item.GetParent();
            }
            return item == null ? null : configObject.HwcnBasicsFacade.GetConfigObject(item);
        }

        /// <summary>
        /// The frames of the interface submodule the object (an interface, or a virtual device or module under one) belongs
        /// to: the controller's frames, or those of its IO device. With a virtual device only the frames of its station;
        /// with <paramref name="useLowerSlot"/> ordered from the lowest slot up.
        /// </summary>
        public static IList<IPnFrameData> GetPnFrameDataList(IConfigBase interfaceOrModule, IConfigBase virtualDevice, bool refresh, bool useLowerSlot)
        {
            List<IPnFrameData> frames = new List<IPnFrameData>();
            IConfigBase interfaceSubmodule = InterfaceOf(interfaceOrModule);
            if (interfaceSubmodule == null)
            {
                return frames;
            }
            if (AttributeUtilities.IsControllerInterfaceSubmodule(interfaceSubmodule) && !AttributeUtilities.IsIDevice(interfaceSubmodule))
            {
                frames.AddRange(NavigationUtilities.GetPnFrameDataListOfController(interfaceSubmodule) ?? new List<IPnFrameData>());
            }
            else
            {
                IConfigBase ioSystem = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(interfaceSubmodule);
                IConfigBase ioDevice = NavigationUtilities.GetIODevice(interfaceSubmodule, ioSystem?.CoreObject);
                if (ioDevice != null)
                {
                    frames.AddRange(NavigationUtilities.GetPnFrameDataListOfIODevice(ioDevice, refresh, null) ?? new List<IPnFrameData>());
                }
            }
            if (virtualDevice != null)
            {
                int stationNumber = GetVirtualDevicePnStationNumber(virtualDevice);
                frames = frames.Where(f => f != null && f.StationNumber == stationNumber).ToList();
            }
            return useLowerSlot ? frames.OrderBy(f => f.SlotNumber).ToList() : frames;
        }

        /// <summary>The RT class the interface submodule sends and receives its DX frames in: none unless it is synchronized, class 3 where its IO frame class is class 3, else class 1.</summary>
        public static PnRtClass GetRtClass(IConfigBase interfaceSubmodule, PnInterfaceType interfaceType)
        {
            if (interfaceSubmodule == null || !Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbUtility.IsSynchronized(interfaceSubmodule, interfaceType))
            {
                return PnRtClass.NonRTClass;
            }
            int frameClass = Get(interfaceSubmodule.CoreObject, "PnIoFrameClass", (int)PnIoFrameClass.Unknown);
            return frameClass == (int)PnIoFrameClass.Class3 || frameClass == (int)PnIoFrameClass.Class3Frame ? PnRtClass.RTClass3 : PnRtClass.RTClass1;
        }

        /// <summary>As above for the ends the SDB generators name: a controller end stays a controller, every other end is a device.</summary>
        public static PnRtClass GetRtClass(IConfigBase interfaceSubmodule, Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType interfaceType)
        {
            bool controller = interfaceType == Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType.Controller || interfaceType == Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType.IOController
                || interfaceType == Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType.Ctrl || interfaceType == Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType.Central;
            return GetRtClass(interfaceSubmodule, controller ? PnInterfaceType.Controller : PnInterfaceType.Device);
        }

        /// <summary>Marks the DX end (interface submodule) to send class 3 frames where it is synchronized with IRT, class 1 frames otherwise.</summary>
        public static void SetPnIoFrameClass(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                return;
            }
            bool irt = Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbUtility.IsRTSync(interfaceSubmodule, PnInterfaceType.Device);
            CoreAttributeAccess.SetAttribute(interfaceSubmodule.CoreObject, "PnIoFrameClass", s_ExpandoSet, (int)(irt ? PnIoFrameClass.Class3 : PnIoFrameClass.Class1Frame));
        }

        /// <summary>The interface submodules that receive the frame of the sender interface: the interfaces holding the partners of its sender device of the frame's station.</summary>
        public static IConfigObjectCollection GetReceiverInterfaceSubmodulesByFrame(IConfigBase senderInterfaceSubmodule, IPnFrameData frameData)
        {
            List<IConfigObject> receivers = new List<IConfigObject>();
            if (senderInterfaceSubmodule == null || frameData == null)
            {
                return new NavigationUtilities.ConfigObjectList(senderInterfaceSubmodule?.HwcnBasicsFacade, receivers);
            }
            foreach (ICoreObject senderDevice in GetVirtualDxDevices(senderInterfaceSubmodule.CoreObject, true).Where(d => GetVirtualDevicePnStationNumber(d) == frameData.StationNumber))
            {
                foreach (ICoreObject receiverInterface in GetPartnerVirtualDevices(senderDevice).Select(d => d.GetParent()).Where(i => i != null))
                {
                    IConfigObject receiver = senderInterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(receiverInterface) as IConfigObject;
                    if (receiver != null && !receivers.Contains(receiver))
                    {
                        receivers.Add(receiver);
                    }
                }
            }
            return new NavigationUtilities.ConfigObjectList(senderInterfaceSubmodule.HwcnBasicsFacade, receivers);
        }

        /// <summary>
        /// Counts the DX virtual submodules of the interface submodule that are not in the given list into
        /// <paramref name="subModuleCount"/>; true when there were any.
        /// </summary>
        public static bool CheckCCDXVirtualSubmodules(IList<IConfigObject> virtualSubmodules, IConfigBase interfaceSubmodule, ref int subModuleCount)
        {
            if (interfaceSubmodule == null)
            {
                return false;
            }
            HashSet<ICoreObject> listed = new HashSet<ICoreObject>((virtualSubmodules ?? new List<IConfigObject>()).Where(s => s != null).Select(s => s.CoreObject));
            int added = GetVirtualDxDevices(interfaceSubmodule.CoreObject)
                .SelectMany(d => GetVirtualSubmodulesOfVirtualDevice(d))
                .Count(s => !listed.Contains(s));
            subModuleCount += added;
            return added > 0;
        }

        /// <summary>Adds the communication relations the DX devices of the interface occupy: a sender one provider, a receiver one consumer, in class 3 or other RT.</summary>
        public static void GetCcdxSharedRtcResourceCount(IConfigBase interfaceSubmodule, ref int countOfRtc3ProviderCRs, ref int countOfRtc3ConsumerCRs,
            ref int countOfRtcxProviderCRs, ref int countOfRtcxConsumerCRs)
        {
            if (interfaceSubmodule == null)
            {
                return;
            }
            bool class3 = GetRtClass(interfaceSubmodule, PnInterfaceType.Device) == PnRtClass.RTClass3;
            int senders = GetVirtualDxDevices(interfaceSubmodule.CoreObject, true).Count;
            int receivers = GetVirtualDxDevices(interfaceSubmodule.CoreObject, false).Count;
            if (class3)
            {
                countOfRtc3ProviderCRs += senders;
                countOfRtc3ConsumerCRs += receivers;
            }
            else
            {
                countOfRtcxProviderCRs += senders;
                countOfRtcxConsumerCRs += receivers;
            }
        }

        /// <summary>Whether the receiver device takes part in a media redundancy ring and the sender of the output submodule sends it MRPD frames (redundant frame ids in 0x700..0xFFF).</summary>
        public static bool IsReceiverInTheMrpdRing(ICoreObject receiverDevice, IConfigBase outputVirtualSubmodule) => IsReceiverInTheMrpdRing(receiverDevice, outputVirtualSubmodule?.CoreObject);

        public static bool IsReceiverInTheMrpdRing(ICoreObject receiverDevice, ICoreObject outputVirtualSubmodule)
        {
            ICoreObject receiverInterface = receiverDevice?.GetParent();
            ICoreObject senderInterface = GetInterfaceSubmodule(outputVirtualSubmodule);
            IConfigObject receiver = receiverInterface?.GetConfigObject();
            IConfigObject sender = senderInterface?.GetConfigObject();
            if (receiver == null || sender == null)
            {
                return false;
            }
            if (receiver.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", new AttributeAccessCode(), 0) == (uint)PnMrpRole.NotInRing)
            {
                return false;
            }
            return GetPnFrameDataList(sender, null, false, false).Any(f => f.FrameID >= 0x700 && f.FrameID <= 0xFFF && f.RedundantFrameID != 0);
        }

        /// <summary>The communication type of the transfer area (section), as its AMCommunicationType holds it.</summary>
        public static string GetCommunicationType(IConfigBase section)
        {
            return section == null ? string.Empty : section.AttributeAccess.GetAnyAttribute<int>("AMCommunicationType", new AttributeAccessCode(), 0).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Whether the text is a start address (a byte number from 0) the virtual submodule's address area fits at.</summary>
        public static bool ValidateAddress(string address, IConfigBase virtualSubmodule)
        {
            if (virtualSubmodule == null || !int.TryParse(address, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out int start))
            {
                return false;
            }
            GetAddressObjectsOfModule(virtualSubmodule, out IPropertyContainer input, out IPropertyContainer output, out bool _);
            IPropertyContainer area = AddressUtility.GetBaseAddressObject(input, output);
            int length = area == null ? 0 : area.GetLength(0);
            return (long)start + length <= ushort.MaxValue + 1L;
        }

        /// <summary>Whether a DX virtual submodule of the interface lacks the transfer area of its partner side.</summary>
        public static bool ExistsCorruptDirectDataExchange(ICoreObject interfaceSubmodule)
        {
            return GetAllVirtualDevices(interfaceSubmodule, true).SelectMany(d => GetVirtualSubmodulesOfVirtualDevice(d, true)).Any(CheckPartnerSideTAIsMissing);
        }

        /// <summary>The address of the virtual submodule as the DX table shows it: "Q 10" or "I 10" (the start byte), with <paramref name="withName"/> after its device and name.</summary>
        public static string GetFormatedAddress(IConfigBase virtualSubmodule, bool withName)
        {
            if (virtualSubmodule == null)
            {
                return string.Empty;
            }
            GetAddressObjectsOfModule(virtualSubmodule, out IPropertyContainer input, out IPropertyContainer output, out bool _);
            IPropertyContainer area = output ?? input;
            string address = area == null ? string.Empty : (output != null ? "Q " : "I ") + area.GetStartAddress(0).ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (!withName)
            {
                return address;
            }
            ICoreObject device = GetVirtualDeviceFromVirtualSubmodule(virtualSubmodule.CoreObject);
            string name = GetName(GetInterfaceSubmodule(virtualSubmodule.CoreObject)?.GetParent()) + "\\" + GetName(device ?? virtualSubmodule.CoreObject);
            return address.Length == 0 ? name : name + " " + address;
        }

        /// <summary>The outputs of the virtual device (the device the DDX submodule stands for) that one of the valid partner submodules receives, each with its formatted address.</summary>
        public static List<PnDxOutputConnection> GetPossibleOutputConnections(IConfigBase ddxSubmodule, ICoreObject virtualDevice, IList validModules)
        {
            List<PnDxOutputConnection> connections = new List<PnDxOutputConnection>();
            if (ddxSubmodule == null || virtualDevice == null)
            {
                return connections;
            }
            HashSet<ICoreObject> valid = new HashSet<ICoreObject>((validModules ?? new ArrayList()).OfType<IConfigBase>().Select(m => m.CoreObject));
            foreach (ICoreObject output in GetVirtualSubmodulesOfVirtualDevice(virtualDevice, true).Where(IsOutput))
            {
                if (validModules == null || GetPartnersVirtualSubmoduleDDXList(output).Any(valid.Contains))
                {
                    IConfigBase outputConfig = ddxSubmodule.HwcnBasicsFacade.GetConfigObject(output);
                    connections.Add(new PnDxOutputConnection(outputConfig, GetFormatedAddress(outputConfig, true)));
                }
            }
            return connections;
        }

        private static List<ICoreObject> GetPartnersVirtualSubmoduleDDXList(ICoreObject virtualSubmodule)
        {
            return GetAllLinkedVirtualSubmodules(virtualSubmodule, out bool _);
        }

        /// <summary>Whether the two interface submodules can exchange data directly: both exist, differ, and sit on one subnet.</summary>
        public static bool IsCCDXConnectionPossible(IConfigBase sender, IConfigBase receiver)
        {
            if (sender == null || receiver == null || sender.CoreObject == receiver.CoreObject)
            {
                return false;
            }
            IConfigBase senderSubnet = NavigationUtilities.GetSubnet(sender);
            IConfigBase receiverSubnet = NavigationUtilities.GetSubnet(receiver);
            return senderSubnet != null && receiverSubnet != null && senderSubnet.CoreObject == receiverSubnet.CoreObject;
        }

        /// <summary>Registers the view context's interface as the sending or receiving end (as it is marked) of the new DX link, and gives it the DX ACFs.</summary>
        public static void UpdateDirectDataExchange(IConfigBase directDataExchange, IConfigBase viewContext, object commandProcessor)
        {
            IConfigBase interfaceSubmodule = InterfaceOf(viewContext);
            if (directDataExchange == null || interfaceSubmodule == null)
            {
                return;
            }
            SetSenderOrReceiver(directDataExchange, interfaceSubmodule, IsSenderOrReceiverInterfaceSubmodule(interfaceSubmodule.CoreObject, true));
            LoadDxAcfs(interfaceSubmodule);
        }

        /// <summary>Checks the consistency of the IO systems the interface submodule is controller or device of.</summary>
        public static void CheckAllIOSystems(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                return;
            }
            List<IConfigBase> ioSystems = new List<IConfigBase>();
            IConfigBase controlled = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(interfaceSubmodule);
            if (controlled != null)
            {
                ioSystems.Add(controlled);
            }
            foreach (IConfigBase ioSystem in NavigationUtilities.GetIOSystemsFromIODeviceInterfaceSubmodule(interfaceSubmodule) ?? Enumerable.Empty<IConfigObject>())
            {
                if (ioSystem != null && !ioSystems.Contains(ioSystem))
                {
                    ioSystems.Add(ioSystem);
                }
            }
            foreach (IConfigBase ioSystem in ioSystems)
            {
                IMethodData methodData = ioSystem.HwcnBasicsFacade.CreateMethodData();
                methodData.Name = "CheckConsistency";
                ioSystem.ConfigObject.BaseActions.CallMethod(methodData);
            }
        }

        /// <summary>Whether the submodule is a transfer module of direct data exchange (a virtual submodule of a DX sender or receiver device).</summary>
        public static bool IsPnDxTransferModule(IConfigBase submodule)
        {
            ICoreObject device = GetVirtualDeviceFromVirtualSubmodule(submodule?.CoreObject);
            return device != null && (IsVirtualDxDeviceSender(device) || IsVirtualDxDeviceReceiver(device));
        }

        /// <summary>
        /// The offset of the partner (output) submodule in its sender's multicast frame: the lengths of the outputs of its device before it;
        /// -1 without partner. <paramref name="isFirstModuleOfDevice"/> is set when it is the first.
        /// </summary>
        public static int GetPreviousPartnersLength(IConfigBase partnerSubmodule, IConfigBase submodule, ref bool isFirstModuleOfDevice)
        {
            ICoreObject partner = partnerSubmodule?.CoreObject;
            ICoreObject senderDevice = GetVirtualDeviceFromVirtualSubmodule(partner);
            if (senderDevice == null)
            {
                return -1;
            }
            PnDxHelper helper = new PnDxHelper();
            int length = 0;
            foreach (ICoreObject module in GetVirtualModules(senderDevice))
            {
                if (module == partner.GetParent())
                {
                    break;
                }
                if (IsOutput(GetVirtualSubmodule(module)))
                {
                    length += helper.GetModuleLength(module);
                }
            }
            if (length == 0)
            {
                isFirstModuleOfDevice = true;
            }
            return length;
        }

        /// <summary>The object selected in the working context's editor (its selection service's primary selection); null when none is.</summary>
        public static IConfigBase GetCurrentSelection(IWorkingContext workingContext)
        {
            System.ComponentModel.Design.ISelectionService selection =
                workingContext?.DlcManager?.Load(typeof(System.ComponentModel.Design.ISelectionService).FullName) as System.ComponentModel.Design.ISelectionService;
            object selected = selection?.PrimarySelection;
            return selected as IConfigBase ?? (selected as ICoreObject)?.GetConfigObject();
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

        /// <summary>
        /// The IRT data of the interface as the SDB 2002 carries it (its PDIR data record, 0x802C), for the IR data of
        /// the DX device's SDB 2008; null where the interface has none.
        /// </summary>
        public static byte[] GeneratePnIRTDataIntoSdb2002(IConfigBase interfaceSubmodule)
        {
            byte[] irData = Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbUtility.GetSdb2002Pdev1ABlockDS802C(interfaceSubmodule, out bool ok);
            return ok ? irData : null;
        }

        /// <summary>As above, for a length as the user entered it: one that is no whole number is not valid.</summary>
        public static bool ValidateLength(object input, bool isByte, int maxLength)
        {
            return int.TryParse(Convert.ToString(input, System.Globalization.CultureInfo.CurrentCulture), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentCulture, out int length)
                && ValidateLength(length, isByte, maxLength);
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
