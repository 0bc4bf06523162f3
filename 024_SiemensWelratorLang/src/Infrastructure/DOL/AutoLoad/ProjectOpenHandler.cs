/*
 * Reacts to a primary project being opened by repairing flagged PLC targets, refreshing persisted
 * MDD caches and, under certain conditions, starting live propagation. Attach resolves the
 * live-propagation and project-manager services and subscribes to ProjectOpened; Detach undoes
 * both. On each open, OnPrimaryProjectOpened leaves read-only projects untouched, then runs target
 * repair, cache update and propagation start in that order, each wrapped in a working-context
 * command. A static constructor separately launches a background signature check over a fixed set
 * of assemblies.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.Signature;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Infrastructure.DOL.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Collections.Generic;
using System.Threading.Tasks;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.State;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.AutoLoad
{
    /// <summary>
    /// Lifecycle is driven by DlcBase: Attach must run before Detach, because Detach dereferences
    /// both service fields without null checks.
    /// </summary>
    internal sealed class ProjectOpenHandler : DlcBase
    {
        // __________________________ private data __________________________________________

        private IMakeLivePropagation m_LivePropagation;

        /// <summary>
        /// Only used to subscribe and unsubscribe ProjectOpened; it is kept so Detach can remove
        /// the same handler it added.
        /// </summary>
        private IPrimaryProjectManager m_PrimaryProjectManager;

        private static IWorkingContextExtensionFacade WorkingContextExtension => WorkingContextExtensionFacade.Instance;

        private static IFeedbackContext GetFeedbackContext(IWorkingContext workingContext)
        {
            // Resolves the feedback service from the given context each time rather than caching
            // it, so the returned default context always belongs to that working context.
            return WorkingContextExtension.GetCommonService<IFeedbackService>(workingContext).DefaultContext;
        }

        // __________________________ initialization of ProjectOpenHandler ___________________

        static ProjectOpenHandler()
        {
            var filesToCheck = new[]
            {
                "Siemens.Simatic.Lang.BlockInterface.dll",
                "Siemens.Simatic.Lang.BlockLogic.dll",
                "Siemens.Simatic.Lang.BlockEditorFrame.dll",
                "Siemens.Simatic.Lang.MC7Codegenerator.dll",
                "Siemens.Simatic.Lang.PlusOptimizer.dll",
                "Siemens.Simatic.Hwcn.Basics.dll",
            };

            // Runs the check on the thread pool so type initialization does not wait for it; the
            // task is neither awaited nor observed, so any failure stays inside that task.
            Task.Run(() =>
            {
                InternalAssemblyIterator.CheckSignatureOfAssemblySet(filesToCheck);
            });
        }

        // __________________________ override DlcBase ______________________________________

        protected override void Attach()
        {
            m_LivePropagation = WorkingContext.DlcResolver.Get<IMakeLivePropagation>();
            m_PrimaryProjectManager = WorkingContext.DlcResolver.Get<IPrimaryProjectManager>();

            m_PrimaryProjectManager.ProjectOpened += OnPrimaryProjectOpened;
        }

        protected override void Detach()
        {
            // Unsubscribing first means no open event can reach OnPrimaryProjectOpened and call
            // Start after Stop has run and the field is cleared.
            m_PrimaryProjectManager.ProjectOpened -= OnPrimaryProjectOpened;

            m_LivePropagation.Stop();
            m_LivePropagation = null;
        }

        // __________________________ private methods _______________________________________

        // This method executes only on a project's load
        private void OnPrimaryProjectOpened(object sender, TiaProjectEventArgs args)
        {
            var projectWc = args.TiaProject.WorkingContext;
            // The project's own core context is used for the read-only test and target
            // enumeration, while live propagation later uses this handler's WorkingContext.
            ICoreContext coreContext = projectWc.DlcResolver.Get<ICorePersistence>().ProjectContext;

            // Skip for Hwcn Profile Read Only project
            if (coreContext.IsReadOnly)
            {
                return;
            }

            // Repair runs before the cache update, so caches are rebuilt against the corrected
            // targets.
            InitializeIncompleteTargets(projectWc, coreContext);
            UpdateMddCaches(projectWc);

            // EnvironmentRootObject can be null if the profile messed up while loading
            // the EnvironmentRoot in the HWCN even though the EnvironmentRoot itself wasnt even
            // touched. To map this into IEC-PL would be to complicated. So we deactivate
            // live propagation in this case and hope for correct persitency
            ICoreObject root = coreContext.EnvironmentRootObject;
            var isProjectLoadedInThisWorkingContext = IsLoadedIn(args.TiaProject);
            // All three must hold: the opened project is the one resolved in this handler's
            // context, the application id is not one of the two library tools, and the environment
            // root exists.
            if (isProjectLoadedInThisWorkingContext && IsSupportedApplication(WorkingContext.ApplicationId) && root != null)
            {
                ExecuteActionInCommand(WorkingContext, () => { m_LivePropagation.Start(); });
            }
        }

        private bool IsLoadedIn(ITiaProject project)
        {
            ITiaProject currentProject;
            // With no project resolved in this context, the open event belongs to another context
            // and propagation is not started.
            if (!WorkingContext.DlcResolver.TryGet<ITiaProject>(out currentProject))
            {
                return false;
            }

            return Equals(currentProject, project) ? true : false;
        }

        private static void InitializeIncompleteTargets(IWorkingContext workingContext, ICoreContext coreContext)
        {
            // Materialized with ToList so the filter runs once and the captured list stays fixed
            // when the command executes.
            IList<ICoreObject> targetsForCorrection = coreContext.EnumerateAllTargets()
                .Where(IecplPortalUtilities.IsIecplRepairRelevantPlc)
                .ToList();

            // Skips creating a command entirely when no PLC needs repair.
            if (targetsForCorrection.Count > 0)
            {
                ExecuteActionInCommand(workingContext, () =>
                {
                    IecplPortalUtilities.RepairIecplInstallation(GetFeedbackContext(workingContext), targetsForCorrection);
                });
            }
        }

        private static void UpdateMddCaches(IWorkingContext workingContext)
        {
            IMddPersistentCache mddCacheProvider
                = workingContext.DlcManager.LoadByDlcId<IMddPersistentCache>(DlcIds.Iecpl.BlockLogic.MddPersistentCache);

            // Preset so the flag check below has an instance; if the command never runs the
            // action, this default result is what gets tested.
            var result = new MddCacheUpdateResult();
            ExecuteActionInCommand(workingContext, () =>
            {
                result = mddCacheProvider.UpdateAllPersistentCaches_FromChangedHwcn(MddCacheUpdateMode.InAutoLoad);
            });

            // The notice is logged only when the update actually changed persisted data and the
            // engineering state is Silent.
            if (result.PersistenceWasChanged && workingContext.GetEngineeringState().ActiveMode == EngineeringMode.Silent)
            {
                IFeedback feedback = new FeedbackBuilder()
                    .SetTitle(new MultiLanguageString("BL_MDDPERSISTENTCACHE_UPDATED_Title", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic"))
                    .SetServiceId("FeedbackBlocklogic")
                    .SetMessageId("BL_MDDPERSISTENTCACHE_UPDATED")
                    .SetDisplayStrategy(DisplayStrategy.VisualUI | DisplayStrategy.LogFile | DisplayStrategy.Second)
                    .Build();
                // Logged into the working context's default feedback context, the same context
                // used for repair feedback.
                feedback.Log(GetFeedbackContext(workingContext)); // append feedback to DOL log
            }
        }

        private static void ExecuteActionInCommand(IWorkingContext wc, Action action,
            MultiLanguageString undoDescription = null, TargetUndoBehavior undoBehavior = TargetUndoBehavior.ClearDirty)
        {
            // Defaults pass a null undo description and ClearDirty, so every command in this class
            // uses that undo behavior.
            WorkingContextExtension.ExecuteActionInCommand(wc, action, undoDescription, undoBehavior);
        }

        /// <summary>
        /// Indicates if given application is a supported application.
        /// </summary>
        /// <param name="applicationId">Application ID to be checked.</param>
        /// <returns>True if application is supported. Otherwise false is returned.</returns>
        private static bool IsSupportedApplication(object applicationId)
        {
            // A null id casts to null, matches neither name and yields true; "MergeSysLib" yields
            // false, and any other string yields true.
            string id = (string)applicationId;

            // Unsupported applications
            if (id == "CreateSysLib" || id == "MergeSysLib")
            {
                return false;
            }

            // Supported applications
            return true;
        }
    }
}
