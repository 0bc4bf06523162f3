// Job of the HMI group's tags (083): the project's repair steps for tags run on tags made through the project's tag manager,
// as the host runs them when a project is opened.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Tag;

namespace Start.Jobs
{
    static class HmiRepairTags
    {
        private static readonly string[] Flags = { "IsArray", "IsArrayElement", "IsStructure", "IsStructureElement" };

        [Job("hmi-repair-tags", "[nohost] [converted] NAME[=FLAG,...]... - makes each tag NAME through the tag manager of the project's managers and sets the flags FLAG it names (IsArray, IsArrayElement, IsStructure, "
            + "IsStructureElement) as a tag of an older project can hold them, then runs the project's tag repairs in turn as the host runs them on opening the project (converted: one converted from an older version) "
            + "and prints what each changed: RepairHmiTag (the tags flagged 32 for conversion: none a tag made here has), RepairHmiTagFlags (a converted project's tags work their flags out again: a scalar tag without data type is none of them); "
            + "a project that was not converted is left as it is; with nohost the repairs are given a context without the project's managers and repair nothing")]
        static string RepairTags(string[] args)
        {
            bool noHost = args.Length > 0 && args[0] == "nohost";
            args = args.Skip(noHost ? 1 : 0).ToArray();
            bool converted = args.Length > 0 && args[0] == "converted";
            args = args.Skip(converted ? 1 : 0).ToArray();
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: hmi-repair-tags [nohost] [converted] NAME[=FLAG,...]...");
            }
            // The project's manager context and its manager host with the tag manager.
            var context = new Context(null, null);
            var managers = new ManagerHost(context);
            context.AddService(typeof(IManagerHost), managers);
            managers.Add(typeof(HmiTag), new TagManager());
            var tagManager = (TagManager)managers[typeof(HmiTag)];
            var tags = new List<HmiTag>();
            foreach (string arg in args)
            {
                string[] parts = arg.Split('=');
                var tag = (HmiTag)tagManager.CreateHmiObject(HmiObjectHandle.Empty, parts[0]);
                foreach (string flag in parts.Length > 1 ? parts[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : new string[0])
                {
                    if (!Flags.Contains(flag))
                    {
                        throw new ArgumentException($"a tag has no flag {flag}");
                    }
                    tag.SetProperty(flag, true);
                }
                tags.Add(tag);
            }
            Dictionary<string, bool> State() => tags.SelectMany(t => Flags.Select(f => new { key = t.Name + " " + f, value = (bool)t.GetProperty(f) })).ToDictionary(s => s.key, s => s.value);
            var lines = new List<string> { "made: " + string.Join(", ", State().Where(s => s.Value).Select(s => s.Key).DefaultIfEmpty("no flags")) };
            IContext repairContext = noHost ? new Context(null, null) : context;
            foreach (IProjectRepairService repair in new IProjectRepairService[] { new RepairHmiTag(), new RepairHmiTagFlags() })
            {
                Dictionary<string, bool> before = State();
                repair.Repair(repairContext, converted, null, null);
                Dictionary<string, bool> after = State();
                string changed = string.Join(", ", after.Where(s => before[s.Key] != s.Value).Select(s => string.Format(CultureInfo.InvariantCulture, "{0} {1} -> {2}", s.Key, before[s.Key], s.Value)));
                lines.Add($"{repair.GetType().Name}: {(changed.Length > 0 ? changed : "nothing changed")}");
            }
            if (noHost)
            {
                lines.Add("no manager host in the context: nothing repaired");
            }
            return string.Join(Environment.NewLine, lines);
        }
    }
}
