// Jobs of the PLC languages' software target (part 040 of the group LangGroup): the sw target service
// as the start creates and attaches it (SwTargetServiceDlc, with the repository SwTargetRepository_Dlc and
// the target factory SplSwTargetProvider_Dlc), over controller targets made in the project's context.
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using LangGroup::Siemens.Welrator.Lang.SwTarget.Core.LegacyInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using LangGroup::Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService;
using LangGroup::Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Start.Entries;

namespace Start.Jobs
{
    static class LangInterface
    {
        [Job("sw-targets", "NAME[:disabled]... - makes the controller targets NAME in the project (each the stand-in S7-1500 with its device description) (disabled: with IEC PL switched off) and prints, for each, the software target id the repository gives it, then the software targets the sw target service lists and the target it gives for an id of another kind; the targets are deleted again at the end")]
        static string SwTargets(string[] args)
        {
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: sw-targets NAME[:disabled]...");
            }
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            var service = (ISwTargetService)Dlc.Load("Siemens.Welrator.Lang.SwTarget.Core.DI.SwTargetServiceDlc");
            var repository = (ISwTargetCoreObjectSupport)Dlc.Load("Siemens.Welrator.Lang.SwTarget.Core.DI.SwTargetRepository_Dlc");
            var made = new List<ICoreObject>();
            try
            {
                var lines = new List<string>();
                foreach (string arg in args)
                {
                    string[] fields = arg.Split(':');
                    if (fields.Length > 2 || fields.Length == 2 && fields[1] != "disabled")
                    {
                        throw new ArgumentException($"a target is NAME[:disabled]: {arg}");
                    }
                    ICoreObject target = LangEditors.NewTarget(context, fields[0]);
                    made.Add(target);
                    if (fields.Length == 2)
                    {
                        target.SetExpandoAttribute("IECPLDisabled", true);
                    }
                    byte[] id = repository.TryGetSwTargetId(target);
                    lines.Add($"{fields[0]}: software target id {(id == null ? "none" : BitConverter.ToString(id))}");
                }
                List<ISwTarget> targets = service.Targets.ToList();
                lines.Add($"targets: {(targets.Count == 0 ? "none" : string.Join(", ", targets.Select(t => t.Name)))}");
                lines.Add($"target of an id of another kind: {service.TryGetTarget(new OtherId())?.Name ?? "none"}");
                return string.Join(Environment.NewLine, lines);
            }
            finally
            {
                context.DeleteObjects(made);
            }
        }

        /// <summary>A software target id that no provider of the parts made.</summary>
        sealed class OtherId : ISwTargetId
        {
        }
    }
}
