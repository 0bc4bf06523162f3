/*
 * Builds and drives a safety editor's main area: a tree of leaves on the left, a splitter, and a
 * content panel that shows the user control attached to the selected tree node. Initialize creates
 * the three controls and has the leaf creator produce the leaves and root nodes. It then fills the
 * runtime-group subtree from the CPU's failsafe program and, depending on editor mode, pushes
 * editor state to the leaves and subscribes to model create and delete notifications for runtime
 * groups. Tree selection changes, including those made while restoring a session, go through
 * UpdateSelectedContent, which swaps the panel's child control and toggles IsActiveControl.
 * Session objects carry the selected leaf and splitter positions, and the splitter restore waits
 * until the view frame is first activated.
 */
namespace Siemens.Welrator.Safety.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.FrameApplication;
    using Siemens.Automation.FrameApplication.ControlCommandRouting;
    using Siemens.Automation.FrameApplication.WindowManager;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Automation.OnlineHelp;
    using Siemens.Automation.Security.AccessControl;
    using Siemens.Automation.UI.Controls;
    using Siemens.Automation.UI.Theming;
    using Siemens.Welrator.Safety.Common;
    using Siemens.Welrator.Safety.Core;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Simple.DA;
    using Siemens.Welrator.Safety.Interface.Utilities;
    using Siemens.Welrator.Safety.Model;
    using Siemens.Welrator.Safety.Telemetry;
    using Siemens.Welrator.Safety.UI.DataBinding;
    using ErrorProvider = Siemens.Automation.UI.Controls.ErrorProvider;
    using TreeNode = Siemens.Automation.UI.Controls.TreeNode;
    using TreeNodeCollection = Siemens.Automation.UI.Controls.TreeNodeCollection;
    using UserControl = Siemens.Automation.UI.Controls.UserControl;
    using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;

    /// <summary>
    /// The class is not a control itself: it owns the tree, splitter and content panel and hands
    /// them to the host through Controls. IDisposable is implemented explicitly, so callers must go
    /// through the interface to dispose it.
    /// </summary>
    internal class FailsafeContainerControl : IFailsafeContainerControl, IDisposable
    {
        #region Constructors

        /// <summary>
        /// The safety view, filter and leaf creator are required, but the online event provider
        /// factory is stored unchecked and passed on as is. No UI exists after construction, so
        /// Initialize must run before any member that touches the tree, panel or splitter.
        /// </summary>
        public FailsafeContainerControl(ISafetyView safetyView, IFailsafeBlockTableFilter defaultBlockFilter, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider, ILeafCreator leafCreator)
        {
            this.SafetyView = safetyView ?? throw new ArgumentNullException(nameof(safetyView));
            this.m_DefaultBlockFilter = defaultBlockFilter ?? throw new ArgumentNullException(nameof(defaultBlockFilter));
            this.m_LeafCreator = leafCreator ?? throw new ArgumentNullException(nameof(leafCreator));

            this.m_OnlineEventProvider = onlineEventProvider;
            // The safety view is cast to Control here, so a safety view that is not a Control
            // makes construction throw InvalidCastException.
            this.m_ControlCommandMediator = new ControlCommandMediator((Control)this.SafetyView, this.SafetyView.WorkingContext, null);
        }

        #endregion

        #region Events

        /// <summary>
        /// This is raised only from the tree's selection handler, which is hooked on the first
        /// SessionObject assignment. Until then, tree clicks neither update the panel nor raise
        /// this event.
        /// </summary>
        public event EventHandler SelectedLeafChanged;

        #endregion

        #region Properties

        private ISafetyView SafetyView { get; }

        /// <summary>
        /// The access-check component is looked up from the DLC manager on every read, not cached.
        /// </summary>
        private IAccessCheck AccessCheckDlc => (IAccessCheck)this.SafetyView.WorkingContext.DlcManager.Load(Dlcs.AccessCheck, true);

        /// <summary>
        /// Resolved through GetOrCreate for the view's CPU on every read.
        /// </summary>
        private IFailsafeOnlineService FailsafeOnlineService => this.SafetyView.FOnlineDlc.GetOrCreateFailsafeOnlineService(this.SafetyView.Cpu);

        private IRuntimegroupLogic RuntimegroupLogic => this.SafetyView.RuntimegroupLogic;
        private ICommandProcessor CommandProcessor => this.SafetyView.CommandProcessor;
        private INotificationService NotificationService => this.SafetyView.NotificationService;

        /// <summary>
        /// A node must be selected, and its Tag is expected to implement IFailsafeLeaf, as every
        /// lookup in this class assumes.
        /// </summary>
        public IFailsafeLeaf SelectedLeaf => (IFailsafeLeaf)this.m_TreeView.SelectedNode.Tag;

        /// <summary>
        /// The right is checked on each read, so UpdateLeaves reads it once and reuses the value
        /// for all leaves.
        /// </summary>
        private bool CanModifyOnlineData => this.AccessCheckDlc.CheckFunctionRight(FunctionRight.ModifyOnlineData);

        /// <summary>
        /// Gets a value indicating whether this is the offline view or the read only online view.
        /// </summary>
        private bool IsOfflineView => this.SafetyView.EditorMode == FailsafeEditorMode.Offline ||
                                      this.SafetyView.EditorMode == FailsafeEditorMode.OnlineReadOnly;

        /// <summary>
        /// Pre-order walk over the whole tree, produced lazily by GetNodesDeep.
        /// </summary>
        private IEnumerable<TreeNode> NodesDeep => this.GetNodesDeep(this.m_TreeView.Nodes);

        #endregion

        #region Public Methods

        /// <summary>
        /// InitializeComponent must come first because the error provider, leaf creation and tree
        /// nodes all use the tree it builds. Leaves are created before the same creator is asked
        /// for tree nodes. Offline mode updates the status icon and leaves and listens for
        /// runtime-group changes, OnlineReadOnly only updates leaves, and other modes do neither.
        /// </summary>
        public void Initialize(EditorState editorState)
        {
            this.InitializeComponent();
            this.InitializeErrorProvider();
            this.m_LeafCreator.CreateLeafs(this.SafetyView.SignatureGridLogic, this.m_OnlineEventProvider, this.RuntimegroupLogic, this.m_DefaultBlockFilter, this.m_ControlCommandMediator);
            this.InitializeTreeNode();

            this.RegisterHelpRequest();

            if (this.SafetyView.EditorMode == FailsafeEditorMode.Offline)
            {
                this.UpdateEnableState(editorState);
                this.RegisterRuntimegroupEvents();
            }
            else if (this.SafetyView.EditorMode == FailsafeEditorMode.OnlineReadOnly)
            {
                this.UpdateLeaves(editorState);
            }

            // ViewFrameActivated unhooks itself on its first call, so the deferred splitter
            // restore can run at most once from here.
            this.SafetyView.ViewFrame.Activated += this.ViewFrameActivated;
            // This is the view frame's control, which is distinct from SafetyView.Control, whose
            // resize is handled by ContainerControlSizeChanged.
            this.SafetyView.ViewFrame.View.Control.SizeChanged += this.ControlSizeChanged;
        }

        /// <summary>
        /// Gets the name of the runtime group currently shown.
        /// </summary>
        /// <remarks>
        /// This is an empty string if no runtime group is selected, e.g the Interface is selected.
        /// </remarks>
        public string SelectedRuntimeGroupName => this.SelectedLeaf.FailsafeLeaf != FailsafeLeaf.RuntimeGroup
                    ? string.Empty
                    : ((IFailsafeRuntimegroupLeaf)this.m_TreeView.SelectedNode.Tag).RuntimegroupExtendedName;

        /// <summary>
        /// Gets the <see cref="UserControl"/> for the currently selected Runtimegroup
        /// </summary>
        public UserControl SelectedRuntimegroupControl =>
            this.SelectedLeaf.FailsafeLeaf != FailsafeLeaf.RuntimeGroup
            ? null
            : this.m_TreeView.SelectedNode.Tag as UserControl;

        /// <summary>
        /// Sets the treeview to the specified <see cref="IFRuntimegroup"/>.
        /// </summary>
        /// <param name="runtimegroup">The <see cref="IFRuntimegroup"/> to select</param>
        public bool SelectRuntimeGroup(IFRuntimegroup runtimegroup) => runtimegroup != null && runtimegroup.IsValid
                    ? this.SelectRuntimeGroup(runtimegroup.RuntimegroupExtendedName)
                    : false;

        /// <summary>
        /// Null returns false, and only the offline or read-only online view can select; every
        /// other mode returns false. Names are matched with case-sensitive Equals against the
        /// direct children of the RuntimeGroups node. SingleOrDefault returns null when nothing
        /// matches, which yields false, and throws when two children share the name.
        /// </summary>
        public bool SelectRuntimeGroup(string runtimeGroupName)
        {
            if (runtimeGroupName == null)
            {
                return false;
            }

            if (this.IsOfflineView)
            {
                var node = this.GetNodeFor(FailsafeLeaf.RuntimeGroups).Nodes
                .OfType<TreeNode>()
                .SingleOrDefault(t => ((IFailsafeRuntimegroupLeaf)t.Tag).RuntimegroupExtendedName.Equals(runtimeGroupName));

                return this.SelectLeafNode(node);
            }

            return false;
        }

        /// <summary>
        /// Sets the treeview to the node with the specified <see cref="FailsafeLeaf"/> tag
        /// </summary>
        public void SelectCommonLeaf(FailsafeLeaf failsafeLeaf)
        {
            // None selects nothing and leaves the current selection as it is.
            if (failsafeLeaf == FailsafeLeaf.None)
            {
                return;
            }

            // If no node carries this leaf value, SelectLeafNode gets null and the selection stays
            // unchanged.
            this.SelectLeafNode(this.GetNodeFor(failsafeLeaf));
        }

        /// <summary>
        /// Gets or sets the <see cref="SafetyViewSessionObject"/> which is used to restore and provide
        /// session specific information.
        /// </summary>
        public SafetyViewSessionObject SessionObject
        {
            get
            {
                // Snapshot of the current state. The splitter state is derived by GetSplitterState
                // from the current split position and control width.
                var sessionObject = new SafetyViewSessionObject(
                        this.SelectedLeaf.FailsafeLeaf,
                        this.m_Splitter.SplitPosition,
                        this.m_Splitter.NormalPosition,
                        this.GetSplitterState());

                // A group name is stored only for a runtime-group leaf. For other leaves,
                // SelectedRuntimeGroupName would be empty anyway.
                if (sessionObject.Leaf == FailsafeLeaf.RuntimeGroup)
                {
                    sessionObject.RuntimegroupName = this.SelectedRuntimeGroupName;
                }

                return sessionObject;
            }

            set
            {
                // The selection handler is hooked before the selection is restored below, so that
                // selection already fills the panel and raises SelectedLeafChanged.
                this.SubscribeTreeViewSelectionChanged();

                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                // Only SessionReason.All is kept, and a kept object is what enables the deferred
                // splitter restore in ViewFrameActivated and ControlSizeChanged. Any other reason
                // restores the selection only.
                if (value.SessionReason == SessionReason.All)
                {
                    this.m_SessionObject = value;
                }

                if (value.RestoreSelectedLeaf)
                {
                    if (value.Leaf != FailsafeLeaf.RuntimeGroup)
                    {
                        this.SelectCommonLeaf(value.Leaf);
                    }
                    else
                    {
                        // The runtime-group object is preferred. Its overload rejects a null or
                        // invalid group, and the stored name is the fallback.
                        if (value.RuntimegroupInfo != null)
                        {
                            this.SelectRuntimeGroup(value.RuntimegroupInfo);
                        }
                        else
                        {
                            this.SelectRuntimeGroup(value.RuntimegroupName);
                        }
                    }
                }

                // Once set, the flag stops any further subscription by later assignments and
                // allows Dispose to unsubscribe.
                this.m_SessionStateHasRestored = true;
            }
        }

        /// <summary>
        /// Every node's leaf receives the state, including folder nodes and runtime-group children,
        /// in pre-order.
        /// </summary>
        public void UpdateLeaves(EditorState editorState)
        {
            var canModifyOnlineData = this.CanModifyOnlineData;

            // Cast throws InvalidCastException if any node's Tag does not implement IFailsafeLeaf.
            foreach (var leaf in this.NodesDeep.Select(t => t.Tag).Cast<IFailsafeLeaf>())
            {
                leaf.OnEditorStateChanged(editorState, canModifyOnlineData);
            }
        }

        /// <summary>
        /// The tree must contain a FailsafeBlocks node whose leaf implements IFailsafeBlocksLeaf.
        /// The filter replaces the current one rather than combining with it.
        /// </summary>
        public void ApplyBlockFilter(IFailsafeBlockTableFilter filterObject) =>
            this.GetLeafFor<IFailsafeBlocksLeaf>(FailsafeLeaf.FailsafeBlocks).Filter = filterObject;

        /// <summary>
        /// Forwards the new protection state to every leaf in the tree, in the same pre-order as
        /// UpdateLeaves.
        /// </summary>
        public void ProjectProtectionChanged(bool projectProtectionState)
        {
            foreach (var leaf in this.NodesDeep.Select(t => t.Tag).Cast<IFailsafeLeaf>())
            {
                leaf.ProjectProtectionChanged(projectProtectionState);
            }
        }

        /// <summary>
        /// Updates the status icon and leaves only. Unlike Initialize, it leaves runtime-group
        /// notifications untouched.
        /// </summary>
        public void ChangeEditorState(EditorState editorState)
        {
            this.UpdateEnableState(editorState);
        }

        /// <summary>
        /// Null until Initialize runs. It then holds the content panel, splitter and tree, in that
        /// order, for the host to add.
        /// </summary>
        public IList<Control> Controls { get; private set; }
        
        void IDisposable.Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reapplies the stored splitter positions only under these conditions: the session reason
        /// is All, a first restore already happened on activation, the stored state was neither
        /// minimized nor maximized, and the view control is exactly 2 pixels wider than the width
        /// recorded at activation. For example, a width of 1000 at activation triggers a restore at
        /// 1002. The baseline is not updated afterwards.
        /// </summary>
        private void ControlSizeChanged(object sender, EventArgs e)
        {
            if (this.m_SessionObject != null
                && this.m_SessionObject.SessionReason == SessionReason.All
                && this.m_SplitterPositionRestored
                && this.m_SessionObject.SplitterState == SplitterState.None
                && this.SafetyView.Control.Width - this.m_Width == 2)
            {
                this.RestoreSplitterPosition();
            }
        }

        /// <summary>
        /// The flag guards the subscription, so it is only added while no session state has been
        /// restored yet.
        /// </summary>
        private void SubscribeTreeViewSelectionChanged()
        {
            if (!this.m_SessionStateHasRestored)
            {
                this.m_TreeView.SelectionChanged += this.TreeViewSelectionChanged;
            }
        }

        /// <summary>
        /// The handler is removed only once the flag shows that a session restore happened, which
        /// is the condition under which it was added.
        /// </summary>
        private void UnsubscribeTreeViewSelectionChanged()
        {
            if (this.m_SessionStateHasRestored)
            {
                this.m_TreeView.SelectionChanged -= this.TreeViewSelectionChanged;
            }
        }

        #region Event Handling

        /// <summary>
        /// Runs once per instance, because it unhooks itself whether or not a restore happened. The
        /// width recorded here is the baseline that ControlSizeChanged compares against.
        /// </summary>
        private void ViewFrameActivated(object sender, EventArgs e)
        {
            if (this.m_SessionObject != null
                && this.m_SessionObject.SessionReason == SessionReason.All
                && !this.m_SplitterPositionRestored)
            {
                this.RestoreSplitterPosition();
                this.m_Width = this.SafetyView.Control.Width;
            }

            this.SafetyView.ViewFrame.Activated -= this.ViewFrameActivated;
        }

        /// <summary>
        /// Restores the position of the splitter.
        /// </summary>
        private void RestoreSplitterPosition()
        {
            // Callers have already checked m_SessionObject for null. Both positions come from the
            // stored object, and the flag then marks the first restore as done.
            this.m_Splitter.NormalPosition = this.m_SessionObject.SplitterNormalPosition;
            this.m_Splitter.SplitPosition = this.m_SessionObject.SplitterPosition;
            this.m_SplitterPositionRestored = true;
        }

        /// <summary>
        /// Subscribes only in Offline mode and only when a notification service exists. The
        /// returned IDs are kept for UnregisterRuntimegroupEvents.
        /// </summary>
        private void RegisterRuntimegroupEvents()
        {
            if (this.SafetyView.EditorMode == FailsafeEditorMode.Offline && this.NotificationService != null)
            {
                this.m_DeleteEventRuntimegroup = this.NotificationService.SubscribeNotification(
                    NotificationType.Model,
                    ModelChangeTypes.Deleted,
                    RuntimegroupInfo.TypeId,
                    this.RuntimegroupDeleted);

                this.m_CreateEventRuntimegroup = this.NotificationService.SubscribeNotification(
                    NotificationType.Model,
                    ModelChangeTypes.Created,
                    RuntimegroupInfo.TypeId,
                    this.RuntimegroupCreated);
            }
        }

        /// <summary>
        /// Repeats the subscription conditions, so it relies on EditorMode and the service staying
        /// the same between register and unregister.
        /// </summary>
        private void UnregisterRuntimegroupEvents()
        {
            if (this.SafetyView.EditorMode == FailsafeEditorMode.Offline && this.NotificationService != null)
            {
                this.NotificationService.UnsubscribeNotification(this.m_DeleteEventRuntimegroup);
                this.NotificationService.UnsubscribeNotification(this.m_CreateEventRuntimegroup);
            }
        }

        /// <summary>
        /// Ignores the change payload and fully resyncs the runtime-group leaves. The disposed
        /// check drops notifications that arrive after teardown has begun.
        /// </summary>
        private void RuntimegroupDeleted(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            if (!this.m_Disposed)
            {
                this.UpdateRuntimegroupLeafs();
            }
        }

        /// <summary>
        /// Same full resync as for deletion, with the same guard against notifications after
        /// dispose.
        /// </summary>
        private void RuntimegroupCreated(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            if (!this.m_Disposed)
            {
                this.UpdateRuntimegroupLeafs();
            }
        }
        #endregion

        #region Work with TreeNode's

        /// <summary>
        /// When the target is already selected, the panel is refreshed directly instead of through
        /// a selection change. A null node leaves the selection unchanged, and the return value
        /// reports whether a node was given.
        /// </summary>
        private bool SelectLeafNode(TreeNode node)
        {
            if (this.m_TreeView.SelectedNode == node)
            {
                this.UpdateSelectedContent();
            }

            if (node != null)
            {
                this.m_TreeView.SelectedNode = node;
            }

            return node != null;
        }

        /// <summary>
        /// Index is the node's position within its parent's collection, so it is meaningful as a
        /// tree-wide position only for root-level nodes.
        /// </summary>
        private int GetNodeIndex(FailsafeLeaf failsafeLeaf)
        {
            return this.GetNodeFor(failsafeLeaf).Index;
        }

        private TreeNode GetNodeFor(FailsafeLeaf failsafeLeaf)
        {
            // Searches the whole tree and returns null when no node has the leaf value.
            // SingleOrDefault throws if several nodes share it, which suits leaves that appear
            // once, while runtime-group children are looked up by name or Tag instead.
            return this.GetNodesDeep(this.m_TreeView.Nodes).SingleOrDefault(t => ((IFailsafeLeaf)t.Tag).FailsafeLeaf.Equals(failsafeLeaf));
        }

        private T GetLeafFor<T>(FailsafeLeaf failsafeLeaf)
            where T : IFailsafeLeaf
        {
            // The node must exist and its leaf must be of type T, or the cast fails.
            return (T)this.GetNodeFor(failsafeLeaf).Tag;
        }

        /// <summary>
        /// Lazy recursive pre-order: each node comes before its descendants. For roots A{B{C}} and
        /// D, it yields A, B, C, D. Because it is lazy, callers that remove nodes copy it with
        /// ToList first.
        /// </summary>
        private IEnumerable<TreeNode> GetNodesDeep(TreeNodeCollection root)
        {
            foreach (TreeNode child in root)
            {
                yield return child;

                foreach (var c in this.GetNodesDeep(child.Nodes))
                {
                    yield return c;
                }
            }
        }

        /// <summary>
        /// Two passes against the CPU's failsafe program. First it removes leaves whose ObjectId no
        /// longer matches any program runtime-group Id, then it adds a leaf for each program group
        /// that the RuntimeGroups leaf's indexer reports as missing. ValueOrThrow throws when the
        /// view has no failsafe CPU.
        /// </summary>
        private void UpdateRuntimegroupLeafs()
        {
            var runtimegroupRetriever = this.GetLeafFor<IAddFailsafeRuntimegroupLeaf>(FailsafeLeaf.RuntimeGroups);

            // ToList copies the collection because RemoveRuntimeGroup changes the leaf's runtime
            // groups during this loop.
            foreach (var groupToRemove in runtimegroupRetriever.Runtimegroups.ToList())
            {
                // The program's group list is queried again for each existing leaf.
                if (!this.SafetyView.FCpu.ValueOrThrow().FailsafeProgram.Runtimegroups
                     .Select(t => t.Id)
                     .Contains(groupToRemove.ObjectId))
                {
                    this.RemoveRuntimeGroup(groupToRemove);
                }
            }

            foreach (var runtimeGroup in this.SafetyView.FCpu.ValueOrThrow().FailsafeProgram.Runtimegroups)
            {
                if (runtimegroupRetriever[runtimeGroup] == null)
                {
                    this.AddNewRuntimegroupLeaf(this.CreateRuntimegroupLeaf(runtimeGroup));
                }
            }
        }

        private void UpdateTreeViewStatusIcon(EditorState editorState)
        {
            // The status icon is shown only in the Online and OnlineBusy states and hidden in
            // every other state.
            var statusIconVisible = editorState == EditorState.Online || editorState == EditorState.OnlineBusy;
            this.m_TreeView.ShowStatusIcon = statusIconVisible;
            this.m_TreeView.UpdateStatusIcon(statusIconVisible);
        }

        private void UpdateEnableState(EditorState editorState)
        {
            this.UpdateTreeViewStatusIcon(editorState);
            this.UpdateLeaves(editorState);
        }

        private void InitializeTreeNode()
        {
            // Root nodes come from the leaf creator. Runtime-group children are filled afterwards
            // in every mode except DiagnosisReadonly.
            this.m_TreeView.Nodes.AddRange(this.m_LeafCreator.CreateTreeNodes().ToArray());

            if (this.SafetyView.EditorMode != FailsafeEditorMode.DiagnosisReadonly)
            {
                this.UpdateRuntimegroupLeafs();
            }

            this.PerformDataBinding();
        }

        /// <summary>
        /// Binds status-icon adapters in Offline mode only. It needs root-level ProjectProperties
        /// and Interface nodes, because their indexes identify where each adapter is registered.
        /// </summary>
        private void PerformDataBinding()
        {
            if (this.SafetyView.EditorMode == FailsafeEditorMode.Offline)
            {
                var protectionStatusIconAdapter = new ProtectionStatusIconAdapter(
                    this.SafetyView.Cpu,
                    this.SafetyView.WorkingContext,
                    this.FailsafeOnlineService,
                    this.SafetyView.SignatureGridLogic,
                    this.m_OnlineEventProvider);
                this.m_TreeView.RegisterPropertyAdapter(this.GetNodeIndex(FailsafeLeaf.ProjectProperties), protectionStatusIconAdapter);

                var signatureStatusIconAdapter = new SignatureStatusIconAdapter(
                    this.SafetyView.Cpu,
                    this.SafetyView.WorkingContext,
                    this.FailsafeOnlineService,
                    this.SafetyView.SignatureGridLogic,
                    this.m_OnlineEventProvider);
                this.m_TreeView.RegisterPropertyAdapter(this.GetNodeIndex(FailsafeLeaf.Interface), signatureStatusIconAdapter);
                // Temporary connections are closed only after both adapters have been built with
                // the service.
                this.FailsafeOnlineService.CloseTemporaryConnections();
            }
        }

        /// <summary>
        /// Creates an <see cref="IFailsafeRuntimegroupLeaf"/> according to the CPU type.
        /// </summary>
        /// <param name="runtimeGroup">The runtime group.</param>
        /// <returns><see cref="ClassicRuntimegroupLeaf"/> or <see cref="PlusRuntimegroupLeaf"/></returns>
        private IFailsafeRuntimegroupLeaf CreateRuntimegroupLeaf(IFRuntimegroup runtimeGroup)
        {
            // The device's IsPlus flag decides between the two leaf classes. Both receive the same
            // view and command mediator.
            return this.SafetyView.ProgrammableDevice.TypeInformation.IsPlus
                ? new PlusRuntimegroupLeaf(runtimeGroup, this.SafetyView, this.m_ControlCommandMediator)
                : new ClassicRuntimegroupLeaf(runtimeGroup, this.SafetyView, this.m_ControlCommandMediator);
        }

        /// <summary>
        /// Rebuilds the RuntimeGroups children in sorted order instead of inserting in place. It
        /// copies the existing children, appends the new node, sorts the list, removes every
        /// existing node, re-adds the sorted array and expands the parent. The leaf is registered
        /// with the parent leaf only after the tree has been updated.
        /// </summary>
        private void AddNewRuntimegroupLeaf(IFailsafeRuntimegroupLeaf runtimegroupLeafToCreate)
        {
            var treeNode = new TreeNode(runtimegroupLeafToCreate, TreeViewNodeType.Object)
            {
                Text = runtimegroupLeafToCreate.RuntimegroupExtendedName
            };

            // BeginUpdate and EndUpdate bracket the rebuild so the tree is not repainted for each
            // removal and addition.
            this.m_TreeView.BeginUpdate();

            var treeNodeForRuntimeGroup = this.GetNodeFor(FailsafeLeaf.RuntimeGroups);

            var nodes = new List<TreeNode>(treeNodeForRuntimeGroup.Nodes.OfType<TreeNode>())
            {
                treeNode
            };
            // The order is whatever FailsafeRuntimegroupComparer defines; the new node has no
            // fixed slot.
            nodes.Sort(new FailsafeRuntimegroupComparer());

            // ToList materializes the lazy walk before removal, so no node is removed while it is
            // still being enumerated.
            this.GetNodesDeep(treeNodeForRuntimeGroup.Nodes).ToList().ForEach(t => t.Remove());
            treeNodeForRuntimeGroup.Nodes.AddRange(nodes.ToArray());
            treeNodeForRuntimeGroup.Expand();

            this.m_TreeView.EndUpdate();

            ((IAddFailsafeRuntimegroupLeaf)treeNodeForRuntimeGroup.Tag).AddRuntimegroupLeaf(runtimegroupLeafToCreate);
        }

        /// <summary>
        /// Single throws unless exactly one node under RuntimeGroups has this leaf as its Tag. The
        /// leaf is unregistered from the parent leaf before its node is removed, and the parent
        /// collapses once it has no children left.
        /// </summary>
        private void RemoveRuntimeGroup(IFailsafeRuntimegroupLeaf runtimegroup)
        {
            var treeNodeForRuntimeGroup = this.GetNodeFor(FailsafeLeaf.RuntimeGroups);

            var tmp = this.GetNodesDeep(treeNodeForRuntimeGroup.Nodes);
            var nodeToDelete = tmp.Single(t => t.Tag.Equals(runtimegroup));

            ((IAddFailsafeRuntimegroupLeaf)treeNodeForRuntimeGroup.Tag).RemoveRuntimegroupLeaf(runtimegroup);
            this.m_TreeView.BeginUpdate();

            nodeToDelete.Remove();

            this.m_TreeView.EndUpdate();
            if (treeNodeForRuntimeGroup.Nodes.Count == 0)
            {
                treeNodeForRuntimeGroup.Collapse();
            }
        }

        #endregion

        /// <summary>
        /// The tree depends on the runtime-group logic, command processor and online service, so
        /// those must be available from the safety view first. Docking then overrides the initial
        /// locations and sizes. The step ends by filling Controls and hooking the view control's
        /// resize.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_ControlInputBox = new UserControl();
            this.m_Splitter = new SpeedySplitter();
            this.m_TreeView = new FailsafeLeafTree(
                                        this.RuntimegroupLogic,
                                        this.CommandProcessor,
                                        this.FailsafeOnlineService);
            this.FailsafeOnlineService.CloseTemporaryConnections();

            #region ControlInputBox

            this.m_ControlInputBox.Location = new Point(180, 0);
            this.m_ControlInputBox.Size = new Size(680, 448);

            this.m_ControlInputBox.AccessibleName = "FEngine.UI.PVCParameters";

            this.m_ControlInputBox.AllowDrop = true;
            this.m_ControlInputBox.AutoScroll = true;
            this.m_ControlInputBox.AutoScrollMinSize = new Size(0, 0);

            this.m_ControlInputBox.BackColor = ThemeManager.Instance.GetTheme().Color.PVBG;
            this.m_ControlInputBox.Dock = DockStyle.Fill;
            this.m_ControlInputBox.Margin = new Padding(0);
            this.m_ControlInputBox.Name = "m_ControlInputBox";
            this.m_ControlInputBox.TabIndex = 0;
            this.m_ControlInputBox.TabStop = false;

            #endregion

            #region Splitter

            this.m_Splitter.Location = new Point(190, 0);
            this.m_Splitter.Size = new Size(8, 448);

            this.m_Splitter.AccessibleName = "FEngine.UI.PVCSplitter";

            // 1024 (topology area/2) + 12 (symbol area) + 21 (treeview's scrollbar)
            this.m_Splitter.MaximumPosition = 1024 + 12 + 21;

            this.m_Splitter.MinExtra = 18;

            this.m_Splitter.MinimumPosition = 18;
            this.m_Splitter.MinSize = 18;

            this.m_Splitter.Name = "m_Splitter";
            this.m_Splitter.NormalPosition = 190;
            this.m_Splitter.TabIndex = 0;
            this.m_Splitter.TabStop = false;
            this.m_Splitter.Text = "Splitter";
            this.m_Splitter.NormalPosition = 190;

            this.m_Splitter.SplitterLabelWindowName += this.SplitterLabelWindowNameChanged;

            #endregion

            #region PVCTree

            this.m_TreeView.Location = new Point(0, 0);
            this.m_TreeView.Size = new Size(190, 448);

            this.m_TreeView.AccessibleName = "FEngine.UI.PVCTree";
            this.m_TreeView.VelrariaeHorizontalScroll = true;

            this.m_TreeView.AllowRunTimeDataValidation = true;
            this.m_TreeView.BackColor = Constant.ThemeColor.TreeView;
            this.m_TreeView.DisplayContextMenu = false;

            this.m_TreeView.Dock = DockStyle.Left;
            this.m_TreeView.AllowEdit = true;

            this.m_TreeView.FolderDefaultStyle = new DefaultStyleInfo();
            this.m_TreeView.FolderDefaultStyle.BackColor = Color.FromArgb(240, 240, 240);
            this.m_TreeView.FolderDefaultStyle.FontColor = Color.FromArgb(0, 0, 0);
            this.m_TreeView.FolderDefaultStyle.Font = this.m_TreeView.Theme.Font.Default;
            this.m_TreeView.FolderDefaultStyle.ThreeState = false;
            this.m_TreeView.Margin = new Padding(0);
            this.m_TreeView.Name = "m_TreeView";

            this.m_TreeView.ObjectDefaultStyle = this.m_TreeView.FolderDefaultStyle;
            this.m_TreeView.PixelsPerUnit = new Size(1, 19);

            this.m_TreeView.RightToLeft = RightToLeft.No;
            this.m_TreeView.SeparatorLineColor = Color.FromArgb(234, 234, 234);
            this.m_TreeView.ShowSelectionAlways = true;

            this.m_TreeView.TabIndex = 0;
            this.m_TreeView.TabStop = false;

            #endregion

            this.Controls = new List<Control>();
            this.Controls.Add(this.m_ControlInputBox);
            this.Controls.Add(this.m_Splitter);
            this.Controls.Add(this.m_TreeView);

            this.SafetyView.Control.SizeChanged += this.ContainerControlSizeChanged;
        }

        /// <summary>
        /// Keeps the splitter 18 pixels from the right edge. For example, at a width of 500 the
        /// maximum becomes 482, and a split position of 600 is clamped to 482. The first resize
        /// replaces the fixed maximum set in InitializeComponent.
        /// </summary>
        private void ContainerControlSizeChanged(object sender, EventArgs e)
        {
            this.m_Splitter.MaximumPosition = this.SafetyView.Control.Width - 18;

            if (this.m_Splitter.SplitPosition > this.m_Splitter.MaximumPosition)
            {
                this.m_Splitter.SplitPosition = this.m_Splitter.MaximumPosition;
            }
        }

        private void SplitterLabelWindowNameChanged(object sender, SpeedySplitterLabelNameEventArgs e)
        {
            // Supplies localized label text for the minimized and maximized positions only. Any
            // other position leaves LabelName untouched.
            switch (e.LabelPosition)
            {
                case SplitterLabelWindowPosition.Minimized:
                    e.LabelName = new MultiLanguageString("HeadingCollapsedSplitter", typeof(FailsafeContainerControl)).ToString();
                    break;

                case SplitterLabelWindowPosition.Maximized:
                    e.LabelName = new MultiLanguageString("HeadingExpandSplitter", typeof(FailsafeContainerControl)).ToString();
                    break;
            }
        }

        /// <summary>
        /// The panel is updated before the event is raised, so handlers see the new leaf's control
        /// already hosted.
        /// </summary>
        private void TreeViewSelectionChanged(object sender, EventArgs e)
        {
            this.UpdateSelectedContent();
            this.SelectedLeafChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Does nothing when no node is selected or the node's control is the one already shown,
        /// compared by reference. The previous control is deactivated and moved to the origin. The
        /// new one is activated, and its scroll minimum is applied to the panel, which then gets
        /// the new control as its only child while layout is suspended.
        /// </summary>
        private void UpdateSelectedContent()
        {
            if (this.m_TreeView.SelectedNode != null)
            {
                var selectedNode = this.m_TreeView.SelectedNode.Tag as UserControl;

                if (!ReferenceEquals(selectedNode, this.m_LastSelectedNode))
                {
                    if (this.m_LastSelectedNode != null)
                    {
                        ((IFailsafeLeaf)this.m_LastSelectedNode).IsActiveControl = false;
                        this.m_LastSelectedNode.Location = new Point(0, 0);
                    }

                    if (selectedNode != null)
                    {
                        var isCursorSet = false;
                        // A wait cursor is shown and later reset only if none was already showing,
                        // so a wait cursor set by outer code is left in place.
                        if (Cursor.Current != Cursors.WaitCursor)
                        {
                            isCursorSet = true;
                            Cursor.Current = Cursors.WaitCursor;
                        }

                        ((IFailsafeLeaf)selectedNode).IsActiveControl = true;

                        if (isCursorSet)
                        {
                            Cursor.Current = Cursors.Default;
                        }

                        this.m_ControlInputBox.AutoScrollMinSize = ((IFailsafeLeaf)selectedNode).AutoScrollMinimumSize;
                    }

                    this.m_LastSelectedNode = selectedNode;

                    this.SafetyView.Control.SuspendLayout();
                    this.m_ControlInputBox.Controls.Clear();
                    this.m_ControlInputBox.Controls.Add(selectedNode);
                    this.SafetyView.Control.ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Gets the state of the splitter for the session object.
        /// </summary>
        private SplitterState GetSplitterState()
        {
            // Uses a 26-pixel threshold from either edge, and minimized is checked first. For a
            // width of 1000, a split at 20 gives Minimized, a split at 980 leaves 20 and gives
            // Maximized, and a split at 500 gives None.
            if (this.m_Splitter.SplitPosition <= 18 + 8)
            {
                return SplitterState.Minimized;
            }
            else if (this.SafetyView.Control.Width - this.m_Splitter.SplitPosition <= 18 + 8)
            {
                return SplitterState.Maximized;
            }

            return SplitterState.None;
        }

        /// <summary>
        /// Help requests are handled for the tree and splitter only; the content panel's controls
        /// are not hooked here.
        /// </summary>
        private void RegisterHelpRequest()
        {
            this.m_TreeView.HelpRequested += this.HelpRequestedOfChild;
            this.m_Splitter.HelpRequested += this.HelpRequestedOfChild;
        }

        private void HelpRequestedOfChild(object sender, HelpEventArgs helpEvent)
        {
            // The selected leaf supplies the help reference, so a node must be selected. A null
            // reference leaves the event unhandled, so default help processing continues.
            var helpRefSelectedLeaf = this.SelectedLeaf.HandleGeneralHelpRequest();

            if (helpRefSelectedLeaf != null)
            {
                helpEvent.Handled = true;
                HelpProviderManager.ShowContextHelp(helpRefSelectedLeaf);
            }
        }

        private void UnregisterHelpRequest()
        {
            this.m_TreeView.HelpRequested -= this.HelpRequestedOfChild;
            this.m_Splitter.HelpRequested -= this.HelpRequestedOfChild;
        }

        private void InitializeErrorProvider()
        {
            this.m_ErrorProvider = new ErrorProvider();
            // The provider is registered against the tree and unregistered in Dispose.
            ErrorProvider.RegisterErrorProvider(this.m_TreeView, this.m_ErrorProvider);
        }

        /// <summary>
        /// Runs once, guarded by m_Disposed, and assumes Initialize has created the controls. It
        /// unhooks notifications, both resize handlers and the selection handler, then disposes the
        /// leaf creator, the tree, panel, splitter, command mediator and error provider.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing && !this.m_Disposed)
            {
                this.UnregisterHelpRequest();
                // The flag is set before notifications are unsubscribed, so runtime-group handlers
                // that run during teardown skip the resync.
                this.m_Disposed = true;

                this.UnregisterRuntimegroupEvents();

                if (this.SafetyView?.ViewFrame?.View?.Control != null)
                {
                    this.SafetyView.ViewFrame.View.Control.SizeChanged -= this.ControlSizeChanged;
                }

                if (this.SafetyView?.Control != null)
                {
                    this.SafetyView.Control.SizeChanged -= this.ContainerControlSizeChanged;
                }

                this.m_LeafCreator.Dispose();

                if (this.m_TreeView != null)
                {
                    this.UnsubscribeTreeViewSelectionChanged();
                    this.m_TreeView.Dispose();
                }

                this.m_ControlInputBox.Dispose();

                this.m_Splitter.Dispose();

                this.m_ControlCommandMediator.Dispose();
                // Cleared after disposal so the disposed mediator is no longer referenced.
                this.m_ControlCommandMediator = null;

                if (this.m_ErrorProvider != null)
                {
                    ErrorProvider.UnRegisterErrorProvider(this.m_TreeView);
                    this.m_ErrorProvider.Dispose();
                }
            }
        }

        #endregion

        #region Fields

        private FailsafeLeafTree m_TreeView;

        /// <summary>
        /// The control currently hosted in the panel, compared by reference to detect a real change
        /// of leaf. It is null before the first selection.
        /// </summary>
        private UserControl m_LastSelectedNode;

        private UserControl m_ControlInputBox;

        private SpeedySplitter m_Splitter;
        /// <summary>
        /// It may be null, because the constructor stores it without a check and passes it on to
        /// leaves and adapters.
        /// </summary>
        private readonly Func<ICoreObject, IOnlineEventProvider> m_OnlineEventProvider;

        /// <summary>
        /// It holds a value only when subscribed in Offline mode with a notification service.
        /// </summary>
        private NotificationId m_DeleteEventRuntimegroup;

        private NotificationId m_CreateEventRuntimegroup;

        /// <summary>
        /// It is set only by a SessionObject assignment whose reason is All, and it is the source
        /// for splitter restores.
        /// </summary>
        private SafetyViewSessionObject m_SessionObject;

        /// <summary>
        /// Gets a value indicating whether the session state has restored.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the session state has restored; otherwise, <c>false</c>.
        /// </value>
        private bool m_SessionStateHasRestored;

        private bool m_Disposed;

        /// <summary>
        /// Gets a value indicating whether the splitter position has restored.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the splitter position has restored; otherwise, <c>false</c>.
        /// </value>
        private bool m_SplitterPositionRestored;

        /// <summary>
        /// The view control width captured at the first activation, which ControlSizeChanged
        /// compares against.
        /// </summary>
        private int m_Width;

        private ErrorProvider m_ErrorProvider;
        
        private readonly IFailsafeBlockTableFilter m_DefaultBlockFilter;

        private readonly ILeafCreator m_LeafCreator;

        /// <summary>
        /// Created in the constructor, shared by all leaves, and set to null after it is disposed.
        /// </summary>
        private ControlCommandMediator m_ControlCommandMediator;

        #endregion
    }
}
