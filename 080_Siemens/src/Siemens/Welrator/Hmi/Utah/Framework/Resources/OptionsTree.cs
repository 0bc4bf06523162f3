/*
 * A Windows Forms tree for an options dialog that holds OptionsTreeNode roots and children, with
 * each sibling list kept in ascending Position order. AddRoot inserts a root unless one with the
 * same resource ID or text already exists. AddChild finds the parent by a depth-first search over
 * all roots and inserts the child under it. Four icons are loaded into the image list: roots use
 * indices 0 and 1, and leaves use 2 and 3. The constructor subscribes to control events and to a
 * CultureChanged event from the application's event manager, and Dispose undoes these
 * subscriptions; on a culture change every node's text is rebuilt recursively.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;

using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    public class OptionsTree : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TreeView
    {
        /// <summary>
        /// Written into ParentName of every root by InitializeRootNode; it is the same value
        /// OptionsTreeNode uses as its default parent name.
        /// </summary>
        private string parentRootName = "ToolsOptionsRoot";

        public OptionsTree()
            : base()
        {
            // The image list is built first, so the tree-level defaults 0 and 1 refer to its first
            // two entries; these defaults apply to nodes that set no index of their own.
            InitImageList();
            this.ImageIndex = 0;
            this.SelectedImageIndex = 1;
            this.Indent = 0;
            this.ShowLines = true;
            this.ShowRootLines = true;
            this.BorderStyle = BorderStyle.None;

            // Removing a handler that was never added does nothing for these standard events, so
            // unhooking first leaves each handler attached once.
            this.UnHookEvents();
            this.HookEvents();

            this.SetAutotestId("B5BA77A1-C385-4849-9F16-D8C0E0E6B27C");
        }

        /// <summary>
        /// A null string is ignored, and so is a duplicate, matched by resource ID or text;
        /// Position decides where the new root is inserted among the existing roots.
        /// </summary>
        public void AddRoot(MultiLanguageString mlString, int position)
        {
            // do not generate null objects
            // check if root with the same "name" exist already if not,
            // then create otion tree node
            // and add it to the tree
            if (mlString != null && !RootExisting(mlString.ResourceID))
            {
                // The root constructor is given no control or binding type, so both stay null on
                // roots.
                OptionsTreeNode rootNode = new OptionsTreeNode(mlString, position);
                InitializeRootNode(rootNode);
                AddRootInternal(rootNode);
            }
        }

        /// <summary>
        /// parentName is matched against each node's resource ID, or against its Text when the node
        /// has no ID. If no node matches, nothing is added. newNodeNonExtracted must be non-null
        /// whenever a parent is found, because its ResourceID is read.
        /// </summary>
        public void AddChild(string parentName, MultiLanguageString newNodeNonExtracted, Type controlType,
            Type bindingType, int position)
        {
            // traversing the Treenodecollection "Nodes"
            TreeNodeCollection tncNodes = this.Nodes;
            TreeNode tnSearched = null;

            // The foreach casts every node to OptionsTreeNode, so a plain TreeNode in the
            // collection would throw InvalidCastException. The first match in root order, searched
            // depth-first, wins.
            foreach (OptionsTreeNode tn in tncNodes)
            {
                tnSearched = SearchNode(tn, parentName);
                // stop the outer loop as well
                if (tnSearched != null)
                {
                    break;
                }
            }

            // The duplicate check covers only the direct children of the found parent, so the same
            // ID may still appear under a different parent.
            if (tnSearched != null && !NodeExisting(tnSearched as OptionsTreeNode, newNodeNonExtracted.ResourceID))
            {
                OptionsTreeNode child = new OptionsTreeNode(parentName, newNodeNonExtracted, controlType, bindingType, position);
                // New children get the leaf images; a child only shows folder icons once it has
                // its own children and is expanded or collapsed.
                child.ImageIndex = 2;
                child.SelectedImageIndex = 3;

                int rightPosition = GetRightPosition(tnSearched.Nodes, child);
                tnSearched.Nodes.Insert(rightPosition, child);
            }
        }

        /// <summary>
        /// Returns the index just after the last node whose Position is less than or equal to the
        /// new node's. For example, positions [1, 3, 3, 7] with a new node at 3 give index 3, which
        /// places the node after the existing 3s. A new node at 0 gives index 0. A null or empty
        /// collection also gives 0.
        /// </summary>
        internal static int GetRightPosition(TreeNodeCollection nodes, OptionsTreeNode node)
        {
            int biggestTargetPosition = 0;

            if (nodes != null)
            {
                foreach (OptionsTreeNode optionTree in nodes)
                {
                    if (node.Position >= optionTree.Position)
                    {
                        // Every node in the list is scanned rather than stopping early, so on an
                        // already sorted list the result is the slot after the last equal or
                        // smaller entry.
                        biggestTargetPosition = nodes.IndexOf(optionTree) + 1;
                    }
                }
            }
            return biggestTargetPosition;
        }

        #region overriden methodes

        /// <summary>
        /// Handlers are removed only on explicit disposal, and this includes the CultureChanged
        /// subscription added in HookEvents.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.UnHookEvents();
            }

            base.Dispose(disposing);
        }

        #endregion overriden methodes

        #region Events

        /// <summary>
        /// Each subscription here has a matching removal in UnHookEvents; when adding a handler,
        /// both methods must be edited together.
        /// </summary>
        private void HookEvents()
        {
            this.BeforeExpand += new TreeViewCancelEventHandler(ShowOpenFolderIcon);

            this.BeforeCollapse += new TreeViewCancelEventHandler(ShowClosedFolderIcon);

            this.Click += new EventHandler(HandleClick);

            this.BeforeSelect += new TreeViewCancelEventHandler(BeforeSelectNode);

            this.AfterSelect += new TreeViewEventHandler(this.treeView_AfterSelect);

            this.HookToEventCultureChanged();
        }

        private void UnHookEvents()
        {

            this.BeforeExpand -= new TreeViewCancelEventHandler(ShowOpenFolderIcon);

            this.BeforeCollapse -= new TreeViewCancelEventHandler(ShowClosedFolderIcon);

            this.Click -= new EventHandler(HandleClick);

            this.BeforeSelect -= new TreeViewCancelEventHandler(BeforeSelectNode);

            this.AfterSelect -= new TreeViewEventHandler(this.treeView_AfterSelect);

            this.UnHookFromEventCultureChanged();
        }

        #endregion Events

        #region HandlingTreeNodes

        private void InitImageList()
        {
            // Because GetType() returns the runtime type, a subclass would look up these icons in
            // its own resources.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager(this.GetType());

            if (rm != null)
            {
                ImageList imagelist = new ImageList();
                imagelist.ColorDepth = ColorDepth.Depth8Bit;
                imagelist.ImageSize = new Size(16, 16);
                imagelist.TransparentColor = System.Drawing.Color.Transparent;
                Bitmap closedFolderBMP = (rm.GetObject("FolderClosed.ico", System.Globalization.CultureInfo.InvariantCulture) as System.Drawing.Icon).ToBitmap();
                Bitmap openFolderBMP = (rm.GetObject("FolderOpened.ico", System.Globalization.CultureInfo.InvariantCulture) as System.Drawing.Icon).ToBitmap();
                Bitmap leafBMP = (rm.GetObject("Properties.ico", System.Globalization.CultureInfo.InvariantCulture) as System.Drawing.Icon).ToBitmap();
                Bitmap arrowedLeafBMP = (rm.GetObject("Arrow.ico", System.Globalization.CultureInfo.InvariantCulture) as System.Drawing.Icon).ToBitmap();


                if (closedFolderBMP != null && openFolderBMP != null && leafBMP != null && arrowedLeafBMP != null)
                {
                    // The order in which images are added fixes the indices used throughout: 0 and
                    // 1 for root and folder states, 2 and 3 for leaves.
                    imagelist.Images.Add(closedFolderBMP);
                    imagelist.Images.Add(openFolderBMP);
                    imagelist.Images.Add(leafBMP);
                    imagelist.Images.Add(arrowedLeafBMP);
                }

                this.ImageList = imagelist;
            }
        }

        private void AddRootInternal(OptionsTreeNode node)
        {
            // Roots are kept in Position order in the same way as children.
            int ix = GetRightPosition(this.Nodes, node);

            this.Nodes.Insert(ix, node);
        }

        private void InitializeRootNode(OptionsTreeNode node)
        {
            node.ParentName = this.parentRootName;
            node.ImageIndex = 0;
            node.SelectedImageIndex = 1;
        }

        /// <summary>
        /// This methode checks whether the node id or text already exist in a rootfolder, form,
        /// control, property
        /// </summary>
        private bool RootExisting(string nodeName)
        {
            // A root counts as existing if its non-empty resource ID equals nodeName, or if its
            // Text equals nodeName, whether or not it has an ID.
            bool existing = false;

            if (this.Nodes != null)
            {
                foreach (OptionsTreeNode rootNode in this.Nodes)
                {
                    // first use the resourceID to find out whether a node already exist in order to be able to do not add this node again
                    // however appley standard Text comparison as fallback solution
                    if (rootNode.MultiLanguageIDString != null
                        && !rootNode.MultiLanguageIDString.Equals(string.Empty)
                        && rootNode.MultiLanguageIDString.Equals(nodeName))
                    {
                        existing = true;
                        break;
                    }
                    else if (rootNode.Text.Equals(nodeName))
                    {
                        existing = true;
                        break;
                    }
                }
            }
            return existing;
        }

        /// <summary>
        /// This methode checks whether the node id or text already exist in a rootfolder, form,
        /// control, property
        /// </summary>
        private bool NodeExisting(OptionsTreeNode node, string newNodeID)
        {
            // The same rule as RootExisting, applied only to the direct children of the given
            // node.
            bool existing = false;

            if (node.Nodes != null)
            {
                foreach (OptionsTreeNode childNode in node.Nodes)
                {
                    // first use the resourceID to find out whether a node already exist in order to be able to do not add this node again
                    // however apply standard Text comparison as fallback solution
                    if (childNode.MultiLanguageIDString != null
                        && !childNode.MultiLanguageIDString.Equals(string.Empty)
                        && childNode.MultiLanguageIDString.Equals(newNodeID))
                    {
                        existing = true;
                        break;
                    }
                    else if (childNode.Text.Equals(newNodeID))
                    {
                        existing = true;
                        break;
                    }
                }
            }
            return existing;
        }

        /// <summary>
        /// This Methode Searches the given node and its subnodes for the node "parentName".
        /// </summary>
        private TreeNode SearchNode(OptionsTreeNode treeNode, string parentName)
        {
            // in case that resource ID is used as identification string the name changes
            // therefore also the text has to be adapted
            string text = treeNode.Text;
            // Unlike the existence checks, this search compares against the resource ID only,
            // whenever the node has one. Text is compared only for nodes without an ID.
            if (treeNode.MultiLanguageIDString != null && treeNode.MultiLanguageIDString != string.Empty)
            {
                text = treeNode.MultiLanguageIDString;
            }

            if (text == parentName)
            {
                return treeNode;
            }
            else
            {
                // A depth-first preorder search: it returns the first match found in a subtree
                // before trying the next sibling.
                foreach (OptionsTreeNode tn in treeNode.Nodes)
                {
                    TreeNode found = SearchNode(tn, parentName);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            return null;
        }

        #endregion HandlingTreeNodes

        #region Event Handlers (EVHs)

        /// <summary>
        /// EVH
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowOpenFolderIcon(object sender, TreeViewCancelEventArgs e)
        {

            // Only nodes with children switch icons. Setting both indices makes an expanded folder
            // show its opened icon whether or not it is selected.
            if (e.Node.Nodes.Count > 0)
            {
                e.Node.ImageIndex = e.Node.SelectedImageIndex = 1;
                ResetImageIndex(e.Node.Nodes);
            }
        }

        /// <summary>
        /// EVH
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowClosedFolderIcon(object sender, TreeViewCancelEventArgs e)
        {
            // A collapsed folder reverts to image 0. Leaves below it are reset to the leaf images.
            if (e.Node.Nodes.Count > 0)
            {
                e.Node.ImageIndex = e.Node.SelectedImageIndex = 0;
                ResetImageIndex(e.Node.Nodes);
            }
        }

        /// <summary>
        /// EVH
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BeforeSelectNode(object sender, TreeViewCancelEventArgs e)
        {
            // Reapplies the leaf images across the whole tree before every selection change;
            // folder icons are left as they are.
            ResetImageIndex(this.Nodes);
        }

        /// <summary>
        /// EVH
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleClick(object sender, EventArgs e)
        {
            // Control.MousePosition is in screen coordinates, so it is converted to client
            // coordinates before the hit test.
            TreeNode node = this.GetNodeAt(PointToClient(Control.MousePosition));

            // Expansion is toggled only when the node under the pointer is the one currently
            // selected. A click on empty space finds no node and changes nothing.
            if (node == this.SelectedNode && this.SelectedNode != null)
            {
                if (this.SelectedNode.IsExpanded)
                {
                    this.SelectedNode.Collapse();
                }
                else
                {
                    this.SelectedNode.Expand();
                }
            }
        }

        #endregion Event Handlers (EVHs)

        #region methodes

        /// <summary>
        /// Recurses into every node that has children and changes only childless nodes, setting
        /// them to images 2 and 3. Nodes with children keep their current folder images.
        /// </summary>
        private void ResetImageIndex(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Nodes.Count > 0)
                {
                    ResetImageIndex(node.Nodes);
                }
                else
                {
                    node.ImageIndex = 2;
                    node.SelectedImageIndex = 3;
                }
            }
        }

        private void treeView_AfterSelect(Object sender, TreeViewEventArgs args)
        {
            // set autotest info to current tree node
            string multiLanguageIDString = ((OptionsTreeNode)args.Node).MultiLanguageIDString;
            if (multiLanguageIDString == null || multiLanguageIDString.Equals(string.Empty))
            {
                // A node without a resource ID is identified by its text instead; for example,
                // text "General" gives "General_NO_MULTILANGUAGESTRING_USED".
                multiLanguageIDString = ((OptionsTreeNode)args.Node).Text + "_NO_MULTILANGUAGESTRING_USED";
            }
            this.SetAutotestInfo(multiLanguageIDString);
        }

        /// <summary>
        /// subscribe to the cultureChanged event
        /// </summary> 
        private void HookToEventCultureChanged()
        {
            // If there is no manager context or no event manager, nothing is subscribed, and node
            // texts then do not follow language changes.
            IContext context = UtahApplication.ManagerContext;

            if (context != null)
            {
                IEventManager eventMngr = context.GetService(typeof(IEventManager)) as IEventManager;

                if (eventMngr != null)
                {
                    HmiObjectEventHandler ev = new HmiObjectEventHandler(this.OnLanguageChanged);
                    eventMngr.GetEvent("CultureChanged", true, EventPromoteFlags.TopDown).Targets += ev;
                }
            }
        }

        /// <summary>
        /// unsubscribe to the cultureChanged event
        /// </summary> 
        private void UnHookFromEventCultureChanged()
        {
            // Looks up the same context and service as HookToEventCultureChanged, so the removal
            // goes to the same event.
            IContext context = UtahApplication.ManagerContext;

            if (context != null)
            {
                IEventManager eventMngr = context.GetService(typeof(IEventManager)) as IEventManager;

                if (eventMngr != null)
                {
                    HmiObjectEventHandler ev = new HmiObjectEventHandler(this.OnLanguageChanged);
                    eventMngr.GetEvent("CultureChanged", true, EventPromoteFlags.TopDown).Targets -= ev;
                }
            }
        }

        /// <summary>
        /// EVH
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnLanguageChanged(object sender, HmiObjectEventArgs args)
        {
            // Rebuilds the texts starting from the roots and working down the whole tree.
            this.UpdateTexts(this.Nodes);
        }

        /// <summary>
        /// update all multilanguage texts of option tree
        /// </summary>
        /// <param name="nodes"></param>
        private void UpdateTexts(TreeNodeCollection nodes)
        {
            if (nodes != null)
            {
                foreach (OptionsTreeNode node in nodes)
                {
                    node.UpdateMultiLanguageString();

                    // GetNodeCount(false) counts only direct children; the recursion handles the
                    // deeper levels.
                    if (node.GetNodeCount(false) > 0)
                    {
                        this.UpdateTexts(node.Nodes);
                    }
                }
            }
        }

        #endregion methodes
    }
}
