/*
 * Base for the cross-reference views that a view frame hosts: SetPayload takes the
 * FrameInformation with the target program and command id and ties the view's life to that
 * program's deletion. GetService hands out the lazily built selection provider, command dispatcher
 * and find container. Both the find button and session restore search through
 * FindDomainGridObject, which picks a factory by command id, looks up the next match from the
 * previous hit and fires a ScrollToGridItem command. On close the session keeps the selected
 * object's name, and Dispose unhooks the deletion handler and clears the selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Resources;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.FindReplace;
using Siemens.Automation.FrameApplication.FindReplace.DomainServices;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.PlcLanguages.PLCrossRef.GoToPort;
using Siemens.Welrator.PlcLanguages.PLCrossRef.GoToRWAccess;
using Siemens.Welrator.PlcLanguages.PLCrossRef.Toolbox.DomainService;
using Siemens.Welrator.PlcLanguages.Printing;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.BasicImplementation {
    /// <summary>
    /// Subclasses supply Control; DomainGrid, Commands and printing all reach the grid through it,
    /// so the control must implement ICrossRefGridControl.
    /// </summary>
    internal abstract class CrossRefView : DlcBase, IView, IServiceProvider, IPrintableEditor, IViewSessionState {
        /// <summary>
        /// Defines the structure to hold the session information
        /// </summary>
        [Serializable]
        public struct ProgramInfoSessionState {
            /// <summary>
            /// Session setting for Last selected object
            /// </summary>
            public string LastSelectedObjectName { get; set; }
        }
        private const string s_ObjectName = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
        /// <summary>
        /// Set at the end of Dispose so a second call returns at once instead of unhooking and
        /// clearing again.
        /// </summary>
        private bool m_Disposed;

        private IViewFrame m_ViewFrame;
        private ILocalSelectionProvider m_LocalSelectionProvider;
        private FrameInformation m_FrameInformation;
        private CommandDispatcher m_CommandDispatcher;

        private readonly string m_ViewOptionsSettingsPath;
        private FindReplaceDataContainerDefault m_FindReplaceDataContainer;
        /// <summary>
        /// Refilled on every search with a single entry that maps the find container to the
        /// previous hit, then handed to the factory's Lookup.
        /// </summary>
        private IDictionary<FindReplaceDataContainerDefault, IDomainGridObject> m_LastFoundObject =
            new Dictionary<FindReplaceDataContainerDefault, IDomainGridObject>();
        /// <summary>
        /// Previous hit, fed into the next lookup; set to null when a search misses or when the
        /// no-items message is shown.
        /// </summary>
        private IDomainGridObject m_LastFoundDgo;
        private ICommandProcessor m_CommandProcessor;
        private ProgramInfoSessionState m_SessionState;
        private ICoreObject m_CoreObject;
        /// <summary>
        /// Gets the control of this view.
        /// </summary>
        public abstract Control Control { get; }
        /// <summary>
        /// Handler for the FindReplaceDataContainer::ButtonClikked event of the
        /// FindDataContainer
        /// </summary>
        public void On_FindReplaceDataContainer_ButtonClicked(object sender, ButtonClickedEventArgs e) {
            // A sender of another type, or empty find text, goes straight to the no-items message
            // without searching; a search that returns null shows the same message.
            FindReplaceDataContainerDefault findReplaceDataContainerDefault = sender as FindReplaceDataContainerDefault;
            if (findReplaceDataContainerDefault != null && !string.IsNullOrEmpty(findReplaceDataContainerDefault.FindText)) {
                IDomainGridObject domainGridObject = FindDomainGridObject(findReplaceDataContainerDefault);
                if (domainGridObject == null) {
                    ShowFindMessageBox();
                }
            } else {
                ShowFindMessageBox();
            }
        }

        /// <summary>
        /// Raised when the target program is deleted; closing the frame ends this view with it.
        /// </summary>
        private void OnObjectDeleted(object sender, CoreObjectEventArgs e) {
            m_ViewFrame.Close();
        }

        #region properties
        public string ViewOptionsSettingsPath {
            get {
                return m_ViewOptionsSettingsPath;
            }
        }
        internal ILocalSelectionProvider LocalSelectionProvider {
            get {
                if (m_LocalSelectionProvider == null) {
                    // Built on first access; the read-only support is backed by IsReadOnly as a
                    // delegate.
                    var readOnlyBasedOnDelegate = (IReadOnlySelectionSupport)ReadOnlySelectionSupportFactory.CreateDelegateBased(IsReadOnly);
                    m_LocalSelectionProvider = new LocalSelectionProvider(readOnlyBasedOnDelegate);
                }
                return m_LocalSelectionProvider;
            }
        }

        internal FrameInformation FrameInformation {
            get {
                return m_FrameInformation;
            }
            private set {
                m_FrameInformation = value;
            }
        }

        public CommandDispatcher Commands {
            get {
                if (m_CommandDispatcher == null) {
                    // Built once; reading Control here makes a generic subclass create its
                    // control, and the print handler receives the DomainGrid that exists at this
                    // moment.
                    m_CommandDispatcher = new CommandDispatcher(this) {
                        DefaultTarget = Control as ICommandTarget
                    };
                    m_CommandDispatcher.AddUIHandler(new PrintGridCommandHandler(DomainGrid));
                }
                return m_CommandDispatcher;
            }
        }

        internal IDomainGrid DomainGrid {
            get {
                // The cast throws InvalidCastException if the control does not implement
                // ICrossRefGridControl, and a null Control fails on the property read.
                ICrossRefGridControl crossRefGridControl = (ICrossRefGridControl)Control;
                return crossRefGridControl.DomainGrid;
            }
        }

        private ICommandProcessor CommandProcessor {
            get {
                if (m_CommandProcessor == null) {
                    // Loaded by name through the DlcManager on first use and reused for every
                    // scroll command.
                    m_CommandProcessor = (ICommandProcessor)WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor");
                }
                return m_CommandProcessor;
            }
        }
        #endregion

        protected CrossRefView(string viewOptionsSettingsPath) {
            m_ViewOptionsSettingsPath = viewOptionsSettingsPath;
            // Created here so the find container and its click handler exist before any payload or
            // service request.
            InitializeFindReplaceDataContainer();
        }

        #region Implementation of IView
        bool IView.CanClose() {
            // The view never vetoes closing.
            return true;
        }

        public IViewFrame ViewFrame {
            get {
                return m_ViewFrame;
            }
            set {
                m_ViewFrame = value;
            }
        }

        void IView.Close() {
            Close();
        }

        void IView.SetPayload(object payload) {
            if (payload != null) {
                // FrameInformation must be set before the control is created or a search runs,
                // since both read it.
                FrameInformation = payload as FrameInformation;
                m_CoreObject = FrameInformation.TargetProgram;
                if (m_CoreObject != null) {
                    //Registering ObjectDeleted Event to close the view
                    var coreObjectEvents = m_CoreObject as ICoreObjectEvents;
                    if (coreObjectEvents != null) {
                        // Dispose removes this same handler, so subscribing and unsubscribing stay
                        // paired on m_CoreObject.
                        coreObjectEvents.ObjectDeletedEvent += OnObjectDeleted;
                    }
                }
            }
        }

        void IView.SetDomainLogic(IViewDomainLogic domainLogic) {
            // we do not need this.
        }

        /// <summary>
        /// Checks ILocalSelectionProvider, ICommandTarget and FindReplaceDataContainerBase in that
        /// order; any other type yields null.
        /// </summary>
        public object GetService(Type serviceType) {
            if (serviceType == typeof(ILocalSelectionProvider)) {
                return LocalSelectionProvider;
            }
            if (serviceType == typeof(ICommandTarget)) {
                return Commands;
            }
            // Reading DomainGrid forces the control to exist; the grid's own service wins, and the
            // view's container is returned only when the grid is not an IServiceProvider.
            if (serviceType == typeof(FindReplaceDataContainerBase) && DomainGrid != null) {
                var domainGridService = DomainGrid as IServiceProvider;
                return domainGridService != null ? domainGridService.GetService(serviceType) : m_FindReplaceDataContainer;
            }
            return null;
        }
        /// <summary>
        /// Asks the ACP check about the View operation on the object's root: Deny throws
        /// ConfigurationErrorsException, Read returns true, any other right returns false, and an
        /// object with no ACP provider or root counts as writable.
        /// </summary>
        private bool IsReadOnly(object selectedObject) {
            var acpRootObjectProvider = selectedObject.GetService<IAcpRootObjectProvider>();
            if (acpRootObjectProvider != null) {
                AcpRootObject rootObj;
                if (acpRootObjectProvider.TryGetAcpRootObject(out rootObj)) {
                    var workingcontextProvider = selectedObject.GetService<IWorkingContextProvider>();
                    var check = workingcontextProvider.WorkingContext.DlcResolver.Get<IAcpCheck>();
                    var operationInfo = new AcpOperationInfo(rootObj, new AcpOperation("View", null));
                    var result = check.CheckOperation(operationInfo);
                    if (result.AccessRight == AccessRight.Deny) {
                        throw new ConfigurationErrorsException(string.Format("There is no access permission to read the object {0} properties. Please check the Acp configuration.", selectedObject));
                    }
                    return result.AccessRight == AccessRight.Read;
                }
            }
            return false;
        }
        #endregion

        #region Implementation of IPrintableEditor
        /// <summary>
        /// Prints the whole grid; the selection flag is ignored.
        /// </summary>
        object IPrintableEditor.GetPrintData(bool selection) {
            // May need to print selected objects only in Future
            return DomainGrid;
        }
        #endregion

        #region Implementation of IViewSessonState
        object IViewSessionState.GetSession(SessionReason sessionReason) {
            // Only a close produces session data; every other reason returns null.
            if (sessionReason != SessionReason.Close) {
                return null;
            }
            var localSelectionProvider = LocalSelectionProvider;
            if (localSelectionProvider != null) {
                // If nothing is selected or the selection is not a core object, the name saved
                // earlier in m_SessionState stays, so a restore searches for that older name.
                var coreObject = localSelectionProvider.PrimarySelection as ICoreObject;
                if (coreObject != null) {
                    var coreAttribute = coreObject.GetAttributeSet<ICoreAttributes>();
                    m_SessionState.LastSelectedObjectName = coreAttribute.Name;
                }
            }
            // The struct is boxed here, so the returned object is a snapshot that later selections
            // do not change.
            return m_SessionState;
        }

        void IViewSessionState.RestoreSession(object session, SessionReason sessionReason) {
            // Runs only for a close session of the expected struct type; anything else is ignored.
            if (sessionReason == SessionReason.Close && session is ProgramInfoSessionState) {
                m_SessionState = (ProgramInfoSessionState)session;
                string prevSelectedObjectName = m_SessionState.LastSelectedObjectName;

                //Find the object
                m_FindReplaceDataContainer.FindText = prevSelectedObjectName;
                // Reuses the view's own container, so the saved name stays as its find text; on a
                // hit the grid scrolls to and selects the object, and a miss shows no message.
                // FrameInformation must already be set because the search switches on its command
                // id.
                IDomainGridObject dgo = FindDomainGridObject(m_FindReplaceDataContainer);
            }
        }
        #endregion

        #region Implementation of IDisposable
        public virtual void Dispose() {
            if (m_Disposed) {
                return;
            }
            // Do not register with events if not needed.
            if (FrameInformation != null) {
                //Unregistering ObjectDeleted Event to close the view
                var coreObjectEvents = m_CoreObject as ICoreObjectEvents;
                if (coreObjectEvents != null) {
                    coreObjectEvents.ObjectDeletedEvent -= OnObjectDeleted;
                }
            }
            // Reading LocalSelectionProvider builds one if none existed, so this clear always has
            // a target.
            LocalSelectionProvider.SetSelection(null, null, null);
            m_Disposed = true;
        }
        #endregion

        protected virtual void Close() {
            // The generic subclass overrides this to dispose its control first.
            Dispose();
        }

        private void ShowFindMessageBox() {
            m_LastFoundDgo = null;
            // Loaded by name on each call; if the service does not implement the helper interface,
            // no message appears.
            IFindReplaceMessageBoxHelper messageBox = WorkingContext.DlcManager.Load("Siemens.Automation.FrameApplication.FindReplace.FindReplaceService") as IFindReplaceMessageBoxHelper;
            if (messageBox != null) {
                messageBox.ShowSearchingFinishedNoItemsFound(Actions.Find);
            }
        }

        private void InitializeFindReplaceDataContainer() {
            m_FindReplaceDataContainer = new FindReplaceDataContainerDefault();
            // ButtonClicked routes into On_FindReplaceDataContainer_ButtonClicked, and with
            // Replace disabled only finding is offered.
            m_FindReplaceDataContainer.ButtonClicked += On_FindReplaceDataContainer_ButtonClicked;
            m_FindReplaceDataContainer.DisabledButtons = FindReplaceDisabledButton.Replace;
            m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.All, true, true);
            m_FindReplaceDataContainer.FindText = "";
            m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.ShowInOwnWindow, false, false);
            m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.Replace, false, false);
            m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.ReplaceAll, false, false);
            m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.HasFindFrame, false, false);
            m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.SearchAll, true, true);
            m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.MatchCase, true, true);
            m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.UseWildcards, false, false);
            m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.ShowParentTree, false, false);
            m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.WholeWordsOnly, false, false);
            m_FindReplaceDataContainer.WholeWordsOnly = true;
            m_FindReplaceDataContainer.UseWildcards = false;
            m_FindReplaceDataContainer.MatchCase = false;
        }

        /// <summary>
        /// Picks the factory by FrameInformation.CommandId (call structure, dependency structure or
        /// resources), each paired with the grid column to scroll in. For example,
        /// IECPL.ResourcesCommand loads ResourcesFactory, looks up with the find key and, on a hit,
        /// scrolls to the Objects column. An unknown command id or a factory that fails to load
        /// returns null and leaves the previous hit unchanged.
        /// </summary>
        private IDomainGridObject FindDomainGridObject(FindReplaceDataContainerDefault findReplaceDataContainerDefault) {
            IDomainGridObject targetDgo = null;
            // The factory learns where the last search stopped through this one-entry map.
            m_LastFoundObject.Clear();
            m_LastFoundObject.Add(findReplaceDataContainerDefault, m_LastFoundDgo);
            switch (FrameInformation.CommandId) {
                case "IECPL.XRefCallStructureCommand": {
                    var factory = WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.PLCrossRef.CallFactory") as CallFactory;
                    if (factory != null) {
                        targetDgo = factory.Lookup(m_LastFoundObject, "find");
                        if (targetDgo != null) {
                            FireScrollToGridItemCommand(targetDgo, "CallStructureTree");
                            m_LastFoundDgo = targetDgo;
                        } else {
                            m_LastFoundDgo = null;
                        }
                    }
                }
                    break;

                case "IECPL.XRefDependencyStructureCommand": {
                    var factory = WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.PLCrossRef.DependencyFactory") as DependencyFactory;
                    if (factory != null) {
                        targetDgo = factory.Lookup(m_LastFoundObject, "find");
                        if (targetDgo != null) {
                            FireScrollToGridItemCommand(targetDgo, "DependencyStructureTree");
                            m_LastFoundDgo = targetDgo;
                        } else {
                            m_LastFoundDgo = null;
                        }
                    }
                }
                    break;

                case "IECPL.ResourcesCommand": {
                    var factory = WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.PLCrossRef.ResourcesFactory") as ResourcesFactory;
                    if (factory != null) {
                        targetDgo = factory.Lookup(m_LastFoundObject, "find");
                        if (targetDgo != null) {
                            FireScrollToGridItemCommand(targetDgo, "Objects");
                            m_LastFoundDgo = targetDgo;
                        } else {
                            m_LastFoundDgo = null;
                        }
                    }
                }
                    break;
                default:
                    break;
            }
            return targetDgo;
        }

        /// <summary>
        /// Builds a DomainGrid.ScrollToGridItem command aimed at the item's core object, with
        /// selection turned on.
        /// </summary>
        private void FireScrollToGridItemCommand(IDomainGridObject dgo, string columnId) {
            // prepare command
            ICommand cmd = CommandProcessor.CreateCommand("DomainGrid.ScrollToGridItem");
            Grid gridControl = DomainGrid.GetBaseControl() as Grid;
            // The grid gets the command target and focus only when its base control is a Grid;
            // otherwise the command has no explicit target.
            if (gridControl != null) {
                cmd.CommandTarget = DomainGrid as ICommandTarget;
                gridControl.Focus();
            }

            // The column id fixes the item type to cast to, so an item of another type throws
            // InvalidCastException, and an unrecognised column leaves obj null.
            ICoreObject obj = null;
            if (columnId == "CallStructureTree") {
                obj = ((CallTreeItem)dgo).CoreIecplObject as ICoreObject;
            }
            if (columnId == "DependencyStructureTree") {
                obj = ((DependencyTreeItem)dgo).CoreIecplObject as ICoreObject;
            }
            if (columnId == "Objects") {
                obj = ((ResourcesItem)dgo).CoreIecplObject as ICoreObject;
            }
            cmd.Arguments["GridItem"] = obj;
            cmd.Arguments["GridColumn"] = columnId;
            cmd.Arguments["SetSelection"] = "true";
            cmd.CommandObjects = new ArrayList();
            cmd.CommandObjects.Add(obj);

            // A null object, from an unknown column or an item whose CoreIecplObject is not an
            // ICoreObject, skips execution.
            if (cmd.CommandObjects[0] != null) {
                CommandProcessor.Execute(cmd);
            }
        }
    }
}
