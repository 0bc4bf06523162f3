// Job of the HMI group's texts (087): the project's repair step of duplicate texts run on texts made through the
// project's managers, as the host runs it when a project is opened.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Start.Jobs
{
    static class HmiRepairTexts
    {
        [Job("hmi-repair-texts", "[nohost] PARENT[:plain]... - makes a text through the project's text manager for each PARENT, whose parent is a screen item of that name "
            + "the project does not hold (the same name: the same parent), a formatted text unless :plain is given, runs the project's repair of invalid text duplicates "
            + "on the project's context and prints each text after it (kept or deleted): the texts of a parent named by two or more texts are deleted; "
            + "with nohost the repair is given a context without the project's managers and repairs nothing")]
        static string RepairTexts(string[] args)
        {
            bool noHost = args.Length > 0 && args[0] == "nohost";
            args = args.Skip(noHost ? 1 : 0).ToArray();
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: hmi-repair-texts [nohost] PARENT[:plain]...");
            }
            // The project's manager context and its manager host with the texts' manager.
            var context = new Context(null, null);
            var managers = new ManagerHost(context);
            context.AddService(typeof(IManagerHost), managers);
            managers.Add(TypeResolver.TextObject, new TextManager());
            var textManager = (HmiObjectManager)managers[TypeResolver.TextObject];
            var parents = new Dictionary<string, HmiObjectHandle>();
            var texts = new List<KeyValuePair<string, IHmiText>>();
            foreach (string arg in args)
            {
                string[] parts = arg.Split(':');
                if (!parents.TryGetValue(parts[0], out HmiObjectHandle parent))
                {
                    // A handle of a screen item the project does not hold.
                    parent = new HmiObjectHandle(TypeResolver.ScreenItem, Guid.NewGuid());
                    parents.Add(parts[0], parent);
                }
                var text = (IHmiText)textManager.CreateHmiObject(parent, null);
                ((IDictionary)text.BaseHmiObject.PersistObject)["IsFormattedText"] = !(parts.Length > 1 && parts[1] == "plain");
                texts.Add(new KeyValuePair<string, IHmiText>(arg, text));
            }
            IContext repairContext = noHost ? new Context(null, null) : context;
            new RepairInvalidTextDuplicates().Repair(repairContext, false, null, null);
            string states = string.Join(" ", texts.Select(t => t.Key + "=" + (((IHmiObjectState)t.Value.BaseHmiObject).Destroyed ? "deleted" : "kept")));
            return noHost ? "no manager host in the context, nothing repaired: " + states : states;
        }
    }
}
