// Stands in for the framework's DLC configuration, beside Dlc.cs: the kind of working context an entry class is registered
// for, where that is not the project's. The framework attaches such a class in a context of that kind, which it makes below
// the project's (as the start does: an OnlineWorkingContext of that scope, environment and view flag, each made once); a
// class that only its view makes (and hands itself) is no entry class of its own.
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;

namespace Start.Entries
{
    public static partial class Dlc
    {
        /// <summary>The contexts of the kinds below, made once; an entry class of one is attached in it.</summary>
        static readonly Dictionary<string, OnlineWorkingContext> s_Contexts = new Dictionary<string, OnlineWorkingContext>(StringComparer.Ordinal);

        /// <summary>The entry classes by the kind of context they check for: 030's connection service accepts the online
        /// project's scope (or the life list's, the card reader's); 046's ident change handler of the watch tables needs
        /// the persistence environment; 033's view context injection and 046's monitor service factory the project's
        /// view context (Scope Project, IsViewContext); 074's embedded service of a safety view is made by its view alone
        /// (which sets its Host).</summary>
        static readonly Dictionary<string, string> s_EntryContexts = new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["Siemens.Welrator.Lang.Online.Adapters.Connectivity.ConnectionServiceDlc"] = "Online",
            ["Siemens.Welrator.Lang.VatService.Consistency.Idents.AdaptIdentChangesDlc"] = "Persistence",
            ["Siemens.Welrator.Lang.Platform.DOL.Workflow.DocumentEditor.TiaOpenDefaultEditorStrategyViewContextInjectionDlc"] = "View",
            ["Siemens.Welrator.Lang.VatService.VatMonitoring.VatMonitorServiceFactory"] = "View",
            ["Siemens.Welrator.Safety.UI.AbstractViewService+EmbeddedService"] = "ItsView",
        };

        /// <summary>Whether the entry class belongs to a context other than the project's; then <paramref name="entry"/> is the
        /// instance attached there (null where it failed, kept in Failed under <paramref name="id"/>, or where its view makes it).</summary>
        static bool InOtherContext(Type type, string id, out object entry)
        {
            entry = null;
            if (!s_EntryContexts.TryGetValue(type.FullName, out string kind))
            {
                return false;
            }
            if (kind == "ItsView")
            {
                return true;
            }
            OnlineWorkingContext context;
            lock (s_Lock)
            {
                if (!s_Contexts.TryGetValue(kind, out context))
                {
                    s_Contexts[kind] = context = kind == "Online" ? new OnlineWorkingContext()
                        : kind == "Persistence" ? new OnlineWorkingContext("Project", WorkingContextEnvironment.Persistence, false)
                        : new OnlineWorkingContext("Project", WorkingContextEnvironment.Project, true);
                }
            }
            entry = context.Load(id);
            if (context.Failed.TryGetValue(id, out Exception failed))
            {
                Failed[id] = (failed as System.Reflection.TargetInvocationException)?.InnerException ?? failed;
            }
            return true;
        }
    }
}
