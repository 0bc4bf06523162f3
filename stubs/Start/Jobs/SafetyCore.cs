// Jobs of the safety core (part 054): the scripting command target creates a safety model object under
// a controller with the command Common.Create, as a script sends it, and the object is read back as the
// safety model's attribute sets give it.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Model;
using Start.Entries;

namespace Start.Jobs
{
    static class SafetyCore
    {
        const string Model = "Siemens.Welrator.Safety.Model.";

        [Job("safety-create", "TYPE [SET.ATTR=VALUE...] - sends Common.Create of the safety model type TYPE (FBlockInfo, FailsafeMigrationInfo, FailsafeInfo) with the initializer SET.ATTR=VALUE... "
            + "(SET an attribute set of the safety model, e.g. IFBlockInfo; a key without a dot is sent as it is) under the controller PLC_1 to the scripting command target and prints what it created, "
            + "read back through its attribute sets; with no initializer the command has none")]
        static string Create(string[] args)
        {
            // A context of the project's working context, as the controller's description asks its services through it.
            var context = new CoreContext { WorkingContext = Dlc.WorkingContext };
            ICoreObject plc = LangBlocks.Controller(context);
            var arguments = new NameObjectCollection { ["Type"] = Model + args[0] };
            var given = new List<(Type set, string attribute)>();
            if (args.Length > 1)
            {
                var initializer = new Dictionary<string, object>();
                foreach (string assignment in args.Skip(1))
                {
                    int equals = assignment.IndexOf('=');
                    string key = assignment.Substring(0, equals), value = assignment.Substring(equals + 1);
                    int dot = key.LastIndexOf('.');
                    Type set = dot > 0 ? typeof(IFBlockInfo).Assembly.GetType(Model + key.Substring(0, dot), true) : null;
                    if (set == null)
                    {
                        initializer[key] = value;
                        continue;
                    }
                    string attribute = key.Substring(dot + 1);
                    Type type = set.GetProperty(attribute)?.PropertyType ?? throw new ArgumentException($"{set.Name} has no attribute '{attribute}'");
                    // Scripts give the block number as Int32: the target makes it uint itself.
                    initializer[set.FullName + "." + attribute] = set == typeof(IFBlockInfo) && attribute == nameof(IFBlockInfo.BlockNumber) ? int.Parse(value) : ModelValues.Parse(value, type);
                    given.Add((set, attribute));
                }
                arguments["Initializer"] = initializer;
            }
            var target = (ICommandTarget)Dlc.Load("Siemens.Welrator.Safety.Core.Migration.ScriptingCommandTarget");
            var command = new Command("Common.Create") { Arguments = arguments, CommandObjects = new[] { plc }, WorkingContext = Dlc.WorkingContext };
            ICoreObject created = null;
            var lines = new List<string>
            {
                SafetyFCpu.Step("Common.Create", () =>
                {
                    CommandResult result = target.Execute(command);
                    created = result.ReturnValue as ICoreObject;
                    return $"{result.ReturnCode}, " + (created == null ? "nothing created" : $"{created.GetObjectType().Name} under {((ICoreAttributes)created.GetParent().GetAttributeSet(typeof(ICoreAttributes))).Name}");
                }),
            };
            if (created != null)
            {
                lines.AddRange(given.Select(g => $"{g.set.Name}.{g.attribute}={ModelValues.Format(g.set.GetProperty(g.attribute).GetValue(created.GetAttributeSet(g.set)))}"));
            }
            return string.Join(Environment.NewLine, lines);
        }
    }
}
