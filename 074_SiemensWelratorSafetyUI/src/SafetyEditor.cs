using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Resources;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.SearchReplace.UI.Navigation;
using Siemens.Automation.Umac.UI.EditorReadonlySupport;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Common.FailsafeBlockTable;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;
using Siemens.Welrator.Safety.UI.AccessControl.UMAC;
using Siemens.Welrator.Safety.UI.CommandTarget.CommandEvaluator;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Component for editing the selected failsafe blocks in TIA.
    /// </summary>
    internal class SafetyEditor : AbstractDlc, ICommandTarget, ISafetyEditor
    {
        /// <summary>
        /// The cache of the opened editor frames.
        /// </summary>
        private readonly IFrameCache m_FrameCache;

        #region Properties

        /// <summary>
        /// Gets the protection dialog manager
        /// </summary>
        private IProtectionDialogManager ProtectionDialogManager
        {
            get
            {
                return Resolve<IProtectionDialogManager>();
            }
        }

        /// <summary>
        /// Gets the failsafe license service
        /// </summary>
        private IFailsafeLicenseService FailsafeLicenseService
        {
            get
            {
                return Resolve<IFailsafeLicenseService>();
            }
        }


        /// <summary>
        /// Gets the failsafe access control
        /// </summary>
        private IFailsafeAccessControl FailsafeAccessControl
        {
            get
            {
                return Resolve<IFailsafeAccessControl>();
            }
        }

        /// <summary>
        /// Gets the release management service
        /// </summary>
        private IFailsafeReleaseManagementService ReleaseManagementService
        {
            get
            {
                return Resolve<IFailsafeReleaseManagementService>();
            }
        }

        /// <summary>
        /// The feedback service
        /// </summary>
        private IFeedbackService FeedbackService
        {
            get
            {
                return Resolve<IFeedbackService>();
            }
        }

        /// <summary>
        /// Get the compile notification service
        /// </summary>
        private ICompileNotificationService CompileNotificationService => m_CompileNotificationService ?? (m_CompileNotificationService = Resolve<ICompileNotificationService>());
        private ICompileNotificationService m_CompileNotificationService = null;

        /// <summary>
        /// Get the <see cref="ILoadServiceNotifications"/>.
        /// </summary>
        private ILoadServiceNotifications LoadServiceNotifications => m_LoadServiceNotifications ?? (m_LoadServiceNotifications = Resolve<ILoadServiceNotifications>());
        private ILoadServiceNotifications m_LoadServiceNotifications = null;

        /// <summary>
        /// The <see cref="IFOnlineDlc"/>
        /// </summary>
        private IFOnlineDlc FOnlineDlc => m_FOnlineDlc ?? (m_FOnlineDlc = Resolve<IFOnlineDlc>());
        private IFOnlineDlc m_FOnlineDlc = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyEditor" /> class.
        /// </summary>
        private SafetyEditor()
        {
            m_FrameCache = new FrameCache();
        }
        #endregion

        #region ICommandTarget Members

        /// <summary>
        /// Always returns null.
        /// </summary>
        /// <param name="command">The command</param>
        /// <returns>Allways null</returns>
        public string CreateMacro(ICommand command)
        {
            return null;
        }

        /// <summary>
        /// Executes a command for the <see cref="SafetyEditor"/>
        /// </summary>
        /// <param name="command">The command to execute</param>
        /// <returns>
        /// The result of the command execution.
        /// </returns>
        /// <exception cref="ArgumentNullException">Occurs when the given command is null.</exception>
        public CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            CommandResult commandResult = new CommandResult(CommandReturnCodes.Ok);
            // A command without a usable, non-deleted failsafe info object whose target is a CPU
            // is answered with Ok and does nothing. The product check below relies on that same
            // extraction, so it must come after this one.
            if (!HasValidFPlcObject(command))
            {
                return commandResult;
            }

            // If the required products are missing, feedback is shown and the command is refused.
            // None of the command branches below run.
            if (!CheckIfRequiredProductsAreInstalled(command))
            {
                ShowUninstalledProductsInFeedback(command);
                return new CommandResult(CommandReturnCodes.Refuse);
            }

            // Only the open commands check the connection first. An untrusted online connection
            // leaves the result Ok and opens nothing, so the caller sees no refusal.
            if (command.CommandID == "S7FP.OpenSAE" || command.CommandID == "Application.EditObject")
            {
                if (IsConnectionTrusted(command))
                {
                    commandResult = OpenEditor(command, FailsafeLeaf.Default);
                }
            }
            else if (command.CommandID == "S7FP.LogingProcess")
            {
                commandResult = UpdateAccessRight(command);
            }
            else if (command.CommandID == "S7FP.GoToProtection")
            {
                commandResult = OpenEditor(command, FailsafeLeaf.FailsafeCpuProtection);
            }
            else if (command.CommandID == "Application.SearchReplace.NavigateToSearchHit")
            {
                ICommandEvaluator evaluator = Resolve<ICommandEvaluatorFactory>().CreateOpenSaeFromGlobalSearchEvaluator(command);
                // Navigating from a search hit opens the editor only when the evaluator allows it.
                // Otherwise the result stays Ok.
                if (evaluator.IsValidToExecute)
                {
                    NavigateToSearchHitCommandData commandData = NavigateToSearchHitCommandData.Parse(command);
                    IBrowsable browsableObjectToBeSelected = commandData.MatchedDocumentBrowsablePath.Last();
                    if (browsableObjectToBeSelected is ICoreObject)
                    {
                        // The search hit's last browsable path element replaces all command
                        // objects, so the editor opens on the matched object rather than on the
                        // original selection. If it is not an ICoreObject, the original command
                        // objects are kept.
                        command.CommandObjects.Clear();
                        command.CommandObjects.Insert(0, browsableObjectToBeSelected as ICoreObject);
                    }
                    commandResult = OpenEditor(command, FailsafeLeaf.Default);
                }
            }

            return commandResult;
        }

        /// <summary>
        /// Creates the description.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescription">The simple description.</param>
        /// <param name="detailedDescription">The detailed description.</param>
        /// <param name="tooltipText">The tooltip text.</param>
        public void GetDescription(
            ICommand command,
            out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription,
            out MultiLanguageString tooltipText)
        {
            detailedDescription = new MultiLanguageString(string.Empty);
            simpleDescription = new MultiLanguageString(string.Empty);
            tooltipText = new MultiLanguageString(string.Empty);
        }

        /// <summary>
        /// Gets the undo behavior of the command.
        /// </summary>
        /// <param name="command">The command</param>
        /// <returns>The undo behavior of the command.</returns>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.FullUndo;
        }

        /// <summary>
        /// Determines whether the implementor is responsible for the given command.
        /// </summary>
        /// <param name="command">The given command to check.</param>
        /// <returns>
        ///   <c>true</c> if the implementor is responsible for the given command; otherwise, <c>false</c>.
        /// </returns>
        public bool IsResponsible(ICommand command)
        {
            bool returnValue = false;

            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (command.CommandID == "S7FP.OpenSAE"
                || command.CommandID == "Application.EditObject"
                || command.CommandID == "S7FP.LogingProcess"
                || command.CommandID == "S7FP.GoToProtection"
                || command.CommandID == "Application.SearchReplace.NavigateToSearchHit")
            {
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Sets visibility of the command.
        /// </summary>
        /// <param name="command">The command to change visibility for.</param>
        /// <param name="updateUI">The visibility flag.</param>
        /// <returns>True or false command was found and updated.</returns>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            switch (command.CommandID)
            {
                case "Application.EditObject":
                case "Application.SearchReplace.NavigateToSearchHit":
                    updateUI.Enabled = true;
                    updateUI.Visible = true;
                    return true;
                case "S7FP.GoToProtection":
                    // Hidden when the project is UMAC protected or when no failsafe info object
                    // can be extracted.
                    if (IsProjectUmacProtected(command))
                    {
                        return false;
                    }

                    updateUI.Enabled = true;
                    updateUI.Visible = true;
                    return true;
                case "S7FP.LogingProcess":
                    // This can return null. IsProjectUmacProtected treats a null object as
                    // protected and returns false first, so GetTarget below is never called on
                    // null.
                    ICoreObject failsafeInfoObject = ExtractOfflineFailsafeInfoObject(command);
                    if (IsProjectUmacProtected(command, failsafeInfoObject))
                    {
                        return false;
                    }

                    // A transient object always shows a disabled login entry, whatever its login
                    // state.
                    if (BusinessLogicHelper.IsTransient(failsafeInfoObject.GetTarget()))
                    {
                        updateUI.Text = new MultiLanguageString("MenuLogin", typeof(Resources.Global));
                        updateUI.Icon = Siemens.Automation.UI.Dpi.DpiAwarenessHelper.GetIconFromImageResource(new Icon(Siemens.Welrator.Safety.UI.Resources.Global.ICO_UNLOCK, 16, 16));
                        updateUI.Visible = true;
                        updateUI.Enabled = false;
                        return true;
                    }

                    var loginAccessRight = FailsafeAccessControl.GetLoginState(failsafeInfoObject.GetTarget());
                    // AccessRight.None means the user is logged in, so the entry offers logout.
                    if (loginAccessRight == AccessRight.None)
                    {
                        updateUI.Text = new MultiLanguageString("MenuLogout", typeof(Resources.Global));
                        updateUI.Icon = Siemens.Automation.UI.Dpi.DpiAwarenessHelper.GetIconFromImageResource(new Icon(Siemens.Welrator.Safety.UI.Resources.Global.ICO_LOCK, 16, 16));
                        updateUI.Visible = true;
                        updateUI.Enabled = true;
                    }
                    else
                    {
                        updateUI.Text = new MultiLanguageString("MenuLogin", typeof(Resources.Global));
                        updateUI.Icon = Siemens.Automation.UI.Dpi.DpiAwarenessHelper.GetIconFromImageResource(new Icon(global::Siemens.Welrator.Safety.UI.Resources.Global.ICO_UNLOCK, 16, 16));
                        updateUI.Visible = true;
                        // Only AccessForbidden enables login. ProjectProtection disables it. Any
                        // other value leaves Enabled as it was.
                        if (loginAccessRight == AccessRight.AccessForbidden)
                        {
                            updateUI.Enabled = true;
                        }
                        else if (loginAccessRight == AccessRight.ProjectProtection)
                        {
                            updateUI.Enabled = false;
                        }
                    }

                    return true;
            }

            // Commands not listed in the switch are not handled here, and the UI is left
            // untouched.
            return false;
        }

        #endregion

        /// <summary>
        /// Closes the view to the given failsafe CPU.
        /// </summary>
        /// <param name="fCpu">The failsafe CPU to close the view to.</param>
        public void CloseView(IFCpu fCpu)
        {
            ICoreObject coreObject = fCpu.ExtractEncapsulatedCoreObject();
            IFrame frame;
            if (m_FrameCache.TryGetValue(coreObject.Id, out frame))
            {
                // The block table is removed before the frame is closed. The frame stays in the
                // frame cache. A CPU without a cached frame is ignored.
                Resolve<IFailsafeBlockTableFactory>().RemoveBlockTable(coreObject);
                frame.Close();
            }
        }

        #region AbstractDlc Overrides

        /// <summary>
        /// Post attach actions
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<IFailsafeData>(Dlcs.Failsafe);
            Register<IFeedbackService>(Dlcs.FeedbackService);
            Register<IViewManager>(Dlcs.ViewManager);
            Register<ICompileNotificationService>(Dlcs.CompileNotificationService);
            Register<IProtectionDialogManager>(Dlcs.ProtectionDialogManager);
            Register<IFailsafeLicenseService>(Dlcs.FailsafeLicenseService);
            Register<IFailsafeAccessControl>(Dlcs.FailsafeAccessControl);
            Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);
            Register<ICommandEvaluatorFactory, CommandEvaluatorFactory>();
            Register<ILoadServiceNotifications>(Dlcs.FailsafeLoadService);
            Register<IFailsafeBlockTableFactory>(Dlcs.FailsafeBlockTableFactory);
            Register<ISafetyUmacUI>(Dlcs.SafetyUmacUIServiceDlc);
            Register<IEditorBannerManager>(Dlcs.EditorBannerManager);

            // The event handlers need CompileNotificationService and LoadServiceNotifications,
            // which are resolved lazily and cached, so those services must be registered before
            // this call.
            RegisterSaeModifiyMassOperationStartedEvents();

            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
        }

        protected override void OnPreDetach()
        {
            // The handlers are removed here so the event sources do not keep calling
            // CloseSaeIfOpen on a detached component.
            UnregisterSaeModifiyMassOperationStartedEvents();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the ISafetyView instance for a given downloadSourceObject.
        /// </summary>
        /// <param name="targetChildCoreObject">A target CoreObject (PLC child object) that is used to find the related ISafetyView.</param>
        /// <returns>A  safety view.</returns>
        public ISafetyView GetSafetyView(ICoreObject targetChildCoreObject)
        {
            // The indexer is keyed by the CPU target's Id. The caller must pass a child of a CPU
            // whose editor is already cached.
            return GetSafetyView(m_FrameCache[targetChildCoreObject.GetTarget().Id]);
        }

        /// <summary>
        /// Gets the EditorState of the ISafetyView instance for the given downloadSourceObject.
        /// </summary>
        /// <param name="targetChildCoreObject">A target CoreObject (PLC child object) that is used to find the related ISafetyView.</param>
        /// <returns>The EditorState of the ISafetyView.</returns>
        public EditorState GetEditorState(ICoreObject targetChildCoreObject)
        {
            var frame = m_FrameCache[targetChildCoreObject.GetTarget().Id];
            return GetEditorState(frame);
        }

        /// <summary>
        /// Gets the failsafe info object from the command arguments.
        /// </summary>
        /// <param name="command">The command where the failsafe info object should be extracted.</param>
        /// <returns>The failsafe info object of the command or null if there is no such object.</returns>
        public ICoreObject ExtractOfflineFailsafeInfoObject(ICommand command)
        {
            ICoreObject failsafeObject = null;
            if (command?.CommandObjects != null && command.CommandObjects.Count > 0)
            {
                var commandCoreObject = command.CommandObjects[0] as BrowsableSelection;
                if (commandCoreObject != null)
                {
                    var commandObject = commandCoreObject.SelectedObject as ICoreObject;
                    if (commandObject != null)
                    {
                        // For a BrowsableSelection, only the failsafe info object is returned. It
                        // is null when the selected object is not an ICoreObject or has no
                        // failsafe info.
                        failsafeObject = BusinessLogicHelper.GetFailsafeInfoCore(commandObject.GetTarget(), Resolve<IFailsafeObjectFactory>());
                    }
                }
                else if (command.CommandObjects[0] is ICoreObject)
                {
                    var commandCoreObjectObject = (ICoreObject)command.CommandObjects[0];
                    failsafeObject = BusinessLogicHelper.GetFailsafeInfoCore(commandCoreObjectObject.GetTarget(), Resolve<IFailsafeObjectFactory>());
                    if (commandCoreObjectObject != null && failsafeObject == null)
                    {
                        // When a core object has no failsafe info, the object itself is returned
                        // instead of null. Callers then treat it as the failsafe info object.
                        failsafeObject = commandCoreObjectObject;
                    }
                }
            }

            return failsafeObject;
        }
        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Gets the failsafe information for previously opened editor of <paramref name="failsafeInfoObject"/>.
        /// If no editor has been opened yet, a new editor will be opened.
        /// </summary>
        /// <param name="command">The command triggered this method.</param>
        /// <param name="failsafeInfoObject">The failsafe information CoreObject instance to look up for an editor.</param>
        /// <param name="leafEntry">The entry point leaf</param>
        /// <param name="runtimegroupInfo">The <see cref="IFRuntimegroup"/>.</param>
        /// <param name="blockFilter">The <see cref="IFailsafeBlockTableFilter"/>.</param>
        /// <returns>The failsafe information CoreObject instance of the current SafetyEditor instance.</returns>
        private CommandResult GetOrCreateEditorFrame(ICommand command, ICoreObject failsafeInfoObject, FailsafeLeaf leafEntry, IFRuntimegroup runtimegroupInfo, IFailsafeBlockTableFilter blockFilter)
        {
            ICoreObject cpuCoreObject = failsafeInfoObject.GetTarget();

            CommandResult commandReturnValue = new CommandResult(CommandReturnCodes.Ok);
            IFrame editorFrame = null;

            // The cache is keyed by the CPU target Id, so there is at most one editor per CPU.
            // Every object below one CPU reuses the same frame.
            if (!m_FrameCache.ContainsKey(cpuCoreObject.Id))
            {
                editorFrame = OpenEditor(command, failsafeInfoObject, cpuCoreObject, leafEntry == FailsafeLeaf.Default, blockFilter);
                // The frame is cached only when OpenEditor returned one. It returns null when no
                // frame group could be created.
                if (editorFrame != null)
                {
                    m_FrameCache.ManifestFrame(cpuCoreObject.Id, editorFrame);
                    // Refuse is returned after an editor has been opened or navigated. Ok is
                    // returned only when an already cached editor is just activated on the default
                    // or CPU leaf.
                    commandReturnValue = new CommandResult(CommandReturnCodes.Refuse);
                    var view = GetSafetyView(editorFrame);
                    // A fresh view gets its initial leaf through the session state, with both
                    // splitter values set to 190. Default is mapped to the CPU leaf. A restored
                    // session instead gets the leaf selected and the filter applied directly.
                    if (!view.SessionHasBeenRestored)
                    {
                        view.RestoreSelectedLeaf = true;
                        if (leafEntry == FailsafeLeaf.Default)
                        {
                            leafEntry = FailsafeLeaf.FailsafeCpu;
                        }

                        var sessionObject = new SafetyViewSessionObject(leafEntry, 190, 190, SplitterState.None, runtimegroupInfo);
                        view.UpdateSessionState(sessionObject);
                    }
                    else
                    {
                        SelectLeaf(editorFrame, leafEntry, runtimegroupInfo);
                        view.ApplyBlockFilter(blockFilter);
                    }
                }
            }
            else
            {
                editorFrame = m_FrameCache[cpuCoreObject.Id];
                editorFrame.Activate(true);

                // An existing editor keeps its current selection for Default and FailsafeCpu. Only
                // other leaves cause navigation and a filter change.
                if (leafEntry != FailsafeLeaf.Default && leafEntry != FailsafeLeaf.FailsafeCpu)
                {
                    commandReturnValue = new CommandResult(CommandReturnCodes.Refuse);
                    SelectLeaf(m_FrameCache[cpuCoreObject.Id], leafEntry, runtimegroupInfo);
                    // The filter is applied through the view looked up from the failsafe info
                    // object's target, which is the same cached frame as above.
                    GetSafetyView(failsafeInfoObject).ApplyBlockFilter(blockFilter);
                }
            }

            return commandReturnValue;
        }

        private bool CheckForSupportedBlock(ICoreObject selectedCoreObject, out IFBlock fBlock)
        {
            fBlock = FailsafeObjectFactory.Create<IFBlock>(selectedCoreObject);
            // Opening from a block is supported only for a block flagged IsFob that has failsafe
            // intent, on a failsafe-capable CPU whose type IsPlus. All four conditions must hold.
            bool supportedBlockIsSelected = fBlock.IsFob &&
                    fBlock.Cpu.CpuInformation.IsFailsafeCapable &&
                        fBlock.Cpu.TypeInformation.IsPlus && fBlock.HasFailsafeIntent;
            return supportedBlockIsSelected;
        }

        private bool EditorStartsForBlock(ICoreObject coreObject)
        {
            return coreObject.GetObjectType().IsTypeOf(typeof(Siemens.Welrator.Lang.Model.Blocks.CodeBlockData));
        }

        /// <summary>
        /// Opens the editor for the given command and leaf entry.
        /// </summary>
        /// <param name="command">The command which contains the <see cref="ICoreObject"/>s.</param>
        /// <param name="leafEntry">The leaf entry of the <see cref="ILeaf"/>.</param>
        /// <returns>The <see cref="CommandResult"/>.</returns>
        private CommandResult OpenEditor(ICommand command, FailsafeLeaf leafEntry)
        {
            CommandResult commandResult = new CommandResult(CommandReturnCodes.Ok);

            var selectedCoreObject = (ICoreObject)command.CommandObjects[0];
            // The card reader scope is rejected with a message box and the result stays Ok, so the
            // caller sees no failure.
            if (IsInCardReaderScope(selectedCoreObject))
            {
                ShowMessageBoxForNotSupportedSAEScope();

                return commandResult;
            }

            IFRuntimegroup rtgInfo = null;

            if (EditorStartsForBlock(selectedCoreObject))
            {
                IFBlock fBlock;
                if (!CheckForSupportedBlock(selectedCoreObject, out fBlock))
                {
                    ShowMessageBoxForNotSupportedBlock(fBlock);

                    return commandResult;
                }

                // Opening from a code block always forces the runtime group leaf. Command
                // arguments and a RuntimegroupInfo selection below can still override it.
                leafEntry = FailsafeLeaf.FailsafeRuntimeGroup;
                rtgInfo = GetFobRuntimegroupInfoRuntimegroupInfo(selectedCoreObject);
            }

            var controllerTarget = selectedCoreObject.GetTarget();

            var licenseResult = FailsafeLicenseService.GrantLicense(controllerTarget);

            // Only InvalidLicense and Aborted stop the open. Every other licensing result
            // continues.
            if (licenseResult == LicensingResult.InvalidLicense || licenseResult == LicensingResult.Aborted)
            {
                commandResult.ReturnCode = CommandReturnCodes.NotAvailable;
                return commandResult;
            }

            ICoreObject failsafeInfoObject = ExtractOfflineFailsafeInfoObject(command);

            // The wait cursor set here is not reset when one of the following exceptions is
            // thrown.
            Cursor.Current = Cursors.WaitCursor;

            if (failsafeInfoObject == null)
            {
                throw new InvalidOperationException("There is no failsafe info object given.");
            }

            // An explicit leaf argument overrides both the leaf passed in and the block-derived
            // leaf. A RuntimeGroup leaf requires the RuntimegroupInfoObject key. A value that is
            // not an ICoreObject leaves rtgInfo as it was.
            if (BusinessLogicHelper.ContainsKey(command.Arguments, Constant.Editor.FailsafeLeaf))
            {
                leafEntry = ExtractFailsafeLeafArgument(command);
                if (leafEntry == FailsafeLeaf.FailsafeRuntimeGroup)
                {
                    if (!BusinessLogicHelper.ContainsKey(command.Arguments, "RuntimegroupInfoObject"))
                    {
                        throw new InvalidOperationException("The failsafe leaf is of type RuntimeGroup, but no RuntimegroupInfo object is found in arguments collection.");
                    }

                    var cmdRtgInfoObject = command.Arguments["RuntimegroupInfoObject"] as ICoreObject;
                    if (cmdRtgInfoObject != null)
                    {
                        rtgInfo = FailsafeObjectFactory.Create<IFRuntimegroup>(cmdRtgInfoObject);
                    }
                }
            }

            // Selecting a RuntimegroupInfo object directly wins over any leaf argument.
            if (selectedCoreObject.IsTypeOf(typeof(RuntimegroupInfo)))
            {
                rtgInfo = FailsafeObjectFactory.Create<IFRuntimegroup>(selectedCoreObject);
                leafEntry = FailsafeLeaf.FailsafeRuntimeGroup;
            }

            IFailsafeBlockTableFilter blockFilter;
            // A Filter argument of the wrong type throws. When there is no Filter argument, the
            // default filter shows unused blocks.
            if (BusinessLogicHelper.ContainsKey(command.Arguments, "Filter"))
            {
                blockFilter = command.Arguments["Filter"] as IFailsafeBlockTableFilter;
                if (blockFilter == null)
                {
                    throw new InvalidOperationException("The given filter object is not of type IFailsafeBlockTableFilter!");
                }
            }
            else
            {
                blockFilter = new FailsafeBlockTableFilter
                {
                    NotUsedBlocks = FailsafeBlockTableFilterUsedUnused.Show
                };
            }

            commandResult = GetOrCreateEditorFrame(command, failsafeInfoObject, leafEntry, rtgInfo, blockFilter);

            // This looks up the cache by the controller Id. Nothing is shown when
            // GetOrCreateEditorFrame cached no frame for that CPU.
            ShowMissingFunctionRightsBannerIfNeeded(controllerTarget);

            Cursor.Current = Cursors.Default;

            return commandResult;
        }

        /// <summary>
        /// Shows the missing function rights banner if needed.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <exception cref="System.ArgumentNullException">controllerTarget</exception>
        private void ShowMissingFunctionRightsBannerIfNeeded(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            // Life list and card reader scopes never change the read-only banner.
            if (IsInScopeOfLifeListOrCardReader(controllerTarget))
            {
                return;
            }

            IFrame frame;
            if (!m_FrameCache.TryGetValue(controllerTarget.Id, out frame))
            {
                return;
            }

            IEditorFrame editorFrame = ((IServiceProvider)frame).GetService(typeof(IEditorFrame)) as IEditorFrame;
            if (Resolve<ISafetyUmacUI>().IsUmacReadOnlyActive)
            {
                Resolve<IEditorBannerManager>().ActivateReadonlyBanner(editorFrame, new string[] { "SAFETY_MODIFY_PLC_PROGRAM" });
            }
            else
            {
                Resolve<IEditorBannerManager>().DeactivateReadonlyBanner(editorFrame);
            }
        }

        /// <summary>
        /// Shows the message box for not supported block.
        /// </summary>
        /// <param name="fBlock">The wrong block.</param>
        private void ShowMessageBoxForNotSupportedBlock(IFBlock fBlock)
        {
            var messageCellParameters = new MessageCellParameters(null, fBlock.Name);
            ShowNotSupportedMessageBox(messageCellParameters, "BlockNotSupportedOnPlc");
        }

        /// <summary>
        /// Shows the message box for not supported SAE in scope.
        /// </summary>
        private void ShowMessageBoxForNotSupportedSAEScope()
        {
            var messageCellParameters = new MessageCellParameters(null);
            ShowNotSupportedMessageBox(messageCellParameters, "CanNotOpenSaeInCardReaderScope");
        }

        /// <summary>
        /// Shows the not supported message box.
        /// </summary>
        /// <param name="messageCellParameters">The message cell parameters.</param>
        /// <param name="messageId">The message identifier.</param>
        private void ShowNotSupportedMessageBox(MessageCellParameters messageCellParameters, string messageId)
        {
            FeedbackService.DefaultContext.TitleMultiLanguageString = new MultiLanguageString("MsgNotSupported", typeof(Resources.Global));
            FeedbackService.DefaultContext.Log("FeedbackFailsafeUI",
                                                messageId,
                                                DisplayStrategy.MessageBox,
                                                messageCellParameters);
        }

        /// <summary>
        /// Indicates if the SAE was open from card reader context.
        /// </summary>
        private bool IsInCardReaderScope(ICoreObject selectedCoreObject)
        {
           return IecplUtilities.IsScopeCardReader(selectedCoreObject);
        }

        private bool IsInScopeOfLifeListOrCardReader(ICoreObject controllerTarget)
        {
            return IecplUtilities.IsScopeCardReader(controllerTarget) || IecplUtilities.IsScopeLifeList(controllerTarget);
        }

        /// <summary>
        /// Extracts the failsafe leaf argument from the command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>The failsafe leaf from command arguments.</returns>
        private FailsafeLeaf ExtractFailsafeLeafArgument(ICommand command)
        {
            FailsafeLeaf failsafeLeaf = FailsafeLeaf.Default;
            if (BusinessLogicHelper.ContainsKey(command.Arguments, Constant.Editor.FailsafeLeaf))
            {
                object leafValue = command.Arguments[Constant.Editor.FailsafeLeaf];
                // A string leaf is parsed by enum name. An unparsable string or an unexpected type
                // silently falls back to Default.
                if (leafValue is FailsafeLeaf)
                {
                    failsafeLeaf = (FailsafeLeaf)leafValue;
                }
                else if (leafValue is string)
                {
                    FailsafeLeaf failsafeLeafResult;
                    if (Enum.TryParse<FailsafeLeaf>((string)leafValue, out failsafeLeafResult))
                    {
                        failsafeLeaf = failsafeLeafResult;
                    }
                }
            }

            return failsafeLeaf;
        }

        /// <summary>
        /// Opens the editor for the editor object.
        /// </summary>
        /// <param name="command">The command if called from a command context otherwise null.</param>
        /// <param name="failsafeObject">The downloadSourceObject to open the editor for.</param>
        /// <param name="controllerTarget">The CPU target.</param>
        /// <param name="restoreSelectedLeaf">Should the editor restore the previous selected leaf.</param>
        /// <param name="blockFilter">The <see cref="IFailsafeBlockTableFilter"/>.</param>
        private IFrame OpenEditor(ICommand command, ICoreObject failsafeObject, ICoreObject controllerTarget, bool restoreSelectedLeaf, IFailsafeBlockTableFilter blockFilter)
        {
            IFrame editorFrameRef = null;
            var viewPayload = new SafetyViewPayload(failsafeObject, restoreSelectedLeaf, blockFilter);

            // BeginInit and EndInit bracket the show and the undo registration. A null frame group
            // opens no editor and returns a null frame.
            var editorFrameGroup = Resolve<IViewManager>().GetViewManagerForOnlineReadonlyAwareEditorsV14Hack().CreateEditorFrameGroup();
            if (editorFrameGroup != null)
            {
                editorFrameGroup.BeginInit();

                Cursor.Current = Cursors.WaitCursor;
                editorFrameRef = editorFrameGroup.Show("Siemens.Welrator.Safety.UI.SafetyView", viewPayload);
                editorFrameRef.Activate(true);
                Cursor.Current = Cursors.Default;

                // Transient objects get no undo registration.
                if (!BusinessLogicHelper.IsTransient(failsafeObject))
                {
                    var arguments = new Dictionary<string, string>();
                    // This copies the non-null arguments to strings, and a later duplicate key
                    // replaces an earlier one. The resulting dictionary is not used by
                    // RegisterUndoSupport, which receives an empty one.
                    for (int i = 0; i < command.Arguments.AllValues.Length; i++)
                    {
                        if (command.Arguments.AllValues.GetValue(i) != null)
                        {
                            if (arguments.ContainsKey(command.Arguments.AllKeys[i]))
                            {
                                arguments.Remove(command.Arguments.AllKeys[i]);
                            }

                            arguments.Add(command.Arguments.AllKeys[i], command.Arguments.AllValues.GetValue(i).ToString());
                        }
                    }

                    editorFrameGroup.RegisterUndoSupport(
                        failsafeObject.GetObjectReference(),
                        new MultiLanguageString("UndoCaption", typeof(SafetyView), FailsafeObjectFactory.Create<ICpuBase>(controllerTarget).Name),
                        "S7FP.OpenSAE",
                        new System.Collections.ArrayList() { failsafeObject },
                        new System.Collections.Generic.Dictionary<string, string>());
                }

                editorFrameGroup.EndInit();
            }

            return editorFrameRef;
        }

        /// <summary>
        /// Selects the failsafe leaf given by editorFrame
        /// </summary>
        /// <param name="frame">The frame that represent an editor window.</param>
        /// <param name="leafEntry">The failsafe leaf that should be selected.</param>
        /// <param name="runtimegroupInfo">The <see cref="IFRuntimegroup"/> object.</param>
        private void SelectLeaf(IFrame frame, FailsafeLeaf leafEntry, IFRuntimegroup runtimegroupInfo)
        {
            var view = GetSafetyView(frame);
            if (view == null)
            {
                return;
            }

            if (leafEntry != FailsafeLeaf.FailsafeRuntimeGroup)
            {
                view.SelectCommonLeaf(leafEntry);
            }
            else
            {
                // The runtime group leaf is selected by group. Every other leaf is selected
                // through SelectCommonLeaf.
                SelectLeaf(frame, runtimegroupInfo);
            }
        }

        /// <summary>
        /// Gets the current <see cref="EditorState"/> used in the mode of the Safety-Editor.
        /// </summary>
        /// <param name="frame">The Editor-Frame</param>
        /// <returns>The current mode of the Safety-Editor.</returns>
        /// <exception cref="InvalidOperationException">Occurs if there was not found a SafetyView
        /// to the given frame.</exception>
        private EditorState GetEditorState(IFrame frame)
        {
            var view = GetSafetyView(frame);
            if (view == null)
            {
                throw new InvalidOperationException("There was no safety view found to the given IFrame instance.");
            }

            return view.EditorState;
        }

        /// <summary>
        /// Select a specific leaf in the safety editor.
        /// </summary>
        /// <param name="frame">The frame from that should be selected the leaf.</param>
        /// <param name="runtimeGroup">The <see cref="IFRuntimegroup"/> of the leaf.</param>
        private void SelectLeaf(IFrame frame, IFRuntimegroup runtimeGroup)
        {
            var view = GetSafetyView(frame);
            if (view == null)
            {
                return;
            }

            view.SelectRuntimegroupLeaf(runtimeGroup);
        }

        /// <summary>
        /// Updates the access right of the safety editor view.
        /// </summary>
        /// <param name="command">The <see cref="ICommand"/>.</param>
        /// <returns>The result of the login/logout process.</returns>
        private CommandResult UpdateAccessRight(ICommand command)
        {
            var failsafeInfoObject = command.CommandObjects[0] as ICoreObject;
            if (failsafeInfoObject == null)
            {
                throw new InvalidOperationException("The command object doesn't contain a valid failsafe info object.");
            }

            var controllerTarget = failsafeInfoObject.GetTarget();
            var accessRightState = FailsafeAccessControl.GetLoginState(controllerTarget);

            bool result;
            if (accessRightState == AccessRight.AccessForbidden)
            {
                // Login is offered only when access is forbidden. The dialog's result is returned
                // as the command's value.
                result = ProtectionDialogManager.OpenLoginDialog(controllerTarget.Id, WorkingContext);
                return new CommandResult(CommandReturnCodes.Refuse, result);
            }

            if (accessRightState == AccessRight.None)
            {
                // None means logged in, so this command logs out by removing the authorization.
                ProtectionDialogManager.RemoveAuthorization(controllerTarget.Id);
                return new CommandResult(CommandReturnCodes.Refuse, true);
            }

            // For any other state, such as ProjectProtection, the command is refused without any
            // action.
            return new CommandResult(CommandReturnCodes.Refuse);
        }

        /// <summary>
        /// Gets the <see cref="ISafetyView"/>.
        /// </summary>
        /// <param name="frame">The <see cref="IFrame">frame</see>.</param>
        /// <returns></returns>
        private ISafetyView GetSafetyView(IFrame frame)
        {
            // A frame without controls yields null. Otherwise First throws if the editor contains
            // no view frame.
            if (frame != null
                && frame.FrameControl.Controls.Count > 0)
            {
                IEditorFrame innerFrame = ((IServiceProvider)frame).GetService(typeof(IEditorFrame)) as IEditorFrame;
                if (innerFrame != null)

                {
                    var safetyView = innerFrame.GetChildFrames<IEditorPageFrame>()
                                                .SelectMany(t => t.GetChildFramesRecursive<IViewFrame>())
                                                .First()
                                                .View as SafetyView;
                    return safetyView;
                }
            }

            return null;
        }

        /// <summary>
        /// Unregisters the handlers that close the safety editor when a compile,
        /// upload or download starts.
        /// </summary>
        private void UnregisterSaeModifiyMassOperationStartedEvents()
        {
            CompileNotificationService.CompileStarted -= CloseSaeIfOpen;
            LoadServiceNotifications.UploadServiceNotifications.OnSaeCloseLoadEventStarted -= CloseSaeIfOpen;
            LoadServiceNotifications.DownloadServiceNotifications.OnSaeCloseLoadEventStarted -= CloseSaeIfOpen;
        }

        /// <summary>
        /// Registers the handlers that close the safety editor when a compile,
        /// upload or download starts.
        /// </summary>
        private void RegisterSaeModifiyMassOperationStartedEvents()
        {
            CompileNotificationService.CompileStarted += CloseSaeIfOpen;
            LoadServiceNotifications.UploadServiceNotifications.OnSaeCloseLoadEventStarted += CloseSaeIfOpen;
            LoadServiceNotifications.DownloadServiceNotifications.OnSaeCloseLoadEventStarted += CloseSaeIfOpen;
        }

        /// <summary>
        /// Check and close safety editor
        /// Only close when target is same as SAE is opened
        /// </summary>
        private void CloseSaeIfOpen(object sender, EventArgs e)
        {
            IFCpu fCpu = (e as FailsafeCompileEventArgs)?.FCpu;
            // Compile events carry the CPU directly. Load events carry an offline target that must
            // convert to an IFCpu. Any other event argument throws.
            if (fCpu == null && (!(e is SaeCloseLoadEventArgs saeCloseLoadEventArgs) || !FailsafeObjectFactory.TryCreate(saeCloseLoadEventArgs.OfflineTarget, out fCpu)))
                throw new InvalidOperationException("No valid event passed");

            CloseView(fCpu);
        }

        /// <summary>
        /// Get rtg info from FOB object
        /// </summary>
        /// <param name="cmdObject">The selected command object</param>
        /// <returns>IFRuntimegroup or NULL if not found</returns>
        private IFRuntimegroup GetFobRuntimegroupInfoRuntimegroupInfo(ICoreObject cmdObject)
        {
            IFRuntimegroup rtgInfo = null;

            IFailsafeData data = Resolve<IFailsafeData>();
            if (data == null)
            {
                return null;
            }

            // With exactly one runtime group, it is taken without checking the block.
            IEnumerable<IFRuntimegroup> rtgInfos = data.GetRuntimegroupInfos(FailsafeObjectFactory.Create<IFCpu>(cmdObject.GetTarget()));
            if (rtgInfos.Any() == false)
            {
                return null;
            }

            if (rtgInfos.Count() == 1)
            {
                rtgInfo = rtgInfos.First();
            }
            else
            {
                // Find proper RTG info
                int rtgId = -1;
                IFBlock fObj = FailsafeObjectFactory.Create<IFBlock>(cmdObject);
                // The matching runtime group is the first one with a valid FOB whose safety main
                // caller is this block. Groups without a valid FOB are skipped.
                foreach (IFRuntimegroup rtg in fObj.FCpu.FailsafeProgram.Runtimegroups)
                {
                    if (rtg.HasValidFob == false)
                    {
                        continue;
                    }

                    if (rtg.MainBlocks.SafetyMainCaller.Equals(fObj))
                    {
                        rtgId = rtg.RuntimegroupID;
                        break;
                    }
                }

                // An ID of zero or below is treated as not found, so null is returned.
                if (rtgId <= 0)
                {
                    return null;
                }

                foreach (IFRuntimegroup rtgInfo1 in rtgInfos)
                {
                    if (rtgInfo1.RuntimegroupID == rtgId)
                    {
                        rtgInfo = rtgInfo1;
                        break;
                    }
                }
            }

            return rtgInfo;
        }

        /// <summary>
        /// Determines whether the command has a valid <see cref="IFCpu"/> object.
        /// </summary>
        /// <param name="command">The <see cref="ICommand"/>.</param>
        /// <returns>True if a valid object was found, or false otherwise.</returns>
        private bool HasValidFPlcObject(ICommand command)
        {
            ICoreObject controller;
            return TryExtractOfflineCpu(command, out controller);
        }

        /// <summary>
        /// Determines whether the required license packets are installed.
        /// </summary>
        /// <param name="command">The <see cref="ICommand"/>.</param>
        /// <returns>True if required license packets are installed, false otherwise.</returns>
        private bool CheckIfRequiredProductsAreInstalled(ICommand command)
        {
            ICoreObject controller;
            // The extraction runs again here, so a deleted or target-less object counts as not
            // installed.
            return TryExtractOfflineCpu(command, out controller) && ReleaseManagementService.AreProductsInstalled(controller);
        }

        /// <summary>
        /// Shows feedback when required license packets are not installed.
        /// </summary>
        /// <param name="command">The <see cref="ICommand"/>.</param>
        private void ShowUninstalledProductsInFeedback(ICommand command)
        {
            ICoreObject controller;
            if (TryExtractOfflineCpu(command, out controller))
            {
                ReleaseManagementService.ShowMissingProductFeedback(controller, MessageClass.Info);
            }
        }

        /// <summary>
        /// Tries to extract <see cref="ICoreObject"/> from the given <see cref="ICommand"/>.
        /// </summary>
        /// <param name="command">The <see cref="ICommand"/>.</param>
        /// <param name="coreObject">The extracted <see cref="ICoreObject"/> if any, or null otherwise.</param>
        /// <returns>True if extraction was successful, false otherwise.</returns>
        private bool TryExtractOfflineCpu(ICommand command, out ICoreObject coreObject)
        {
            coreObject = null;

            ICoreObject failsafeInfo;
            if (TryExtractOfflineFailsafeInfo(command, out failsafeInfo))
            {
                coreObject = failsafeInfo.GetTarget();
                return coreObject != null;
            }

            return false;
        }

        /// <summary>
        /// Tries to extract the failsafe info object from the given <see cref="ICommand"/>.
        /// </summary>
        /// <param name="command">The <see cref="ICommand"/>.</param>
        /// <param name="coreObject">The extracted <see cref="ICoreObject"/> if any, or null otherwise.</param>
        /// <returns>True if extraction was successful, false otherwise.</returns>
        private bool TryExtractOfflineFailsafeInfo(ICommand command, out ICoreObject coreObject)
        {
            coreObject = ExtractOfflineFailsafeInfoObject(command);
            // Deleted objects count as absent, even though ExtractOfflineFailsafeInfoObject
            // returned them.
            return coreObject != null && !coreObject.IsDeleted;
        }

        /// <summary>
        /// Verifies if the protection of the active project is listed.
        /// </summary>
        /// <param name="command">The <see cref="ICommand"/>.</param>
        /// <param name="failsafeCoreObject">Optional. The failsafe core object.</param>
        /// <returns>True if this is an UMAC protected project, false otherwise.</returns>
        private bool IsProjectUmacProtected(ICommand command, ICoreObject failsafeCoreObject = null)
        {
            if (failsafeCoreObject == null)
            {
                failsafeCoreObject = ExtractOfflineFailsafeInfoObject(command);
            }

            var safetyUmacUI = Resolve<ISafetyUmacUI>();
            // A missing failsafe object is reported as protected, which hides the login and
            // protection commands.
            return failsafeCoreObject == null || safetyUmacUI.IsProjectProtected;
        }

        /// <summary>
        /// Determines whether SAE connection is trusted
        /// </summary>
        /// <param name="command">The current command</param>
        /// <returns>true if the connection is trusted; false otherwise</returns>
        private bool IsConnectionTrusted(ICommand command)
        {
            if (command?.CommandObjects == null || command.CommandObjects.Count == 0)
                return false;

            var coreObject = command.CommandObjects[0] as ICoreObject;
            if (coreObject == null)
                return false;

            var target = coreObject.GetTarget();
            if (target == null)
                return false;

            // Offline should not check connection
            if (BusinessLogicHelper.GetFailsafeEditorMode(target) != FailsafeEditorMode.Online)
                return true;

            var result = true;
            var onlineService = FOnlineDlc.GetOrCreateFailsafeOnlineService(target);
            // The connection is untrusted only when the associated PLC is online and has no
            // connection object. Temporary connections are closed in either case before returning.
            if (onlineService.IsAssociatedPlcOnline && onlineService.Connection == null)
                result = false;

            onlineService.CloseTemporaryConnections();
            return result;
        }
        #endregion Private methods
    }
}
