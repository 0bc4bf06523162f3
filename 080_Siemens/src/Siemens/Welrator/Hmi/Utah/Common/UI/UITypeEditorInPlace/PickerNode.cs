using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.InstanceViewGrid;
using Siemens.Welrator.Hmi.Utah.Project;
using System.ComponentModel;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
/// <summary>
/// Tree node for the object picker. Folder nodes keep the folder handle in Tag. Object nodes keep
/// the IHmiBaseInfo object itself in Tag.
/// </summary>
internal class PickerNode : VirtualTreeNode
{
    private bool hasDummie;

    private Type sourceHmiType;

    private FolderTypes folderType;

    private string[] visibleNodePath = [];

    private string internalName = string.Empty;

    private int treeNodeLevel = -1;

    private bool useTreeNodeLevel;

    private bool isDeletable;

    public PickerNode(string name, IContext context, IHmiObject tagObject) : base(name, context, tagObject)
    {
    }

    //
    // Summary:
    //     Initializes a new instance of the Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.PickerNode
    //     class.
    //
    // Parameters:
    //   text:
    //     The text label to be displayed within the node.
    //
    //   tagFolder:
    //     The object with which this node will be associated.
    public PickerNode(string text, object tagFolder, ObjectPickerTreeView tree, IContext context, PickerNode parentNode) : base(text, context, tagFolder as IHmiObject)
    {
        base.Text = text;
        if (tagFolder is IHmiFolder folder)
        {
            base.Tag = folder.Handle;
            SourceHmiType = ((IHmiFolder)tagFolder).SourceHmiType;
            FolderType = ((IHmiFolder)tagFolder).FolderType;
            var nodeInfoPool = FolderInfoHelper.GetNodeInfoPool((IHmiFolder)tagFolder);
            if (nodeInfoPool != null)
            {
                // An empty TreePath leaves the path as an empty array. Splitting it would give one
                // empty element. "A.B" gives ["A", "B"].
                if (nodeInfoPool.TreePath != string.Empty)
                {
                    visibleNodePath = nodeInfoPool.TreePath.Split('.');
                }
                treeNodeLevel = nodeInfoPool.TreeNodeLevel;
                // The tree node level counts only for folders that have node pool info. For all
                // other nodes it stays off and -1.
                useTreeNodeLevel = true;
                internalName = nodeInfoPool.InternalName;
                // Icons are set only for folders with pool info. All other folders keep the
                // default image index.
                SetImageIndex(tagFolder as IHmiFolder, tree, parentNode, nodeInfoPool);
            }
        }
        // The selected icon always copies the normal icon, so selecting a node never changes its
        // image.
        base.SelectedImageIndex = base.ImageIndex;
    }

    /// <summary>
    /// Subsystem and library folders get their own icon from the tree. Every other folder inherits
    /// the icon of its nearest subsystem or library ancestor. With no such ancestor, the index
    /// stays unchanged.
    /// </summary>
    private void SetImageIndex(IHmiFolder tagFolder, ObjectPickerTreeView tree, PickerNode parentNode, NodePoolInfo nodeInfo)
    {
        if (nodeInfo != null && (tagFolder.FolderType == FolderTypes.SubsystemFolder || tagFolder.FolderType == FolderTypes.LibraryFolder))
        {
            base.ImageIndex = tree.GetIconIndexForFolder(tagFolder, nodeInfo);
            return;
        }
        // We need to view the system folder that this one corresponds to.
        //
        PickerNode systemFolderNode = GetSystemFolderNode(parentNode);
        if (systemFolderNode != null)
        {
            base.ImageIndex = systemFolderNode.ImageIndex;
            base.SelectedImageIndex = systemFolderNode.SelectedImageIndex;
        }
    }

    /// <summary>
    /// Returns the node itself when it is a subsystem or library folder. Otherwise walks up the
    /// parents. A parent that is not a PickerNode ends the walk with null.
    /// </summary>
    private PickerNode GetSystemFolderNode(PickerNode currentNode)
    {
        PickerNode pickerNode = null;
        if (currentNode != null)
        {
            if (currentNode.FolderType == FolderTypes.SubsystemFolder || currentNode.FolderType == FolderTypes.LibraryFolder)
            {
                pickerNode = currentNode;
            }
            else if (currentNode.Parent != null)
            {
                pickerNode = GetSystemFolderNode(currentNode.Parent as PickerNode);
            }
        }
        return pickerNode;
    }

    //
    // Summary:
    //     Initializes a new instance of the Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.PickerNode
    //     class.
    //
    // Parameters:
    //   text:
    //     The text to associate with this node.
    //
    //   tagFolder:
    //     The object with which this node will be associated.
    public PickerNode(string text, object tagFolder, ObjectPickerTreeView tree, IContext context,
        PickerNode parentNode, ITypeDescriptorContext typeContext) : base(text, context, tagFolder as IHmiObject)
    {
        base.Text = text;
        // This overload tags only non-folder objects. A folder passed here gets no Tag and the
        // default icon.
        if (!(tagFolder is IHmiFolder folder) && tagFolder is IHmiBaseInfo && tagFolder is IHmiObject)
        {
            base.Tag = (IHmiBaseInfo)tagFolder;
            base.ImageIndex = tree.GetIconIndexForType(tagFolder.GetType(), tagFolder as IHmiBaseInfo);
        }
        base.SelectedImageIndex = base.ImageIndex;
    }

    public string[] VisibleNodePath => visibleNodePath;

    public string InternalName => internalName;

    //
    // Summary:
    //     The folder type of the node. The value applies to folder nodes only (for instance,
    //     system folders)
    public FolderTypes FolderType
    {
        get => folderType;
        set => folderType = value;
    }

    //
    // Summary:
    //     Gets or sets a value indicating whether the node is integrated.
    public bool IsIntegrated
    {
        get => true;
        set
        {
            // the old TreeControlNodePlusFolder had this property, too, so we had to keep it for compatibility reasons.
            // The set property needs to be overridden here because otherwise the disposeable property of the
            // underlying propertybrowse.collapsableObject would be set to false which causes some nodes not to be
            // disposed and so may produce memory leaks. Because setting disposeable to true won't work since it cannot
            // be differentiated between folderexplorer-nodes and picker-nodes.
        }
    }

    //
    // Summary:
    //     Gets or sets a value indicating whether the node should display a dummy entry.
    public bool HasDummie
    {
        get => hasDummie;
        set
        {
            // Only a change of value does anything. A placeholder is added only to a node with no
            // children. Switching off clears all children, not just the placeholder.
            if (value != hasDummie)
            {
                if (value && base.Nodes.Count < 1)
                {
                    // The single child makes the tree show the node as expandable.
                    base.Nodes.Add(new PickerNode("Dummie", null, null));
                }
                else if (!value)
                {
                    base.Nodes.Clear();
                }
                hasDummie = value;
            }
        }
    }

    //
    // Summary:
    //     Gets or sets the source type of the resource.
    public Type SourceHmiType
    {
        get => sourceHmiType;
        set => sourceHmiType = value;
    }

    public bool UseTreeNodeLevel
    {
        get => useTreeNodeLevel;
        set => useTreeNodeLevel = value;
    }

    public int TreeNodeLevel
    {
        get => treeNodeLevel;
        set => treeNodeLevel = value;
    }

    public bool IsDeletable
    {
        get => isDeletable;
        set => isDeletable = value;
    }

    internal void UpdateAfterRename(IHmiFolder folder)
    {
        if (folder != null)
        {
            base.Text = folder.DisplayName;
        }
    }

    /// <summary>
    /// Looks up the child in this node's parent collection, so it removes a sibling. It is disposed
    /// only if found there.
    /// </summary>
    internal void RemoveNode(PickerNode child)
    {
        if (base.Parent.Nodes.Contains(child))
        {
            base.Parent.Nodes.Remove(child);
            child.Dispose(true);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Releases the folder handle or object reference so the disposed node no longer holds
            // it.
            base.Tag = null;
            sourceHmiType = null;
        }
        base.Dispose(disposing);
    }
}
