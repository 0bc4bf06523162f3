// Jobs of the hardware configuration's PROFINET part (part 001): its DLCs and part 002's as the start creates and
// attaches them, and the configuration objects its facade (HwcnBasicsFacade, a DLC) makes over objects of
// the open project's context, each with the ACFs its type is given, found by their [Acf] name; the domain
// management of a subnet (sync and media redundancy domains) run through its command target; the
// addresses of a device's modules; the consistency check of the MRP roles of a ring.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Start.Entries;

namespace Start.Jobs
{
    static class HwConfigurationPN
    {
        static readonly Assembly s_Part = typeof(AcfDomainManagement).Assembly;
        static readonly object s_Lock = new object();
        static bool s_ServicesAdded;

        // The ids of the domain management's commands, as the network view's menu names them.
        const string CreateDomain = "Hwcn.PN.NetDialogControllerDomainManagement.CreateDomain";
        const string RenameDomain = "Hwcn.PN.NetDialogControllerDomainManagement.RenameDomain";
        const string DeleteDomain = "Hwcn.PN.NetDialogControllerDomainManagement.DeleteDomain";

        /// <summary>The project's context, and the facade of the working context (loaded as a DLC, by its class name).</summary>
        internal static HwcnBasicsFacade Facade(out ICoreContext context)
        {
            lock (s_Lock)
            {
                if (!s_ServicesAdded)
                {
                    Dlc.AddService(new MetaService());
                    Dlc.AddService(new FeedbackService());
                    Dlc.AddService(new HwAccessControl());
                    Dlc.AddService(new Siemens.Automation.CommonServices.AccessControl.AccessControlCheckFacade());
                    Dlc.AddService(new Siemens.Automation.Umac.BL.ConfigurationFacade.ConfigurationManager());
                    s_ServicesAdded = true;
                }
            }
            context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            return (HwcnBasicsFacade)Dlc.Load(HwcnBasicsFacade.ModelLoaderId);
        }

        /// <summary>A new object of the context of the model type, with the configuration type and name given.</summary>
        internal static ICoreObject NewObject(ICoreContext context, Siemens.Automation.ObjectFrame.Meta.TypeId typeId, ICoreObject parent, string configType, string name)
        {
            ICoreObject coreObject = context.CreateObject(typeId, parent, new CreateParams());
            CoreAttributeAccess.SetAttribute(coreObject, "ConfigObjectTypeName", null, configType);
            CoreAttributeAccess.SetAttribute(coreObject, "Name", null, name);
            return coreObject;
        }

        [Job("hw-acfs", "[TYPE ACF...] - the DLCs of the hardware configuration's parts (001 and 002) that the start created and attached (or that failed to load, "
            + "or whose constructors it can't serve), and how many ACF classes their [Acf] names give; "
            + "with TYPE, the ACFs are registered for that configuration type with the facade, an object of the type is made and the ACFs it got are listed (a name no class carries gives none)")]
        static string Acfs(string[] args)
        {
            HwcnBasicsFacade facade = Facade(out ICoreContext context);
            var lines = new List<string>();
            if (args.Length == 0)
            {
                foreach (Type type in Types().Where(t => t.IsClass && !t.IsAbstract && typeof(IDlc).IsAssignableFrom(t)).OrderBy(t => t.FullName))
                {
                    if (Host.Entries.TryGetValue(type, out object entry))
                    {
                        lines.Add($"{type.Name}: attached, working context {((entry as IDlc)?.WorkingContext == Dlc.WorkingContext ? "the project's" : "none")}");
                    }
                    else if (Dlc.Failed.TryGetValue(type.FullName, out Exception failure))
                    {
                        lines.Add($"{type.Name}: not loaded, {failure.GetType().Name}: {failure.Message}");
                    }
                    else
                    {
                        lines.Add($"{type.Name}: not created, the start serves no constructor's parameters (or it refused to attach)");
                    }
                }
                Type[] acfs = Types().Where(t => !t.IsAbstract && typeof(IAcf).IsAssignableFrom(t) && t.GetCustomAttributes<AcfAttribute>(false).Any()).ToArray();
                lines.Add($"ACF classes: {acfs.Length}, names: {acfs.SelectMany(t => t.GetCustomAttributes<AcfAttribute>(false)).Select(a => a.Name).Distinct().Count()}");
                return string.Join(Environment.NewLine, lines);
            }
            string configType = args[0];
            facade.RegisterAcfs(configType, args.Skip(1).ToArray());
            IConfigObject configObject = facade.GetConfigObject(NewObject(context, Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, configType, configType + "_1"));
            lines.Add($"{configObject.CoreObject.GetName()} ({configObject.ConfigObjectType.Name})");
            foreach (string name in args.Skip(1))
            {
                IAcf acf = configObject.AcfManager.GetAcfByName(name);
                lines.Add($"  {name}: {(acf == null ? "no class carries the name" : acf.GetType().FullName)}");
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("hw-domains", "STEP... - the domains of a new subnet, through the domain management's command target, after each step: "
            + "+KIND:NAME creates a domain (the first of a kind becomes its default) | KIND:NAME=NEW renames | -KIND:NAME deletes | default:KIND:NAME makes it the default; "
            + "KIND is sync, mrp or mrpi. A name the subnet has for that kind already is refused")]
        static string Domains(string[] args)
        {
            HwcnBasicsFacade facade = Facade(out ICoreContext context);
            facade.RegisterAcfs(SubnetData.FullName, "AcfDomainManagement");
            IConfigObject subnet = facade.GetConfigObject(NewObject(context, SubnetData.TypeId, null, SubnetData.FullName, "PN/IE_1"));
            var management = (IAcfDomainManagement)subnet.AcfManager.GetAcfByName("AcfDomainManagement");
            var target = (ICommandTarget)Activator.CreateInstance(s_Part.GetType("Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.DomainCommandTarget"), new object[] { null });
            var lines = new List<string>();
            foreach (string step in args)
            {
                string result;
                try
                {
                    result = DomainStep(step, management, target);
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is KeyNotFoundException || e is InvalidOperationException)
                {
                    // The first line of the message (an ArgumentException adds the parameter on a line of its own).
                    result = $"refused, {e.GetType().Name}: {e.Message.Split('\n')[0]}";
                }
                lines.Add($"{step}: {result}");
            }
            return string.Join(Environment.NewLine, lines);
        }

        static string DomainStep(string step, IAcfDomainManagement management, ICommandTarget target)
        {
            string[] parts = step.TrimStart('+', '-').Split(new[] { ':' }, 3);
            bool isDefault = parts[0] == "default";
            if (isDefault)
            {
                parts = parts.Skip(1).ToArray();
            }
            if (parts.Length != 2)
            {
                throw new FormatException("a step is +KIND:NAME, KIND:NAME=NEW, -KIND:NAME or default:KIND:NAME");
            }
            PnDomainType kind = Kind(parts[0]);
            var arguments = new NameObjectCollection { ["AcfDomainManagement"] = management, ["PnDomainType"] = (int)kind };
            string commandId;
            if (isDefault)
            {
                IConfigBase domain = management.GetDomain(parts[1], kind) ?? throw new KeyNotFoundException($"no {parts[0]} domain {parts[1]}");
                management.AssignAsDefaultDomain(domain, kind);
                return Show(management, kind);
            }
            if (step.StartsWith("+"))
            {
                commandId = CreateDomain;
                arguments["DomainName"] = parts[1];
            }
            else if (step.StartsWith("-"))
            {
                commandId = DeleteDomain;
                arguments["Domain"] = management.GetDomain(parts[1], kind) ?? throw new KeyNotFoundException($"no {parts[0]} domain {parts[1]}");
            }
            else
            {
                string[] names = parts[1].Split('=');
                if (names.Length != 2)
                {
                    throw new FormatException("a rename is KIND:NAME=NEW");
                }
                commandId = RenameDomain;
                arguments["Domain"] = management.GetDomain(names[0], kind) ?? throw new KeyNotFoundException($"no {parts[0]} domain {names[0]}");
                arguments["NewDomainName"] = names[1];
            }
            var command = new Command(commandId) { Arguments = arguments, WorkingContext = Dlc.WorkingContext };
            if (!target.IsResponsible(command))
            {
                return "no target";
            }
            target.Execute(command);
            return Show(management, kind);
        }

        static PnDomainType Kind(string kind)
        {
            switch (kind)
            {
                case "sync":
                    return PnDomainType.DomainTypeSync;
                case "mrp":
                    return PnDomainType.DomainTypeMediaRedundancy;
                case "mrpi":
                    return PnDomainType.DomainType_MRPI;
                default:
                    throw new FormatException($"no domain kind '{kind}' (sync, mrp, mrpi)");
            }
        }

        /// <summary>The domains of the kind, by name, the default one marked.</summary>
        static string Show(IAcfDomainManagement management, PnDomainType kind)
        {
            IDictionary<string, IConfigBase> domains = management.GetDomainsOfType(kind);
            return domains.Count == 0 ? "none" : string.Join(", ", domains.OrderBy(d => d.Key, StringComparer.Ordinal)
                .Select(d => d.Key + (management.IsDefaultDomain(d.Value, kind) ? " (default)" : string.Empty)));
        }

        [Job("hw-addresses", "MODULE:I|Q:START:BITS... - creates the modules of a new device and an address of each (input or output, start byte, length in bits); "
            + "an address whose bytes another module's address of the same direction takes is reported and moved to the next free byte by the part's address update; then all addresses")]
        static string Addresses(string[] args)
        {
            Facade(out ICoreContext context);
            ICoreObject device = NewObject(context, DeviceData.TypeId, null, "Device", "Device_1");
            ((CoreContext)context).SetTarget(device);
            var modules = new Dictionary<string, ICoreObject>(StringComparer.Ordinal);
            var lines = new List<string>();
            foreach (string arg in args)
            {
                string[] parts = arg.Split(':');
                if (parts.Length != 4 || (parts[1] != "I" && parts[1] != "Q") || !int.TryParse(parts[2], out int start) || !int.TryParse(parts[3], out int bits))
                {
                    lines.Add($"{arg}: not MODULE:I|Q:START:BITS");
                    continue;
                }
                if (!modules.TryGetValue(parts[0], out ICoreObject module))
                {
                    modules[parts[0]] = module = NewObject(context, Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, device, "Module", parts[0]);
                }
                IoType ioType = parts[1] == "I" ? IoType.Input : IoType.Output;
                bool free = AddressUtility.IsAddressFree(module, start, bits, ioType);
                AddressUtility.CreateAddress(module, ioType, start, bits, 0, 0);
                if (free)
                {
                    lines.Add($"{arg}: free");
                    continue;
                }
                AddressUtility.UpdateAddresses(module);
                lines.Add($"{arg}: taken, moved to {parts[1]} {module.GetAllAddresses().Last(a => a.GetIoType(IoType.None) == ioType).GetStartAddress(0)}");
            }
            foreach (KeyValuePair<string, ICoreObject> module in modules)
            {
                lines.Add($"{module.Key}: " + string.Join(", ", module.Value.GetAllAddresses().Select(a =>
                    $"{(a.GetIoType(IoType.None) == IoType.Output ? "Q" : "I")} {a.GetStartAddress(0)}..{a.GetStartAddress(0) + Math.Max(1, a.GetLengthInByte(0)) - 1} ({a.GetLength(0)} bits)")));
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("hw-sync-bandwidth", "[MILLISECONDS] - a sync domain of a new subnet (made through the domain management, with its ACF) and the bandwidth picture its dialog shows, "
            + "drawn by the part into a form shown for a while (1000 ms, under xvfb-run -a); prints what the picture holds")]
        static string SyncBandwidth(string[] args)
        {
            int milliseconds = args.Length > 0 ? int.Parse(args[0]) : 1000;
            HwcnBasicsFacade facade = Facade(out ICoreContext context);
            facade.RegisterAcfs(SubnetData.FullName, "AcfDomainManagement");
            facade.RegisterAcfs(DomainData.FullName, "AcfSyncDomain");
            IConfigObject subnet = facade.GetConfigObject(NewObject(context, SubnetData.TypeId, null, SubnetData.FullName, "PN/IE_1"));
            var management = (IAcfDomainManagement)subnet.AcfManager.GetAcfByName("AcfDomainManagement");
            management.AddDomain("Sync-Domain_1", PnDomainType.DomainTypeSync, true);
            IConfigBase domain = management.GetDomain("Sync-Domain_1", PnDomainType.DomainTypeSync);
            Type image = s_Part.GetType("Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.SyncDomainBandwidthImage");
            return WindowsFormsTools.OnUiThread(() =>
            {
                using (var form = new System.Windows.Forms.Form { Text = "Sync-Domain_1", ClientSize = new System.Drawing.Size(470, 170) })
                using (var picture = new System.Windows.Forms.PictureBox { Bounds = new System.Drawing.Rectangle(10, 10, 450, 150) })
                {
                    form.Controls.Add(picture);
                    string shown = null;
                    var timer = new System.Windows.Forms.Timer { Interval = Math.Max(1, milliseconds) };
                    timer.Tick += (s, e) =>
                    {
                        timer.Stop();
                        shown = $"form '{form.Text}' shown for {milliseconds} ms" + Environment.NewLine + Picture(picture);
                        form.Close();
                    };
                    form.Shown += (s, e) =>
                    {
                        image.GetMethod("Draw").Invoke(null, new object[] { domain, picture });
                        timer.Start();
                    };
                    Exception failure = null;
                    System.Threading.ThreadExceptionEventHandler failed = (s, e) =>
                    {
                        failure = failure ?? e.Exception;
                        form.Close();
                    };
                    System.Windows.Forms.Application.ThreadException += failed;
                    try
                    {
                        System.Windows.Forms.Application.Run(form);
                    }
                    finally
                    {
                        System.Windows.Forms.Application.ThreadException -= failed;
                        timer.Dispose();
                    }
                    if (failure != null)
                    {
                        throw new InvalidOperationException("the form failed while shown: " + (failure.InnerException ?? failure).Message, failure);
                    }
                    return shown;
                }
            });
        }

        /// <summary>The size of the picture box's image and how many colours are drawn in it.</summary>
        static string Picture(System.Windows.Forms.PictureBox picture)
        {
            if (!(picture.Image is System.Drawing.Bitmap bitmap))
            {
                return "bandwidth picture: none";
            }
            var colours = new HashSet<int>();
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    colours.Add(bitmap.GetPixel(x, y).ToArgb());
                }
            }
            return $"bandwidth picture {bitmap.Width}x{bitmap.Height}: {(colours.Count > 1 ? colours.Count + " colours drawn" : "nothing drawn")}";
        }

        [Job("hw-mrp-roles", "ROLE[*N]... - a ring of devices on a new subnet, one a ROLE (manager, manager-auto, client or none: not in ring; *N repeats it), "
            + "each interface with two ring ports interconnected with its neighbours' and added to the subnet's MRP domain through the domain's method; then the part's "
            + "consistency check (the method CheckConsistency) of each interface and of the domain: the rings it finds and the messages it logs (two managers, more than 50 participants …)")]
        static string MrpRoles(string[] args)
        {
            var roles = new List<PnMrpRole>();
            foreach (string arg in args)
            {
                string[] parts = arg.Split('*');
                if (parts.Length > 2 || !s_MrpRoles.TryGetValue(parts[0], out PnMrpRole role) || (parts.Length == 2 && !int.TryParse(parts[1], out _)))
                {
                    return $"{arg}: not ROLE[*N] (ROLE manager, manager-auto, client or none)";
                }
                roles.AddRange(Enumerable.Repeat(role, parts.Length == 2 ? int.Parse(parts[1]) : 1));
            }
            HwcnBasicsFacade facade = Facade(out ICoreContext context);
            facade.RegisterAcfs(SubnetData.FullName, "AcfDomainManagement");
            facade.RegisterAcfs(DomainData.FullName, "AcfMediaRedDomain");
            facade.RegisterAcfs("PnInterface", "AcfPnMrpIF");
            IConfigObject subnet = facade.GetConfigObject(NewObject(context, SubnetData.TypeId, null, SubnetData.FullName, "PN/IE_1"));
            var management = (IAcfDomainManagement)subnet.AcfManager.GetAcfByName("AcfDomainManagement");
            management.AddDomain("mrpdomain_1", PnDomainType.DomainTypeMediaRedundancy, true);
            IConfigBase domain = management.GetDomain("mrpdomain_1", PnDomainType.DomainTypeMediaRedundancy);
            // The domain's end of the subnet's aggregation (the object frame keeps a relation's opposite end; its stand-in keeps none).
            domain.CoreObject.AddLink(DomainData.Subnet, subnet.CoreObject);
            var interfaces = new List<IConfigObject>();
            var ports = new List<ICoreObject[]>();
            for (int i = 0; i < roles.Count; i++)
            {
                // The device's head module (a module), its interface submodule on the subnet through a node, its two ports.
                ICoreObject headModule = NewObject(context, Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, "HeadModule", $"Device_{i + 1}");
                CoreAttributeAccess.SetAttribute(headModule, "DeviceItemType", typeof(IDeviceItemData).FullName, (1L << 11) | (1L << 1));
                ICoreObject interfaceSubmodule = NewObject(context, Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, headModule, "PnInterface", "PROFINET interface_1");
                CoreAttributeAccess.SetAttribute(interfaceSubmodule, "DeviceItemType", typeof(IDeviceItemData).FullName, DeviceItemType.PnInterface | 4L);
                headModule.AddLink(DeviceItemData.Elements, interfaceSubmodule);
                interfaceSubmodule.AddLink(DeviceItemData.Container, headModule);
                ICoreObject node = NewObject(context, NodeData.TypeId, interfaceSubmodule, "Node", "PN_Node");
                interfaceSubmodule.AddLink(DeviceItemData.DeviceItemNodes, node);
                node.AddLink(NodeData.DeviceItem, interfaceSubmodule);
                node.AddLink(NodeData.Subnet, subnet.CoreObject);
                subnet.CoreObject.AddLink(SubnetData.SubnetNodes, node);
                var ringPorts = new ICoreObject[2];
                for (int port = 0; port < 2; port++)
                {
                    ringPorts[port] = NewObject(context, Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, interfaceSubmodule, "PnPort", $"Port_{port + 1}");
                    CoreAttributeAccess.SetAttribute(ringPorts[port], "DeviceItemType", typeof(IDeviceItemData).FullName, (1L << 14) | 4L);
                    CoreAttributeAccess.SetAttribute(ringPorts[port], "PositionNumber", typeof(IDeviceItemData).FullName, 32769 + port);
                    CoreAttributeAccess.SetAttribute(ringPorts[port], "PnMrpIsDefaultRingPort", null, true);
                    interfaceSubmodule.AddLink(DeviceItemData.Elements, ringPorts[port]);
                    ringPorts[port].AddLink(DeviceItemData.Container, interfaceSubmodule);
                }
                IConfigObject configInterface = facade.GetConfigObject(interfaceSubmodule);
                configInterface.AttributeAccess.SetAnyAttribute("PnMrpSupported", true);
                configInterface.AttributeAccess.SetAnyAttribute("PnMrpRole", (uint)roles[i]);
                facade.CallMethod("AddInterfaceSubmodule", domain, new NameObjectCollection { ["submodule"] = configInterface }, out _);
                interfaces.Add(configInterface);
                ports.Add(ringPorts);
            }
            // Each device's second ring port to the next device's first, the last to the first.
            for (int i = 0; roles.Count > 1 && i < roles.Count; i++)
            {
                ICoreObject port = ports[i][1], partner = ports[(i + 1) % roles.Count][0];
                port.AddLink(DeviceItemData.PortToPorts, partner);
                partner.AddLink(DeviceItemData.PortToPorts, port);
            }
            var lines = new List<string>();
            IConfigObjectCollection participants = ((AcfDomain)domain.ConfigObject.AcfManager.GetAcfByName("AcfMediaRedDomain")).Participants;
            lines.Add($"{domain.CoreObject.GetName()}: {participants.Count} participants, rings: "
                + string.Join("; ", PnTopologyUtilities.GetRings(participants.Cast<IConfigObject>()).Select(ring => string.Join(" - ", ring.Cast<IConfigObject>().Select(Owner)))));
            var checkData = new CheckConsistencyMethodData();
            foreach (IConfigObject checkedObject in interfaces.Append(domain.ConfigObject))
            {
                checkData.ConfigObject = checkedObject;
                checkData.InitializeReturnCode(checkedObject);
                checkedObject.BaseActions.CallMethod(checkData);
            }
            for (int i = 0; i < interfaces.Count; i++)
            {
                PnMrpRole role = (PnMrpRole)interfaces[i].AttributeAccess.GetAnyAttribute<uint>("PnMrpRole");
                lines.Add($"{Owner(interfaces[i])}: {s_MrpRoles.First(r => r.Value == role).Key}, ports {string.Join(", ", NavigationUtilities.GetPortModules(interfaces[i]).Select(p => p.CoreObject.GetName()))}: {checkData.GetReturnCode(interfaces[i])}");
            }
            lines.Add($"{subnet.CoreObject.GetName()}: {checkData.GetReturnCode(subnet)}");
            foreach (ConsistencyMessage message in checkData.Messages)
            {
                lines.Add($"  {message.MessageId} on {message.ConfigObject?.CoreObject.GetName()}"
                    + (message.Parameters?.Arguments?.Length > 0 ? $" ({string.Join(", ", message.Parameters.Arguments.Where(a => !string.IsNullOrEmpty(a as string) || !(a is string)))})" : string.Empty));
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>The roles of an MRP interface by the job's names.</summary>
        static readonly Dictionary<string, PnMrpRole> s_MrpRoles = new Dictionary<string, PnMrpRole>(StringComparer.Ordinal)
        {
            ["none"] = PnMrpRole.NotInRing,
            ["client"] = PnMrpRole.Client,
            ["manager"] = PnMrpRole.Manager,
            ["manager-auto"] = PnMrpRole.ManagerAuto,
        };

        /// <summary>The device an interface is on.</summary>
        static string Owner(IConfigObject interfaceSubmodule) => interfaceSubmodule.CoreObject.GetParent()?.GetName();

        /// <summary>The types of the hardware configuration's parts: this part's and those of part 002 (as the start loaded it).</summary>
        static IEnumerable<Type> Types()
        {
            return Host.Parts.Where(p => p.GetName().Name == "002_SiemensWelratorHwConfigurationXd").Concat(new[] { s_Part }).SelectMany(Host.Types);
        }

        /// <summary>
        /// The hardware configuration's meta data, which the framework reads from the types' descriptions: none ship
        /// here, so a configuration type is known by its name alone, its objects of the model class of that name
        /// where the object frame knows one, with the type attributes a job gives it; no dialog or generic data is described.
        /// </summary>
        internal sealed class MetaService : IHwcnMetaService
        {
            public IConfigObjectTypeInfo GetConfigObjectTypeInfo(string typeName, DlcVersion version = null)
            {
                ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
                TypeAttributes.TryGetValue(typeName, out IDictionary<string, object> typeAttributes);
                return new ConfigObjectTypeInfo(typeName, context.Meta.GetObjectType(typeName) != null ? typeName : null, typeAttributes);
            }

            /// <summary>The type attributes a job gives a configuration type (as its device description would), by the type's name.</summary>
            internal static readonly System.Collections.Concurrent.ConcurrentDictionary<string, IDictionary<string, object>> TypeAttributes =
                new System.Collections.Concurrent.ConcurrentDictionary<string, IDictionary<string, object>>(StringComparer.Ordinal);

            public XmlNode GetDialog(string dialogName) => null;

            public IGenericInfo GetGenericData(string category, string name) => null;

            public ITypeAttributeFilter CreateTypeAttributeFilter() => new TypeAttributeFilter();

            /// <summary>The types a job gave attributes to whose attributes meet the filter's conditions.</summary>
            public IReadOnlyList<IConfigObjectTypeInfo> FindConfigObjectTypes(ITypeAttributeFilter filter) =>
                TypeAttributes.Where(type => ((TypeAttributeFilter)filter).Matches(type.Value)).Select(type => GetConfigObjectTypeInfo(type.Key)).ToList();

            /// <summary>Conditions on the string attributes of a type, all of which a type must meet.</summary>
            sealed class TypeAttributeFilter : ITypeAttributeFilter
            {
                readonly List<Func<IDictionary<string, object>, bool>> m_Conditions = new List<Func<IDictionary<string, object>, bool>>();

                public bool AddStringFilter(string attributeName, string value, bool matchWholeValue, bool ignoreCase)
                {
                    StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
                    m_Conditions.Add(attributes => attributes.TryGetValue(attributeName, out object raw) && raw != null
                        && (matchWholeValue ? string.Equals(Convert.ToString(raw), value, comparison) : Convert.ToString(raw).IndexOf(value, comparison) >= 0));
                    return true;
                }

                internal bool Matches(IDictionary<string, object> attributes) => attributes != null && m_Conditions.All(condition => condition(attributes));
            }
        }

        /// <summary>The framework's feedback service: the start shows no message list, its default context keeps the messages logged.</summary>
        sealed class FeedbackService : IFeedbackService
        {
            public IFeedbackContext DefaultContext { get; } = new FeedbackLog();

            readonly HashSet<string> m_DoNotShowAgain = new HashSet<string>();

            public IMessageCell CreateMessageCell(string feedbackServiceId, string messageId, MultiLanguageString title = null, MessageCellParameters parameters = null) =>
                new FeedbackLog.Message(new FeedbackId(feedbackServiceId, messageId), parameters?.Arguments ?? new object[0]) { Title = title };

            public IFeedbackContext CreateFeedbackContext(string name) => new FeedbackLog { Name = name };

            public void AddDoNotShowAgainEntry(FeedbackId id) => m_DoNotShowAgain.Add(id.ServiceId + "/" + id.MessageId);

            public bool GetDoNotShowAgainState(FeedbackId id) => m_DoNotShowAgain.Contains(id.ServiceId + "/" + id.MessageId);

            public void RemoveDoNotShowAgain(FeedbackId id) => m_DoNotShowAgain.Remove(id.ServiceId + "/" + id.MessageId);

            /// <summary>The start shows no message box.</summary>
            public IMessageBoxObject MessageBoxObject { get; set; }
        }
    }
}
