// Stands in for the framework's DLC configuration, beside Dlc.cs: the kind of working context an entry class is registered
// for, where that is not the project's. The framework attaches such a class in a context of that kind, which it makes below
// the project's (as the start does: an OnlineWorkingContext of that scope, environment and view flag, each made once); a
// class that only its view makes (and hands itself) is no entry class of its own. A library's context and the online
// project's are opened as the framework opens them: their own core context and persistence, whose root object (LibraryData,
// OnlineProjectData) serves the project's culture manager as the project's root does. An IPI file's context is opened so
// too, below its persistence proxy in the project (a controller target of an IPI device whose sub-persistence id is the
// file's): the file's persistence holds its project root and one TargetData, the file's target.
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
        /// view context (Scope Project, IsViewContext); 006's editor controllers of a library and of the online project,
        /// and 026's system library merge and creation (whose hash validator reads the library's LibraryData root), the library's and
        /// the online project's context; 025's access service of an IPI file (it reads the file's one target) and its lookup
        /// of the file's objects in the project (through the parent context's persistence proxy access), an IPI file's
        /// context; 074's embedded service of a safety view is made by its view alone (which sets its Host).</summary>
        static readonly Dictionary<string, string> s_EntryContexts = new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["Siemens.Welrator.Lang.Online.Adapters.Connectivity.ConnectionServiceDlc"] = "Online",
            ["Siemens.Welrator.Lang.VatService.Consistency.Idents.AdaptIdentChangesDlc"] = "Persistence",
            ["Siemens.Welrator.Lang.Platform.DOL.Workflow.DocumentEditor.TiaOpenDefaultEditorStrategyViewContextInjectionDlc"] = "View",
            ["Siemens.Welrator.Lang.VatService.VatMonitoring.VatMonitorServiceFactory"] = "View",
            ["Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller.LibraryEditorControllerDlc"] = "Library",
            ["Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentLibraryServiceMergeSysLibWorkflowIntegration"] = "Library",
            ["Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentLibraryServiceCreateSysLibWorkflowIntegration"] = "Library",
            ["Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller.OnlineEditorControllerDlc"] = "Online",
            ["Siemens.Welrator.Lang.IPI.Target.BL.IpiFileAccessService"] = "IpiFile",
            ["Siemens.Welrator.Lang.IPI.File.BL.IpiTargetLookupService"] = "IpiFile",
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
                    s_Contexts[kind] = context = kind == "Online" ? Opened(new OnlineWorkingContext(), Siemens.Automation.DomainModel.OnlineProjectData.TypeId)
                        : kind == "Library" ? Opened(new OnlineWorkingContext("Library", WorkingContextEnvironment.GlobalLibrary, false), Siemens.Automation.DomainModel.LibraryData.TypeId)
                        : kind == "IpiFile" ? IpiFile()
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

        /// <summary>An IPI file's context, opened below its proxy in the project: the file's target below its root, and the
        /// proxy (an IPI device's controller target) that carries the file's sub-persistence id.</summary>
        static OnlineWorkingContext IpiFile()
        {
            OnlineWorkingContext context = Opened(new OnlineWorkingContext("IpiFile", WorkingContextEnvironment.Project, false), Siemens.Automation.DomainModel.ProjectData.TypeId);
            var persistence = (Siemens.Automation.ObjectFrame.CorePersistence)context.Load("Siemens.Automation.ObjectFrame.CorePersistence");
            persistence.ProjectContext.CreateObject(Siemens.Automation.DomainModel.TargetData.TypeId, persistence.RootObjects[context.Scope], null);
            var project = (Siemens.Automation.ObjectFrame.CorePersistence)Load("Siemens.Automation.ObjectFrame.CorePersistence");
            Siemens.Automation.ObjectFrame.ICoreObject proxy = project.ProjectContext.CreateObject(Siemens.Welrator.HwConfiguration.IPI.Core.Model.IPIControllerTargetData.TypeId, null, null);
            ((Siemens.Automation.CommonServices.IPI.Model.IPersistenceProxyAttributes)proxy.GetAttributeSet(typeof(Siemens.Automation.CommonServices.IPI.Model.IPersistenceProxyAttributes))).SubPersistenceId = persistence.Id;
            return context;
        }

        /// <summary>The context with its own core context and persistence (as the project's), whose root object, of the type
        /// given, serves the project's culture manager.</summary>
        static OnlineWorkingContext Opened(OnlineWorkingContext context, Siemens.Automation.ObjectFrame.Meta.TypeId root)
        {
            var core = new Siemens.Automation.ObjectFrame.CoreContext();
            var persistence = new Siemens.Automation.ObjectFrame.CorePersistence(core);
            context.Attach("Siemens.Automation.ObjectFrame.CoreContext", core);
            context.Attach("Siemens.Automation.ObjectFrame.CorePersistence", persistence);
            core.CultureManager = ((Siemens.Automation.ObjectFrame.CoreContext)Load("Siemens.Automation.ObjectFrame.CoreContext")).CultureManager;
            persistence.RootObjects.Add(context.Scope, core.CreateObject(root, null, null));
            return context;
        }
    }
}
