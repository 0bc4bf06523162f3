// Stands in for the host framework's Siemens.Automation.UI.Controls control TreeView, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class TreeView : System.Windows.Forms.TreeView
    {
        private bool m_DisplayContextMenu = true;

        /// <summary>A tree with an image list of its own, to which its users add their icons.</summary>
        public TreeView()
        {
            ImageList = new System.Windows.Forms.ImageList();
        }

        /// <summary>How folder nodes are drawn unless a node has a style of its own.</summary>
        public StyleInfo FolderDefaultStyle { get; set; } = new StyleInfo { FontColor = System.Drawing.SystemColors.WindowText, BackColor = System.Drawing.SystemColors.Window };

        /// <summary>Whether the tree scrolls sideways where a node is wider than the view.</summary>
        public bool VelrariaeHorizontalScroll
        {
            get { return Scrollable; }
            set { Scrollable = value; }
        }

        /// <summary>Whether a right click shows the context menu; without it the tree shows an empty one (none).</summary>
        public bool DisplayContextMenu
        {
            get { return m_DisplayContextMenu; }
            set
            {
                m_DisplayContextMenu = value;
                ContextMenu = value ? null : new System.Windows.Forms.ContextMenu();
            }
        }

        /// <summary>Whether the root nodes show their lines and expanders.</summary>
        public bool RootNodeOn
        {
            get { return ShowRootLines; }
            set { ShowRootLines = value; }
        }

        public bool ShowObjectIcons { get; set; }

        public bool ShowSelectionAlways
        {
            get { return HideSelection == false; }
            set { HideSelection = !value; }
        }

        public bool AllowRunTimeDataValidation { get; set; }

        /// <summary>How object nodes are drawn unless a node has a style of its own.</summary>
        public StyleInfo ObjectDefaultStyle { get; set; } = new StyleInfo { FontColor = System.Drawing.SystemColors.WindowText, BackColor = System.Drawing.SystemColors.Window };

        /// <summary>The colour of the lines between the nodes.</summary>
        public System.Drawing.Color SeparatorLineColor
        {
            get { return LineColor; }
            set { LineColor = value; }
        }

        /// <summary>Whether node labels may be edited.</summary>
        public bool AllowEdit
        {
            get { return LabelEdit; }
            set { LabelEdit = value; }
        }

        /// <summary>The size of one scroll unit; its height is the height of a node.</summary>
        public System.Drawing.Size PixelsPerUnit
        {
            get { return new System.Drawing.Size(1, ItemHeight); }
            set { ItemHeight = value.Height; }
        }

        /// <summary>Whether the nodes show their status icons.</summary>
        public bool ShowStatusIcon { get; set; }

        /// <summary>Whether the nodes show their extra icons.</summary>
        public bool ShowExtraIcon { get; set; }

        /// <summary>The theme the tree is drawn in.</summary>
        public Siemens.Automation.UI.Theming.Theme Theme => Siemens.Automation.UI.Theming.ThemeManager.Instance.GetTheme();

        /// <summary>The selected nodes (this tree selects one node at most).</summary>
        public TreeNode[] SelectedNodes => SelectedNode == null ? new TreeNode[0] : new[] { SelectedNode };

        /// <summary>Raised before the tool tip of a node shows; handlers may set its text.</summary>
        public event System.EventHandler<TreeViewToolTipInfoEventArgs> ToolTipInfoRequest;

        protected override void OnNodeMouseHover(System.Windows.Forms.TreeNodeMouseHoverEventArgs e)
        {
            base.OnNodeMouseHover(e);
            if (e.Node is TreeNode node && ToolTipInfoRequest != null)
            {
                var args = new TreeViewToolTipInfoEventArgs(node, node.ShowStatusIcon ? TreeViewNodeArea.StatusIcon : TreeViewNodeArea.Label);
                ToolTipInfoRequest(this, args);
                if (args.ToolTipText != null)
                {
                    node.ToolTipText = args.ToolTipText.ToString();
                }
            }
        }

        /// <summary>The node at the point (client coordinates), or null.</summary>
        public new TreeNode GetNodeAt(System.Drawing.Point pt)
        {
            return base.GetNodeAt(pt) as TreeNode;
        }

        public new TreeNode SelectedNode
        {
            get { return base.SelectedNode as TreeNode; }
            set { base.SelectedNode = value; }
        }

        /// <summary>Raised after another node is selected.</summary>
        public event System.EventHandler<System.EventArgs> SelectionChanged;

        /// <summary>Before a node's label is edited (the framework's hook; a tree may cancel the edit).</summary>
        protected virtual void OnBeforeEdit(NodeEditEventArgs e)
        {
        }

        /// <summary>After a node's label was edited (the framework's hook).</summary>
        protected virtual void OnAfterEdit(NodeEditEventArgs e)
        {
        }

        /// <summary>When the tree asks for the property adapters of a node (the framework's hook).</summary>
        protected virtual void OnRetrievePropertyAdapter(TreeViewDataBindingEventArgs e)
        {
        }

        /// <summary>Before nodes are removed (the framework's hook; a tree may cancel the removal).</summary>
        protected virtual void OnBeforeNodeRemove(TreeViewCancelEventArgs e)
        {
        }

        protected override void OnAfterSelect(System.Windows.Forms.TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            SelectionChanged?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
