// Job of the hardware configuration's PROFINET part (part 001): the I&M data of the virtual submodules of an
// I-device, as its GSD export (IDevice/GSDExport) writes them: the frame, a module item per slot and a virtual
// submodule item per subslot, made from objects of the project's context through the facade. The export's
// command target, which gathers the device access point, interface and ports of a real I-device, is not in the
// tree: the job gives the frame the modules alone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport;

namespace Start.Jobs
{
    static class HwIDeviceGsdExport
    {
        [Job("hw-idevice-gsd", "VERSION FILE [im=N,N...] [im5] SLOT.SUBSLOT... - the I-device GSD export of virtual submodules (of a module in SLOT each) "
            + "on an interface with the writable I&M records N and I&M5 support given, in GSDML VERSION (e.g. V2.31), written to FILE; prints the "
            + "VirtualSubmoduleItem lines. The export writes the records for subslots below 1001 and from V2.31 on, IM5_Supported from V2.32 on; "
            + "a VERSION not of the form Vn.n is refused")]
        static string Export(string[] args)
        {
            if (args.Length < 3)
            {
                return "usage: hw-idevice-gsd VERSION FILE [im=N,N...] [im5] SLOT.SUBSLOT...";
            }
            GsdmlVersion version;
            try
            {
                version = new GsdmlVersion(args[0]);
            }
            catch (ArgumentException e)
            {
                return $"{args[0]}: refused, {e.GetType().Name}: {e.Message}";
            }
            HwcnBasicsFacade facade = HwConfigurationPN.Facade(out ICoreContext context);
            IConfigObject interfaceSubmodule = facade.GetConfigObject(HwConfigurationPN.NewObject(context, Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, "PnInterface", "PROFINET interface_1"));
            var modules = new Dictionary<int, ICoreObject>();
            var submodules = new List<IConfigObject>();
            foreach (string arg in args.Skip(2))
            {
                string[] location = arg.Split('.');
                if (arg.StartsWith("im="))
                {
                    // The records the interface's device description enumerates as writable.
                    var records = arg.Substring(3).Split(',').Select(r => (ICompositeAttribute)new CompositeAttribute("VALUE", r, null));
                    interfaceSubmodule.AttributeAccess.SetAnyAttribute<ICompositeAttribute>("Xdd:PnIoWriteAbleIuMRecords/Enumerated", new CompositeAttribute("Enumerated", null, records));
                }
                else if (arg == "im5")
                {
                    interfaceSubmodule.AttributeAccess.SetAnyAttribute("PnIoIuM5Supported", true);
                }
                else if (location.Length == 2 && int.TryParse(location[0], out int slot) && int.TryParse(location[1], out int subslot))
                {
                    if (!modules.TryGetValue(slot, out ICoreObject module))
                    {
                        modules[slot] = module = HwConfigurationPN.NewObject(context, Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, "VirtualModule", $"Module_{slot}");
                        CoreAttributeAccess.SetAttribute(module, "PositionNumber", null, slot);
                    }
                    ICoreObject submodule = HwConfigurationPN.NewObject(context, Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, module, "VirtualSubmodule", $"Transfer area_{submodules.Count + 1}");
                    CoreAttributeAccess.SetAttribute(submodule, "PnSubslotNumber", null, subslot);
                    module.AddLink(DeviceItemData.DeviceItems, submodule);
                    submodule.AddLink(DeviceItemData.Container, module);
                    submodules.Add(facade.GetConfigObject(submodule));
                }
                else
                {
                    return $"{arg}: not im=N,N..., im5 or SLOT.SUBSLOT";
                }
            }
            // The export's objects, joined as the frame takes them: a module item per slot, its virtual submodules in it.
            var textList = new GsdTextList();
            var frame = new GsdFrame(new NameObjectCollection { ["GsdGraphics"] = new GsdGraphics() }, textList, version);
            foreach (KeyValuePair<int, ICoreObject> module in modules.OrderBy(m => m.Key))
            {
                var moduleItem = new GsdModule(new NameObjectCollection { ["Object"] = facade.GetConfigObject(module.Value) }, textList);
                foreach (IConfigObject submodule in submodules.Where(s => s.CoreObject.GetParent() == module.Value))
                {
                    moduleItem.AddVirtualSubmoduleItem(new GsdVirtualSubmodule(new NameObjectCollection { ["Object"] = submodule, ["Interface"] = interfaceSubmodule }, textList, version));
                }
                frame.AddChild(moduleItem, ChildType.Module);
            }
            string file = args[1];
            using (var writer = new XmlTextWriter(file, Encoding.UTF8))
            {
                frame.CreateXml(writer);
            }
            return string.Join(Environment.NewLine, new[] { $"{file}: GSDML {version}, {File.ReadLines(file).Count()} lines" }
                .Concat(File.ReadLines(file).Where(l => l.Contains("<VirtualSubmoduleItem")).Select(l => "  " + l.Trim())));
        }
    }
}
