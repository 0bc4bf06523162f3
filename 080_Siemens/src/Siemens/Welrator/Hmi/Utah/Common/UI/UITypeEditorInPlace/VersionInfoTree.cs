using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
   /// <summary>
   /// Implements a tree view for the VersionInfoControl
   /// </summary>
   public class VersionInfoTree : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TreeView
   {
      /// <summary>
      /// Only these five nodes exist; the selection handler tells the categories apart by
      /// reference, not by text.
      /// </summary>
      private TreeNode rootNode;
      private TreeNode productsNode;
      private TreeNode componentsNode;
      private TreeNode osInfoNode;
      private TreeNode assembliesNode;

      /// <summary>
      /// Fetched in the constructor. It stays null when the context lacks the service, and then the
      /// selection handler loads nothing for a category node.
      /// </summary>
      private IVersionInfoService versionInfoService;
      private IContext context;
      private VersionInfoControl versionInfoControl;

      //Attribute to determine whether expanding of nodes is allowed or not
      private bool isExpandable = true;


      #region constructors / destructors / disposers

      /// <summary>
      /// Constructor.
      /// </summary>
      public VersionInfoTree(IContext context, VersionInfoControl versionInfoControl)
      {
         // Every category selection restarts this control with the matching list.
         this.versionInfoControl = versionInfoControl;
         this.context = context;

         // Assign image list
         InitImageList();
         // default Image (symbol left to einem Node)
         ImageIndex = 0;
         // Anzeige wenn Node markiert
         SelectedImageIndex = 1;

         // Scrolling is off; the fixed set of five nodes is expected to fit in the tree.
         Scrollable = false;

         // The tree must exist before the handlers are wired and before the initial selection
         // below.
         InitTree();

         // Add Events
         BeforeExpand += new TreeViewCancelEventHandler(ShowOpenFolderIconEventHandler);
         BeforeCollapse += new TreeViewCancelEventHandler(ShowClosedFolderIconEventHandler);
         Click += new System.EventHandler(HandleClickEventHandler);
         // AfterSelect is wired before the initial selection, so that selection loads the
         // operating-system data right away.
         BeforeSelect += new TreeViewCancelEventHandler(BeforeSelectNodeEventHandler);
         AfterSelect += new TreeViewEventHandler(AfterSelectNodeEventHandler);

         //Select the installed software node if the version service is available
         versionInfoService = (IVersionInfoService)context.GetService(typeof(IVersionInfoService));
         // Without the service no node is selected initially and the grid stays empty.
         if (versionInfoService != null)
         {
            SelectedNode = osInfoNode;
         }
      }

      /// <summary>
      /// Called when disposing.
      /// </summary>
      /// <param name="disposing"></param>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            // Unhooking uses new delegate instances, which works because delegate removal compares
            // target and method.
            BeforeExpand -= new TreeViewCancelEventHandler(ShowOpenFolderIconEventHandler);
            BeforeCollapse -= new TreeViewCancelEventHandler(ShowClosedFolderIconEventHandler);
            Click -= new System.EventHandler(HandleClickEventHandler);
            BeforeSelect -= new TreeViewCancelEventHandler(BeforeSelectNodeEventHandler);
            AfterSelect -= new TreeViewEventHandler(AfterSelectNodeEventHandler);
            // The tree created this image list in InitImageList, so it disposes the list too.
            if (ImageList != null)
            {
               ImageList.Dispose();
               ImageList = null;
            }
         }

         base.Dispose(disposing);
      }

      #endregion // constructors / destructors / delegates / disposers


      #region methods

      // Initialize ImageList
      void InitImageList()
      {
         // Never null; the check below is always true.
         ResourceManager resources = new ResourceManager(GetType());

         if (resources != null)
         {
            System.Windows.Forms.ImageList myImageList = new System.Windows.Forms.ImageList();

            // The image order sets the indexes used elsewhere: 0 closed folder, 1 open folder, 2
            // leaf, 3 selected leaf or arrow.
            myImageList.ColorDepth = ColorDepth.Depth8Bit;
            myImageList.ImageSize = new System.Drawing.Size(16, 16);
            myImageList.TransparentColor = Color.Transparent;

            myImageList.Images.Add(new Bitmap(((System.Drawing.Icon)(resources.GetObject("FolderClosed"))).ToBitmap()));
            myImageList.Images.Add(new Bitmap(((System.Drawing.Icon)(resources.GetObject("FolderOpened"))).ToBitmap()));
            myImageList.Images.Add(new Bitmap(((System.Drawing.Icon)(resources.GetObject("Properties"))).ToBitmap()));
            myImageList.Images.Add(new Bitmap(((System.Drawing.Icon)(resources.GetObject("Arrow"))).ToBitmap()));

            ImageList = myImageList;
         }
      }

      /// <summary>
      /// initialize the whole tree with the nodes
      /// </summary>
      void InitTree()
      {
         // Node captions come from this class's resources, so they follow the current UI culture
         // at construction time.
         ResourceManager resources = new ResourceManager(GetType());

         // create nodes and get text from resources
         rootNode = Nodes.Add(resources.GetString("InstalledSoftware"));

         // The operating-system node comes first because it is the default selection.
         osInfoNode = rootNode.Nodes.Add(resources.GetString("OperatingSystem"));
         productsNode = rootNode.Nodes.Add(resources.GetString("Products"));

         componentsNode = rootNode.Nodes.Add(resources.GetString("Components"));
         assembliesNode = rootNode.Nodes.Add(resources.GetString("Assemblies"));

         // expand tree
         rootNode.Expand();
      }

      /// <summary>
      /// Shows a open folder icon if the folder (node) has some subfolders.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      void ShowOpenFolderIconEventHandler(object sender, TreeViewCancelEventArgs e)
      {
         // Only nodes with children switch icons; leaves keep their leaf images.
         if (e.Node.Nodes.Count > 0)
         {
            e.Node.ImageIndex = e.Node.SelectedImageIndex = 1;
            ResetImageIndex(e.Node.Nodes);
         }
      }

      /// <summary>
      /// Shows a closed folder icon if the folder (node) has some subfolders.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      void ShowClosedFolderIconEventHandler(object sender, TreeViewCancelEventArgs e)
      {
         // Mirrors the expand handler, using the closed-folder icon at index 0.
         if (e.Node.Nodes.Count > 0)
         {
            e.Node.ImageIndex = e.Node.SelectedImageIndex = 0;
            ResetImageIndex(e.Node.Nodes);
         }
      }

      /// <summary>
      /// Collapses the tree and makes the innermost first child of the expanding node visible.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      void BeforeExpandNodeEventHandler(object sender, TreeViewCancelEventArgs e)
      {
         // Check if expanding is allowed.
         if (!isExpandable)
            return;

         // The flag guards against re-entry, because CollapseAll and EnsureVisible can raise
         // expand events themselves.
         isExpandable = false;
         BeginUpdate();

         // Walks down through the first children to the deepest first descendant.
         TreeNode n1 = e.Node.FirstNode;

         for (; n1.Nodes.Count > 0; n1 = n1.FirstNode)
         {
         }

         // Collapses everything, then reopens only the path to that descendant.
         CollapseAll();
         n1.EnsureVisible();

         // set image to blank
         n1.ImageIndex = 3;
         // EndUpdate must pair with the BeginUpdate call above, or the tree stops repainting.
         EndUpdate();

         isExpandable = true;
      }

      /// <summary>
      /// Triggered every time before a node in the tree is selected.
      /// Sets every image index back to the normal value.
      /// </summary>
      /// <param name="sender">Who send this event?</param>
      /// <param name="e">Arguments</param>
      void BeforeSelectNodeEventHandler(object sender, TreeViewCancelEventArgs e)
      {
         // Resets every leaf icon before the new selection, so no stale selected icon remains.
         ResetImageIndex(Nodes);
      }

      /// <summary>
      /// Activates the containing versionInfoControl to display the version information of the selected node.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="System.Windows.Forms.TreeViewEventArgs"/> instance containing the event data.</param>
      void AfterSelectNodeEventHandler(object sender, TreeViewEventArgs e)
      {
         // Each branch passes a fresh list from the service, and Start rebuilds the grid to match
         // its element type.
         if (versionInfoService == null && e.Node != rootNode)
         {
            // Without the version service there is no data to load.
         }
         else if (e.Node == componentsNode)
         {
            versionInfoControl.Start(null, context, versionInfoService.GetComponentVersionInfos());
         }
         else if (e.Node == productsNode)
         {
            versionInfoControl.Start(null, context, versionInfoService.GetProductVersionInfos());
         }
         else if (e.Node == osInfoNode)
         {
            versionInfoControl.Start(null, context, versionInfoService.GetOSVersionInfo());
         }
         else if (e.Node == assembliesNode)
         {
            // Assembly information is the slow case, so a progress indicator is started first.
            versionInfoService.ActivateProgressBar(context);
            versionInfoControl.Start(null, context, versionInfoService.GetUtahAssemblyVersionInfo());
         }
         else if (e.Node == rootNode)
         {
            // Selecting the root redirects to the operating-system node. This raises this handler
            // again, which loads that data.
            SelectedNode = osInfoNode;
         }


         // update autotest info
         if (SelectedNode == null)
         {
            // The literal placeholder is what autotests see when no node is selected.
            SetAutotestInfo("<nothing selected>");
         }
         else
         {
            SetAutotestInfo(SelectedNode.Text);
         }
      }

      /// <summary>
      /// Expands or collapses the node if user clicked it again.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
      void HandleClickEventHandler(object sender, System.EventArgs e)
      {
         // handle the expand and collapse of the tree node
         // added because the original treeview needed to be clicked twice if the node was already selected
         if (GetNodeAt(PointToClient(MousePosition)) == SelectedNode
            && SelectedNode != null)
         {
            // Toggles only when the click lands on the node that is already selected, since a
            // plain re-click raises no selection event.
            if (SelectedNode.IsExpanded)
            {
               SelectedNode.Collapse();
            }
            else
            {
               SelectedNode.Expand();
            }
         }
      }

      //Recursive call to deal with child nodes
      private void ResetImageIndex(TreeNodeCollection nodes)
      {
         // set image back to normal image (like selected node, but not selected)
         foreach (TreeNode nd in nodes)
         {
            // Nodes with children are skipped themselves; only leaves get the leaf image pair.
            if (nd.Nodes.Count > 0)
            {
               ResetImageIndex(nd.Nodes);
               continue;
            }
            // Leaves show image 2 normally and image 3 while selected.
            nd.ImageIndex = 2;
            nd.SelectedImageIndex = 3;
         }
      }
      #endregion // methods

   } // class VersionInfoTree

} // namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
