using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// Finds the objects of the hardware model related to a configuration object. A device holds racks, a
    /// rack modules, a module submodules (interface submodules among them), an interface submodule its ports
    /// and IO connectors (<see cref="DeviceItemType"/> tells them apart). The IO controller's connector
    /// carries the IO system (master system); the IO devices' connectors are its heads. An interface's nodes
    /// link it to subnets; its domains are the sync and media redundancy domains it belongs to.
    /// </summary>
    public static class NavigationUtilities
    {
        /// <summary>How many containers up <see cref="GetNode(IConfigBase, TraverseUplevel)"/> looks for a node.</summary>
        public enum TraverseUplevel
        {
            NONE = 0,
            MODULE = 1,
            RACK = 2,
            VIRTUAL_SUBNET = 3
        }

        /// <summary>The object the configuration object is aggregated in (its parent), or null.</summary>
        public static IConfigObject GetParent(this IConfigBase configObject)
        {
            return configObject?.LinkAccess.ParentObject;
        }

        /// <summary>The device item that contains the object (e.g. the module of a submodule), or null.</summary>
        public static IConfigObject GetContainer(this IConfigBase configObject)
        {
            return ToConfig(configObject, ContainerOf(configObject?.CoreObject));
        }

        public static ICoreObject GetContainer(this ICoreObject coreObject)
        {
            return ContainerOf(coreObject);
        }

        /// <summary>The first object linked through the relation, as a configuration object; null when none is.</summary>
        public static IConfigObject GetFirstLinkedObject(IConfigBase configObject, RelationId relation)
        {
            return ToConfig(configObject, configObject?.CoreObject?.GetLinkedObject(relation));
        }

        // ---- device, rack, module -------------------------------------------------------------------

        /// <summary>The device (station) the object belongs to, or null.</summary>
        public static IConfigObject GetDevice(this IConfigBase configObject)
        {
            return ToConfig(configObject, GetDeviceFromDeviceItem(configObject?.CoreObject));
        }

        public static ICoreObject GetDevice(this ICoreObject coreObject)
        {
            return GetDeviceFromDeviceItem(coreObject);
        }

        public static ICoreObject GetDeviceFromDeviceItem(this ICoreObject coreObject)
        {
            return Up(coreObject, DeviceItemType.IsDevice);
        }

        public static IConfigObject GetDeviceFromDeviceItem(IConfigBase configObject)
        {
            return GetDevice(configObject);
        }

        public static IConfigObject GetRack(this IConfigBase configObject)
        {
            return ToConfig(configObject, GetRack(configObject?.CoreObject));
        }

        public static ICoreObject GetRack(ICoreObject coreObject)
        {
            return Up(coreObject, DeviceItemType.IsRack);
        }

        /// <summary>The racks of the device.</summary>
        public static IConfigObjectCollection GetRacksOfStation(IConfigBase device)
        {
            return ToCollection(device, Elements(device?.CoreObject).Where(DeviceItemType.IsRack));
        }

        /// <summary>The module the object is or lies in, or null.</summary>
        public static IConfigObject GetModule(IConfigBase configObject)
        {
            return ToConfig(configObject, GetModule(configObject?.CoreObject));
        }

        public static ICoreObject GetModule(this ICoreObject coreObject)
        {
            return Up(coreObject, DeviceItemType.IsModule);
        }

        /// <summary>The module that contains the object (not the object itself), or null.</summary>
        public static IConfigObject GetParentModule(IConfigBase configObject)
        {
            return ToConfig(configObject, Up(ContainerOf(configObject?.CoreObject), DeviceItemType.IsModule));
        }

        /// <summary>The head module the object is or lies in; for a device, its first head module.</summary>
        public static IConfigObject GetHeadmodule(this IConfigBase configObject)
        {
            return ToConfig(configObject, GetHeadmodule(configObject?.CoreObject));
        }

        public static ICoreObject GetHeadmodule(this ICoreObject coreObject)
        {
            if (coreObject != null && DeviceItemType.IsDevice(coreObject))
            {
                return AllDeviceItems(coreObject).FirstOrDefault(DeviceItemType.IsHeadmodule);
            }
            return Up(coreObject, DeviceItemType.IsHeadmodule);
        }

        public static IConfigObjectCollection GetHeadModules(this IConfigBase device)
        {
            return ToCollection(device, AllDeviceItems(device?.CoreObject).Where(DeviceItemType.IsHeadmodule));
        }

        /// <summary>The CPU of the object's station: the CPU the object is or lies in, else the first one beside it.</summary>
        public static IConfigObject GetCpu(this IConfigBase configObject)
        {
            return ToConfig(configObject, GetCpu(configObject?.CoreObject));
        }

        public static ICoreObject GetCpu(this ICoreObject coreObject)
        {
            ICoreObject cpu = Up(coreObject, DeviceItemType.IsCpu);
            if (cpu != null || coreObject == null)
            {
                return cpu;
            }
            ICoreObject scope = GetDeviceFromDeviceItem(coreObject) ?? GetRack(coreObject);
            return AllDeviceItems(scope).FirstOrDefault(DeviceItemType.IsCpu);
        }

        public static IConfigObject GetCpuOfModule(IConfigBase configObject)
        {
            return GetCpu(configObject);
        }

        public static ICoreObject GetCpuOfModule(ICoreObject coreObject)
        {
            return GetCpu(coreObject);
        }

        /// <summary>All CPUs of the device.</summary>
        public static IConfigObjectCollection GetCpus(this IConfigBase device)
        {
            return ToCollection(device, AllDeviceItems(device?.CoreObject).Where(DeviceItemType.IsCpu));
        }

        /// <summary>The CP the object is or lies in, or null.</summary>
        public static IConfigObject GetCPFromSubDeviceItem(IConfigBase configObject)
        {
            return ToConfig(configObject, Up(configObject?.CoreObject, DeviceItemType.IsCp));
        }

        public static IConfigObjectCollection GetCPsOfRack(IConfigBase rack)
        {
            return ToCollection(rack, Elements(rack?.CoreObject).Where(DeviceItemType.IsCp));
        }

        /// <summary>The device items aggregated in the object (modules of a rack, submodules of a module ...).</summary>
        public static IConfigObjectCollection GetElements(this IConfigBase configObject)
        {
            return ToCollection(configObject, Elements(configObject?.CoreObject));
        }

        /// <summary>The element at the given position (slot, subslot), or null.</summary>
        public static IConfigObject GetElementByPositionNumber(this IConfigBase configObject, int positionNumber)
        {
            return GetElements(configObject)?.FirstOrDefault(element => element.GetPositionNumber() == positionNumber);
        }

        public static IConfigObject GetDeviceItemWithPositionNumber(IConfigBase configObject, int positionNumber)
        {
            return GetElementByPositionNumber(configObject, positionNumber);
        }

        public static IConfigObject GetModuleByRackSlot(IConfigBase device, int rackNumber, int slotNumber)
        {
            return GetElementByPositionNumber(GetElementByPositionNumber(device, rackNumber), slotNumber);
        }

        public static IConfigObjectCollection GetModulesOfRack(this IConfigBase rack)
        {
            return GetModulesOfRack(rack, false);
        }

        /// <summary>The modules in the rack; with <paramref name="sorted"/>, in the order of their slots.</summary>
        public static IConfigObjectCollection GetModulesOfRack(this IConfigBase rack, bool sorted)
        {
            IEnumerable<ICoreObject> modules = Elements(rack?.CoreObject).Where(DeviceItemType.IsModule);
            IConfigObjectCollection collection = ToCollection(rack, modules);
            return sorted ? ToCollection(rack, collection.OrderBy(AttributeUtilities.GetPositionNumber).Select(m => m.CoreObject)) : collection;
        }

        /// <summary>The modules of the rack by slot: the index is the position number, an empty slot is null.</summary>
        public static IConfigBase[] GetModulesSorted(this IConfigBase rack)
        {
            IConfigObjectCollection modules = GetModulesOfRack(rack, false);
            int highest = modules == null || modules.Count == 0 ? -1 : modules.Max(m => AttributeUtilities.GetPositionNumber(m));
            var slots = new IConfigBase[Math.Max(highest, 0) + 1];
            foreach (IConfigObject module in modules ?? Enumerable.Empty<IConfigObject>())
            {
                int position = AttributeUtilities.GetPositionNumber(module);
                if (position >= 0)
                {
                    slots[position] = module;
                }
            }
            return slots;
        }

        /// <summary>The modules of all racks of the device.</summary>
        public static IConfigObjectCollection GetModulesOfDevice(this IConfigBase device)
        {
            return ToCollection(device, GetModulesOfDevice(device?.CoreObject, false));
        }

        /// <summary>The modules of all racks of the device; with <paramref name="withSubmodules"/>, their submodules as well.</summary>
        public static IList<ICoreObject> GetModulesOfDevice(this ICoreObject device, bool withSubmodules)
        {
            return withSubmodules
                ? AllDeviceItems(device).Where(item => !DeviceItemType.IsRack(item)).ToList()
                : Elements(device).Where(DeviceItemType.IsRack).SelectMany(Elements).Where(DeviceItemType.IsModule).ToList();
        }

        public static IList<ICoreObject> GetModulesOfDevice(IConfigBase device, bool withSubmodules)
        {
            return GetModulesOfDevice(device?.CoreObject, withSubmodules);
        }

        /// <summary>The submodules (interfaces and ports among them) of the module.</summary>
        public static IConfigObjectCollection GetSubModules(this IConfigBase module)
        {
            return ToCollection(module, Elements(module?.CoreObject).Where(IsSubmoduleKind));
        }

        public static IConfigObjectCollection GetSubModulesSorted(IConfigBase module)
        {
            return ToCollection(module, GetSubModules(module).OrderBy(AttributeUtilities.GetPositionNumber).Select(s => s.CoreObject));
        }

        // ---- interfaces, ports, nodes, subnets --------------------------------------------------------

        /// <summary>The interface submodules of the module (or of the device item's module).</summary>
        public static IConfigObjectCollection GetInterfaceSubmodules(this IConfigBase configObject)
        {
            return ToCollection(configObject, GetInterfaceSubmodules(configObject?.CoreObject));
        }

        public static ICoreObjectCollection GetInterfaceSubmodules(this ICoreObject coreObject)
        {
            return new CoreObjectList(AllDeviceItems(coreObject).Where(DeviceItemType.IsInterfaceSubmodule).ToList());
        }

        /// <summary>The first interface submodule of the module, or the object itself when it is one.</summary>
        public static IConfigObject GetInterfaceSubmodule(this IConfigBase configObject)
        {
            if (configObject != null && DeviceItemType.IsInterfaceSubmodule(configObject))
            {
                return configObject.ConfigObject;
            }
            return GetInterfaceSubmodules(configObject)?.FirstOrDefault();
        }

        public static IConfigObject GetPnioInterfaceSubmodule(IConfigBase configObject)
        {
            return GetInterfaceSubmodule(configObject);
        }

        /// <summary>The interface submodule of the port (or of another item below an interface), or null.</summary>
        public static IConfigObject GetInterfaceOfPort(this IConfigBase port)
        {
            return ToConfig(port, GetInterfaceOfPort(port?.CoreObject));
        }

        public static ICoreObject GetInterfaceOfPort(this ICoreObject port)
        {
            return port?.GetLinkedObject(DeviceItemData.Interface) ?? Up(ContainerOf(port), DeviceItemType.IsInterfaceSubmodule);
        }

        public static IConfigObject GetInterfaceFromPort(this IConfigBase port)
        {
            return GetInterfaceOfPort(port);
        }

        public static IConfigObject GetInterfaceFromSubDeviceItem(IConfigBase configObject)
        {
            return ToConfig(configObject, Up(configObject?.CoreObject, DeviceItemType.IsInterfaceSubmodule));
        }

        /// <summary>The module that owns the interface submodule.</summary>
        public static IConfigObject GetOwnerOfInterface(this IConfigBase interfaceSubmodule)
        {
            return GetContainer(interfaceSubmodule);
        }

        /// <summary>The port submodules of the interface.</summary>
        public static IConfigObjectCollection GetPortModules(this IConfigBase interfaceSubmodule)
        {
            return ToCollection(interfaceSubmodule, GetPortModulesCore(interfaceSubmodule?.CoreObject));
        }

        public static ICoreObjectCollection GetPortModulesCore(this ICoreObject interfaceSubmodule)
        {
            return new CoreObjectList(Elements(interfaceSubmodule).Where(DeviceItemType.IsPort).ToList());
        }

        public static IConfigObjectCollection GetPortModulesSorted(IConfigBase interfaceSubmodule)
        {
            return ToCollection(interfaceSubmodule, GetPortModules(interfaceSubmodule).OrderBy(AttributeUtilities.GetPositionNumber).Select(p => p.CoreObject));
        }

        public static IConfigObject GetPortModule(IConfigBase interfaceSubmodule, int positionNumber)
        {
            return GetPortModules(interfaceSubmodule)?.FirstOrDefault(port => port.GetPositionNumber() == positionNumber);
        }

        /// <summary>The ports ordered by their subslot (position) number.</summary>
        public static List<IConfigObject> SortPortObjects(IEnumerable<IConfigObject> ports)
        {
            return ports.OrderBy(AttributeUtilities.GetPositionNumber).ToList();
        }

        /// <summary>The first node of the object, or of its containers up to <paramref name="levels"/> levels above it.</summary>
        public static IConfigObject GetNode(this IConfigBase configObject, int levels = 0)
        {
            ICoreObject current = configObject?.CoreObject;
            for (int level = 0; current != null && level <= levels; level++)
            {
                ICoreObject node = current.GetLinkedObject(DeviceItemData.DeviceItemNodes);
                if (node != null)
                {
                    return ToConfig(configObject, node);
                }
                current = ContainerOf(current);
            }
            return null;
        }

        public static IConfigObject GetNode(this IConfigBase configObject, TraverseUplevel levels)
        {
            return GetNode(configObject, (int)levels);
        }

        /// <summary>The node of the given kind: the first node of the object or of its containers up to the kind's number of levels above it.</summary>
        public static IConfigObject GetNode(this IConfigBase configObject, Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess.NodeType nodeType)
        {
            return GetNode(configObject, (int)nodeType);
        }

        public static IConfigObject GetFirstNode(IConfigBase configObject)
        {
            return GetNode(configObject, TraverseUplevel.NONE);
        }

        public static IConfigObjectCollection GetNodes(IConfigBase configObject)
        {
            return ToCollection(configObject, Linked(configObject?.CoreObject, DeviceItemData.DeviceItemNodes));
        }

        /// <summary>The device item (interface) the node belongs to.</summary>
        public static IConfigObject GetDeviceItemFromNode(IConfigBase node)
        {
            return GetParent(node);
        }

        /// <summary>The subnet of the node; for an interface, the subnet of its first node.</summary>
        public static IConfigObject GetSubnet(this IConfigBase nodeOrInterface)
        {
            if (nodeOrInterface == null)
            {
                return null;
            }
            ICoreObject node = DeviceItemType.IsNode(nodeOrInterface)
                ? nodeOrInterface.CoreObject
                : nodeOrInterface.CoreObject.GetLinkedObject(DeviceItemData.DeviceItemNodes);
            return ToConfig(nodeOrInterface, node?.GetLinkedObject(NodeData.Subnet));
        }

        public static IConfigObject GetSubnetOfInterface(IConfigBase interfaceSubmodule)
        {
            return GetSubnet(interfaceSubmodule);
        }

        /// <summary>The nodes connected to the subnet.</summary>
        public static IConfigObjectCollection GetSubnetNodes(IConfigBase subnet)
        {
            return ToCollection(subnet, SubnetNodes(subnet));
        }

        /// <summary>The interfaces whose nodes are connected to the subnet.</summary>
        public static IConfigObjectCollection GetInterfacesOfSubnet(this IConfigBase subnet)
        {
            return ToCollection(subnet, SubnetNodes(subnet).Select(node => node.GetParent()).Where(item => item != null).Distinct());
        }

        /// <summary>The other interfaces on the interface's subnet.</summary>
        public static IConfigObjectCollection GetConnectedInterfaces(this IConfigBase interfaceSubmodule)
        {
            IConfigObject subnet = GetSubnet(interfaceSubmodule);
            return ToCollection(interfaceSubmodule, GetInterfacesOfSubnet(subnet)?.Select(i => i.CoreObject).Where(i => !Equals(i, interfaceSubmodule.CoreObject)) ?? Enumerable.Empty<ICoreObject>());
        }

        /// <summary>The subnet both interfaces are connected to, or null.</summary>
        public static IConfigObject GetCommonSubnet(IConfigBase first, IConfigBase second)
        {
            IConfigObject subnet = GetSubnet(first);
            return subnet != null && Equals(subnet.CoreObject, GetSubnet(second)?.CoreObject) ? subnet : null;
        }

        // ---- domains ---------------------------------------------------------------------------------

        /// <summary>The sync domain the interface belongs to, or null.</summary>
        public static IConfigObject GetSyncDomainOfInterface(this IConfigBase interfaceSubmodule)
        {
            return DomainOfInterface(interfaceSubmodule, "AcfSyncDomain");
        }

        /// <summary>The media redundancy (MRP) domain the interface belongs to, or null.</summary>
        public static IConfigObject GetMediaRedundancyDomainOfInterface(this IConfigBase interfaceSubmodule)
        {
            return DomainOfInterface(interfaceSubmodule, "AcfMediaRedDomain");
        }

        /// <summary>The MRP interconnection domain of the port's interface, or null.</summary>
        public static IConfigObject GetMRPIDomainOfPort(this IConfigBase port)
        {
            return DomainOfInterface(GetInterfaceOfPort(port), "AcfMediaRedInterconnectionDomain");
        }

        /// <summary>The controller interfaces among the interfaces of the sync domain.</summary>
        public static IConfigObjectCollection GetControllerInterfacesOfSyncDomain(IConfigBase syncDomain)
        {
            IEnumerable<ICoreObject> interfaces = Linked(syncDomain?.CoreObject, DomainData.InterfaceSubmodules)
                .Where(i => ControllerConnector(i) != null);
            return ToCollection(syncDomain, interfaces);
        }

        // ---- IO systems and their connectors -----------------------------------------------------------

        /// <summary>The IO connectors (of the controller and of the IO devices) of the interface.</summary>
        public static List<IConfigObject> GetIOConnectors(this IConfigBase interfaceSubmodule)
        {
            return GetIOConnectors(interfaceSubmodule?.CoreObject).Select(c => ToConfig(interfaceSubmodule, c)).ToList();
        }

        public static List<ICoreObject> GetIOConnectors(this ICoreObject interfaceSubmodule)
        {
            return Elements(interfaceSubmodule).Where(DeviceItemType.IsIOControllerConnector).ToList();
        }

        /// <summary>The IO controller connector (the carrier of the IO system) of the interface, or null.</summary>
        public static IConfigObject GetIOController(this IConfigBase interfaceSubmodule)
        {
            return ToConfig(interfaceSubmodule, ControllerConnector(interfaceSubmodule?.CoreObject));
        }

        public static ICoreObject GetIOController(this ICoreObject interfaceSubmodule)
        {
            return ControllerConnector(interfaceSubmodule);
        }

        public static IConfigObject GetIOControllerIOSystemCarrier(this IConfigBase interfaceSubmodule)
        {
            return GetIOController(interfaceSubmodule);
        }

        /// <summary>The IO device connector of the interface; with an IO system, the one assigned to it.</summary>
        public static IConfigObject GetIODevice(this IConfigBase interfaceSubmodule, ICoreObject ioSystem)
        {
            return ToConfig(interfaceSubmodule, GetIODevice(interfaceSubmodule?.CoreObject, ioSystem));
        }

        public static IConfigObject GetIODevice(this IConfigBase interfaceSubmodule)
        {
            return GetIODevice(interfaceSubmodule, null);
        }

        public static ICoreObject GetIODevice(this ICoreObject interfaceSubmodule, ICoreObject ioSystem)
        {
            IEnumerable<ICoreObject> connectors = DeviceConnectors(interfaceSubmodule);
            return ioSystem == null
                ? connectors.FirstOrDefault()
                : connectors.FirstOrDefault(c => Equals(c.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem), ioSystem));
        }

        public static IConfigObject GetIODeviceIOSystemConnector(this IConfigBase interfaceSubmodule)
        {
            return GetIODevice(interfaceSubmodule, null);
        }

        /// <summary>All IO device connectors of the interface.</summary>
        public static ConfigObjectList GetIODevices(this IConfigBase interfaceSubmodule)
        {
            return ToConfigList(interfaceSubmodule, DeviceConnectors(interfaceSubmodule?.CoreObject));
        }

        public static List<ICoreObject> GetIODevices(this ICoreObject interfaceSubmodule)
        {
            return DeviceConnectors(interfaceSubmodule).ToList();
        }

        /// <summary>The first of the IO device connectors that is assigned to an IO system, or null.</summary>
        public static IConfigObject GetAssignedIODeviceConnector(IEnumerable<IConfigObject> connectors)
        {
            return connectors?.FirstOrDefault(c => c.CoreObject.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem) != null);
        }

        /// <summary>The first of the IO device connectors that is not assigned to an IO system, or null.</summary>
        public static IConfigObject GetNotAssignedIODeviceConnector(IEnumerable<IConfigObject> connectors)
        {
            return connectors?.FirstOrDefault(c => c.CoreObject.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem) == null);
        }

        /// <summary>The IO system the controller interface carries, or null.</summary>
        public static IConfigObject GetIOSystemFromIOContollerInterfaceSubmodule(this IConfigBase interfaceSubmodule)
        {
            return ToConfig(interfaceSubmodule, GetIOSystemFromIOContollerInterfaceSubmodule(interfaceSubmodule?.CoreObject));
        }

        public static ICoreObject GetIOSystemFromIOContollerInterfaceSubmodule(this ICoreObject interfaceSubmodule)
        {
            return ControllerConnector(interfaceSubmodule)?.GetLinkedObject(DeviceItemData.MasterToMastersystem);
        }

        /// <summary>The IO system the device interface is assigned to, or null.</summary>
        public static IConfigObject GetIOSystemFromIODeviceInterfaceSubmodule(IConfigBase interfaceSubmodule)
        {
            return ToConfig(interfaceSubmodule, GetIOSystemFromIODeviceInterfaceSubmodule(interfaceSubmodule?.CoreObject));
        }

        public static ICoreObject GetIOSystemFromIODeviceInterfaceSubmodule(ICoreObject interfaceSubmodule)
        {
            return DeviceConnectors(interfaceSubmodule)
                .Select(c => c.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem))
                .FirstOrDefault(ioSystem => ioSystem != null);
        }

        /// <summary>Every IO system the device interface is assigned to (a shared device has several).</summary>
        public static ConfigObjectList GetIOSystemsFromIODeviceInterfaceSubmodule(IConfigBase interfaceSubmodule)
        {
            return ToConfigList(interfaceSubmodule, DeviceConnectors(interfaceSubmodule?.CoreObject)
                .Select(c => c.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem))
                .Where(ioSystem => ioSystem != null));
        }

        /// <summary>The IO system (master system) an IO device connector is assigned to, or null.</summary>
        public static ICoreObject GetMastersystemFromIODevice(this ICoreObject ioDeviceConnector)
        {
            return ioDeviceConnector?.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem);
        }

        public static ICoreObject GetMastersystemFromIODevice(IConfigBase ioDeviceConnector)
        {
            return GetMastersystemFromIODevice(ioDeviceConnector?.CoreObject);
        }

        /// <summary>The master system of the master (or of the controller connector of an interface), or null.</summary>
        public static IConfigObject GetMasterSystem(this IConfigBase master)
        {
            return ToConfig(master, GetMasterSystem(master?.CoreObject));
        }

        public static ICoreObject GetMasterSystem(this ICoreObject master)
        {
            return master?.GetLinkedObject(DeviceItemData.MasterToMastersystem)
                   ?? ControllerConnector(master)?.GetLinkedObject(DeviceItemData.MasterToMastersystem);
        }

        /// <summary>The master system a slave (head module or IO device connector) is assigned to, or null.</summary>
        public static IConfigObject GetSlaveMasterSystem(IConfigBase slave)
        {
            ICoreObject core = slave?.CoreObject;
            ICoreObject masterSystem = core?.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem) ?? GetIOSystemFromIODeviceInterfaceSubmodule(core);
            return ToConfig(slave, masterSystem);
        }

        /// <summary>The master (the controller's connector) of the master system, or null.</summary>
        public static IConfigObject GetMasterOfMasterSystem(IConfigBase masterSystem)
        {
            return ToConfig(masterSystem, masterSystem?.CoreObject?.GetLinkedObject(MastersystemData.Master));
        }

        /// <summary>The master of the master system the slave is assigned to, or null.</summary>
        public static IConfigObject GetMaster(IConfigBase slave)
        {
            return GetMasterOfMasterSystem(GetSlaveMasterSystem(slave));
        }

        /// <summary>The controller's interface submodule of the IO system, or null.</summary>
        public static IConfigObject GetControllerOfIOSystem(this IConfigBase ioSystem)
        {
            ICoreObject master = ioSystem?.CoreObject?.GetLinkedObject(MastersystemData.Master);
            return ToConfig(ioSystem, InterfaceOfConnector(master));
        }

        /// <summary>The controller of the IO device's IO system: the connector the IO device connector is assigned to.</summary>
        public static IConfigObject GetIOControllerFromIODevice(this IConfigBase ioDeviceConnector)
        {
            ICoreObject masterSystem = GetMastersystemFromIODevice(ioDeviceConnector);
            return ToConfig(ioDeviceConnector, masterSystem?.GetLinkedObject(MastersystemData.Master));
        }

        /// <summary>The controller connector the IO device connector is assigned to, or null.</summary>
        public static IConfigObject GetIOControllerConnectorFromIODeviceConnector(IConfigBase ioDeviceConnector)
        {
            return GetIOControllerFromIODevice(ioDeviceConnector);
        }

        /// <summary>The controller interface submodule of the IO system the device interface is assigned to, or null.</summary>
        public static IConfigObject GetControllerOfDevice(this IConfigBase deviceInterfaceSubmodule)
        {
            return ToConfig(deviceInterfaceSubmodule, ControllerInterfaceOfDevice(deviceInterfaceSubmodule?.CoreObject));
        }

        public static ICoreObject GetControllerOfDevice(this ICoreObject deviceInterfaceSubmodule)
        {
            return ControllerInterfaceOfDevice(deviceInterfaceSubmodule);
        }

        public static IConfigObject GetControllerInterfaceOfDeviceInterface(this IConfigBase deviceInterfaceSubmodule)
        {
            return GetControllerOfDevice(deviceInterfaceSubmodule);
        }

        public static IConfigObject GetControllerInterfaceOfIODevice(IConfigBase ioDeviceConnector)
        {
            return ToConfig(ioDeviceConnector, InterfaceOfConnector(GetIOControllerFromIODevice(ioDeviceConnector)?.CoreObject));
        }

        /// <summary>The controller interfaces of every IO system the device interface is assigned to.</summary>
        public static ConfigObjectList GetControllerInterfacesOfDeviceInterface(this IConfigBase deviceInterfaceSubmodule)
        {
            IEnumerable<ICoreObject> controllers = DeviceConnectors(deviceInterfaceSubmodule?.CoreObject)
                .Select(c => InterfaceOfConnector(GetMastersystemFromIODevice(c)?.GetLinkedObject(MastersystemData.Master)))
                .Where(c => c != null).Distinct();
            return ToConfigList(deviceInterfaceSubmodule, controllers);
        }

        public static IConfigObjectCollection GetIOControllersFromIODeviceInterface(IConfigBase deviceInterfaceSubmodule)
        {
            return GetControllerInterfacesOfDeviceInterface(deviceInterfaceSubmodule);
        }

        /// <summary>The IO device connectors of the IO system the controller (connector or interface) carries.</summary>
        public static IConfigObjectCollection GetIoDevicesOfIoController(this IConfigBase ioController)
        {
            return ToCollection(ioController, GetIoDevicesOfIoController(ioController?.CoreObject));
        }

        public static CoreObjectList GetIoDevicesOfIoController(this ICoreObject ioController)
        {
            ICoreObject masterSystem = GetMasterSystem(ioController);
            return new CoreObjectList(Linked(masterSystem, MastersystemData.HeadModules).ToList());
        }

        /// <summary>The device interfaces of the IO system the controller interface carries.</summary>
        public static IConfigObjectCollection GetDevicesOfController(this IConfigBase controllerInterfaceSubmodule)
        {
            return ToCollection(controllerInterfaceSubmodule, GetDevicesOfController(controllerInterfaceSubmodule?.CoreObject));
        }

        public static ICoreObjectCollection GetDevicesOfController(this ICoreObject controllerInterfaceSubmodule)
        {
            return new CoreObjectList(GetIoDevicesOfIoController(controllerInterfaceSubmodule)
                .Select(InterfaceOfConnector).Where(i => i != null).Distinct().ToList());
        }

        // ---- virtual devices (I-device) ------------------------------------------------------------------

        /// <summary>
        /// The virtual device (virtual slave) of the I-device interface: with <paramref name="local"/>, the one in
        /// the interface's own station; else the one that represents it in another station; null when none is.
        /// </summary>
        public static IConfigObject GetVirtualIDevice(this IConfigBase interfaceSubmodule, bool local)
        {
            ICoreObject core = interfaceSubmodule?.CoreObject;
            if (core == null)
            {
                return null;
            }
            ICoreObject device = GetDeviceFromDeviceItem(core);
            ICoreObject virtualDevice = Linked(core, DeviceItemData.VirtualSlave)
                .FirstOrDefault(v => Equals(GetDeviceFromDeviceItem(v), device) == local);
            return ToConfig(interfaceSubmodule, virtualDevice);
        }

        public static IConfigObjectCollection GetVirtualIDevices(IConfigBase interfaceSubmodule)
        {
            return ToCollection(interfaceSubmodule, Linked(interfaceSubmodule?.CoreObject, DeviceItemData.VirtualSlave));
        }

        public static IConfigObject GetVirtualSlave(IConfigBase interfaceSubmodule)
        {
            return GetFirstLinkedObject(interfaceSubmodule, DeviceItemData.VirtualSlave);
        }

        /// <summary>The virtual modules of the virtual device.</summary>
        public static ConfigObjectList GetVirtualModules(this IConfigBase virtualDevice)
        {
            return ToConfigList(virtualDevice, GetVirtualModules(virtualDevice?.CoreObject, false));
        }

        /// <summary>The virtual modules of the virtual device; with <paramref name="withSubmodules"/>, all virtual items below it.</summary>
        public static ICoreObject[] GetVirtualModules(ICoreObject virtualDevice, bool withSubmodules)
        {
            IEnumerable<ICoreObject> items = withSubmodules ? AllDeviceItems(virtualDevice) : Elements(virtualDevice);
            return items.Where(DeviceItemType.IsVirtual).ToArray();
        }

        /// <summary>The virtual submodules below the virtual device (or below the virtual module).</summary>
        public static ConfigObjectList GetVirtualSubmodules(this IConfigBase virtualDeviceOrModule)
        {
            return ToConfigList(virtualDeviceOrModule, AllDeviceItems(virtualDeviceOrModule?.CoreObject)
                .Where(item => DeviceItemType.IsVirtual(item) && IsSubmoduleKind(item)));
        }

        public static IConfigObject GetVirtualSubmodule(IConfigBase virtualDeviceOrModule, int positionNumber)
        {
            return GetVirtualSubmodules(virtualDeviceOrModule)?.FirstOrDefault(s => s.GetPositionNumber() == positionNumber);
        }

        // ---- project, DP masters -------------------------------------------------------------------

        /// <summary>The OPC server among the device items of the object's device, or null.</summary>
        public static IConfigObject GetOpcServer(IConfigBase configObject)
        {
            IConfigObject device = GetDevice(configObject);
            return device == null ? null : AllDeviceItems(device.CoreObject).Select(item => ToConfig(device, item)).FirstOrDefault(item => item != null && Subtype.IsOpcServer(item));
        }

        /// <summary>The project: the topmost object above the configuration object.</summary>
        /// <summary>The project: the topmost object above the core object.</summary>
        public static ICoreObject GetProject(this ICoreObject coreObject)
        {
            ICoreObject current = coreObject;
            while (current?.GetParent() != null)
            {
                current = current.GetParent();
            }
            return current;
        }

        public static IConfigObject GetProject(this IConfigBase configObject)
        {
            ICoreObject current = configObject?.CoreObject;
            while (current?.GetParent() != null)
            {
                current = current.GetParent();
            }
            return ToConfig(configObject, current);
        }

        /// <summary>The devices (stations) in the context of the project (or of any object of it).</summary>
        public static IConfigObjectCollection GetDevices(this IConfigBase project)
        {
            return ToCollection(project, GetDevices(project?.CoreObject));
        }

        public static IList<ICoreObject> GetDevices(this ICoreObject project)
        {
            ICoreContext context = project?.Context;
            if (context == null)
            {
                return new List<ICoreObject>();
            }
            using (ICoreObjectCollection all = context.GetCoreObjectCollection(context.CreateQuery("SELECT OBJECTS FROM DERIVED(CoreObject)"), CollectionFlag.Default))
            {
                return all.Where(DeviceItemType.IsDevice).ToList();
            }
        }

        /// <summary>The DP master submodule of the module (or the object itself when it is a master), or null.</summary>
        public static IConfigObject GetDpMasterSubmodule(this IConfigBase module)
        {
            if (module != null && DeviceItemType.IsMaster(module))
            {
                return module.ConfigObject;
            }
            return ToConfig(module, AllDeviceItems(module?.CoreObject).FirstOrDefault(DeviceItemType.IsMaster));
        }

        /// <summary>The slaves (head modules) of the master's master system.</summary>
        public static IConfigObjectCollection GetSlavesOfDpMaster(IConfigBase master)
        {
            return ToCollection(master, Linked(GetMasterSystem(master?.CoreObject), MastersystemData.HeadModules));
        }

        /// <summary>The first interface submodule of the head module, or null.</summary>
        public static ICoreObject GetIeSubmodule(ICoreObject headModule, IHwcnBasicsFacade facade)
        {
            return AllDeviceItems(headModule).FirstOrDefault(DeviceItemType.IsInterfaceSubmodule);
        }

        /// <summary>The interface submodules below the object whose node is of the given node type.</summary>
        public static ICoreObjectCollection GetInterfaceSubmodulesByNodeType(IHwcnBasicsFacade facade, ICoreObject coreObject, int nodeType)
        {
            return new CoreObjectList(AllDeviceItems(coreObject).Where(DeviceItemType.IsInterfaceSubmodule)
                .Where(i => Linked(i, DeviceItemData.DeviceItemNodes).Any(node =>
                    facade.GetConfigObject(node).AttributeAccess.GetAnyAttribute("NodeType", new AttributeAccessCode(), -1) == nodeType)).ToList());
        }

        /// <summary>The interface submodules below the object whose node is of the given node type.</summary>
        public static IConfigObjectCollection GetInterfaceSubmodulesByNodeType(this IConfigBase configObject, int nodeType)
        {
            return ToCollection(configObject, configObject == null ? null : GetInterfaceSubmodulesByNodeType(configObject.HwcnBasicsFacade, configObject.CoreObject, nodeType));
        }

        public static IConfigObjectCollection GetInterfaceSubmodulesByNodeType(this IConfigBase configObject, Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess.NodeType nodeType)
        {
            return GetInterfaceSubmodulesByNodeType(configObject, (int)nodeType);
        }

        /// <summary>The controller interfaces on the subnet whose controller carries no IO system yet.</summary>
        public static ICoreObjectCollection GetControllerInterfacesOfSubnetWithoutIoSystem(ICoreObject subnet)
        {
            return new CoreObjectList(SubnetNodes(subnet).Select(node => node.GetParent()).Where(i => i != null).Distinct()
                .Where(i => ControllerConnector(i) != null && GetIOSystemFromIOContollerInterfaceSubmodule(i) == null).ToList());
        }

        // ---- redundancy ------------------------------------------------------------------------------

        /// <summary>The redundant partner of the device item (e.g. of an R/H system's CPU), or null.</summary>
        public static IConfigObject GetRedundantPartner(this IConfigBase deviceItem)
        {
            return GetFirstLinkedObject(deviceItem, DeviceItemBaseData.RedundantPartner);
        }

        // ---- helpers --------------------------------------------------------------------------------

        /// <summary>A list of core objects handed out as a collection (callers take it as either); it holds nothing to release.</summary>
        public sealed class CoreObjectList : List<ICoreObject>, ICoreObjectCollection, IHwcnCoreObjectCollection
        {
            public CoreObjectList(IEnumerable<ICoreObject> objects) : base(objects)
            {
            }

            /// <summary>The persistence the listed objects belong to (that of the first; null while empty).</summary>
            public ICorePersistence CorePersistence => Count > 0 ? this[0].Persistence : null;

            /// <summary>How many objects are loaded at once; the list holds them all, so it only keeps the value.</summary>
            public int PageSize { get; set; }

            /// <summary>What is loaded with the objects; the list holds them loaded, so it only keeps the value.</summary>
            public ILoadParams LoadParams { get; set; }

            public ICoreObject this[ObjectId id] => Find(o => o != null && o.Id.Equals(id));

            public ICoreObject this[object key] => key is ObjectId id ? this[id] : null;

            /// <summary>Whether the list is to be taken as read-only (kept as set; the list itself holds no lock).</summary>
            public bool IsReadOnly { get; set; }

            /// <summary>The type of the first object (null while empty).</summary>
            public Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo Type => Count > 0 && this[0] != null ? this[0].GetObjectType() : null;

            /// <summary>A plain list: selected by no filter and in no order, with no keyed view.</summary>
            public Siemens.Automation.ObjectFrame.Filter.FilterCondition Filter => null;

            public Siemens.Automation.ObjectFrame.Filter.SortCondition Sort => null;

            public ICoreObjectDictionary Dictionary => null;

            public void Dispose()
            {
            }
        }

        /// <summary>A list of configuration objects that is also a configuration object collection (callers take it as either).</summary>
        public sealed class ConfigObjectList : List<IConfigObject>, IConfigObjectCollection
        {
            private readonly IHwcnBasicsFacade m_Facade;

            public ConfigObjectList(IHwcnBasicsFacade facade, IEnumerable<IConfigObject> objects) : base(objects)
            {
                m_Facade = facade;
            }

            public void AddCoreObject(ICoreObject coreObject)
            {
                Add(m_Facade.GetConfigObject(coreObject));
            }

            public void Add(IConfigBase item) => base.Add(item?.ConfigObject);

            public bool Contains(IConfigBase item) => base.Contains(item?.ConfigObject);

            public bool Remove(IConfigBase item) => base.Remove(item?.ConfigObject);

            public int IndexOf(IConfigBase item) => base.IndexOf(item?.ConfigObject);

            public void Insert(int index, IConfigBase item) => base.Insert(index, item?.ConfigObject);
        }

        private static ConfigObjectList ToConfigList(IConfigBase context, IEnumerable<ICoreObject> coreObjects)
        {
            IHwcnBasicsFacade facade = context?.HwcnBasicsFacade;
            return new ConfigObjectList(facade, facade == null ? Enumerable.Empty<IConfigObject>() : coreObjects.Select(facade.GetConfigObject).Where(o => o != null).ToList());
        }

        // ---- the same, from and to core objects (through the object's configuration object) ----------------

        public static ICoreObject GetParent(this ICoreObject coreObject) => GetParent(coreObject.GetConfigObject())?.CoreObject;

        public static ICoreObject GetOwnerOfInterface(this ICoreObject coreObject) => GetOwnerOfInterface(coreObject.GetConfigObject())?.CoreObject;

        public static ICoreObject GetDeviceItemFromNode(this ICoreObject coreObject) => GetDeviceItemFromNode(coreObject.GetConfigObject())?.CoreObject;

        public static ICoreObject GetSubnet(this ICoreObject coreObject) => GetSubnet(coreObject.GetConfigObject())?.CoreObject;

        public static ICoreObject GetSubnetOfInterface(this ICoreObject coreObject) => GetSubnetOfInterface(coreObject.GetConfigObject())?.CoreObject;

        public static ICoreObject GetMasterOfMasterSystem(this ICoreObject coreObject) => GetMasterOfMasterSystem(coreObject.GetConfigObject())?.CoreObject;

        public static ICoreObject GetIOControllerFromIODevice(this ICoreObject coreObject) => GetIOControllerFromIODevice(coreObject.GetConfigObject())?.CoreObject;

        public static ICoreObject GetIOControllerConnectorFromIODeviceConnector(this ICoreObject coreObject) => GetIOControllerConnectorFromIODeviceConnector(coreObject.GetConfigObject())?.CoreObject;

        public static ICoreObject GetControllerInterfaceOfDeviceInterface(this ICoreObject coreObject) => GetControllerInterfaceOfDeviceInterface(coreObject.GetConfigObject())?.CoreObject;

        public static ICoreObject GetControllerInterfaceOfIODevice(this ICoreObject coreObject) => GetControllerInterfaceOfIODevice(coreObject.GetConfigObject())?.CoreObject;

        public static ICoreObject GetRedundantPartner(this ICoreObject coreObject) => GetRedundantPartner(coreObject.GetConfigObject())?.CoreObject;

        public static ICoreObject GetElementByPositionNumber(this ICoreObject coreObject, int positionNumber) => GetElementByPositionNumber(coreObject.GetConfigObject(), positionNumber)?.CoreObject;

        public static ICoreObject GetVirtualIDevice(this ICoreObject interfaceSubmodule, bool local) => GetVirtualIDevice(interfaceSubmodule.GetConfigObject(), local)?.CoreObject;

        // ---- frame data (the frames of the sync domain calculation, see AttributeUtilities.GetPnFrameList) --------

        /// <summary>The kind of the node an interface is connected by (its "NodeType").</summary>
        public enum ConnectorClassID
        {
            I_MPI = 0,
            I_PROFIBUS = 1,
            I_ETHERNET = 3,
            I_PROFINET = 3
        }

        /// <summary>The frames stored for the IO controller of the interface (all its IO devices' and its own); empty when none are.</summary>
        public static List<IPnFrameData> GetAllPnFrameDataOfController(this IConfigBase controllerInterfaceSubmodule)
        {
            ICoreObject controller = ControllerConnector(controllerInterfaceSubmodule?.CoreObject);
            Dictionary<int, List<IPnFrameData>> frames = AttributeUtilities.GetPnFrameList(controllerInterfaceSubmodule);
            return controller != null && frames != null && frames.TryGetValue(controller.Id.GetHashCode(), out List<IPnFrameData> list)
                ? list
                : new List<IPnFrameData>();
        }

        /// <summary>The frames of the IO controller itself (those an I-device controller sends as a device).</summary>
        public static List<IPnFrameData> GetPnFrameDataListOfController(IConfigBase controllerInterfaceSubmodule)
        {
            ICoreObject controller = ControllerConnector(controllerInterfaceSubmodule?.CoreObject);
            return controller == null
                ? new List<IPnFrameData>()
                : GetAllPnFrameDataOfController(controllerInterfaceSubmodule).Where(f => f.CoreId == controller.Id.GetHashCode()).ToList();
        }

        public static List<IPnFrameData> GetPnFrameDataListOfIODevice(this IConfigBase ioDevice)
        {
            return GetPnFrameDataListOfIODevice(ioDevice, false, null);
        }

        public static List<IPnFrameData> GetPnFrameDataListOfIODevice(this IConfigBase ioDevice, bool refresh)
        {
            return GetPnFrameDataListOfIODevice(ioDevice, refresh, null);
        }

        /// <summary>The frames of the IO device connector (their CoreId is the hash of the connector's core id).</summary>
        public static List<IPnFrameData> GetPnFrameDataListOfIODevice(this IConfigBase ioDevice, bool refresh, IConfigBase controllerInterfaceSubmodule)
        {
            return ioDevice?.CoreObject == null
                ? new List<IPnFrameData>()
                : GetPnFrameDataListOfIODevice(ioDevice, ioDevice.CoreObject.Id.GetHashCode(), refresh, controllerInterfaceSubmodule);
        }

        public static List<IPnFrameData> GetPnFrameDataListOfIODevice(this IConfigBase ioDevice, int frameCoreId, bool refresh)
        {
            return GetPnFrameDataListOfIODevice(ioDevice, frameCoreId, refresh, null);
        }

        /// <summary>
        /// The frames with the core id key (e.g. of a slave behind a link) among the frames of the IO device's controller
        /// (the given one, else the one of the device's IO system). With <paramref name="refresh"/>, the device makes its
        /// frames again first ("RefreshSLCInputData").
        /// </summary>
        public static List<IPnFrameData> GetPnFrameDataListOfIODevice(this IConfigBase ioDevice, int frameCoreId, bool refresh, IConfigBase controllerInterfaceSubmodule)
        {
            if (ioDevice?.CoreObject == null)
            {
                return new List<IPnFrameData>();
            }
            IConfigBase controllerInterface = controllerInterfaceSubmodule ?? GetControllerInterfaceOfIODevice(ioDevice);
            ICoreObject controller = ControllerConnector(controllerInterface?.CoreObject);
            Dictionary<int, List<IPnFrameData>> frames = AttributeUtilities.GetPnFrameList(ioDevice);
            if (frames == null)
            {
                return new List<IPnFrameData>();
            }
            if (refresh)
            {
                IMethodData refreshData = ioDevice.HwcnBasicsFacade.CreateMethodData();
                refreshData.Name = "RefreshSLCInputData";
                refreshData.Arguments["PnFrameDataList"] = frames;
                refreshData.Arguments["IOController"] = ToConfig(ioDevice, controller);
                ioDevice.BaseActions.CallMethod(refreshData);
            }
            int key = controller?.Id.GetHashCode() ?? ioDevice.CoreObject.Id.GetHashCode();
            return frames.TryGetValue(key, out List<IPnFrameData> list)
                ? list.Where(f => f.CoreId == frameCoreId).ToList()
                : new List<IPnFrameData>();
        }

        /// <summary>The frames of the interface's IO device connector (the one assigned to an IO system).</summary>
        public static List<IPnFrameData> GetPnFrameDataListOfDevice(IConfigBase deviceInterfaceSubmodule, bool refresh)
        {
            IConfigObject ioDevice = deviceInterfaceSubmodule == null ? null
                : GetAssignedIODeviceConnector(GetIODevices(deviceInterfaceSubmodule)?.Cast<IConfigObject>()) ?? GetIODevice(deviceInterfaceSubmodule);
            return GetPnFrameDataListOfIODevice(ioDevice, refresh, null);
        }

        // ---- connectors ---------------------------------------------------------------------------------

        /// <summary>The first of the IO device connectors that is a real one (not only an object of the engineering system); else the first.</summary>
        public static ICoreObject GetNotEsObjectOnlyConnector(this IList<ICoreObject> ioDeviceConnectors)
        {
            if (ioDeviceConnectors == null || ioDeviceConnectors.Count == 0)
            {
                return null;
            }
            return ioDeviceConnectors.FirstOrDefault(c => c != null && !DeviceItemFeature.IsEsObjectOnly(c)) ?? ioDeviceConnectors[0];
        }

        /// <summary>The first of the IO device connectors that is a real one (see the core object overload).</summary>
        public static IConfigObject GetNotEsObjectOnlyConnector(this IList<IConfigObject> ioDeviceConnectors)
        {
            ICoreObject connector = GetNotEsObjectOnlyConnector(ioDeviceConnectors?.Select(c => c.CoreObject).ToList());
            return ioDeviceConnectors?.FirstOrDefault(c => Equals(c.CoreObject, connector));
        }

        /// <summary>The IO connector whose sync role counts for the interface: the IO controller's, else the device connector assigned to an IO system.</summary>
        public static ICoreObject GetSyncronizationRelevantConnector(IConfigBase interfaceSubmodule)
        {
            ICoreObject core = interfaceSubmodule?.CoreObject;
            if (core == null)
            {
                return null;
            }
            ICoreObject controller = ControllerConnector(core);
            if (controller != null && GetIOSystemFromIOContollerInterfaceSubmodule(core) != null)
            {
                return controller;
            }
            return DeviceConnectors(core).FirstOrDefault(c => c.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem) != null) ?? controller;
        }

        public static ICoreObject GetSyncronizationRelevantConnector(ICoreObject interfaceSubmodule)
        {
            return GetSyncronizationRelevantConnector(interfaceSubmodule?.GetConfigObject());
        }

        /// <summary>The IO device connector of the interface that an AR (an IO system) is assigned to, or null.</summary>
        public static ICoreObject GetIODeviceConnectorViaAssignedArRelation(this ICoreObject interfaceSubmodule)
        {
            return DeviceConnectors(interfaceSubmodule).FirstOrDefault(c => c.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem) != null);
        }

        public static ICoreObject GetIODeviceConnectorViaAssignedArRelation(IConfigBase interfaceSubmodule)
        {
            return GetIODeviceConnectorViaAssignedArRelation(interfaceSubmodule?.CoreObject);
        }

        /// <summary>The interfaces (the device items) below the IO system of the connector: the IO devices' interfaces of a controller connector, the connector's own interface else.</summary>
        public static ICoreObjectCollection GetAssignedDeviceItems(ICoreObject connector)
        {
            if (connector == null)
            {
                return new CoreObjectList(Enumerable.Empty<ICoreObject>());
            }
            ICoreObject ioSystem = connector.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem) ?? connector.GetLinkedObject(DeviceItemData.MasterToMastersystem);
            return new CoreObjectList(Linked(ioSystem, MastersystemData.HeadModules).Select(InterfaceOfConnector).Where(i => i != null).Distinct().ToList());
        }

        /// <summary>The IO device connectors of the controller's IO system, each with its interface submodule.</summary>
        public static IDictionary<IConfigObject, IConfigObject> GetDevicesOfControllerExt(IConfigBase controllerInterfaceSubmodule)
        {
            Dictionary<IConfigObject, IConfigObject> devices = new Dictionary<IConfigObject, IConfigObject>();
            foreach (ICoreObject connector in GetIoDevicesOfIoController(controllerInterfaceSubmodule?.CoreObject) ?? Enumerable.Empty<ICoreObject>())
            {
                IConfigObject key = ToConfig(controllerInterfaceSubmodule, connector);
                IConfigObject deviceInterface = ToConfig(controllerInterfaceSubmodule, InterfaceOfConnector(connector));
                if (key != null && deviceInterface != null && !devices.ContainsKey(key))
                {
                    devices.Add(key, deviceInterface);
                }
            }
            return devices;
        }

        /// <summary>The IO system a link's interface carries towards the devices behind it (its virtual IO system), or null.</summary>
        public static IConfigObject GetVirtualIoSystem(IConfigBase interfaceSubmodule)
        {
            ICoreObject virtualSlave = Linked(interfaceSubmodule?.CoreObject, DeviceItemData.VirtualSlave).FirstOrDefault();
            return ToConfig(interfaceSubmodule, virtualSlave == null ? null : GetMasterSystem(virtualSlave) ?? virtualSlave.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem));
        }

        public static IConfigObject GetVirtualIoSystem(ICoreObject interfaceSubmodule)
        {
            return GetVirtualIoSystem(interfaceSubmodule?.GetConfigObject());
        }

        // ---- nodes ----------------------------------------------------------------------------------------

        /// <summary>The node of the object (or of its containers up to the rack) whose "NodeType" is of the connector class, or null.</summary>
        public static ICoreObject GetNode(IHwcnBasicsFacade facade, ICoreObject coreObject, ConnectorClassID connectorClass)
        {
            return GetNode(facade, coreObject, (int)connectorClass);
        }

        /// <summary>The node of the object (or of its containers up to the rack) of the node type (3: Ethernet), or null.</summary>
        public static ICoreObject GetNode(IHwcnBasicsFacade facade, ICoreObject coreObject, int nodeType)
        {
            for (ICoreObject current = coreObject; current != null; current = ContainerOf(current))
            {
                ICoreObject node = Linked(current, DeviceItemData.DeviceItemNodes).FirstOrDefault(n =>
                    facade.GetConfigObject(n)?.AttributeAccess.GetAnyAttribute("NodeType", new AttributeAccessCode(), -1) == nodeType);
                if (node != null || DeviceItemType.IsRack(current))
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>The node with the number (1 the first, 2 the second ...) of the master's interfaces; null when it has fewer.</summary>
        public static IConfigBase GetExternalNode(IConfigBase master, int nodeNumber)
        {
            ICoreObject device = GetModule(master?.CoreObject) ?? master?.CoreObject;
            List<ICoreObject> nodes = AllDeviceItems(device).Concat(new[] { device })
                .SelectMany(item => Linked(item, DeviceItemData.DeviceItemNodes)).Distinct().ToList();
            return nodeNumber >= 1 && nodeNumber <= nodes.Count ? ToConfig(master, nodes[nodeNumber - 1]) : null;
        }

        // ---- interfaces on the same subnet ------------------------------------------------------------------

        public static IList<ICoreObject> GetConnectedInterfacesCore(this ICoreObject interfaceSubmodule)
        {
            IConfigObject configObject = interfaceSubmodule?.GetConfigObject();
            return configObject == null ? new List<ICoreObject>() : GetConnectedInterfaces(configObject)?.Select(i => i.CoreObject).ToList() ?? new List<ICoreObject>();
        }

        public static IList<ICoreObject> GetConnectedInterfacesCore(IConfigBase interfaceSubmodule)
        {
            return GetConnectedInterfacesCore(interfaceSubmodule?.CoreObject);
        }

        // ---- virtual devices and transfer areas --------------------------------------------------------------

        /// <summary>The local virtual devices of the interface that exchange data directly (DDX senders and receivers).</summary>
        public static IList<ICoreObject> GetDDXLocalVirtualDevices(ICoreObject interfaceSubmodule)
        {
            ICoreObject device = GetDeviceFromDeviceItem(interfaceSubmodule);
            return Linked(interfaceSubmodule, DeviceItemData.VirtualSlave)
                .Where(v => Equals(GetDeviceFromDeviceItem(v), device))
                .Where(v => Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.PnDxUtility.IsVirtualDxDeviceSender(v)
                            || Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.PnDxUtility.IsVirtualDxDeviceReceiver(v))
                .ToList();
        }

        public static IList<ICoreObject> GetDDXLocalVirtualDevices(IConfigBase interfaceSubmodule)
        {
            return GetDDXLocalVirtualDevices(interfaceSubmodule?.CoreObject);
        }

        /// <summary>The transfer areas (virtual submodules) of the virtual device, or of all virtual devices below the object.</summary>
        public static IList<ICoreObject> GetTransferAreasOfVirtualDevices(ICoreObject virtualDeviceOrDevice)
        {
            if (virtualDeviceOrDevice == null)
            {
                return new List<ICoreObject>();
            }
            IEnumerable<ICoreObject> virtualItems = DeviceItemType.IsVirtual(virtualDeviceOrDevice)
                ? AllDeviceItems(virtualDeviceOrDevice)
                : AllDeviceItems(virtualDeviceOrDevice).Where(DeviceItemType.IsVirtual);
            return virtualItems.Where(item => DeviceItemType.Get(item).Submodule).Distinct().ToList();
        }

        public static IList<ICoreObject> GetTransferAreasOfVirtualDevices(IConfigBase virtualDeviceOrDevice)
        {
            return GetTransferAreasOfVirtualDevices(virtualDeviceOrDevice?.CoreObject);
        }

        // ---- modules --------------------------------------------------------------------------------------

        /// <summary>The modules and submodules of the device that have input (or, with <paramref name="includeOutputModules"/>, also output) data.</summary>
        public static IEnumerable<IConfigObject> GetRelevantIOModulesOfDevice(IConfigBase device, bool includeOutputModules)
        {
            if (device?.CoreObject == null)
            {
                return Enumerable.Empty<IConfigObject>();
            }
            return AllDeviceItems(device.CoreObject)
                .Select(item => ToConfig(device, item))
                .Where(item => item != null && (AttributeUtilities.HasInputSignals(item) || (includeOutputModules && AttributeUtilities.HasOutputSignals(item))))
                .ToList();
        }

        /// <summary>The modules and submodules of the station (of the central IO system's controller) that can run clock synchronized.</summary>
        public static List<IConfigBase> GetModulesOrSubmodulesOfIsochronCentralStation(this IConfigBase configObject)
        {
            ICoreObject device = GetDeviceFromDeviceItem(configObject?.CoreObject);
            return AllDeviceItems(device)
                .Where(item => { DeviceItemType type = DeviceItemType.Get(item); return type.Module || type.Submodule; })
                .Select(item => (IConfigBase)ToConfig(configObject, item))
                .Where(item => item != null && AttributeUtilities.SupportsClockSynchronizedMode(item))
                .ToList();
        }

        // ---- media redundancy interconnection -----------------------------------------------------------------

        /// <summary>The ports of the MRP interconnection domain (given itself, or by one of its ports) that have an interconnection role.</summary>
        public static List<ICoreObject> GetPortSubmodulesOfMediaRedundancyInterconnectionDomain(ICoreObject domainOrPort)
        {
            if (domainOrPort == null)
            {
                return new List<ICoreObject>();
            }
            ICoreObject domain = domainOrPort;
            if (DeviceItemType.Get(domainOrPort).Port)
            {
                domain = GetMRPIDomainOfPort(domainOrPort.GetConfigObject())?.CoreObject;
            }
            return Linked(domain, DomainData.InterfaceSubmodules)
                .SelectMany(item => DeviceItemType.Get(item).Port ? new[] { item } : Linked(item, DeviceItemData.Elements).Where(p => DeviceItemType.Get(p).Port))
                .Where(port => port.GetConfigObject()?.AttributeAccess.GetAnyAttribute("PnMrpInterconnSelectedRole", new AttributeAccessCode(), 0U) != 0U)
                .Distinct()
                .ToList();
        }

        // ---- the same for core objects called as extensions ------------------------------------------------

        public static ICoreObject GetIODevice(this ICoreObject interfaceSubmodule) => GetIODevice(interfaceSubmodule, null);

        /// <summary>The controller interface of the IO system (e.g. the one a link was changed to); without one, the device interface's.</summary>
        public static ICoreObject GetControllerInterfaceOfDeviceInterface(ICoreObject deviceInterfaceSubmodule, ICoreObject ioSystem)
        {
            ICoreObject master = ioSystem?.GetLinkedObject(MastersystemData.Master);
            return master != null ? InterfaceOfConnector(master) : ControllerInterfaceOfDevice(deviceInterfaceSubmodule);
        }

        public static IList<ICoreObject> GetControllerInterfacesOfDeviceInterface(this ICoreObject deviceInterfaceSubmodule)
        {
            IConfigObject configObject = deviceInterfaceSubmodule?.GetConfigObject();
            return configObject == null ? new List<ICoreObject>() : GetControllerInterfacesOfDeviceInterface(configObject)?.Select(c => c.CoreObject).ToList() ?? new List<ICoreObject>();
        }

        // ---- the forms other callers use (core objects, a facade or meta service handed along) ------------------

        public static ICoreObject GetControllerOfDevice(this ICoreObject deviceInterfaceSubmodule, IHwcnBasicsFacade facade) => GetControllerOfDevice(deviceInterfaceSubmodule);

        public static ICoreObject GetSyncDomainOfInterface(IHwcnBasicsFacade facade, ICoreObject interfaceSubmodule)
        {
            IConfigObject configObject = interfaceSubmodule == null ? null : (facade?.GetConfigObject(interfaceSubmodule) ?? interfaceSubmodule.GetConfigObject());
            return GetSyncDomainOfInterface(configObject)?.CoreObject;
        }

        public static ICoreObject GetSyncDomainOfInterface(IHwcnBasicsFacade facade, IConfigBase interfaceSubmodule) => GetSyncDomainOfInterface(interfaceSubmodule)?.CoreObject;

        /// <summary>The local virtual I-device of the interface.</summary>
        public static IConfigObject GetVirtualIDevice(this IConfigBase interfaceSubmodule) => GetVirtualIDevice(interfaceSubmodule, true);

        /// <summary>The virtual slave of the interface in its own station (<paramref name="local"/>) or in another one.</summary>
        public static ICoreObject GetVirtualSlave(ICoreObject interfaceSubmodule, bool local) => GetVirtualIDevice(interfaceSubmodule, local);

        public static IConfigObject GetVirtualSlave(IConfigBase interfaceSubmodule, bool local) => GetVirtualIDevice(interfaceSubmodule, local);

        public static List<ICoreObject> GetVirtualSubmodules(this ICoreObject virtualDeviceOrModule)
        {
            return AllDeviceItems(virtualDeviceOrModule).Where(item => DeviceItemType.IsVirtual(item) && IsSubmoduleKind(item)).ToList();
        }

        /// <summary>The virtual submodule of the virtual device at the slot (module position) and subslot; null when there is none.</summary>
        public static ICoreObject GetVirtualSubmodule(ICoreObject virtualDevice, int slot, int subslot)
        {
            ICoreObject module = Elements(virtualDevice).FirstOrDefault(m => AttributeUtilities.GetPositionNumber(m) == slot);
            return GetVirtualSubmodules(module).FirstOrDefault(s => AttributeUtilities.GetPositionNumber(s) == subslot);
        }

        public static ICoreObject GetInterfaceSubmodule(this ICoreObject deviceItem, IHwcnMetaService metaService) => GetInterfaceSubmodule(deviceItem?.GetConfigObject())?.CoreObject;

        public static List<ICoreObject> GetSubModulesSorted(this ICoreObject module) => GetSubModulesSorted(module?.GetConfigObject())?.Select(s => s.CoreObject).ToList() ?? new List<ICoreObject>();

        public static ICoreObjectCollection GetSubModules(ICoreObject module) => new CoreObjectList(GetSubModules(module?.GetConfigObject())?.Select(s => s.CoreObject) ?? Enumerable.Empty<ICoreObject>());

        public static ICoreObjectCollection GetCPsOfRack(ICoreObject rack) => new CoreObjectList(GetCPsOfRack(rack?.GetConfigObject())?.Select(s => s.CoreObject) ?? Enumerable.Empty<ICoreObject>());

        public static CoreObjectList GetModulesOfRack(this ICoreObject rack) => new CoreObjectList(GetModulesOfRack(rack?.GetConfigObject())?.Select(s => s.CoreObject) ?? Enumerable.Empty<ICoreObject>());

        public static CoreObjectList GetRacksOfStation(this ICoreObject device) => new CoreObjectList(GetRacksOfStation(device?.GetConfigObject())?.Select(s => s.CoreObject) ?? Enumerable.Empty<ICoreObject>());

        /// <summary>The modules of the rack of the kind (the <see cref="DeviceItemType"/> flag of the same name).</summary>
        public static IConfigObjectCollection GetModulesOfRack(this IConfigBase rack, global::Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.DeviceItemTypes kind)
        {
            System.Reflection.PropertyInfo flag = typeof(DeviceItemType).GetProperty(kind.ToString(),
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
            return ToCollection(rack, Elements(rack?.CoreObject).Where(m => flag != null && flag.PropertyType == typeof(bool) && (bool)flag.GetValue(DeviceItemType.Get(m), null)));
        }

        public static ICoreObject GetFirstNode(ICoreObject configObject) => GetFirstNode(configObject?.GetConfigObject())?.CoreObject;

        /// <summary>The nodes of the object of the node type (3: Ethernet).</summary>
        public static IConfigObjectCollection GetNodes(this IConfigBase configObject, int nodeType)
        {
            return ToCollection(configObject, Linked(configObject?.CoreObject, DeviceItemData.DeviceItemNodes)
                .Where(n => configObject.HwcnBasicsFacade.GetConfigObject(n)?.AttributeAccess.GetAnyAttribute("NodeType", new AttributeAccessCode(), -1) == nodeType));
        }

        /// <summary>The nodes of the core object of the node type (3: Ethernet).</summary>
        public static CoreObjectList GetNodes(IHwcnBasicsFacade facade, ICoreObject coreObject, int nodeType)
        {
            return new CoreObjectList(Linked(coreObject, DeviceItemData.DeviceItemNodes)
                .Where(n => facade?.GetConfigObject(n)?.AttributeAccess.GetAnyAttribute("NodeType", new AttributeAccessCode(), -1) == nodeType));
        }

        public static ICoreObject GetParentModule(this ICoreObject configObject) => GetParentModule(configObject?.GetConfigObject())?.CoreObject;

        public static List<ICoreObject> GetIOControllersFromIODeviceInterface(this ICoreObject deviceInterfaceSubmodule)
        {
            return GetIOControllersFromIODeviceInterface(deviceInterfaceSubmodule?.GetConfigObject())?.Select(c => c.CoreObject).ToList() ?? new List<ICoreObject>();
        }

        public static List<ICoreObject> GetIOSystemsFromIODeviceInterfaceSubmodule(this ICoreObject interfaceSubmodule)
        {
            return DeviceConnectors(interfaceSubmodule).Select(c => c.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem)).Where(s => s != null).ToList();
        }

        /// <summary>
        /// The virtual submodule that stands opposite the I-device's virtual submodule (of its local virtual I-device, in
        /// the other one of its interface, or the other way round): the one with the same address mapping number
        /// ("PnAddressMappingNumber"), else at the same position; null when there is none.
        /// </summary>
        public static ICoreObject GetOppositeVirtualSubmodule(ICoreObject virtualSubmodule)
        {
            ICoreObject virtualDevice = Up(virtualSubmodule, DeviceItemType.IsVirtualSlave);
            ICoreObject interfaceSubmodule = Up(ContainerOf(virtualDevice), DeviceItemType.IsInterfaceSubmodule);
            ICoreObject oppositeDevice = Linked(interfaceSubmodule, DeviceItemData.VirtualSlave).FirstOrDefault(v => !Equals(v, virtualDevice));
            if (oppositeDevice == null)
            {
                return null;
            }
            List<ICoreObject> candidates = GetVirtualSubmodules(oppositeDevice);
            int mappingNumber = virtualSubmodule.GetConfigObject()?.AttributeAccess.GetAnyAttribute("PnAddressMappingNumber", new AttributeAccessCode(), -1) ?? -1;
            return candidates.FirstOrDefault(c => mappingNumber >= 0 && c.GetConfigObject()?.AttributeAccess.GetAnyAttribute("PnAddressMappingNumber", new AttributeAccessCode(), -1) == mappingNumber)
                   ?? candidates.FirstOrDefault(c => AttributeUtilities.GetPositionNumber(c) == AttributeUtilities.GetPositionNumber(virtualSubmodule));
        }

        public static ICoreObject GetFirstLinkedObject(ICoreObject coreObject, RelationId relation) => coreObject?.GetLinkedObject(relation);

        public static ICoreObject GetDeviceItemWithPositionNumber(ICoreObject configObject, int positionNumber) => GetDeviceItemWithPositionNumber(configObject?.GetConfigObject(), positionNumber)?.CoreObject;

        public static IConfigObject GetAssignedIODeviceConnector(IEnumerable<ICoreObject> connectors)
        {
            return GetAssignedIODeviceConnector(connectors?.Where(c => c != null).Select(c => c.GetConfigObject()).Where(c => c != null));
        }

        private static IConfigObject ToConfig(IConfigBase context, ICoreObject coreObject)
        {
            return coreObject == null || context == null ? null : context.HwcnBasicsFacade.GetConfigObject(coreObject);
        }

        private static IConfigObjectCollection ToCollection(IConfigBase context, IEnumerable<ICoreObject> coreObjects)
        {
            return context?.HwcnBasicsFacade.CreateConfigObjectCollection(coreObjects.ToList(), false);
        }

        private static IEnumerable<ICoreObject> Linked(ICoreObject coreObject, RelationId relation)
        {
            if (coreObject == null)
            {
                return Enumerable.Empty<ICoreObject>();
            }
            using (ICoreObjectCollection linked = coreObject.GetLinkedObjects(relation))
            {
                return linked == null ? new List<ICoreObject>() : linked.Where(o => o != null).ToList();
            }
        }

        private static IEnumerable<ICoreObject> Elements(ICoreObject coreObject)
        {
            return Linked(coreObject, DeviceItemData.Elements);
        }

        /// <summary>The object's device items and, below them, theirs (depth first).</summary>
        private static IEnumerable<ICoreObject> AllDeviceItems(ICoreObject coreObject)
        {
            foreach (ICoreObject element in Elements(coreObject))
            {
                yield return element;
                foreach (ICoreObject below in AllDeviceItems(element))
                {
                    yield return below;
                }
            }
        }

        private static ICoreObject ContainerOf(ICoreObject coreObject)
        {
            return coreObject?.GetLinkedObject(DeviceItemData.Container) ?? coreObject?.GetParent();
        }

        /// <summary>The object itself or the first of its containers that matches.</summary>
        private static ICoreObject Up(ICoreObject coreObject, Func<ICoreObject, bool> matches)
        {
            for (ICoreObject current = coreObject; current != null; current = ContainerOf(current))
            {
                if (matches(current))
                {
                    return current;
                }
            }
            return null;
        }

        private static bool IsSubmoduleKind(ICoreObject item)
        {
            DeviceItemType type = DeviceItemType.Get(item);
            return type.Submodule || type.InterfaceSubmodule || type.Port || type.SubSubmodule;
        }

        private static ICoreObject ControllerConnector(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule != null && DeviceItemType.IsMastersystemCarrier(interfaceSubmodule))
            {
                return interfaceSubmodule;
            }
            return Elements(interfaceSubmodule).FirstOrDefault(c => DeviceItemType.Get(c).IOControllerDevice && DeviceItemType.Get(c).MasterSystemCarrier);
        }

        private static IEnumerable<ICoreObject> DeviceConnectors(ICoreObject interfaceSubmodule)
        {
            return Elements(interfaceSubmodule).Where(c => DeviceItemType.Get(c).IOControllerDevice && !DeviceItemType.Get(c).MasterSystemCarrier);
        }

        /// <summary>The interface submodule an IO connector lies in.</summary>
        private static ICoreObject InterfaceOfConnector(ICoreObject connector)
        {
            return Up(ContainerOf(connector), DeviceItemType.IsInterfaceSubmodule);
        }

        private static ICoreObject ControllerInterfaceOfDevice(ICoreObject deviceInterfaceSubmodule)
        {
            ICoreObject ioSystem = GetIOSystemFromIODeviceInterfaceSubmodule(deviceInterfaceSubmodule);
            return InterfaceOfConnector(ioSystem?.GetLinkedObject(MastersystemData.Master));
        }

        private static IEnumerable<ICoreObject> SubnetNodes(IConfigBase subnet)
        {
            return SubnetNodes(subnet?.CoreObject);
        }

        private static IEnumerable<ICoreObject> SubnetNodes(ICoreObject core)
        {
            if (core == null)
            {
                return Enumerable.Empty<ICoreObject>();
            }
            return Linked(core, SubnetData.Domains)
                .SelectMany(domain => Linked(domain, DomainData.InterfaceSubmodules))
                .SelectMany(i => Linked(i, DeviceItemData.DeviceItemNodes))
                .Where(node => Equals(node.GetLinkedObject(NodeData.Subnet), core))
                .Distinct();
        }

        private static IConfigObject DomainOfInterface(IConfigBase interfaceSubmodule, string acfName)
        {
            return Linked(interfaceSubmodule?.CoreObject, DeviceItemData.Domains)
                .Select(domain => ToConfig(interfaceSubmodule, domain))
                .FirstOrDefault(domain => domain?.AcfManager?.GetAcfByName(acfName) != null);
        }

        // ---- the same on core objects, as the tag window asks ----------------------------------------

        /// <summary>The local virtual I-device of the interface submodule.</summary>
        public static ICoreObject GetVirtualIDevice(this ICoreObject interfaceSubmodule) => GetVirtualIDevice(interfaceSubmodule, true);

        /// <summary>The virtual I-devices (virtual slaves) of the interface submodule.</summary>
        public static IList<ICoreObject> GetVirtualIDevices(this ICoreObject interfaceSubmodule) => Linked(interfaceSubmodule, DeviceItemData.VirtualSlave).ToList();

        /// <summary>The virtual modules of the virtual device.</summary>
        public static ICoreObject[] GetVirtualModules(this ICoreObject virtualDevice) => GetVirtualModules(virtualDevice, false);

        /// <summary>The modules of all racks of the device.</summary>
        public static IList<ICoreObject> GetModulesOfDevice(this ICoreObject device) => GetModulesOfDevice(device, false);

        /// <summary>The nodes of the object of the node type (3: Ethernet).</summary>
        public static IList<ICoreObject> GetNodes(this ICoreObject coreObject, int nodeNumber) => GetNodes(coreObject?.LoadHwcnBasicsFacadeDlc(), coreObject, nodeNumber);
    }
}
