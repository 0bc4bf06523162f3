// Jobs of the safety hardware configuration parts (062, 063): the UI state of the F-address assignment
// command, as 063's command target computes it through 062's no-DIL service and the hardware
// configuration's failsafe utilities (001), over configuration objects made as the hw-* jobs make them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Start.Entries;
using TypeId = Siemens.Automation.ObjectFrame.Meta.TypeId;

namespace Start.Jobs
{
    static class SafetyHwcn
    {
        // The "DeviceItemType" bits (see 001's DeviceItemType) and the failsafe capable bit of "DeviceItemFeatures".
        const long Rack = 1, Module = 1 << 1, Submodule = 1 << 2, Cpu = 1 << 3, HeadModule = 1 << 11, Interface = 1 << 13, IoConnector = 1 << 16, IoSystemCarrier = 1 << 20;
        const long FailsafeCapable = 8;

        [Job("safety-faa", "DEVICE... - stations, each a CPU (cpu:MODULE,...) or a head module (head:MODULE,... assigned to no CPU; head>N:MODULE,... an IO device of the N-th "
            + "DEVICE, a CPU), with the modules named in its rack (a name that starts with F- a failsafe module); then, for each station, whether the command "
            + "Safety.Hwcn.PnioAssignFAddress (assign the F-addresses) is enabled for it, as the command target of the failsafe hardware configuration computes it")]
        static string AssignFAddress(string[] args)
        {
            HwcnBasicsFacade facade = HwConfigurationPN.Facade(out ICoreContext context);
            var stations = new List<ICoreObject>();
            var interfaces = new List<ICoreObject>();
            foreach (string arg in args)
            {
                Match match = Regex.Match(arg, @"^(cpu|head)(?:>(\d+))?:([^,]+(?:,[^,]+)*)$");
                if (!match.Success || (match.Groups[2].Success && match.Groups[1].Value == "cpu"))
                {
                    throw new FormatException($"'{arg}' is not cpu:MODULE,... or head[>N]:MODULE,...");
                }
                bool isCpu = match.Groups[1].Value == "cpu";
                int number = stations.Count + 1;
                ICoreObject device = HwConfigurationPN.NewObject(context, DeviceData.TypeId, null, "Device", isCpu ? $"PLC_{number}" : $"IO device_{number}");
                ICoreObject rack = Plug(context, device, "Rack", "Rack_0", Rack, 0);
                ICoreObject station = Plug(context, rack, isCpu ? "Cpu" : "HeadModule", isCpu ? $"PLC_{number}" : $"IM_{number}", Module | (isCpu ? Cpu : HeadModule), 0);
                ICoreObject pnInterface = Plug(context, station, "PnInterface", "PROFINET interface_1", Interface | Submodule, 0);
                ICoreObject connector = Plug(context, pnInterface, "IoConnector", isCpu ? "IO controller" : "IO device", IoConnector | (isCpu ? IoSystemCarrier : 0), 0);
                foreach (string module in match.Groups[3].Value.Split(','))
                {
                    Plug(context, rack, "Module", module, Module, module.StartsWith("F-", StringComparison.Ordinal) ? FailsafeCapable : 0);
                }
                if (match.Groups[2].Success)
                {
                    int cpu = int.Parse(match.Groups[2].Value);
                    if (cpu < 1 || cpu > stations.Count || !stations[cpu - 1].GetName().StartsWith("PLC_", StringComparison.Ordinal))
                    {
                        throw new FormatException($"'{arg}': DEVICE {cpu} is no CPU before it");
                    }
                    // The IO system of the CPU's interface, the head module's IO device connector assigned to it.
                    ICoreObject ioSystem = HwConfigurationPN.NewObject(context, TypeId.InvalidId, null, MastersystemData.FullName, $"PROFINET IO-System ({100 + cpu})");
                    ioSystem.AddLink(MastersystemData.Master, interfaces[cpu - 1].GetLinkedObject(DeviceItemData.Elements));
                    connector.AddLink(DeviceItemData.HeadModuleToMastersystem, ioSystem);
                }
                stations.Add(station);
                interfaces.Add(pnInterface);
            }
            // The command target of the failsafe hardware configuration, as the framework's command processor loads it.
            var target = (ICommandTarget)Dlc.Load("Siemens.Welrator.Safety.Hwcn.UI.Services.CommandTarget");
            var lines = new List<string>();
            foreach (ICoreObject station in stations)
            {
                var command = new Command("Safety.Hwcn.PnioAssignFAddress") { CommandObjects = new List<object> { station }, WorkingContext = Dlc.WorkingContext };
                var state = new CommandUIUpdate();
                bool enabled = target.UpdateCommandUI(command, state);
                lines.Add($"{station.GetName()} ({string.Join(", ", Modules(station))}): assign F-addresses {(enabled && state.Enabled ? "enabled" : "disabled")}");
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>A new device item of the kind in the container (linked both ways), with the failsafe feature bits given.</summary>
        static ICoreObject Plug(ICoreContext context, ICoreObject container, string configType, string name, long deviceItemType, long features)
        {
            ICoreObject item = HwConfigurationPN.NewObject(context, TypeId.InvalidId, container, configType, name);
            CoreAttributeAccess.SetAttribute(item, "DeviceItemType", typeof(IDeviceItemData).FullName, deviceItemType);
            CoreAttributeAccess.SetAttribute(item, "DeviceItemFeatures", typeof(IDeviceItemData).FullName, features);
            container.AddLink(DeviceItemData.Elements, item);
            item.AddLink(DeviceItemData.Container, container);
            return item;
        }

        /// <summary>The modules beside the CPU or head module in its rack.</summary>
        static IEnumerable<string> Modules(ICoreObject station) =>
            station.GetLinkedObject(DeviceItemData.Container).GetLinkedObjects(DeviceItemData.Elements).Where(m => m != station).Select(m => m.GetName());
    }
}
