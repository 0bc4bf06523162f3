// Job of the hardware configuration's PROFINET part (part 001): the topology comparison (TopologyCompareService, a DLC)
// of planned devices, made as configuration objects (head module with its order number, PROFINET interface with its
// vendor and device id, node, ports), with the devices the topology detection found online, given as the detection
// hands them (device, one module, its ports): the online device each planned one is paired with, or why none. And part
// 002's comparison of the tags the OPC servers of a redundancy group offer (PcOpcTagCompare, as the group's check calls it).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.TopologicalDetection;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Topology;
using Start.Entries;

namespace Start.Jobs
{
    static class HwTopologyCompare
    {
        const string Usage = "NAME:ORDER:TYPEID:IP:PORTS (ORDER may hold the wildcards x, y, z, * for one character and % for any; TYPEID 0xVVVVDDDD, vendor and device id; IP may be empty)";

        [Job("hw-topology-compare", "OFFLINE... -- ONLINE... - planned devices (each a head module with its order number, a PROFINET interface with its vendor and device id, "
            + "its node with the IP address, its ports) and devices found online, both " + Usage + "; the topology comparison pairs each planned device with "
            + "an online one (order number, then type id and station name, then IP address) or says why none; a paired device's differences and ports; the online devices left over; "
            + "with -- LINK... (DEV.PORT-DEV.PORT[@NS], online devices' ports the detection saw interconnected, with the signal delay it measured), the paired devices' "
            + "interconnections are taken over into the planned ports: each port's partners and cable delay after (the interconnection itself is made by the port's "
            + "method CreatePortInterconnection of the framework's device model, which nothing here serves: the partners stay none, the delays are set)")]
        static string Compare(string[] args)
        {
            int separator = Array.IndexOf(args, "--");
            if (separator < 0)
            {
                return "usage: OFFLINE... -- ONLINE... [-- LINK...]";
            }
            int linkSeparator = Array.IndexOf(args, "--", separator + 1);
            string[] links = linkSeparator < 0 ? new string[0] : args.Skip(linkSeparator + 1).ToArray();
            args = linkSeparator < 0 ? args : args.Take(linkSeparator).ToArray();
            var offline = new List<Planned>();
            var online = new List<OnlineDevice>();
            foreach (string arg in args.Take(separator).Concat(args.Skip(separator + 1)))
            {
                if (!TryParse(arg, out string name, out string order, out int typeId, out long ip, out int ports))
                {
                    return $"{arg}: not " + Usage;
                }
                if (offline.Count + online.Count < separator)
                {
                    offline.Add(new Planned { Name = name, Order = order, TypeId = typeId, Ip = ip, Ports = ports });
                }
                else
                {
                    online.Add(new OnlineDevice(name, order, string.Format(CultureInfo.InvariantCulture, "0x{0:X8}", typeId), ip == 0 ? string.Empty : Ip(ip), ports));
                }
            }

            foreach (string link in links)
            {
                string[] ends = link.Split('@')[0].Split('-');
                OnlinePort[] ports = ends.Select(end => end.Split('.')).Where(end => end.Length == 2)
                    .Select(end => online.FirstOrDefault(d => d.Name == end[0])?.Ports.Cast<OnlinePort>().FirstOrDefault(p => p.PortNumberInModule.ToString(CultureInfo.InvariantCulture) == end[1])).ToArray();
                int delay = -1;
                if (ends.Length != 2 || ports.Length != 2 || ports.Contains(null) || (link.Contains("@") && !int.TryParse(link.Split('@')[1], out delay)))
                {
                    return $"{link}: not DEV.PORT-DEV.PORT[@NS] of online devices' ports";
                }
                ports[0].See(ports[1], delay);
                ports[1].See(ports[0], delay);
            }

            HwcnBasicsFacade facade = HwConfigurationPN.Facade(out ICoreContext context);
            var service = (ITopologyCompareService)Dlc.Load(typeof(TopologyCompareService).FullName);
            var available = new List<IOnlineDeviceData>(online);
            var lines = new List<string>();
            var assignments = new List<Assignment>();
            foreach (Planned planned in offline)
            {
                var interfaceSubmodule = (ILeanConfigObject)facade.GetConfigObject(NewDevice(context, planned));
                string head = $"{planned.Name} ({planned.Order}, {TopologyCompareService.GetTypeIdAsString(interfaceSubmodule)})";
                IOnlineDeviceData paired = service.GetUniqueOnlineDeviceData(interfaceSubmodule, available);
                if (paired == null)
                {
                    IEnumerable<IOnlineDeviceData> possible = service.GetPossibleOnlineDeviceData(interfaceSubmodule, available);
                    lines.Add(head + ": not paired, " + (possible == null
                        ? "no online device's order number matches"
                        : $"order number matches {string.Join(", ", possible.Select(d => d.Name))}, but none with the same type id and station name"));
                    continue;
                }
                available.Remove(paired);
                assignments.Add(new Assignment(interfaceSubmodule, paired));
                IDeviceMatchInfo match = service.GetMatchInfo(interfaceSubmodule, paired);
                string differences = string.Join(", ", match.PropertyMatchInfo.Where(p => !p.IsEqual).Select(p => $"{p.Name.Replace("TopoTable_OnlineObject_", string.Empty)} {p.CompareState}"));
                lines.Add($"{head}: paired with {paired.Name} ({paired.Mlfb}, {paired.Type}), device {(match.AreDevicesMatching ? "matches" : "differs")}, "
                    + $"differences: {(differences.Length == 0 ? "none" : differences)}, ports {(match.ArePortsMatching ? "match" : "differ")}: "
                    + string.Join(", ", match.PortMatchInfo.Select(p => $"{p.OfflinePort.CoreObject.GetName()}-{p.OnlinePortData?.Name ?? "none"}")));
            }
            lines.Add("online, not paired: " + (available.Count == 0 ? "none" : string.Join(", ", available.Select(d => d.Name))));
            if (links.Length > 0)
            {
                // As the compare dialog's take-over: every paired device with all connections its online ports report.
                service.TakeOverAssignments(assignments, null);
                foreach (Assignment assignment in assignments)
                {
                    lines.Add($"{assignment.OfflineDeviceItem.CoreObject.GetParent().GetName()} after take-over: " + string.Join(", ", NavigationUtilities.GetPortModules(assignment.OfflineDeviceItem).Select(port =>
                    {
                        string partners = string.Join(" ", port.CoreObject.GetLinkedObjects(DeviceItemData.PortToPorts, GetLinkedObjectsFlags.None).Select(p => $"{p.GetParent()?.GetParent()?.GetName()}.{p.GetName()}"));
                        uint delay = port.AttributeAccess.GetAnyAttribute<uint>("PnIrtSignalDelayTime", new AttributeAccessCode(), 0u);
                        return $"{port.CoreObject.GetName()} to {(partners.Length == 0 ? "none" : partners)}, {delay} ns";
                    })));
                }
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("hw-opc-tag-compare", "SERVER=TAG,TAG... - OPC servers of one redundancy group, each with the tags it accesses; part 002's tag comparison "
            + "of the first server with the group's others: the same tags, or the first server whose tags differ")]
        static string OpcTagCompare(string[] args)
        {
            HwcnBasicsFacade facade = HwConfigurationPN.Facade(out ICoreContext context);
            var servers = new List<ICoreObject>();
            foreach (string arg in args)
            {
                string[] parts = arg.Split('=');
                if (parts.Length != 2 || parts[0].Length == 0)
                {
                    return $"{arg}: not SERVER=TAG,TAG...";
                }
                ICoreObject server = HwConfigurationPN.NewObject(context, Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, "OPCServer", parts[0]);
                foreach (string tag in parts[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    server.AddLink(ConfigNonProgrammableTargetData.AccessedTags, HwConfigurationPN.NewObject(context, Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, "Tag", tag));
                }
                servers.Add(server);
            }
            if (servers.Count == 0)
            {
                return "usage: SERVER=TAG,TAG...";
            }
            Type compareType = typeof(Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.RedundantOPC.AcfRedundantOpc).Assembly
                .GetType("Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.RedundantOPC.PcOpcTagCompare");
            object compare = Activator.CreateInstance(compareType, true);
            var arguments = new object[] { facade.GetConfigObject(servers[0]), servers, null };
            bool same = (bool)compareType.GetMethod("CompareWithRedundanyGroupOpcs", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(compare, arguments);
            return $"{servers[0].GetName()}: " + (same ? "the group's servers offer the same tags" : $"{((ICoreObject)arguments[2]).GetName()} offers other tags");
        }

        static bool TryParse(string arg, out string name, out string order, out int typeId, out long ip, out int ports)
        {
            string[] parts = arg.Split(':');
            name = parts[0];
            order = parts.Length == 5 ? parts[1] : null;
            typeId = 0;
            ip = 0;
            ports = 0;
            return parts.Length == 5 && name.Length > 0
                && parts[2].StartsWith("0x", StringComparison.OrdinalIgnoreCase) && int.TryParse(parts[2].Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out typeId)
                && (parts[3].Length == 0 || IPAddressNumber(parts[3], out ip))
                && int.TryParse(parts[4], NumberStyles.None, CultureInfo.InvariantCulture, out ports);
        }

        /// <summary>An IPv4 address as the node holds it: the first octet in the highest byte.</summary>
        static bool IPAddressNumber(string text, out long ip)
        {
            ip = 0;
            if (text == null || !System.Net.IPAddress.TryParse(text, out System.Net.IPAddress address) || address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
            {
                return false;
            }
            ip = address.GetAddressBytes().Aggregate(0L, (sum, octet) => (sum << 8) | octet);
            return true;
        }

        static string Ip(long ip) => $"{(ip >> 24) & 0xFF}.{(ip >> 16) & 0xFF}.{(ip >> 8) & 0xFF}.{ip & 0xFF}";

        /// <summary>A planned device: its head module (named as the device, with the order number), the PROFINET interface in it, the interface's node and ports.</summary>
        static ICoreObject NewDevice(ICoreContext context, Planned planned)
        {
            ICoreObject headModule = HwConfigurationPN.NewObject(context, Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, "HeadModule", planned.Name);
            CoreAttributeAccess.SetAttribute(headModule, "DeviceItemType", typeof(IDeviceItemData).FullName, (1L << 11) | (1L << 1));
            CoreAttributeAccess.SetAttribute(headModule, "OrderNumber", null, planned.Order);
            ICoreObject interfaceSubmodule = HwConfigurationPN.NewObject(context, Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, headModule, "PnInterface", "PROFINET interface_1");
            CoreAttributeAccess.SetAttribute(interfaceSubmodule, "DeviceItemType", typeof(IDeviceItemData).FullName, DeviceItemType.PnInterface | 4L);
            CoreAttributeAccess.SetAttribute(interfaceSubmodule, "PnVendorId", null, (planned.TypeId >> 16) & 0xFFFF);
            CoreAttributeAccess.SetAttribute(interfaceSubmodule, "PnDeviceId", null, planned.TypeId & 0xFFFF);
            headModule.AddLink(DeviceItemData.Elements, interfaceSubmodule);
            interfaceSubmodule.AddLink(DeviceItemData.Container, headModule);
            ICoreObject node = HwConfigurationPN.NewObject(context, NodeData.TypeId, interfaceSubmodule, "Node", "PN_Node");
            CoreAttributeAccess.SetAttribute(node, "NodeIPAddress", null, planned.Ip);
            interfaceSubmodule.AddLink(DeviceItemData.DeviceItemNodes, node);
            node.AddLink(NodeData.DeviceItem, interfaceSubmodule);
            for (int i = 0; i < planned.Ports; i++)
            {
                ICoreObject port = HwConfigurationPN.NewObject(context, Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, interfaceSubmodule, "PnPort", $"Port_{i + 1}");
                CoreAttributeAccess.SetAttribute(port, "DeviceItemType", typeof(IDeviceItemData).FullName, (1L << 14) | 4L);
                CoreAttributeAccess.SetAttribute(port, "PositionNumber", typeof(IDeviceItemData).FullName, 32769 + i);
                CoreAttributeAccess.SetAttribute(port, "PnPortNumber", null, i + 1);
                interfaceSubmodule.AddLink(DeviceItemData.Elements, port);
                port.AddLink(DeviceItemData.Container, interfaceSubmodule);
            }
            return interfaceSubmodule;
        }

        sealed class Planned
        {
            public string Name;
            public string Order;
            public int TypeId;
            public long Ip;
            public int Ports;
        }

        /// <summary>A device as the topology detection reports it: its station name, order number, type id and addresses, and one module with its ports (no partners seen).</summary>
        sealed class OnlineDevice : IOnlineDeviceData, IOnlineModuleData
        {
            public OnlineDevice(string name, string mlfb, string type, string ipAddress, int ports)
            {
                Name = name;
                Mlfb = mlfb;
                Type = type;
                IPAddress = ipAddress;
                Ports = Enumerable.Range(1, ports).Select(number => new OnlinePort(this, number)).ToList();
            }

            public string Name { get; }
            public string TypeName => string.Empty;
            public string Type { get; }
            public string Mlfb { get; }
            public string IPAddress { get; }
            public string MacAddress => TopologyCompareService.m_EmptyMac;
            public IEnumerable<IOnlineModuleData> Modules => new IOnlineModuleData[] { this };
            IOnlineDeviceData IOnlineModuleData.Parent => this;
            public int ModuleNumber => 0;
            public IEnumerable<IOnlinePortData> Ports { get; }
        }

        sealed class OnlinePort : IOnlinePortData
        {
            public OnlinePort(IOnlineModuleData parent, int number)
            {
                Parent = parent;
                PortNumberInModule = number;
            }

            public IOnlineModuleData Parent { get; }
            public string Name => $"Port {PortNumberInModule}";
            public int ModuleNumber => Parent.ModuleNumber;
            public int PortNumberInModule { get; }
            public int CableLength => m_RemotePartners.Select(p => p.CableLength).DefaultIfEmpty(-1).Max();
            public IEnumerable<IOnlineRemotePartnerData> RemotePartners => m_RemotePartners;

            /// <summary>The detection saw the partner port at this one, over a cable of the delay measured (negative: none).</summary>
            public void See(OnlinePort partner, int delay) => m_RemotePartners.Add(new OnlineRemotePartner(this, partner, delay));

            readonly List<IOnlineRemotePartnerData> m_RemotePartners = new List<IOnlineRemotePartnerData>();
        }

        sealed class OnlineRemotePartner : IOnlineRemotePartnerData
        {
            readonly IOnlinePortData m_PartnerPort;

            public OnlineRemotePartner(IOnlinePortData parent, IOnlinePortData partnerPort, int cableLength)
            {
                Parent = parent;
                m_PartnerPort = partnerPort;
                CableLength = cableLength;
            }

            public IOnlinePortData Parent { get; }
            public IOnlineDeviceData Device => m_PartnerPort.Parent.Parent;
            public string DeviceName => Device.Name;
            public string DeviceIPAddress => Device.IPAddress;
            public string MacAddress => Device.MacAddress;
            public string PortName => m_PartnerPort.Name;
            public int ModuleNumber => m_PartnerPort.ModuleNumber;
            public int PortNumberInModule => m_PartnerPort.PortNumberInModule;
            public int CableLength { get; }
        }

        /// <summary>A planned device paired with an online one, to take over all connections its online ports report.</summary>
        sealed class Assignment : IOnlineDeviceToDeviceItemAssignment
        {
            public Assignment(ILeanConfigObject offlineDeviceItem, IOnlineDeviceData onlineDeviceData)
            {
                OfflineDeviceItem = offlineDeviceItem;
                OnlineDeviceData = onlineDeviceData;
            }

            public ILeanConfigObject OfflineDeviceItem { get; }
            public IOnlineDeviceData OnlineDeviceData { get; }
            public IEnumerable<IOnlineRemotePartnerData> TakeOverConnections => OnlineDeviceData.Modules.SelectMany(m => m.Ports).SelectMany(p => p.RemotePartners);
        }
    }
}
