// Jobs of the safety Openness part (068): the global settings facade takes the Openness commands of
// the safety global settings, as the Openness layer sends them, over 073's safety global settings;
// 068's Openness services take the commands on an F-CPU's safety administration, which 068's loader
// gives as the controller's child, as the Openness layer browses and sends them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Start.Entries;

namespace Start.Jobs
{
    static class SafetyOpenness
    {
        /// <summary>The parameter that Openness hands with each set command of the global settings.</summary>
        static readonly Dictionary<string, string> s_SetParameters = new Dictionary<string, string>
        {
            { "SafetyModificationsPossible", "safetyModificationsPossible" },
            { "UsernameForFChangeHistory", "usernameForFChangeHistory" },
            { "ManagementOfFailsafeInSoftwareUnitsEnvironment", "isManagementOfFailsafeInSoftwareUnitsEnvironment" },
            { "GenerationOfDefaultFailsafeProgram", "isGenerationOfDefaultFailsafeProgram" },
        };

        [Job("safety-settings", "COMMAND[=VALUE]... - sends the commands Siemens.Engineering.Safety.GlobalSettings.COMMAND to the safety global settings facade, in order, and prints each result: "
            + "AreSafetyModificationsPossible, GetUsernameForFChangeHistory, GetManagementOfFailsafeInSoftwareUnitsEnvironment, GetGenerationOfDefaultFailsafeProgram read; "
            + "SafetyModificationsPossible=true|false, UsernameForFChangeHistory=NAME, ManagementOfFailsafeInSoftwareUnitsEnvironment=true|false, GenerationOfDefaultFailsafeProgram=true|false write (true and false are booleans, any other value a string)")]
        static string Settings(string[] args)
        {
            // The facade's id, as its object ids name their resolver.
            var facade = (ICommandTarget)Dlc.Load("Siemens.Simatic.Safety.Openness.FailsafeGlobalOpennessFacade");
            var lines = new List<string>();
            foreach (string arg in args)
            {
                string[] parts = arg.Split(new[] { '=' }, 2);
                var arguments = new NameObjectCollection { ["ActionName"] = parts[0] };
                if (parts.Length == 2)
                {
                    object value = bool.TryParse(parts[1], out bool flag) ? flag : (object)parts[1];
                    s_SetParameters.TryGetValue(parts[0], out string parameter);
                    arguments["Parameters"] = new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>(parameter ?? parts[0], value) };
                }
                var command = new Command("Siemens.Engineering.Safety.GlobalSettings." + parts[0]) { Arguments = arguments, WorkingContext = Dlc.WorkingContext };
                if (!facade.IsResponsible(command))
                {
                    lines.Add($"{parts[0]}: no target");
                    continue;
                }
                CommandResult result = facade.Execute(command);
                lines.Add($"{parts[0]}: {result.ReturnCode}" + (result.ReturnValue is string text ? $" \"{text}\" ({text.Length} characters)" : result.ReturnValue != null ? " " + result.ReturnValue : ""));
            }
            return string.Join(Environment.NewLine, lines);
        }
    
        /// <summary>The Openness services over 068's command target base (068's, then 060's), asked in turn whether they are responsible for a command, as the Openness layer asks its targets.</summary>
        static readonly string[] s_Services =
        {
            "Siemens.Welrator.Safety.Openness.Service.AccessProtectionService", "Siemens.Welrator.Safety.Openness.Service.BaseIdProviderService",
            "Siemens.Welrator.Safety.Openness.Service.SafetySettingsService", "Siemens.Welrator.Safety.Openness.Service.RuntimeGroupService",
            "Siemens.Welrator.Safety.FPlugin.Openness.SafetyDeveloperSettingsService",
        };

        [Job("safety-openness", "COMMAND[@settings|@plc][=VALUE]... - makes PLC_1 an F-CPU, browses its safety administration as the Openness layer does (068's SafetyAdministrationLoader, "
            + "relation Siemens.Simatic.Safety.Openness.Relations.SafetyAdministration) and sends each COMMAND (Common.COMMAND, else Siemens.Engineering.Safety.COMMAND) to the first of 068's "
            + "Openness services (AccessProtectionService, BaseIdProviderService, SafetySettingsService, RuntimeGroupService; 060's SafetyDeveloperSettingsService) responsible for it, on the safety administration, "
            + "with @settings on its settings, with @plc on the controller itself (an object of a wrong type); VALUE is the password of the access protection commands "
            + "or the name of the runtime group Common.Create makes; the result printed. A command no service takes finds no target; the services' licence check stays in force")]
        static string Openness(string[] args)
        {
            var context = new CoreContext { WorkingContext = Dlc.WorkingContext };
            ICoreObject controller = SafetyFCpu.Controller(context, "PLC_1", true);
            var loader = (IGenericBrowserBrowsingExtension)Dlc.Load("Siemens.Welrator.Safety.Openness.Service.SafetyAdministrationLoader");
            IBrowsable administration = null;
            var lines = new List<string>
            {
                SafetyFCpu.Step("PLC_1 safety administration", () =>
                {
                    IBrowsableCollection children = loader.GetChildren(controller, new[] { "Siemens.Simatic.Safety.Openness.Relations.SafetyAdministration" }, null, null, BrowsableCollectionBehavior.None);
                    administration = children.Count == 1 ? children[0] : throw new InvalidOperationException("the loader gives no safety administration of PLC_1");
                    return administration.GetType().Name;
                }),
            };
            foreach (string arg in args)
            {
                string[] parts = arg.Split(new[] { '=' }, 2);
                string[] target = parts[0].Split('@');
                string id = target[0].StartsWith("Common.", StringComparison.Ordinal) ? target[0] : "Siemens.Engineering.Safety." + target[0];
                var arguments = new NameObjectCollection();
                if (parts.Length == 2)
                {
                    var password = new SecureString();
                    foreach (char c in parts[1])
                    {
                        password.AppendChar(c);
                    }
                    arguments["Parameters"] = new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("password", password) };
                    arguments["Initializer"] = new Dictionary<string, object> { ["Siemens.Automation.ObjectFrame.ICoreAttributes.Name"] = parts[1] };
                }
                var command = new Command(id) { Arguments = arguments, WorkingContext = Dlc.WorkingContext };
                lines.Add(SafetyFCpu.Step(parts[0], () =>
                {
                    string service = s_Services.FirstOrDefault(s => ((ICommandTarget)Dlc.Load(s)).IsResponsible(command));
                    if (service == null)
                    {
                        return "no target";
                    }
                    IBrowsable commandObject = target.Length > 1 && target[1] == "plc" ? controller
                        : administration == null ? throw new InvalidOperationException("not sent, PLC_1 has no safety administration")
                        : target.Length == 1 ? administration
                        : administration.GetRelatedObjects(new[] { "Siemens.Welrator.Safety.Openness.Relations.SafetyAdministration." + char.ToUpperInvariant(target[1][0]) + target[1].Substring(1) }, null, null)
                            .Cast<IBrowsable>().Single();
                    command.CommandObjects = new List<object> { commandObject };
                    CommandResult result = ((ICommandTarget)Dlc.Load(service)).Execute(command);
                    return $"{service.Substring(service.LastIndexOf('.') + 1)}: {result.ReturnCode}" + (result.Exception != null ? $", {result.Exception.GetType().Name}" : "")
                        + (result.ReturnValue is System.Collections.ICollection values ? $", {string.Join(", ", values.Cast<object>())}" : result.ReturnValue != null ? $", {result.ReturnValue}" : "");
                }));
            }
            return string.Join(Environment.NewLine, lines);
        }
    }
}
