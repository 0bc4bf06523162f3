// Jobs of part 002 on the modules of a rack, over configuration objects made through part 001's facade (see
// HwConfigurationPN): the interface modules' rules for connecting an IM port to a partner port on another rack and for
// disconnecting it, as the openness IM port checks them; a submodule's process events (HwProcessEvent objects of its ProcessEvents
// relation), which the process event service removes. The part's classes are internal: the jobs reach them by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Model;
using Start.Entries;

namespace Start.Jobs
{
    static class HwConfigurationXdModules
    {
        const string PartName = "002_SiemensWelratorHwConfigurationXd";
        const string Namespace = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.";

        // The "DeviceItemType" bits of a rack, a module, a head module (an interface module) and a port.
        const long Rack = 1, Module = 2, Submodule = 4, HeadModule = 0x802, Port = 1L << 14;

        /// <summary>The part's assembly, as the start loaded it.</summary>
        static Assembly Part()
        {
            Host.Load();
            return Host.Parts.FirstOrDefault(p => p.GetName().Name == PartName) ?? throw new InvalidOperationException($"part {PartName} is not in the build");
        }

        /// <summary>A new device item of the kind (its "DeviceItemType" bits), an element of the parent.</summary>
        static IConfigObject NewDeviceItem(HwcnBasicsFacade facade, ICoreContext context, ICoreObject parent, string configType, string name, long deviceItemType)
        {
            ICoreObject coreObject = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, parent, new CreateParams { ChildRelationId = DeviceItemData.Elements });
            CoreAttributeAccess.SetAttribute(coreObject, "ConfigObjectTypeName", null, configType);
            CoreAttributeAccess.SetAttribute(coreObject, "Name", null, name);
            IConfigObject configObject = facade.GetConfigObject(coreObject);
            configObject.AttributeAccess.SetAnyAttribute("DeviceItemType", deviceItemType);
            return configObject;
        }

        [Job("hw-xd-interface-module", "CASE... - the rules the interface modules' openness port checks before an IM port of rack 0 is disconnected "
            + "from its partner port on rack 1: connected (the ports are connected by hand), auto (connected automatically: IsImAutoConnect), "
            + "unconnected (the port has no partner); or connected to it, the ports' and modules' IM 400 ACFs attached: connect (rack 0 sends, "
            + "rack 1 receives), connect-receivers (rack 1 to rack 2: both receive), connect-family (the partner's module of another IM group), "
            + "connect-taken (the partner has a sender already); prints each rule's result, then whether the disconnect or connect is allowed "
            + "or refused with the first failing rule's message")]
        static string InterfaceModule(string[] args)
        {
            HwcnBasicsFacade facade = HwConfigurationPN.Facade(out ICoreContext context);
            Type ruleType = Part().GetType(Namespace + "CpuDisplayPassword.Interfaces.IRule", true);
            Type serviceType = Part().GetType(Namespace + "Acf.Im.IImConnectionValidationService", true);
            var lines = new List<string>();
            int station = 0;
            foreach (string step in args)
            {
                if (step.StartsWith("connect-", StringComparison.Ordinal) || step == "connect")
                {
                    station++;
                    lines.Add(Connect(facade, context, step, station, ruleType, serviceType));
                    continue;
                }
                if (step != "connected" && step != "auto" && step != "unconnected")
                {
                    lines.Add($"{step}: a case is connected, auto, unconnected, connect, connect-receivers, connect-family or connect-taken");
                    continue;
                }
                station++;
                ICoreObject device = HwConfigurationPN.NewObject(context, DeviceData.TypeId, null, "Device", "Station_" + station);
                IConfigObject sourcePort = NewImPort(facade, context, device, 0);
                IConfigObject partnerPort = NewImPort(facade, context, device, 1);
                sourcePort.AttributeAccess.SetAnyAttribute("IsImAutoConnect", step == "auto");
                object service = Activator.CreateInstance(Part().GetType(Namespace + "Acf.Im.ImConnectionValidationService", true),
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { sourcePort }, CultureInfo.InvariantCulture);
                var rules = (IList)serviceType.GetMethod("GetDisconnectRules").Invoke(service, new object[] { step == "unconnected" ? null : partnerPort });
                var results = new List<string>();
                foreach (object rule in rules)
                {
                    bool valid = (bool)ruleType.GetMethod("Validate").Invoke(rule, null);
                    results.Add($"{rule.GetType().Name} {(valid ? "passed" : "failed (" + ruleType.GetProperty("ErrorMessageId").GetValue(rule) + ")")}");
                }
                string result;
                try
                {
                    serviceType.GetMethod("Validate").Invoke(service, new[] { rules });
                    result = "disconnect allowed";
                }
                catch (TargetInvocationException e) when (e.InnerException is Siemens.Welrator.HwConfiguration.Basics.Services.Openness.ConfigOpennessUserException refused)
                {
                    result = $"disconnect refused, {refused.FeedbackServiceId}: {refused.MessageId}";
                }
                lines.Add($"{step}: {string.Join(", ", results)}; {result}");
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>A connect case: the IM port of rack 0 (or, for connect-receivers, of rack 1) is to be connected to the IM port of the
        /// next rack, both IM ports of interface modules with the IM 400 ACFs attached, as the device description's types give them:
        /// ports that send in the central rack and receive in the others, modules of the IM group 400 CBus with a chain length of up to
        /// 7; connect-family: the partner's module is of the far distance link group; connect-taken: the partner port has a sender
        /// already. Prints each connect rule's result, then whether the connection is allowed or refused with the first failing rule's
        /// message.</summary>
        static string Connect(HwcnBasicsFacade facade, ICoreContext context, string step, int station, Type ruleType, Type serviceType)
        {
            if (step != "connect" && step != "connect-receivers" && step != "connect-family" && step != "connect-taken")
            {
                return $"{step}: a connect case is connect, connect-receivers, connect-family or connect-taken";
            }
            facade.RegisterAcfs("ImModule400", "AcfImModule400");
            facade.RegisterAcfs("ImPort400", "AcfImPort400");
            ICoreObject device = HwConfigurationPN.NewObject(context, DeviceData.TypeId, null, "Device", "Station_" + station);
            int sourceRack = step == "connect-receivers" ? 1 : 0;
            IConfigObject sourcePort = NewImPort400(facade, context, device, sourceRack, ImTypeGroupIdIm400CBus);
            IConfigObject partnerPort = NewImPort400(facade, context, device, sourceRack + 1, step == "connect-family" ? ImTypeGroupIdIm400FarDistanceLink : ImTypeGroupIdIm400CBus);
            if (step == "connect-taken")
            {
                partnerPort.LinkAccess.GetObjectLink((int)DeviceItemBaseData.Sender).LinkedObject = NewImPort400(facade, context, device, 0, ImTypeGroupIdIm400CBus);
            }
            object service = Activator.CreateInstance(Part().GetType(Namespace + "Acf.Im.ImConnectionValidationService", true),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { sourcePort }, CultureInfo.InvariantCulture);
            var rules = (IList)serviceType.GetMethod("GetConnectRules").Invoke(service, new object[] { partnerPort });
            var results = new List<string>();
            foreach (object rule in rules)
            {
                bool valid = (bool)ruleType.GetMethod("Validate").Invoke(rule, null);
                results.Add($"{rule.GetType().Name} {(valid ? "passed" : "failed (" + ruleType.GetProperty("ErrorMessageId").GetValue(rule) + ")")}");
            }
            string result;
            try
            {
                serviceType.GetMethod("Validate").Invoke(service, new[] { rules });
                result = "connect allowed";
            }
            catch (TargetInvocationException e) when (e.InnerException is Siemens.Welrator.HwConfiguration.Basics.Services.Openness.ConfigOpennessUserException refused)
            {
                result = $"connect refused, {refused.FeedbackServiceId}: {refused.MessageId}";
            }
            return $"{step}: {string.Join(", ", results)}; {result}";
        }

        // The IM type groups of part 002's ImTypeGroupId that the connect cases give the modules.
        const long ImTypeGroupIdIm400CBus = 1L << 0, ImTypeGroupIdIm400FarDistanceLink = 1L << 1;

        /// <summary>A rack of the device with an IM 400 interface module in slot 0 (of the IM group, with a chain length of up to 7)
        /// and its IM port, which sends in the central rack and receives in the others; their types carry the IM 400 ACFs.</summary>
        static IConfigObject NewImPort400(HwcnBasicsFacade facade, ICoreContext context, ICoreObject device, int rackNumber, long imTypeGroupId)
        {
            IConfigObject rack = NewDeviceItem(facade, context, device, "Rack", "Rack_" + rackNumber, Rack);
            rack.AttributeAccess.SetAnyAttribute("PositionNumber", rackNumber);
            IConfigObject interfaceModule = NewDeviceItem(facade, context, rack.CoreObject, "ImModule400", "IM_" + rackNumber, HeadModule);
            interfaceModule.AttributeAccess.SetAnyAttribute("PositionNumber", 0);
            interfaceModule.AttributeAccess.SetAnyAttribute("ImTypeGroupId", imTypeGroupId);
            interfaceModule.AttributeAccess.SetAnyAttribute("ImMaxChainLength", 7);
            interfaceModule.AttributeAccess.SetAnyAttribute("Subtype", "IM");
            IConfigObject port = NewDeviceItem(facade, context, interfaceModule.CoreObject, "ImPort400", "IM_" + rackNumber + " port", Port);
            port.AttributeAccess.SetAnyAttribute("Subtype", "IM.IMSend.IMReceive");
            // The other end of each element link, as the object model keeps it: the port's container is the module, the module's the rack.
            interfaceModule.CoreObject.AddLink(DeviceItemData.Container, rack.CoreObject);
            port.CoreObject.AddLink(DeviceItemData.Container, interfaceModule.CoreObject);
            return port;
        }

        [Job("hw-xd-process-events", "CHANNELS STEP... - the process events of a submodule with channels 0 to CHANNELS-1 of a new module: add=RID:CHANNEL "
            + "links a new process event (RID a hex number: its upper 16 bits are the prefix) with its description, check runs the process event "
            + "service's cleanup after the submodule changes (an event beyond the last channel is deleted), remove=PREFIX calls the service's method "
            + "RemoveProcessEvent (prefix 0: all); after each step the submodule's events. A prefix that is no number is refused")]
        static string ProcessEvents(string[] args)
        {
            if (args.Length == 0 || !uint.TryParse(args[0], out uint channels))
            {
                return "CHANNELS STEP...: CHANNELS a number";
            }
            HwcnBasicsFacade facade = HwConfigurationPN.Facade(out ICoreContext context);
            ICoreObject device = HwConfigurationPN.NewObject(context, DeviceData.TypeId, null, "Device", "Station_1");
            IConfigObject rack = NewDeviceItem(facade, context, device, "Rack", "Rack_0", Rack);
            IConfigObject module = NewDeviceItem(facade, context, rack.CoreObject, "Module", "DI_1", Module);
            IConfigObject submodule = NewDeviceItem(facade, context, module.CoreObject, "Submodule", "DI_1 channels", Submodule);
            IArrayAccess<uint> channelNumbers = submodule.AttributeAccess.CreateEmptyArray<uint>();
            for (uint channel = 0; channel < channels; channel++)
            {
                channelNumbers.SetValue((int)channel, channel);
            }
            submodule.AttributeAccess.SetArrayAttribute("ChannelNumber", channelNumbers);
            Type serviceType = Part().GetType(Namespace + "Acf.ProcessEvent.ProcessEventService", true);
            Type helperType = Part().GetType(Namespace + "Acf.ProcessEvent.ProcessEventServiceHelper", true);
            object service = Activator.CreateInstance(serviceType, true);

            var lines = new List<string>();
            foreach (string step in args.Skip(1))
            {
                string[] parts = step.Split('=', ':');
                string result;
                try
                {
                    if (parts[0] == "add" && parts.Length == 3 && uint.TryParse(parts[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint rid)
                        && uint.TryParse(parts[2], out uint channel))
                    {
                        ICoreObject processEvent = HwConfigurationPN.NewObject(context, Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, HwProcessEvent.FullName, $"Event_{rid:X8}");
                        CoreAttributeAccess.SetAttribute(processEvent, "RID", null, rid);
                        CoreAttributeAccess.SetAttribute(processEvent, "ChannelNumber", null, channel);
                        processEvent.AddLink(HwProcessEvent.ConstantTag, HwConfigurationPN.NewObject(context, Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, "ConstantTag", $"Event_{rid:X8} tag"));
                        submodule.CoreObject.AddLink(DeviceItemData.ProcessEvents, processEvent);
                        result = Events(submodule);
                    }
                    else if (parts[0] == "check" && parts.Length == 1)
                    {
                        Invoke(helperType.GetMethod("HandleProcessEvents"), null, submodule);
                        result = Events(submodule);
                    }
                    else if (parts[0] == "remove" && parts.Length == 2)
                    {
                        var method = new MethodData { Name = "RemoveProcessEvent", ConfigObject = submodule };
                        method.Arguments["RidPrefix"] = parts[1];
                        Invoke(serviceType.GetMethod("DoMethod"), service, submodule, null, method, 0);
                        result = $"removed {method.ReturnValue}; {Events(submodule)}";
                    }
                    else
                    {
                        result = "a step is add=RID:CHANNEL, check or remove=PREFIX";
                    }
                }
                catch (Exception e) when (e is FormatException || e is OverflowException)
                {
                    result = $"refused, {e.GetType().Name}: {e.Message}";
                }
                lines.Add($"{step}: {result}");
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>Calls the part's method, throwing what it throws.</summary>
        static void Invoke(MethodInfo method, object target, params object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>The process events of the submodule: each one's RID and channel.</summary>
        static string Events(IConfigObject submodule)
        {
            var events = submodule.LinkAccess.GetLinkedObjects(DeviceItemData.ProcessEvents.Id, null).Cast<IConfigBase>()
                .Select(e => $"{((IProcessEventAttributes)e.CoreObject.GetAttributeSet(typeof(IProcessEventAttributes))).RID:X8} channel "
                    + $"{e.AttributeAccess.GetAnyAttribute<uint>("ChannelNumber", new AttributeAccessCode(), 0)}")
                .ToList();
            return events.Count == 0 ? "no events" : string.Join(", ", events);
        }

        /// <summary>A rack of the device with an interface module in slot 0 and its IM port.</summary>
        static IConfigObject NewImPort(HwcnBasicsFacade facade, ICoreContext context, ICoreObject device, int rackNumber)
        {
            IConfigObject rack = NewDeviceItem(facade, context, device, "Rack", "Rack_" + rackNumber, Rack);
            rack.AttributeAccess.SetAnyAttribute("PositionNumber", rackNumber);
            IConfigObject interfaceModule = NewDeviceItem(facade, context, rack.CoreObject, "ImModule", "IM_" + rackNumber, HeadModule);
            interfaceModule.AttributeAccess.SetAnyAttribute("PositionNumber", 0);
            return NewDeviceItem(facade, context, interfaceModule.CoreObject, "ImPort", "IM_" + rackNumber + " port", Port);
        }
    }
}
