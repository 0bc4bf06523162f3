/*
 * Handles the library command that runs before a type version is released, as a DLC that answers
 * only to the BeforeReleaseVersion command ID. Execute maps the command's selected versions to
 * their in-work project instances and widens that list with the by-copy instances they depend on.
 * It then compiles the list through the consistency-check helper and prepares each compiled
 * instance for consistency. The command processor, compile view logic and feedback service are
 * loaded lazily from the working context's DLC manager, so Attach must run before any command is
 * executed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.BusinessLogic;
using Siemens.Automation.DomainServices.UI.CompileService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.Utilities.DisplayName;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Implements the Handling of the Command for DLC-Library.
    /// </summary>
    public class ByCopyTypeCommandHandler : IDlc, ICommandTarget, IServiceProvider
    {
        #region Fields

        // ID's for the commands.
        private const string s_BeforeReleaseVersionCommandId = "Common.Library.BeforeReleaseVersion";

        // Hold the working context this is attached to.
        private IWorkingContext m_WorkingContext;
        /// <summary>
        /// The matching properties below fill these service references on first use and keep them
        /// cached; Detach clears only the working context, not these fields.
        /// </summary>
        private ICommandProcessor m_CommandProcessor;
        private ICompileViewLogic m_CompileViewLogic;
        private IFeedbackContext m_CompileOutputViewFeedbackContext;
        private IFeedbackService m_FeedbackService;

        #endregion    //Fields


        #region Properties

        /// <summary>
        /// Defaults to the shared singleton; the second constructor may replace it, because a
        /// get-only auto-property can be assigned inside a constructor.
        /// </summary>
        private IConsistencyCheckHelper ConsistencyCheckHelper { get; } = LibraryTypes.ConsistencyCheckHelper.Instance;
        private ILibraryTypeHelperFacade LibraryTypeHelperFacade { get; } = LibraryTypes.LibraryTypeHelperFacade.Instance;

        #endregion    //Properties


        #region Construction/Destruction

        public ByCopyTypeCommandHandler()
        {
        }

        /// <summary>
        /// Stores the given helpers in place of the singletons, as given and without null checks.
        /// </summary>
        public ByCopyTypeCommandHandler(IConsistencyCheckHelper consistencyCheckHelper,
                                        ILibraryTypeHelperFacade libraryTypeHelperFacade)
        {
            ConsistencyCheckHelper = consistencyCheckHelper;
            LibraryTypeHelperFacade = libraryTypeHelperFacade;
        }

        #endregion    //Construction/Destruction


        #region Services

        private ICommandProcessor CommandProcessor
        {
            get
            {
                if (m_CommandProcessor == null)
                {
                    // Loaded from the attached working context's DLC manager on first access, so
                    // Attach must have run; the as-cast leaves the field null if the loaded object
                    // is not an ICommandProcessor, and the load is then tried again on the next
                    // access.
                    m_CommandProcessor = m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor",
                                                                          false) as ICommandProcessor;
                }
                return m_CommandProcessor;
            }
        }

        private ICompileViewLogic CompileViewLogic
        {
            get
            {
                if (m_CompileViewLogic == null)
                {
                    m_CompileViewLogic = m_WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.UI.CompileService.CompileViewLogic") as ICompileViewLogic;
                }
                return m_CompileViewLogic;
            }
        }
        private IFeedbackContext CompileOutputViewFeedbackContext
        {
            get
            {
                if (m_CompileOutputViewFeedbackContext == null)
                {
                    // Prefers the compile view's own feedback context and falls back to the
                    // feedback service's default context; if both are null, nothing is cached and
                    // the lookup repeats on the next access.
                    m_CompileOutputViewFeedbackContext = CompileViewLogic.FeedbackContext;
                    if (m_CompileOutputViewFeedbackContext == null)
                    {
                        m_CompileOutputViewFeedbackContext = FeedbackService.DefaultContext;
                    }
                }
                return m_CompileOutputViewFeedbackContext;
            }
        }

        private IFeedbackService FeedbackService
        {
            get
            {
                if (m_FeedbackService == null)
                {
                    m_FeedbackService = m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService", false) as IFeedbackService;
                }
                return m_FeedbackService;
            }
        }

        #endregion    //Services

        #region IDlc Members

        // Perform the Attach operation.
        bool IDlc.Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        // Perform the PostAttach operation.
        void IDlc.PostAttach()
        {
        }

        // Handle the PreDetach operation.
        void IDlc.PreDetach()
        {
        }

        PreDetachResults IDlc.CanUnload => PreDetachResults.Accepted;

        // Perform the Detach operation.
        void IDlc.Detach()
        {
            m_WorkingContext = null;
        }

        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            // No 'Cloning' is supported.
            return null;
        }

        string IDlc.ClassName => GetType().FullName;

        IWorkingContext IDlc.WorkingContext => m_WorkingContext;

        #endregion    // IDlc Members

        #region ICommandTarget Members

        /// <summary>
        /// Only the BeforeReleaseVersion command ID is claimed; every other ID returns false.
        /// </summary>
        bool ICommandTarget.IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            var isResponsible = false;
            switch (command.CommandID)
            {
                case s_BeforeReleaseVersionCommandId:
                    isResponsible = true;
                    break;
            }
            return isResponsible;
        }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            if (updateUI == null)
            {
                throw new ArgumentNullException(nameof(updateUI));
            }

            var isResponsible = false;
            // The UI is disabled first, so any command other than BeforeReleaseVersion ends both
            // disabled and unclaimed.
            updateUI.Enabled = false;

            switch (command.CommandID)
            {
                case s_BeforeReleaseVersionCommandId:
                    isResponsible = true;
                    updateUI.Enabled = true;
                    break;
            }

            return isResponsible;
        }

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            // Succeeded stays the result for unknown command IDs and for a BeforeReleaseVersion
            // run that finds nothing to compile, because neither case changes it.
            var commandResult = new CommandResult(CommandReturnCodes.Succeeded);

            switch (command.CommandID)
            {
                case s_BeforeReleaseVersionCommandId:
                    DoBeforeReleaseVersion(command, ref commandResult);
                    break;
            }

            return commandResult;
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            // The same undo behavior is returned for every command, whatever its ID.
            return TargetUndoBehavior.NeedsAlertDuringConfirm;
        }

        string ICommandTarget.CreateMacro(ICommand command)
        {
            // No macro supported for these commands
            return null;
        }

        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription,
                                           out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            switch (command.CommandID)
            {
                case s_BeforeReleaseVersionCommandId:
                    // Resource keys are looked up relative to this handler's type; any other
                    // command ID throws instead of leaving the out parameters unset.
                    simpleDescription = new MultiLanguageString("BeforeReleaseVersion_SimpleDescription", GetType());
                    detailedDescription = new MultiLanguageString("BeforeReleaseVersion_DetailedDescription", GetType());
                    tooltipText = new MultiLanguageString("BeforeReleaseVersion_TooltipText", GetType());
                    break;
                default:
                    throw new InvalidOperationException(string.Format("Unexpected command {0}", command.CommandID));
            }
        }

        #endregion    // ICommandTarget Members

        #region IServiceProvider Members

        object IServiceProvider.GetService(Type serviceType)
        {
            object result = null;
            // Only ICommandTarget is served, by this handler itself; every other service type
            // yields null.
            if (serviceType == typeof(ICommandTarget))
            {
                result = this;
            }
            return result;
        }

        #endregion    // IServiceProvider Members


        #region Command Execution Handlers

        private void DoBeforeReleaseVersion(ICommand command, ref CommandResult commandResult)
        {
            // Selected versions become their in-work project instances, and that list is then
            // widened with everything those instances depend on.
            var selectedInTestInstanceCoreObjects = GetSelectedInTestInstanceCoreObjects(command);
            var coreObjectsForCompile = GetCoreObjectsForCompileRecursively(selectedInTestInstanceCoreObjects);

            var coreObjectsForCompileCount = coreObjectsForCompile.Count;

            var success = true;
            // With nothing to compile, no feedback is cleared, no title is set and the Succeeded
            // result from Execute is kept.
            if (coreObjectsForCompileCount > 0)
            {
                // Messages are cleared in the compile output context, which may differ from the
                // default context whose title is set next.
                ConsistencyCheckHelper.CheckConsistency_ClearFeedbackMessages(CompileOutputViewFeedbackContext);

                // Set the feedback service title like compile
                if (FeedbackService != null && FeedbackService.DefaultContext != null)
                {
                    FeedbackService.DefaultContext.SetTitle("BL_LIBRARY_UTC_RELEASETYPE_TITLE", typeof(FeedbackBlocklogic));
                }
                try
                {
                    // DoCompile may replace the list through its ref argument with a larger
                    // dependency list found after compiling, and the preparation loop below walks
                    // that updated list.
                    success = DoCompile(ref coreObjectsForCompile);

                    if (success)
                    {
                        // Preparation stops at the first instance that fails, leaves the later
                        // instances unprepared, and the run then reports FinishedExternal.
                        foreach (var coreObject in coreObjectsForCompile)
                        {
                            var byCopyInstanceObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(coreObject);

                            // the version of the instances is updated, otherwise you have to upgrade the instances again after compiling
                            if (!((IConsistencyCheckable)byCopyInstanceObject).PrepareInstance(ConsistencyCheckMode.Consistency))
                            {
                                success = false;
                                break;
                            }
                        }
                    }

                    // If there are objects to process we need to end with true to be able to
                    // cancel the command data position. If this is not called the command can not be removed from commandProcessor.
                    commandResult = success ? new CommandResult(CommandReturnCodes.Finished) :
                                              new CommandResult(CommandReturnCodes.FinishedExternal);

                }
                catch (UserException ex)
                {
                    // A UserException from compiling or preparing marks the command finished
                    // externally and attaches the exception; other exception types are not caught
                    // here.
                    commandResult.ReturnCode = CommandReturnCodes.FinishedExternal;
                    commandResult.Exception = ex;
                }
            }
        }

        /// <summary>
        /// Builds a duplicate-free list of in-work instances for the selected objects; objects that
        /// are not enabled version types, or versions not in work, add nothing, so the result may
        /// be empty.
        /// </summary>
        private List<ICoreObject> GetSelectedInTestInstanceCoreObjects(ICommand command)
        {
            var selectedInTestInstanceCoreObjects = new List<ICoreObject>();

            // Loop over all selected objects. For this command we expect Version objects.
            foreach (ICoreObject coreObject in command.CommandObjects)
            {
                if (LibraryTypeHelperFacade.EnabledVersionCoreObjectType(coreObject))
                {
                    var byCopyVersionObjectFromVersionCoreObject = IecplLibraryTypeHelper.GetByCopyVersionObjectFromVersionCoreObject(coreObject);

                    //Evaluate for In-Work, do no further checks, since this could be performed when loading a project and this would increase the load time
                    if (byCopyVersionObjectFromVersionCoreObject.IsInWork())
                    {
                        // Single expects exactly one in-work instance of this version in the
                        // project; none or several make it throw InvalidOperationException.
                        var instanceObjectInWork = byCopyVersionObjectFromVersionCoreObject.GetInstancesInProject().Cast<IByCopyInstanceObject>()
                                                                                            .Single(instanceInProject => instanceInProject.IsInWork());

                        var inWorkCoreObject = instanceObjectInWork.CoreObject;
                        // The same in-work instance is added only once, even when several selected
                        // objects lead to it.
                        if (!selectedInTestInstanceCoreObjects.Contains(inWorkCoreObject))
                        {
                            selectedInTestInstanceCoreObjects.Add(inWorkCoreObject);
                        }
                    }
                }
            }

            return selectedInTestInstanceCoreObjects;
        }

        /// <summary>
        /// Collects the core objects in list and their dependent ones recursively.
        /// </summary>
        private List<ICoreObject> GetCoreObjectsForCompileRecursively(List<ICoreObject> coreObjects)
        {
            // Example: inputs [A, B], where A needs C and B needs C and D, give [C, A] after A;
            // then the Union of [C, D] with [C, A] plus B gives [C, D, A, B].
            var instancesForCompile = new List<ICoreObject>();
            foreach (var coreObject in coreObjects)
            {
                // An input that was already collected as a dependency of an earlier input is
                // skipped, so its own dependencies are not looked up again here.
                if (!instancesForCompile.Contains(coreObject))
                {
                    // Union keeps this object's dependencies first, then only the entries of the
                    // earlier list that are not already present, so no object appears twice from
                    // this step.
                    instancesForCompile = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(coreObject)
                        .GetDependenciesRecursiveDistinct().OfType<IByCopyInstanceObject>()
                        .Select(dependentByCopyInstanceObject => dependentByCopyInstanceObject.CoreObject)
                        .Distinct().Union(instancesForCompile).ToList();
                    // The object itself is appended after the list built from its dependencies.
                    instancesForCompile.Add(coreObject);
                }
            }
            return instancesForCompile;
        }

        /// <summary>
        /// Compiles the objects and, only if that succeeds, refreshes each instance's dependency
        /// cache and rebuilds the dependency list, which reaches the caller through the ref
        /// parameter. Example: compiling [C, A] may reveal a new dependency E, giving three objects
        /// instead of two, so the grown list is compiled once more; when the count does not grow,
        /// the first result stands.
        /// </summary>
        private bool DoCompile(ref List<ICoreObject> coreObjects)
        {
            var coreObjectCountFirstCheck = coreObjects.Count;
            var result = ConsistencyCheckHelper.CheckConsistency_Compile(coreObjects, CommandProcessor, CompileViewLogic,
                                                                         CompileOutputViewFeedbackContext, FeedbackService);

            if (result)
            {
                foreach (var coreObject in coreObjects)
                {
                    // Clears the dependency cache after compilation to ensure it is up-to-date.
                    var byCopyInstance = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(coreObject);
                    byCopyInstance.GetDependencyProvider().RefreshCacheIfActive();
                }

                // Rebuilt after the caches are refreshed; at most one extra compile follows, even
                // if that compile would reveal further dependencies.
                coreObjects = GetCoreObjectsForCompileRecursively(coreObjects);
                var coreObjectCountSecondCheck = coreObjects.Count();
                if (coreObjectCountSecondCheck > coreObjectCountFirstCheck)
                {
                    result = ConsistencyCheckHelper.CheckConsistency_Compile(coreObjects, CommandProcessor, CompileViewLogic,
                                                                             CompileOutputViewFeedbackContext, FeedbackService);
                }
            }

            // A false result from either compile is returned; once the first compile succeeds, the
            // caller's list is the rebuilt one whatever the outcome.
            return result;
        }

        #endregion
    }
}
