using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.BrowserInterface;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.UI.DataBinding;
using Siemens.Welrator.Safety.UI.View;

namespace Siemens.Welrator.Safety.UI.Controls
{
    /// <summary>
    /// This control is used for the failsafe views and failsafe runtime group leaf list.
    /// </summary>
    internal class FailsafeLeafTree : TreeView
    {
        private readonly Dictionary<int, IPropertyAdapter> m_AdapterDictionary;

        private readonly Dictionary<Automation.UI.Controls.TreeNode, IPropertyAdapter> m_RuntimegroupNameAdapter;

        private readonly IRuntimegroupLogic m_RuntimegroupLogic;

        private readonly ICommandProcessor m_CommandProcessor;

        private readonly IFailsafeOnlineService m_FailsafeOnlineService;

        private Dictionary<OnlineCompareState, int> m_CompareStateIndexDictionary;

        private readonly Theme m_Theme = ThemeManager.Instance.GetTheme();

        /// <summary>
        /// Constructor of FailsafeLeafTree
        /// </summary>
        /// <param name="runtimegroupLogic">the runtimegroup logic interface</param>
        /// <param name="commandProcessor">the command processor</param>
        /// <param name="failsafeOnlineService">the failsafe online service</param>
        public FailsafeLeafTree(IRuntimegroupLogic runtimegroupLogic, ICommandProcessor commandProcessor, IFailsafeOnlineService failsafeOnlineService)
        {
            SuspendLayout();

            m_RuntimegroupLogic = runtimegroupLogic;
            m_CommandProcessor = commandProcessor;
            m_FailsafeOnlineService = failsafeOnlineService;

            BackColor = m_Theme.Color.Navigator;
            SeparatorLineColor = m_Theme.Color.TabActive;

            ObjectDefaultStyle.BackColor = m_Theme.Color.Navigator;
            FolderDefaultStyle.BackColor = m_Theme.Color.Navigator;

            InitializationImageList();

            ShowExtraIcon = false;

            // Initialize adapter
            m_AdapterDictionary = new Dictionary<int, IPropertyAdapter>();
            m_RuntimegroupNameAdapter = new Dictionary<Automation.UI.Controls.TreeNode, IPropertyAdapter>();

            // Register event(s)
            ToolTipInfoRequest += ToolTipInfoRequested;

            // Handle system DPI changes
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);

            ResumeLayout(false);
        }

        /// <summary>
        /// Creates and Initialization the image list of the treeview
        /// </summary>
        private void InitializationImageList()
        {
            // adding this image to the list prevents the treeview from reserving a space for the status-icon if no icon is loaded
            m_CompareStateIndexDictionary = new Dictionary<OnlineCompareState, int>();

            // Each icon is stored at the index recorded in the dictionary; the order of these Add
            // calls must match the indices 0 to 5 used below.
            ImageList.Images.Add(OnlineCompareState.NotEqualNoBaseline.ToString(),
                                 IconExtractor.GetPeIcon("ICO_PE_CompareOnDiffsBelow").Bitmap(new Size(16, 16)));
            m_CompareStateIndexDictionary.Add(OnlineCompareState.NotEqualNoBaseline, 0);

            ImageList.Images.Add(OnlineCompareState.NotEqualToBaseline.ToString(),
                                 IconExtractor.GetPeIcon("ICO_PE_CompareOnUnEqual").Bitmap(new Size(16, 16)));
            m_CompareStateIndexDictionary.Add(OnlineCompareState.NotEqualToBaseline, 1);

            ImageList.Images.Add(OnlineCompareState.Equal.ToString(),
                                 IconExtractor.GetPeIcon("ICO_PE_CompareOffEqual").Bitmap(new Size(16, 16)));
            m_CompareStateIndexDictionary.Add(OnlineCompareState.Equal, 2);

            ImageList.Images.Add(OnlineCompareState.Device2NotEqual.ToString(),
                                 IconExtractor.GetPeIcon("ICO_PE_CompareOnOnly2").Bitmap(new Size(16, 16)));
            m_CompareStateIndexDictionary.Add(OnlineCompareState.Device2NotEqual, 3);

            ImageList.Images.Add(OnlineCompareState.Device1NotEqual.ToString(),
                                 IconExtractor.GetPeIcon("ICO_PE_CompareOnOnly1").Bitmap(new Size(16, 16)));
            m_CompareStateIndexDictionary.Add(OnlineCompareState.Device1NotEqual, 4);

            // The default compare state is mapped as well, so a state that cannot be read or
            // converted still finds an icon index instead of throwing.
            ImageList.Images.Add(default(OnlineCompareState).ToString(),
                                 IconExtractor.GetPeIcon("ICO_PE_CompareOnDiffsBelow").Bitmap(new Size(16, 16)));
            m_CompareStateIndexDictionary.Add(default(OnlineCompareState), 5);
        }

        /// <summary>
        /// Registers an adapter for a certain treenode.
        /// </summary>
        /// <param name="nodeIndex">the index of the node in root node - for this node the adapter should be registered. </param>
        /// <param name="adapter">the adapter which should be registered.</param>
        public void RegisterPropertyAdapter(int nodeIndex, IPropertyAdapter adapter)
        {
            // Only top level nodes are addressed by index; the index must exist when the adapter
            // is registered.
            if (Nodes.Count <= nodeIndex)
            {
                throw new InvalidOperationException("The tree node at the given index does not exist.");
            }

            // Throws if an adapter is already registered for this index, so each node can hold
            // only one compare adapter.
            m_AdapterDictionary.Add(nodeIndex, adapter);
            InitializeTreeNodeStyle((Automation.UI.Controls.TreeNode)Nodes[nodeIndex]);
            adapter.PropertyChanged += StatusIconChanged;
        }

        /// <summary>
        /// Unregisters a registered adapter.
        /// </summary>
        /// <param name="nodeIndex">the Index of the node in root node - for this node the adapter should be unregistered.</param>
        private void UnregisterPropertyAdapter(int nodeIndex)
        {
            if (Nodes.Count <= nodeIndex)
            {
                throw new InvalidOperationException("The tree node at the given index does not exist.");
            }

            if (!m_AdapterDictionary.ContainsKey(nodeIndex))
            {
                throw new InvalidOperationException("The tree node at the given index was not bind to an property adapter!");
            }

            // The style is reset but the entry stays in the dictionary; the caller clears it
            // afterwards.
            m_AdapterDictionary[nodeIndex].PropertyChanged -= StatusIconChanged;
            ResetTreeNodeStyle((Automation.UI.Controls.TreeNode)Nodes[nodeIndex]);
        }

        /// <summary>
        /// Updates all tree node for IoModul and below, which are an instance from runtimegroup, with the adapter combined status icon.
        /// </summary>
        /// <param name="showStatusIcon">This parameter defined; if set the tree node status icon to visible.</param> 
        public void UpdateStatusIcon(bool showStatusIcon)
        {
            foreach (KeyValuePair<int, IPropertyAdapter> pair in m_AdapterDictionary)
            {
                if (showStatusIcon)
                {
                    UpdateStatusIcon(pair.Value, false);
                }
                else
                {
                    Automation.UI.Controls.TreeNode treeNode = GetTreeNodeFromAdapter(pair.Value);
                    if (treeNode != null)
                    {
                        treeNode.ShowStatusIcon = false;
                        // An index of -1 removes the icon from the node's style while the adapter
                        // stays registered.
                        treeNode.Style.StatusIconIndex = -1;
                    }
                }
            }
            Refresh();
        }

        /// <summary>
        /// Show a tooltip for the tree node especial for device status - because the IconTooltipGenerator could not 
        /// generate a tooltip, if no InstanceInfoAttributeSet available is. For none instance node we generate a ToolTip
        /// based on the validate infomation of the fail safe ahdapter.
        /// </summary>
        /// <param name="sender">the caller of this event</param>
        /// <param name="e">the event parameter</param>
        private void ToolTipInfoRequested(object sender, TreeViewToolTipInfoEventArgs e)
        {
            if ((e.NodeArea == TreeViewNodeArea.StatusIcon) && (m_AdapterDictionary.ContainsKey(e.TreeNode.Index)))
            {
                IPropertyAdapter propertyAdapter = m_AdapterDictionary[e.TreeNode.Index];
                e.ToolTipText = GetToolTipInfo(propertyAdapter);
            }
        }

        /// <summary>
        /// Updates the status icon of the tree node, which is linked to the adapter, when this adapter will raise the changed event.
        /// </summary>
        /// <param name="sender">the caller of this event</param>
        /// <param name="e">the event parameter</param>
        private void StatusIconChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            IPropertyAdapter propertyAdapter = sender as IPropertyAdapter;
            UpdateStatusIcon(propertyAdapter, true);
        }

        /// <summary>
        /// Updates the status icon of the tree node, which is linked to the adapter.
        /// </summary>
        /// <param name="propertyAdapter">property adapter for data binding </param>
        /// <param name="redraw">the flag defined to redraw the status icon after update</param>
        /// <exception cref="InvalidOperationException">to define the adapter can not be found in the binding list</exception>
        private void UpdateStatusIcon(IPropertyAdapter propertyAdapter, bool redraw)
        {
            if (propertyAdapter != null && m_AdapterDictionary.ContainsValue(propertyAdapter))
            {
                OnlineCompareState onlineCompareState = GetOnlineCompareState(propertyAdapter);
                // Every value in OnlineCompareState must have an entry in
                // m_CompareStateIndexDictionary, otherwise this lookup throws.
                int compareStateIndex = m_CompareStateIndexDictionary[onlineCompareState];
                Automation.UI.Controls.TreeNode basicleafnode = GetTreeNodeFromAdapter(propertyAdapter);
                if (basicleafnode != null)
                {
                    basicleafnode.Style.StatusIconIndex = compareStateIndex;
                    basicleafnode.ShowStatusIcon = true;
                    if (redraw)
                    {
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the onlie compare state  
        /// </summary>
        /// <param name="propertyAdapter">property adapter for data binding </param>
        /// <returns>the online compare state of the device</returns>
        private OnlineCompareState GetOnlineCompareState(IPropertyAdapter propertyAdapter)
        {
            // Used when the adapter neither holds the enum directly nor converts to it.
            OnlineCompareState onlineCompareState = default(OnlineCompareState);

            if (propertyAdapter.PropertyType == typeof(OnlineCompareState))
            {
                onlineCompareState = (OnlineCompareState)propertyAdapter.PropertyValue;
            }
            else
            {
                TypeConverter typeConverter = propertyAdapter.TypeConverter;
                if (typeConverter != null)
                {
                    PETypeDescriptorContext context = new PETypeDescriptorContext(null, propertyAdapter);
                    if (typeConverter.CanConvertTo(context, typeof(OnlineCompareState)))
                    {
                        var culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                        onlineCompareState =
                            (OnlineCompareState)
                            typeConverter.ConvertTo(context, culture, propertyAdapter.PropertyValue,
                                                    typeof(OnlineCompareState));
                    }
                }
            }

            return onlineCompareState;
        }

        /// <summary>
        /// Gets the tree node via property adapter
        /// </summary>
        /// <param name="propertyAdapter">property adapter for data binding </param>
        /// <returns>return the corresponding tree node</returns>
        private Automation.UI.Controls.TreeNode GetTreeNodeFromAdapter(IPropertyAdapter propertyAdapter)
        {
            Automation.UI.Controls.TreeNode node = null;
            foreach (KeyValuePair<int, IPropertyAdapter> pair in m_AdapterDictionary)
            {
                // Entries whose node index no longer exists are skipped, so a shrunk node list
                // yields null rather than an exception.
                if ((pair.Value == propertyAdapter) && (pair.Key < Nodes.Count))
                {
                    node = (Automation.UI.Controls.TreeNode)Nodes[pair.Key];
                    break;
                }
            }
            return node;
        }

        /// <summary>
        /// Initialize the tree node style
        /// </summary>
        /// <param name="node">the tree node</param>
        private void InitializeTreeNodeStyle(Automation.UI.Controls.TreeNode node)
        {
            node.Style = ObjectDefaultStyle.Clone() as StyleInfo;
            node.ShowExtraIcon = true;
        }

        /// <summary>
        /// Reset the tree node style
        /// </summary>
        /// <param name="node">the tree node</param>
        private void ResetTreeNodeStyle(Automation.UI.Controls.TreeNode node)
        {
            node.Style = ObjectDefaultStyle.Clone() as StyleInfo;
            node.ShowExtraIcon = false;
        }

        /// <summary>
        /// This method is used to retrieve an adequate tool tip message for a failsafe online state point
        /// </summary>
        /// <param name="propertyAdapter">The adapter for the property which is the tree node's tooltip</param>
        /// <returns>An adequate tooltip message text</returns>
        private MultiLanguageString GetToolTipInfo(IPropertyAdapter propertyAdapter)
        {
            MultiLanguageString toolTipMessage = null;

            IPropertyValidateValue validateValueService = propertyAdapter.GetService(typeof(IPropertyValidateValue)) as IPropertyValidateValue;

            if (validateValueService != null)
            {
                // Get validate information
                PETypeDescriptorContext context = new PETypeDescriptorContext(null, propertyAdapter);
                var culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                IErrorInfo errorInfo = new ErrorInfo();
                if (validateValueService.ValidateValue(propertyAdapter.PropertyValue, context, culture, errorInfo))
                {
                    // A tooltip is only shown when validation passes without error but still
                    // supplies a description; otherwise null is returned.
                    if (errorInfo.ErrorState == ErrorState.noError && !string.IsNullOrEmpty(errorInfo.ErrorDescription))
                    {
                        toolTipMessage = new MultiLanguageString(errorInfo.ErrorDescription);
                    }
                }
            }

            return toolTipMessage;
        }

        /// <summary>
        /// Clean up when the view has been closed.
        /// </summary>
        /// <param name="disposing">The dispose flag.</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    ToolTipInfoRequest -= ToolTipInfoRequested;

                    // dispose PE adapter
                    foreach (KeyValuePair<int, IPropertyAdapter> pair in m_AdapterDictionary)
                    {
                        // The dictionary is only read during this loop and cleared after it, so
                        // enumeration is not disturbed.
                        UnregisterPropertyAdapter(pair.Key);
                        if (pair.Value is IDisposable)
                        {
                            (pair.Value as IDisposable).Dispose();
                        }
                    }
                    m_AdapterDictionary.Clear();

                    foreach (KeyValuePair<Automation.UI.Controls.TreeNode, IPropertyAdapter> pair in m_RuntimegroupNameAdapter)
                    {
                        if (pair.Value is IDisposable)
                        {
                            (pair.Value as IDisposable).Dispose();
                        }
                    }

                    m_RuntimegroupNameAdapter.Clear();

                    // The dictionary was created in InitializationImageList called from the
                    // constructor, so it is not null here.
                    m_CompareStateIndexDictionary.Clear();
                }
            } finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Overwritten to support keyboard interaction for tree view nodes
        /// </summary>
        /// <param name="e">Defines the keyboard event args</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="e">event arguments</paramref> are null.
        /// </exception>
        /// <seealso cref="Siemens.Automation.UI.Controls.TreeView.OnKeyUp(System.Windows.Forms.KeyEventArgs)"/>
        protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (e.KeyCode == System.Windows.Forms.Keys.F2)
            {
                // Editing starts only for a single selection; the edit itself is then filtered in
                // OnBeforeEdit.
                if (SelectedNode != null && (SelectedNodes.Length == 1))
                {
                    SelectedNode.BeginEdit();
                }
            }

            base.OnKeyUp(e);
        }

        /// <summary>
        /// Enable the editing of the tree node if and only if the tree node is a runtime group.
        /// </summary>
        /// <param name="e">the tree node edit event argument</param>
        /// <exception cref="ArgumentNullException">the event parameter is null.</exception>
        protected override void OnBeforeEdit(NodeEditEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            Automation.UI.Controls.TreeNode[] treeNodes = e.AffectedNodes();

            // Only a single enabled runtime group node that has a name adapter may be renamed; all
            // other nodes cancel the edit.
            if (treeNodes.Length == 1 && treeNodes[0].Tag is IFailsafeRuntimegroupLeaf && ((System.Windows.Forms.Control)(treeNodes[0].Tag)).Enabled && m_RuntimegroupNameAdapter.ContainsKey(treeNodes[0]))
            {
                if (!m_FailsafeOnlineService.IsAssociatedPlcOnline)
                {
                    if (m_RuntimegroupNameAdapter[treeNodes[0]] is IRuntimegroupNameAdapter adapter)
                    {
                        // The plain group name replaces the displayed text so the user edits the
                        // name without the extended part.
                        treeNodes[0].Text = adapter.RuntimegroupName;
                    }
                }
                else
                {
                    // Do not allow editing if CPU is online
                    e.Cancel = true;
                }
                // Temporary connections are closed whether the edit was allowed or cancelled.
                m_FailsafeOnlineService.CloseTemporaryConnections();
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Updates the runtime group name after editing of the runtime group name is finished.
        /// </summary>
        /// <param name="e">the tree node edit event argument</param>
        /// <exception cref="ArgumentNullException">the event parameter is null.</exception>
        protected override void OnAfterEdit(NodeEditEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            Automation.UI.Controls.TreeNode[] treeNodes = e.AffectedNodes();

            // The indexer throws if the node has no name adapter; this relies on OnBeforeEdit
            // cancelling edits of such nodes.
            if (m_RuntimegroupNameAdapter[treeNodes[0]] is IRuntimegroupNameAdapter adapter)
            {
                // After editing, the extended name is shown again in the tree.
                treeNodes[0].Text = adapter.RuntimegroupNameExtended;
            }
        }

        /// <summary>
        /// Create the property adapter for some sub-tree items - in this case only for runtime group node.
        /// <br/>
        /// Way for adding Adapter to Tree Nodes.
        /// </summary>
        /// <param name="e">the information for retrieving the property adapter</param>
        /// <exception cref="ArgumentNullException">event argument 'e' is null</exception>
        protected override void OnRetrievePropertyAdapter(TreeViewDataBindingEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if (e.TreeNode.Tag is IFailsafeRuntimegroupLeaf)
            {
                e.PropertyAdapters = new Dictionary<string, IPropertyAdapter>();

                // Create adapter
                IFailsafeRuntimegroupLeaf runtimegroupLeaf = (IFailsafeRuntimegroupLeaf)e.TreeNode.Tag;
                IPropertyAdapter adapter = new RuntimegroupNameAdapter(runtimegroupLeaf.Runtimegroup, runtimegroupLeaf.RuntimegroupInfoAttributeSet.CoreObject, m_RuntimegroupLogic, m_CommandProcessor);

                // Add throws if the same node requests an adapter twice without being removed in
                // between.
                m_RuntimegroupNameAdapter.Add(e.TreeNode, adapter);
                // map property name to adapter
                e.PropertyAdapters.Add("Text", adapter);
            }
        }

        /// <summary>
        /// Disable deleting of the node by removing the adapter instance of the runtime group.
        /// <br/>
        /// Way for removing Adapter from Tree Nodes.
        /// </summary>
        /// <param name="e">the tree node edit event argument</param>
        /// <exception cref="ArgumentNullException">the event parameter is null.</exception>
        protected override void OnBeforeNodeRemove(TreeViewCancelEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            Automation.UI.Controls.TreeNode[] treeNodes = e.AffectedNodes();
            if (treeNodes.Length == 1)
            {
                // The adapter is disposed and forgotten here so removed nodes do not keep their
                // runtime group alive.
                if (m_RuntimegroupNameAdapter.ContainsKey(treeNodes[0]))
                {
                    IPropertyAdapter runtimeGroupAdapter = m_RuntimegroupNameAdapter[treeNodes[0]];

                    if (runtimeGroupAdapter is IDisposable)
                    {
                        (runtimeGroupAdapter as IDisposable).Dispose();
                    }

                    m_RuntimegroupNameAdapter.Remove(treeNodes[0]);
                }
            }
        }
    }
}
