// Jobs of part 002 on the modules of a rack, over configuration objects made through part 001's facade (see
// HwConfigurationPN): the interface modules' rules for disconnecting an IM port from its partner port on another
// rack, as the openness IM port checks them. The part's classes are internal: the jobs reach them by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Start.Entries;

namespace Start.Jobs
{
    static class HwConfigurationXdModules
    {
        const string PartName = "002_SiemensWelratorHwConfigurationXd";
        const string Namespace = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.";

        // The "DeviceItemType" bits of a rack, a module, a head module (an interface module) and a port.
        const long Rack = 1, HeadModule = 0x802, Port = 1L << 14;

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
            + "unconnected (the port has no partner); prints each rule's result, then whether the disconnect is allowed or refused with the "
            + "first failing rule's message")]
        static string InterfaceModule(string[] args)
        {
            HwcnBasicsFacade facade = HwConfigurationPN.Facade(out ICoreContext context);
            Type ruleType = Part().GetType(Namespace + "CpuDisplayPassword.Interfaces.IRule", true);
            Type serviceType = Part().GetType(Namespace + "Acf.Im.IImConnectionValidationService", true);
            var lines = new List<string>();
            int station = 0;
            foreach (string step in args)
            {
                if (step != "connected" && step != "auto" && step != "unconnected")
                {
                    lines.Add($"{step}: a case is connected, auto or unconnected");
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
