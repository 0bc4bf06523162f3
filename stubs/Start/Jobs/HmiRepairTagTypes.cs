// Jobs of the HMI group's tags (083): the project's repair steps of array tags' elements and of structures, run on
// tags and structures made through the project's managers as an older project stores them, as the host runs them
// when a project is opened.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Repair;
using Siemens.Welrator.Hmi.Utah.Tag;

namespace Start.Jobs
{
    static class HmiRepairTagTypes
    {
        [Job("hmi-repair-tag-arrays", "[nohost] [shadowcopy] ARRAY=COUNT [ELEMENT@INDEX]... - makes an array tag ARRAY through the tag manager of the project's managers, holding the array count COUNT "
            + "and under it an element tag ELEMENT of each sort index INDEX, as an older project stores them (the tags' data types and addresses are not in this tree; shadowcopy: with the change date 30.03.1952 an older version's shadow copy gave its elements), "
            + "then runs the project's repairs of array elements as the host runs them on opening the project and prints what each changed of the elements (name@index): "
            + "RepairHmiTagArrayElements (of an array tag of more than one element: of the elements of one index the one changed last is kept, the others destroyed; an element not named "
            + "ARRAY[INDEX] is renamed so), RepairTagArrayElements (the elements marked by that change date are made anew as copies of the first of each name, the marked ones destroyed); "
            + "with nohost the repairs are given a context without the project's managers and repair nothing")]
        static string RepairTagArrays(string[] args)
        {
            bool noHost = args.Length > 0 && args[0] == "nohost";
            args = args.Skip(noHost ? 1 : 0).ToArray();
            bool shadowCopy = args.Length > 0 && args[0] == "shadowcopy";
            args = args.Skip(shadowCopy ? 1 : 0).ToArray();
            string[] array = args.Length > 0 ? args[0].Split('=') : new string[0];
            if (array.Length != 2 || args.Skip(1).Any(a => !a.Contains("@")))
            {
                throw new ArgumentException("usage: hmi-repair-tag-arrays [nohost] [shadowcopy] ARRAY=COUNT [ELEMENT@INDEX]...");
            }
            // The project's manager context and its manager host with the tag manager.
            var context = new Context(null, null);
            var managers = new ManagerHost(context);
            context.AddService(typeof(IManagerHost), managers);
            managers.Add(TypeResolver.Tag, new TagManager());
            IHmiObjects tagManager = managers[TypeResolver.Tag];
            IHmiObject arrayTag = tagManager.CreateHmiObject(HmiObjectHandle.Empty, array[0]);
            ((IDictionary)arrayTag.BaseHmiObject.PersistObject)["ArrayCount"] = int.Parse(array[1], CultureInfo.InvariantCulture);
            var elements = new List<HmiTag>();
            foreach (string arg in args.Skip(1))
            {
                string[] parts = arg.Split('@');
                var element = (HmiTag)tagManager.CreateHmiObject(arrayTag.Handle, parts[0]).BaseHmiObject;
                ((IDictionary)element.PersistObject)["SortIndex"] = int.Parse(parts[1], CultureInfo.InvariantCulture);
                ((IDictionary)element.PersistObject)["IsArrayElement"] = true;
                if (shadowCopy)
                {
                    ((IDictionary)element.PersistObject)["LastModified"] = new DateTime(1952, 3, 30);
                }
                elements.Add(element);
            }
            string[] State() => elements.Select(e => e.Destroyed ? "destroyed" : string.Format(CultureInfo.InvariantCulture, "{0}@{1}", e.Name, e.SortIndex)).ToArray();
            string[] made = State();
            var lines = new List<string> { $"{arrayTag.Name} (array count {((HmiTag)arrayTag.BaseHmiObject).ArrayCount}): {string.Join(" ", made.DefaultIfEmpty("no elements"))}" };
            IContext repairContext = noHost ? new Context(null, null) : context;
            foreach (IProjectRepairService repair in new IProjectRepairService[] { new RepairHmiTagArrayElements(), new RepairTagArrayElements() })
            {
                string[] before = State();
                repair.Repair(repairContext, false, null, null);
                string[] after = State();
                string changed = string.Join(", ", Enumerable.Range(0, after.Length).Where(i => before[i] != after[i]).Select(i => before[i] + " -> " + after[i]));
                lines.Add($"{repair.GetType().Name}: {(changed.Length > 0 ? changed : "nothing changed")}");
            }
            // The array's elements now: those made anew by a repair marked "new".
            IEnumerable<string> now = tagManager.GetStaticCollection(null, null, false).Cast<IHmiObject>().Select(o => (HmiTag)o.BaseHmiObject)
                .Where(t => t.Parent == arrayTag.Handle && !t.Destroyed).OrderBy(t => t.SortIndex)
                .Select(t => string.Format(CultureInfo.InvariantCulture, "{0}@{1}{2}", t.Name, t.SortIndex, elements.Contains(t) ? "" : " (new)"));
            lines.Add("elements after the repairs: " + string.Join(" ", now.DefaultIfEmpty("none")));
            if (noHost)
            {
                lines.Add("no manager host in the context: nothing repaired");
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("hmi-repair-structures", "[nohost] [runtime] STRUCTURE=[+]ENTRY@INDEX[,[+]ENTRY@INDEX...]... [TAG:STRUCTURE]... - makes a structure STRUCTURE through the structure manager of the project's managers "
            + "and in it an entry ENTRY of each index INDEX, as an older project stores them, in a project of the engineering target (runtime: of the runtime target), "
            + "and a structure instance tag TAG of the structure through the tag manager, its members made from the structure's entries as the tag makes them; an entry marked + is added "
            + "to the structure after the tags were made, as an older version did without giving its instance tags the member; "
            + "then runs the project's repairs of structures as the host runs them on opening the project and prints what each changed: RepairHmiStructure (a structure whose "
            + "entries' indexes are not 0, 1, 2 ... in order gets them so, keeping the entries' order), RepairHmiStructureInstanceTags (a structure instance tag with fewer or more members "
            + "than its structure has entries gets its members made anew from them); a project of another target than the engineering one is left as it is; "
            + "with nohost the repairs are given a context without the project's managers and repair nothing")]
        static string RepairStructures(string[] args)
        {
            bool noHost = args.Length > 0 && args[0] == "nohost";
            args = args.Skip(noHost ? 1 : 0).ToArray();
            bool runtime = args.Length > 0 && args[0] == "runtime";
            args = args.Skip(runtime ? 1 : 0).ToArray();
            string[] instanceArgs = args.Where(a => !a.Contains("=") && a.Contains(":")).ToArray();
            args = args.Except(instanceArgs).ToArray();
            if (args.Length == 0 || args.Any(a => !a.Contains("=") || a.Substring(a.IndexOf('=') + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Any(e => !e.Contains("@"))))
            {
                throw new ArgumentException("usage: hmi-repair-structures [nohost] [runtime] STRUCTURE=[+]ENTRY@INDEX[,[+]ENTRY@INDEX...]... [TAG:STRUCTURE]...");
            }
            // The project's manager context, of the project, and its manager host with the tags', structures' and entries' managers.
            var project = new HmiProject(runtime ? ProjectTargets.Runtime : ProjectTargets.Engineering);
            var context = new Context(null, project);
            project.ProjectContext = context;
            var managers = new ManagerHost(context);
            context.AddService(typeof(IManagerHost), managers);
            managers.Add(TypeResolver.Tag, new TagManager());
            managers.Add(TypeResolver.Structure, new StructureManager());
            managers.Add(TypeResolver.StructureEntry, new StructureEntryManager());
            var entries = new List<KeyValuePair<string, HmiStructureEntry>>();
            var structures = new Dictionary<string, IHmiObject>();
            var laterEntries = new List<KeyValuePair<IHmiObject, string>>();
            void AddEntry(IHmiObject structure, string entry)
            {
                string[] nameIndex = entry.Split('@');
                var structureEntry = (HmiStructureEntry)managers[TypeResolver.StructureEntry].CreateHmiObject(structure.Handle, nameIndex[0]).BaseHmiObject;
                structureEntry.StructIndex = int.Parse(nameIndex[1], CultureInfo.InvariantCulture);
                entries.Add(new KeyValuePair<string, HmiStructureEntry>(structure.Name, structureEntry));
            }
            foreach (string arg in args)
            {
                string[] parts = arg.Split('=');
                IHmiObject structure = managers[TypeResolver.Structure].CreateHmiObject(HmiObjectHandle.Empty, parts[0]);
                structures[structure.Name] = structure;
                foreach (string entry in parts[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (entry.StartsWith("+", StringComparison.Ordinal))
                    {
                        laterEntries.Add(new KeyValuePair<IHmiObject, string>(structure, entry.Substring(1)));
                        continue;
                    }
                    AddEntry(structure, entry);
                }
            }
            // The structure instance tags, in the project's folder of tags: a tag given a structure as its data type makes its members
            // from the structure's entries (as the tag editor makes them, an array count of 1).
            var folders = new HmiObjectManager(TypeResolver.Folder);
            managers.Add(TypeResolver.Folder, folders);
            IHmiObject tagFolder = folders.CreateHmiObject(HmiObjectHandle.Empty, "Tags");
            var tags = new List<HmiTag>();
            foreach (string arg in instanceArgs)
            {
                string[] parts = arg.Split(':');
                if (!structures.TryGetValue(parts[1], out IHmiObject structure))
                {
                    throw new ArgumentException($"no structure {parts[1]} is made for the tag {parts[0]}");
                }
                var tag = (HmiTag)managers[TypeResolver.Tag].CreateHmiObject(tagFolder.Handle, parts[0], new Hashtable { ["ArrayCount"] = 1, ["DataType"] = structure.Handle }, CopyOptions.Default, Guid.Empty, null).BaseHmiObject;
                Members(managers[TypeResolver.Tag], tag).ToArray();
                tags.Add(tag);
            }
            foreach (KeyValuePair<IHmiObject, string> entry in laterEntries)
            {
                AddEntry(entry.Key, entry.Value);
            }
            string[] State() => entries.Select(e => string.Format(CultureInfo.InvariantCulture, "{0}.{1}@{2}", e.Key, e.Value.Name, e.Value.StructIndex))
                .Concat(tags.Select(t => t.Name + ":" + string.Join(",", Members(managers[TypeResolver.Tag], t)))).ToArray();
            var lines = new List<string> { $"made ({(runtime ? "runtime" : "engineering")} project): {string.Join(" ", State())}" };
            IContext repairContext = noHost ? new Context(null, project) : context;
            foreach (IProjectRepairService repair in new IProjectRepairService[] { new RepairHmiStructure(), new RepairHmiStructureInstanceTags() })
            {
                string[] before = State();
                repair.Repair(repairContext, false, null, null);
                string[] after = State();
                string changed = string.Join(", ", Enumerable.Range(0, after.Length).Where(i => before[i] != after[i]).Select(i => before[i] + " -> " + after[i]));
                lines.Add($"{repair.GetType().Name}: {(changed.Length > 0 ? changed : "nothing changed")}");
            }
            if (noHost)
            {
                lines.Add("no manager host in the context: nothing repaired");
            }
            if (runtime)
            {
                lines.Add("a project of the runtime target: nothing repaired");
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>The names of the tag's member tags by the ids of its members, as the project's tree reads them (the members become tags of their own).</summary>
        static IEnumerable<string> Members(IHmiObjects tagManager, HmiTag tag)
        {
            Guid[] ids = tag.ChildGuids;
            return tagManager.GetStaticCollection(null, null, false).Cast<IHmiObject>().Select(o => (HmiTag)o.BaseHmiObject)
                .Where(m => ids.Contains(m.Id) && !m.Deleted && !m.Destroyed).OrderBy(m => m.SortIndex).Select(m => m.Name);
        }

        /// <summary>The HMI project (the project's own class is not in this tree): of a target, regular, not a template, in no file.</summary>
        sealed class HmiProject : HmiObject, IHmiProject
        {
            public HmiProject(ProjectTargets projectTarget)
            {
                Create(null, HmiObjectHandle.Empty, Guid.Empty, "Project", null);
                ProjectTarget = projectTarget;
            }

            public IContext ProjectContext { get; set; }

            public string FilePath => null;

            public string FileName => null;

            public bool IsDefaultName => false;

            public ProjectTargets ProjectTarget { get; }

            public ProjectTypes ProjectType => ProjectTypes.RegularProject;

            public string ProjectPurpose => null;

            public bool IsCompressImages { get; set; }

            public Guid GuidOfStartFolder => Guid.Empty;

            public IInfoPool ManagersInfoPool => null;

            public bool IsTemplate => false;
        }
    }
}
