// Jobs of the safety Openness part (068): the global settings facade takes the Openness commands of
// the safety global settings, as the Openness layer sends them, over 073's safety global settings.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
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
    }
}
