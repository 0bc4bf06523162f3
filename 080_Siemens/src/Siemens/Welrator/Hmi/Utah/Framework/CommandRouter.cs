/*
 * Routes each command or UI-update query from a sender, such as a menu item, through a fixed order
 * of receivers until one reports it handled. The order is the edit dispatcher for the focused
 * control, the control chain of the selected view, the view's own target, the snap-in that owns
 * the view, every other snap-in, and finally the application host. A real command (IsCommand) runs
 * inside a top-level designer transaction, which is committed when the command is handled and
 * cancelled otherwise. Queries that no receiver handles set the sender's Enabled state from the
 * startup check service or from the service load state. Project open and close events reset the
 * cached snap-in host and transaction state, and PostAttach needs the context that the constructor
 * or Attach supplies.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Framework {
    /// <summary>
    /// Several lookups are cached in fields and filled lazily: the snap-in host, the global focus
    /// service, the transaction host and the control chain of the focused control. Project events
    /// and Detach clear these caches, so the next access fetches them again.
    /// </summary>
    [UtahSnapInServiceAttribute]
    [UtahGlobal]
    public class CommandRouter : ICommandRouter, ILoadable {
        /// <summary>
        /// Filled only by the ProjectSnapinHost getter, and reset to null whenever a project opens
        /// or closes.
        /// </summary>
        ISnapInHost projectSnapinHost;
        //
        bool projectOpen;
        /// <summary>
        /// Fetched once from the context by GlobalFocusSv and kept from then on.
        /// </summary>
        IGlobalFocusService globalFocusSv;
        IContext context;
        /// <summary>
        /// Created on demand by the TransactionHost getter, and dropped on project close and on
        /// Detach.
        /// </summary>
        ITransactionHost transactionHost;
        /// <summary>
        /// Non-null only while a dispatch that opened it is running. Commit, Cancel, project close
        /// and Detach all set it back to null.
        /// </summary>
        DesignerTransaction currentTopLevelTransaction;
        /// <summary>
        /// The focused control that controlCommandChain was last built for. It stays null when no
        /// chain was built, so the next dispatch rebuilds the chain.
        /// </summary>
        Control oldFocusControl;
        /// <summary>
        /// Holds the cached ICommandTarget list for oldFocusControl, ordered from the focused
        /// control outward. It is reused for as long as focus stays on the same control.
        /// </summary>
        System.Collections.ArrayList controlCommandChain = new System.Collections.ArrayList();
        //
        EditControlCommandDispatcher editControlDispatchAndNotify;

        /// <summary>
        /// Returns the target's own result, or false for a null target. Any exception except
        /// OutOfMemoryException is logged and turned into false, so a failing receiver reads as
        /// unhandled and routing moves on to the next receiver.
        /// </summary>
        internal static bool HandleCommand(ICommandTarget target, object sender, CommandArgs args) {
            // Handle any exception during command dispatch and avoid propagation to
            // external logic being run via the command router.
            try {
                if (target != null) return target.OnCommand(sender, args);
                return false;
            } // Let OutOfMemoryExceptions ripple upwards.
            catch (OutOfMemoryException) { throw; } catch (Exception e) {
                // target cannot be null here, because a null target returns before OnCommand can
                // throw.
                string message = "HandleCommand: Exception during dispatch of '"
                 + args.CommandID + " to :" + target.ToString() + "'. Exception : "
                 + e.ToString();
                ErrorService.AddMessage(typeof(CommandRouter),
                 OutputChannels.Error, 0,
                 MessageLevels.Error,
                 message, null, null);
            }
            return false;
        }

        #region Attach/Detach, Service Callbacks

        /// <summary>
        /// Starts without a context, so Attach must supply one before PostAttach or DispatchCommand
        /// run.
        /// </summary>
        public CommandRouter()
         : this(null) {
        }

        public CommandRouter(Context context) {
            this.context = context;
        }

        /// <summary>
        /// Only stores the context and always reports success; the subscriptions are made later in
        /// PostAttach.
        /// </summary>
        public bool Attach(IContext context) {
            this.context = context;
            return true;
        }

        /// <summary>
        /// Subscribes to the queued ProjectClosed and ProjectOpened events. It also creates the
        /// edit-command dispatcher and registers it as IFocusControlService in the context. The
        /// null check keeps a repeated PostAttach from creating and registering a second
        /// dispatcher, unless PreDetach has cleared the first one.
        /// </summary>
        public void PostAttach() {
            IEventManager evMgr = context.GetService(typeof(IEventManager)) as IEventManager;
            if (evMgr != null) {
                evMgr.GetEvent("ProjectClosed", true,
                 EventPromoteFlags.Queueing).Targets +=
                 new HmiObjectEventHandler(ProjectClosedEventHandler);
                evMgr.GetEvent("ProjectOpened", true,
                 EventPromoteFlags.Queueing).Targets +=
                 new HmiObjectEventHandler(ProjectOpenedEventHandler);

                if (editControlDispatchAndNotify == null) {
                    editControlDispatchAndNotify = new EditControlCommandDispatcher();
                    // Any change of UI state that the dispatcher reports leads to a UI refresh
                    // through OnUpdateUIRequired.
                    editControlDispatchAndNotify.UpdateUIRequired += new EventHandler(UpdateUIRequired_Handler);
                    ((IServiceContainer)context).AddService(typeof(IFocusControlService), editControlDispatchAndNotify);
                }

            }
        }

        void UpdateUIRequired_Handler(object sender, EventArgs e) {
            OnUpdateUIRequired();
        }

        #region Updating the UI (non-optimized)
        /// <summary>
        /// Called both from the edit dispatcher's event and after every IsCommand dispatch.
        /// </summary>
        void OnUpdateUIRequired() {
            UIFreezeHandler.UpdateUI();
        }
        #endregion


        /// <summary>
        /// Always allows detaching. Teardown happens only when canCloseQuery is false. Removing
        /// handlers with new delegate instances works because C# delegate equality compares the
        /// target object and the method.
        /// </summary>
        public PreDetachResult PreDetach(bool canCloseQuery) {
            if (canCloseQuery == false) {
                // If user cancelled the operation then we need to Unregister these services 
                // because further CommandRouter.PostAttach() will attach these again when
                //  you open the project once more.
                if (editControlDispatchAndNotify != null) {
                    // The handler is removed before Dispose so that the disposed dispatcher no
                    // longer points back at this router.
                    editControlDispatchAndNotify.UpdateUIRequired -= new EventHandler(UpdateUIRequired_Handler);
                    editControlDispatchAndNotify.Dispose(); ;
                    editControlDispatchAndNotify = null;
                }

                IEventManager evMgr = context.GetService(typeof(IEventManager)) as IEventManager;
                if (evMgr != null) {
                    evMgr.GetEvent("ProjectClosed", true,
                       EventPromoteFlags.Queueing).Targets -=
                        new HmiObjectEventHandler(ProjectClosedEventHandler);
                    evMgr.GetEvent("ProjectOpened", true,
                       EventPromoteFlags.Queueing).Targets -=
                        new HmiObjectEventHandler(ProjectOpenedEventHandler);
                }
            }
            return PreDetachResult.CanDetach;
        }

        /// <summary>
        /// Only drops references, so a later TransactionHost access builds a fresh host bound to
        /// the current context.
        /// </summary>
        public void Detach() {
            if (transactionHost != null) {
                transactionHost = null;
            }
            if (currentTopLevelTransaction != null) {
                currentTopLevelTransaction = null;
            }
        }

        /// <summary>
        /// Clears the cached host so that the next ProjectSnapinHost access reads it from the newly
        /// opened main project context.
        /// </summary>
        void ProjectOpenedEventHandler(object sender, HmiObjectEventArgs args) {
            projectOpen = true;
            projectSnapinHost = null;
        }

        /// <summary>
        /// Besides the cached host, drops the transaction host and any open transaction, so nothing
        /// tied to the closed project is reused.
        /// </summary>
        void ProjectClosedEventHandler(object sender, HmiObjectEventArgs args) {
            projectOpen = false;
            projectSnapinHost = null;
            transactionHost = null;
            currentTopLevelTransaction = null;
        }
        #endregion

        /// <summary>
        /// Looks up the host lazily in the main project context. While a project is open, only a
        /// ServiceContainer that has a Parent is accepted. Otherwise null is cached, and the next
        /// access looks again. While no project is open, whatever the lookup returns is kept.
        /// </summary>
        ISnapInHost ProjectSnapinHost {
            get {
                if (projectSnapinHost == null) {
                    IContext mainProjectContext = UtahApplication.MainProjectContext;
                    if (mainProjectContext != null) {
                        projectSnapinHost =
                                  mainProjectContext.GetService(typeof(ISnapInHost)) as ISnapInHost;
                        if ((projectOpen) && (
                                       ((!(projectSnapinHost is ServiceContainer)) ||
                                       (projectSnapinHost as ServiceContainer).Parent == null))) {
                            projectSnapinHost = null;
                        }
                    }
                }
                return projectSnapinHost;
            }
        }

        /// <summary>
        /// Routes an "EnforceTakeover" command through the full dispatch, with the router itself as
        /// sender.
        /// </summary>
        public void EnforceTakeOver() {
            CommandArgs ca = new CommandArgs("EnforceTakeover", null);
            DispatchCommand(this, ca);
        }

        /// <summary>
        /// Returns true once a receiver handles the command. For execution commands it also returns
        /// true for disabled menu items. It returns false when the command is unhandled, refused
        /// during a freeze, or failed with an exception.
        /// </summary>
        public bool DispatchCommand(object sender, CommandArgs commandArgs) {
            // Update-UI queries are refused while a command holds the freeze. Returning false
            // leaves the sender's Enabled state unchanged.
            if (UIFreezeHandler.IsCommandUpdateUIFreezeActive && commandArgs.UpdateUI)
                return false;

            // Executing a disabled menu item is reported as handled without reaching any receiver,
            // so no handler runs for it.
            if (!commandArgs.UpdateUI) {
                // quick check for disabled menuItems
                if (!commandArgs.UpdateToolTip && sender is IMenuItemResource && !((IMenuItemResource)sender).Enabled)
                    return true;

                // Hide the tooltip when a command begins execution and this one is not
                // for updating ToolTip
                Common.Utils.HelpIDResolver helpIdr = Common.Utils.HelpIDResolver.GetInstance();
                // Tooltip-update requests use HideToolTip, and every other execution uses
                // HideToolTipExplicit.
                if (helpIdr.Manager != null) {
                    if (commandArgs.UpdateToolTip) {
                        helpIdr.Manager.HideToolTip();
                    } else {
                        helpIdr.Manager.HideToolTipExplicit();
                    }
                }
            }

            // A C# using statement with a null resource skips Dispose, so only real commands hold
            // the freeze.
            using (FreezeCommandUpdateUIHolder fc = commandArgs.IsCommand ? new FreezeCommandUpdateUIHolder(true) : null) {

                try {

                    bool bHandled = false;
                    // Runs before the transaction and before routing, so the service named by
                    // Type2Load can be started before any receiver is asked.
                    EnsureResourceCreatorIsRunning(commandArgs);
                    // The transaction is opened before any target sees the command, so every
                    // change a handler makes falls into one undo unit. A reentrant dispatch
                    // finds it already open and creates no second one.
                    StartTopLevelTransactionIfNecessary(sender, commandArgs);

                    #region Handle edit command-dispatch
                    // bHandled is always false at this point, so the edit dispatcher for the
                    // focused control is always asked first.
                    if (!bHandled) {
                        bHandled = this.SendEditMessagesToFocusedControl(sender, commandArgs);
                    }
                    #endregion

                    #region Handle regular command-dispatch
                    ISnapIn lastSnapIn = null;
                    if (!bHandled) {
                        // 1. ask global focus service for the selected view and route into control chain of
                        // the selected view first
                        IView selectedView = GetSelectedViewFromGlobalFocusService();
                        // This is false only when a modal form is active and the selected view's
                        // control is missing, disposed or on another form. With no selected view
                        // it is true, so the modal-form chain at step 224 runs only for a view
                        // outside the active modal form.
                        bool bIsAllowedToHandleCommand = CheckSelectedViewAllowedToHandleCommand(selectedView);

                        if ((selectedView != null) && !bHandled) {
                            if (bIsAllowedToHandleCommand) {
                                bHandled = DispatchControlCommandActiveView(selectedView, sender, commandArgs);

                                // 2. Send command to target owned by selected view.
                                if (bHandled == false) {
                                    bHandled = HandleCommand(FindCommandTarget(selectedView),
                                        sender, commandArgs);
                                    // The owning snap-in is remembered instead of asked here, so
                                    // it is asked next at step 228 and skipped in the loop over
                                    // all snap-ins.
                                    if (bHandled == false) {
                                        // 3. Send to the Snapin which owns the selected view
                                        lastSnapIn = selectedView.SnapIn;
                                    }
                                }
                            }
                        }


                        // A view blocked by a modal form gets nothing. The controls of the modal
                        // form are asked instead.
                        if (!bIsAllowedToHandleCommand)
                            bHandled = this.DispatchCommandActiveModalForm(sender, commandArgs);
                    }

                    // The snap-in that owns the selected view is asked before all other snap-ins.
                    if (!bHandled && lastSnapIn != null) {
                        bHandled = HandleCommand(FindCommandTarget(lastSnapIn),
                            sender, commandArgs);
                    }

                    // 5. Loop through all ISnapIns
                    if (!bHandled) {
                        // The project's snap-in host is preferred. When it is unavailable, the
                        // host from this router's own context is used.
                        ISnapInHost prjHost = ProjectSnapinHost;

                        if (prjHost == null) {
                            prjHost = context.GetService(typeof(ISnapInHost)) as ISnapInHost;
                        }

                        if (prjHost != null) {
                            System.Collections.IEnumerator snapInEnum =
                                ((IUtahServiceContainer)prjHost).GetEnumerator(false, true);
                            // Snap-ins are remembered by their ToString text. Any instance whose
                            // text was already seen, including a repeat of the same instance, is
                            // not asked again.
                            System.Collections.Generic.List<string> sentSnapIn = new System.Collections.Generic.List<string>();
                            while (snapInEnum.MoveNext()) {
                                ISnapIn snapIn = snapInEnum.Current as ISnapIn;
                                if (snapIn != null &&
                                 snapIn != lastSnapIn && !sentSnapIn.Contains(snapIn.ToString())) {
                                    bHandled = HandleCommand(FindCommandTarget(snapIn),
                                     sender, commandArgs);
                                    // A handling snap-in ends the loop at once; only snap-ins that
                                    // declined are recorded.
                                    if (bHandled) break;
                                    sentSnapIn.Add(snapIn.ToString());
                                }
                            }
                        }

                        // 6. Send to application
                        if (!bHandled) {
                            // The application host is the last receiver in the chain.
                            IApplicationHost appdata =
                                context.GetService(typeof(IApplicationHost)) as IApplicationHost;
                            if (appdata != null) {
                                bHandled = HandleCommand(FindCommandTarget(appdata),
                                 sender, commandArgs);
                            }
                        }
                    }
                    #endregion

                    // Handle UpdateUI for not yet handled commands
                    if (!bHandled) {
                        // For an update query nobody handled, the startup check service is asked
                        // first. Only then does the sender's Enabled state get derived here.
                        if (commandArgs.UpdateUI) {
                            // Check StartUp state first
                            // Ask the startup check service to handle the command, because it can still be disabled
                            ICommandTarget startupCheckSvc = context.GetService(typeof(IStartupCheckService)) as ICommandTarget;
                            if (startupCheckSvc != null) {
                                bHandled = startupCheckSvc.OnCommand(sender, commandArgs);
                            }

                            if (!bHandled) {
                                IResource resource = sender as IResource;
                                if (resource != null) {
                                    bool resEnabled = resource.Enabled;
                                    // With Type2Load set, the load state of that service decides.
                                    // For example, NotAvailable gives StateIfNotAvailable,
                                    // Unhandled gives StateIfNotHandled, Started keeps the current
                                    // value, and any other state gives false. Without Type2Load,
                                    // the resource keeps its own value.
                                    if (commandArgs.Type2Load != null) {
                                        bool dummy = true;
                                        ServiceLoadStates state =
                                         UtahApplication.GetServiceLoadState(commandArgs.Type2Load,
                                         out dummy);
                                        resEnabled = false;
                                        switch (state) {
                                            case ServiceLoadStates.NotAvailable:
                                                resEnabled = commandArgs.StateIfNotAvailable;
                                                break;
                                            case ServiceLoadStates.Unhandled:
                                                resEnabled = commandArgs.StateIfNotHandled;
                                                break;
                                            case ServiceLoadStates.Started:
                                                resEnabled = resource.Enabled;
                                                break;
                                        }
                                    }
                                    resource.Enabled = resEnabled;
                                }
                            }
                        }
                    }

                    // After every real command the UI is refreshed, whether or not a receiver
                    // handled it.
                    if (commandArgs.IsCommand) {
                        OnUpdateUIRequired();
                    }

                    // Only a handled command is committed. An unhandled one stays open here and is
                    // cancelled in the finally block, which runs even after the return below.
                    if (currentTopLevelTransaction != null) {
                        if (bHandled) {
                            currentTopLevelTransaction.Commit();
                            currentTopLevelTransaction = null;
                        }
                    }
                    return bHandled;
                } catch (StackOverflowException) { throw; } catch (OutOfMemoryException outofMem) {
                    if (outofMem.Message == "STOP") {
                        if (currentTopLevelTransaction != null) {
                            currentTopLevelTransaction.Cancel();
                            currentTopLevelTransaction = null;
                        }
                        CommandArgs ca = new CommandArgs("Project.Stop", null);
                        DispatchCommand(this, ca);
                    } else {
                        throw;
                    }
                } catch (Exception ex) {
                    // Other exceptions are logged, and the command counts as unhandled.
                    string message = "DispatchCommand: Exception during dispatch of '" +
                     commandArgs.CommandID + "'. Exception : " + ex.ToString();
                    ErrorService.AddMessage(typeof(CommandRouter),
                     OutputChannels.Error, 0,
                     MessageLevels.Error,
                     message, null, null);
                } finally {
                    // The transaction field is shared, so a nested DispatchCommand that handles or
                    // fails the command also ends the transaction opened by the outer dispatch.
                    if (currentTopLevelTransaction != null) {
                        // No success, also cancel transaction.
                        currentTopLevelTransaction.Cancel();
                        currentTopLevelTransaction = null;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Used only when the active form is modal. The chain is built fresh on each call, with no
        /// stop control, view target or view control. Because of that, it walks from the focused
        /// control through every parent up to the top. The first target in that order that handles
        /// the command wins.
        /// </summary>
        bool DispatchCommandActiveModalForm(object sender, CommandArgs commandArgs) {
            bool bHandled = false;
            // Handle Modal Dialog chain
            bool isModalForm = false;
            Form activeForm = Form.ActiveForm;
            if (activeForm != null) {
                if (activeForm.Modal)
                    isModalForm = true;
            }
            if (isModalForm) {
                Control focusControl =
                 User32.GetFocusedControl();
                System.Collections.ArrayList activeFormControlChain =
                                   new System.Collections.ArrayList();
                // For modal forms we want to consider commands from all controls being not
                // in the focus control chain of the active view.
                CreateCommandChainForActiveView(activeFormControlChain, focusControl, null, null, null);
                foreach (ICommandTarget target in activeFormControlChain) {
                    if (HandleCommand(target, sender, commandArgs)) {
                        bHandled = true;
                        break;
                    }
                }
            }
            return bHandled;
        }

        /// <summary>
        /// Without a project snap-in host no view counts as selected, even if the focus service has
        /// an active view.
        /// </summary>
        IView GetSelectedViewFromGlobalFocusService() {
            IView selectedView = null;
            if (GlobalFocusSv != null && ProjectSnapinHost != null) {
                selectedView = GlobalFocusSv.ActiveView;
            }
            return selectedView;
        }

        /// <summary>
        /// The IntPtr passed by ref is discarded after the call. Only the returned flag is used.
        /// </summary>
        bool SendEditMessagesToFocusedControl(object sender, CommandArgs commandArgs) {
            bool bHandled = false;
            // 0. Dispatch edit commands to focus control 
            if (editControlDispatchAndNotify != null) {
                IntPtr nouse = IntPtr.Zero;
                if (editControlDispatchAndNotify.DispatchEditCommand(sender, commandArgs, ref nouse,
                                  sender as IResource)) {
                    bHandled = true;
                }
            }
            return bHandled;
        }

        /// <summary>
        /// Opens a transaction only for real commands, and only when none is open yet. Reading
        /// TransactionHost creates the host on demand. The undo text is the CommandID. For a menu
        /// item it is followed by ";" and the item text, so command "A" sent from item "B" gives
        /// "A;B".
        /// </summary>
        void StartTopLevelTransactionIfNecessary(object sender, CommandArgs commandArgs) {

            if (commandArgs.IsCommand && TransactionHost != null) {
                if (currentTopLevelTransaction == null) {
                    // May add sender text but there may be more than one receiver ...:

                    string transText = commandArgs.CommandID;
                    if (sender is IMenuItemResource) {
                        transText += ";";
                        transText += (sender as IResource).Text;
                    }
                    currentTopLevelTransaction = TransactionHost.CreateTransaction(new MultiLanguageStringData(transText));
                }
            }
        }

        /// <summary>
        /// Commands reach the selected view unless a modal form is active and the view's control
        /// cannot belong to that form. Without a modal form, or without a selected view, the answer
        /// is true.
        /// </summary>
        static bool CheckSelectedViewAllowedToHandleCommand(IView selectedView) {
            bool isAllowedToHandleCommand = true;
            Form activeForm = Form.ActiveForm;
            if ((activeForm != null) && (activeForm.Modal)) {
                if (selectedView != null) {
                    Control selectedControl = selectedView.Control; // wrapped control only, not view
                    if (selectedControl == null || selectedControl.IsDisposed) {
                        isAllowedToHandleCommand = false; // f.i. drawing page...
                    } else {
                        if (selectedControl.FindForm() != activeForm) {
                            isAllowedToHandleCommand = false; // f.i. drawing page on the same form but without controls ...
                        }
                    }
                }
            }
            return isAllowedToHandleCommand;
        }

        /// <summary>
        /// Does nothing unless ForceLoad is set. It checks whether the main project's snap-in host
        /// already holds the service for type2Check, and starts Type2Load when it does not, or when
        /// no main context or host exists. The check may use a substituted type, but the service
        /// started is always Type2Load.
        /// </summary>
        static void EnsureResourceCreatorIsRunning(CommandArgs commandArgs) {
            if (commandArgs != null && commandArgs.ForceLoad == true) {
                IContext mainCtx = UtahApplication.MainProjectContext;
                bool bIsInitialized = false;
                if (mainCtx != null) {
                    ISnapInHost cntn =
                        mainCtx.GetService(typeof(ISnapInHost)) as ISnapInHost;
                    if (cntn != null) {
                        string type2Check = commandArgs.Type2Load;
                        // For object edits the type to check is remapped. An item on a screen, or
                        // a screen, whose parent is a report runtime maps to the report runtime
                        // type. A text or image range inside an image list or text list maps to
                        // that list's type.
                        if (commandArgs.CommandID == "Project.ObjectEdit") {
                            // in my synchronous model, object is not created for non screen resource after
                            // this event is raised. I have to do a hack to be able to start the object creation.
                            ObjectEditCommandArgs objEditArgs = commandArgs as ObjectEditCommandArgs;
                            if (objEditArgs != null) {
                                IHmiObject objToEdit = objEditArgs.ObjectToEdit;
                                if (objToEdit != null) {
                                    if (TypeResolver.IsScreenItem(objToEdit.HmiType)) {
                                        // retrieve screen
                                        IHmiObject screenObj = objToEdit.Parent.GetHmiBaseObject(mainCtx);
                                        if (screenObj != null) {
                                            if (TypeResolver.IsReportRuntime(screenObj.Parent.HmiType)) {
                                                type2Check = TypeResolver.ReportRuntime.FullName;
                                            }
                                        }
                                    } else if (TypeResolver.IsScreen(objToEdit.HmiType) &&
                                        TypeResolver.IsReportRuntime(objToEdit.Parent.HmiType)) {
                                        type2Check = TypeResolver.ReportRuntime.FullName;
                                    } else if (TypeResolver.IsTextImageRange(objToEdit.HmiType)) {
                                        if (TypeResolver.IsImageList(objToEdit.Parent.HmiType) ||
                                            TypeResolver.IsTextList(objToEdit.Parent.HmiType)) {
                                            type2Check = objToEdit.Parent.HmiType.FullName;
                                        }
                                    }
                                }
                            }
                        }
                        // A non-null entry in the host for the resolved type counts as already
                        // initialized.
                        bIsInitialized = cntn[TypeResolver.Resolve(type2Check)] != null;
                    }
                }
                if (bIsInitialized == false) {
                    UtahApplication.EnsureServiceStarted(commandArgs.Type2Load);
                }
            }
        }


        #region Control Command Dispatcher

        /// <summary>
        /// A view's focus-control service is used only when it defines a StopRoutingControl.
        /// Otherwise null is returned, and control-chain dispatch is skipped.
        /// </summary>
        IFocusControlCommandTarget GetFocusControlCommandTargetService(IView activeView) {
            IFocusControlCommandTarget focusService = null;
            if (activeView != null && activeView.ServiceProvider != null) {
                IFocusControlCommandTarget cmdTarget =
                 activeView.ServiceProvider.GetService(typeof(IFocusControlCommandTarget)) as IFocusControlCommandTarget;
                if (cmdTarget != null && cmdTarget.StopRoutingControl != null)
                    focusService = cmdTarget;
            }


            return focusService;
        }

        /// <summary>
        /// Rebuilds the cached chain only when the focused control has changed, then offers the
        /// command to each cached target in order. It returns true at the first target that handles
        /// it.
        /// </summary>
        bool DispatchControlCommandActiveView(IView activeView, object sender,
         CommandArgs commandArgs) {
            // Control command chain definition ...
            // The control chain is defined starting from the focusControl and
            // calling its ICommandTarget implementations until the activeViewTarget instance
            // is reached. From this moment on no more user interface commands are forwarded.
            // Example (Drawing Editor):
            // foreach targetRsc in controlCommandChain
            //     consumed = targetRsc.FilterCommand (...)
            //     if (consumed) break;

            // Existing different types of control chain resources :
            // EditControlsCommandResource - main command routing resrouce for drawings ...
            // PanelEditControlsCommandResource - resource for UserForm ...
            // ScreenEditorControlsCommandResource - actually a copy of EditControlsCommandResource
            // OtherEditControlsCommandResource - resource for PanelSelectionView

            Control focusControl = User32.GetFocusedControl();
            Control stopRoutingControl = null;
            IFocusControlCommandTarget focusService = GetFocusControlCommandTargetService(activeView);
            if (focusService != null) {
                stopRoutingControl = focusService.StopRoutingControl;
            }

            // Without a stop control, the view takes no part in control-chain routing.
            if (stopRoutingControl == null)
                return false;

            // If focus has left the view and is not on a modal form, the chain is cleared and
            // oldFocusControl stays null. In that case nothing is dispatched, and the next call
            // tries to rebuild.
            if (this.oldFocusControl != focusControl) {
                controlCommandChain.Clear();
                oldFocusControl = null;

                bool isModalForm = false;
                if (focusControl != null) {
                    Form activeForm = focusControl.FindForm();
                    if (activeForm != null) {
                        isModalForm = activeForm.Modal;
                    }
                }

                // A chain is built only if focus lies inside the view's control or on a modal
                // form.
                if ((activeView.Control != null && activeView.Control.ContainsFocus) || isModalForm) {
                    oldFocusControl = focusControl;
                    ICommandTarget targetRsc = FindCommandTarget(activeView);
                    Control activeViewControl = activeView.Control;

                    CreateCommandChainForActiveView(controlCommandChain, focusControl, stopRoutingControl, targetRsc, activeViewControl);
                }
            }

            // A null oldFocusControl means that no chain was built for the current focus.
            if (oldFocusControl != null) {
                foreach (object targetRsc in controlCommandChain) {
                    if (HandleCommand((ICommandTarget)targetRsc,
                      sender, commandArgs)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Walks up the parent hierarchy from the focused control and adds each control's command
        /// target. It stops at null, at the view's control, at the stop control, or at the first
        /// target equal to the view's own target. Controls without a target are skipped. For
        /// example, a text box in a panel in the view control yields the text box's target and then
        /// the panel's target.
        /// </summary>
        void CreateCommandChainForActiveView(System.Collections.ArrayList controlCommandChain,
         Control focusControl, Control stopRoutingControl, ICommandTarget activeViewTarget, Control activeViewControl) {
            // Walk parent hierarchy to create the command chain up to the active view.
            for (Control testingParentControl = focusControl;
                  testingParentControl != null && activeViewControl != testingParentControl && stopRoutingControl != testingParentControl;
                  testingParentControl = testingParentControl.Parent) {
                ICommandTarget testingTarget =
                                       FindCommandTarget(testingParentControl);
                if (testingTarget != null) {
                    if (activeViewTarget == testingTarget) {  // Visible ActiveView reached?
                        break; // yes, finished.
                    }
                    controlCommandChain.Add(testingTarget);
                }
            }
        }
        #endregion



        /// <summary>
        /// Changes nothing when the sender is not an IResource.
        /// </summary>
        void UpdateUiElements(object sender, bool enabled) {
            IResource uiElement = sender as IResource;
            if (uiElement != null) {
                uiElement.Enabled = enabled;
            }

        }

        /// <summary>
        /// Tries the receiver as ICommandTarget, then as a service provider, then through a view's
        /// ServiceProvider. The first non-null result wins, and null means the receiver is skipped.
        /// </summary>
        ICommandTarget FindCommandTarget(object receiver) {

            ICommandTarget target = null;
            if (receiver is ICommandTarget)
                target = (ICommandTarget)receiver;
            if (target == null && receiver is IServiceProvider) {
                target = ((IServiceProvider)receiver).GetService(typeof(ICommandTarget)) as ICommandTarget;
            }
            if (target == null && receiver is IView &&
                ((IView)receiver).ServiceProvider != null) {
                target = ((IView)receiver).ServiceProvider.GetService(typeof(ICommandTarget)) as ICommandTarget;
            }
            return target;
        }

        /// <summary>
        /// Returns null while no context is attached. It retries the lookup on each access until a
        /// service is found.
        /// </summary>
        IGlobalFocusService GlobalFocusSv {
            get {
                if (globalFocusSv == null && context != null) {
                    globalFocusSv =
                       context.GetService(typeof(IGlobalFocusService)) as IGlobalFocusService;
                }
                return globalFocusSv;
            }
        }

        /// <summary>
        /// Creates the host lazily and binds it to the context that is current at that time.
        /// </summary>
        ITransactionHost TransactionHost {
            get {
                if (transactionHost == null) {
                    transactionHost = new TransactionHost();
                    transactionHost.Context = context;
                }
                return transactionHost;
            }
        }
    }
}
