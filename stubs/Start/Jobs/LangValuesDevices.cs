// Job of the STL syntax checks' device dependency (part 004's SyntaxCheckDeviceDependencyDlc): the change
// counter it keeps per controller target, which the syntax checks compare to reload a device's limits, and
// which moves when the MDD service factory (040) reports that a controller was exchanged. The targets are
// objects made through the object-frame stand-in; the STL statements themselves can't be checked here (the
// STL parser's generated tables are not in the tree).
extern alias LangGroup;

using System;
using System.Collections.Generic;
using System.Linq;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockLogic;
using LangGroup::Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Start.Entries;

namespace Start.Jobs
{
    static class LangValuesDevices
    {
        [Job("device-changes", "WATCHED EXCHANGED - makes the controller targets named in the comma lists WATCHED and EXCHANGED (a name with a leading ~ is made as a plain object, no controller), asks the syntax checks' device dependency for the change monitor of each WATCHED one, has the MDD service factory report each EXCHANGED one as exchanged (an exchange undone), and prints how far each monitor's count moved")]
        static string DeviceChanges(string[] args)
        {
            if (args.Length != 2)
            {
                throw new ArgumentException("usage: device-changes WATCHED EXCHANGED");
            }
            string[] watched = args[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] exchanged = args[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            var targets = new Dictionary<string, ICoreObject>();
            foreach (string name in watched.Concat(exchanged).Distinct())
            {
                targets[name] = context.CreateObject(name.StartsWith("~", StringComparison.Ordinal) ? TypeId.InvalidId : ControllerTargetData.TypeId, null, null);
            }
            var mdd = (IMDDServiceFactoryInternal)Dlc.Load(typeof(MDDServiceFactory).FullName);
            // The device dependency takes the MDD service factory from the context's resolver when it attaches; the
            // framework's resolver loads that factory on request, the start's knows only what is loaded, and the start
            // attached the device dependency first: it is attached anew, now that the factory is loaded.
            Dlc.Unload(Dlc.Load(typeof(SyntaxCheckDeviceDependencyDlc).FullName));
            var dependencies = (IDependencyChangeDetectionInfrastructure)Dlc.Load(typeof(SyntaxCheckDeviceDependencyDlc).FullName);
            var monitors = watched.ToDictionary(name => name, name => dependencies.GetChangeMonitor(targets[name].Id));
            Dictionary<string, long> before = monitors.ToDictionary(m => m.Key, m => m.Value.ChangeCount);
            var lines = new List<string>();
            foreach (string name in exchanged)
            {
                try
                {
                    mdd.PLCExchangeUndone(targets[name]);
                    lines.Add($"{name} exchanged");
                }
                catch (ArgumentException e)
                {
                    lines.Add($"{name} refused: {e.Message.Split('\n')[0].TrimEnd('\r')}");
                }
            }
            lines.AddRange(watched.Select(name => $"{name}: count moved by {monitors[name].ChangeCount - before[name]}"
                + (ReferenceEquals(monitors[name], dependencies.GetChangeMonitor(targets[name].Id)) ? "" : " (another monitor now)")));
            return string.Join(Environment.NewLine, lines);
        }
    }
}
