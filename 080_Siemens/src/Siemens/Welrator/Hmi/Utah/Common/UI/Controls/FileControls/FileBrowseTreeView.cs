/*
 * A Windows Forms tree view of the shell namespace, rooted at the desktop, where each node's Tag
 * holds a Win32FileInfo. The tree is built lazily by AddRootNodes on first use. It adds the
 * desktop's folders and My Computer's children as fixed nodes and grows other nodes on demand when
 * a path or shell folder item is looked up. Whenever the selection moves, RemoveNotNeededNodes
 * prunes the unfixed nodes and keeps only the selected node and its ancestors. A stack of visited
 * Win32FileInfo values backs the one-level-back navigation. The internalUpdate flag silences the
 * FileSelected event while the control moves its own selection, and treeFirstVisible decides which
 * path raises that event.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Folder = Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.Folder;
using FolderItem = Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.FolderItem;
using ShellClass = Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.ShellClass;
using ShellSpecialFolderConstants = Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.ShellSpecialFolderConstants;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
    public class FileBrowseTreeView : TreeView
    {
        private System.ComponentModel.Container components;
        private FileSystemImageList fileSystemImageList;
        /// <summary>
        /// Stays false until AfterSelect has run once. While it is false, SetExsitingNode raises
        /// FileSelected and OneFolderLevelUp and DeleteItem may build the tree. After that,
        /// AfterSelect raises the event and moving up just reassigns SelectedNode.
        /// </summary>
        private bool treeFirstVisible;
        /// <summary>
        /// Set only by AddRootNodes; every public entry point checks it to build the tree lazily.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// While true, FireFileSelectEvent raises nothing, so the control's own selection moves
        /// stay silent.
        /// </summary>
        private bool internalUpdate;
        private Win32FileInfo selectedFileInfo;
        private TreeNode rootNode;
        private TreeNode myComputerNode;
        /// <summary>
        /// Navigation history whose top is the current folder. It is pushed by OnAfterSelect (when
        /// visible), OneFolderLevelUp and SetNewFolder, and popped only by OneFolderLevelBack.
        /// </summary>
        private Stack lastFileInfoStack = new Stack();

        public FileBrowseTreeView()
        {
            InitializeComponent();
            this.fileSystemImageList = new FileSystemImageList(components);
            // Node ImageIndex values come from fileSystemImageList, so the control must display
            // that list's small images for the indices to match.
            this.ImageList = this.fileSystemImageList.SmallImageList;
            this.ImageList.ColorDepth = ColorDepth.Depth32Bit;
            this.HideSelection = false;
        }

        void InitializeComponent()
        {
            this.components = new Container();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.fileSystemImageList != null)
                {
                    this.fileSystemImageList.Dispose();
                    this.fileSystemImageList = null;
                }
                if (this.ImageList != null)
                {
                    this.ImageList.Dispose();
                    this.ImageList = null;
                }
                if (this.Nodes != null)
                {
                    this.Nodes.Clear();
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Rebuilds the whole tree in a fixed order: clear, create the desktop root (which sets
        /// rootNode), fill and expand it, then position on SelectedFileInfo. myComputerNode is
        /// reset first so a reference from an earlier tree is not reused.
        /// </summary>
        TreeNode AddRootNodes()
        {
            this.myComputerNode = null;
            this.Nodes.Clear();
            this.AddDesktopNode();
            this.FillAndExpandDesktopNode();
            this.SetStartDirectory(this.rootNode);

            // Set only after the tree exists, so the lazy checks elsewhere do not re-enter
            // AddRootNodes while it is still building.
            this.initialized = true;
            return this.rootNode;
        }

        /// <summary>
        /// Adds a child under rootNode for each desktop item that is a folder but not browsable,
        /// each marked fixed so pruning keeps it. An item whose node fails with ArgumentException
        /// is skipped. The child whose text equals the ssfDRIVES folder title is taken as My
        /// Computer; its children are added as fixed nodes and it becomes the selected node.
        /// </summary>
        void FillAndExpandDesktopNode()
        {
            ShellClass shell32Class = new ShellClass();
            Folder desktopFolder = shell32Class.NameSpace(ShellSpecialFolderConstants.ssfDESKTOP);
            Folder myComputerFolder = shell32Class.NameSpace(ShellSpecialFolderConstants.ssfDRIVES);

            foreach (FolderItem item in desktopFolder.Items())
            {
                if (item.IsFolder && !item.IsBrowsable)
                {
                    TreeNode folderNode = null;
                    try
                    {
                        folderNode = CreateTreeNode(item, true);
                    }
                    catch (ArgumentException)
                    {
                    }
                    if (folderNode != null)
                    {
                        this.rootNode.Nodes.Add(folderNode);
                        if (folderNode.Text == myComputerFolder.Title)
                        {
                            myComputerNode = folderNode;
                        }
                    }
                }
            }

            this.rootNode.Expand();
            if (myComputerNode != null)
            {
                this.ExpandTreeNode(myComputerNode, true);
                myComputerNode.Expand();
                this.SelectedNode = myComputerNode;
            }
        }

        void AddDesktopNode()
        {
            // The desktop's FilePath is overwritten with the file-system desktop directory, so
            // path comparisons on the root use a real directory path.
            Folder desktopFolder = new ShellClass().NameSpace(ShellSpecialFolderConstants.ssfDESKTOP);

            this.rootNode = new TreeNode(desktopFolder.Title);
            Win32FileInfo win32FileInfo = new Win32FileInfo(desktopFolder);
            win32FileInfo.FilePath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            this.rootNode.Tag = win32FileInfo;
            this.rootNode.ImageIndex = this.fileSystemImageList.GetDesktopIconIndex();
            this.rootNode.SelectedImageIndex = this.fileSystemImageList.GetDesktopIconIndex();
            this.Nodes.Add(rootNode);
        }

        /// <summary>
        /// Resolves a path to a node and selects it. A path that is not an existing directory is
        /// cut back to its parent, e.g. "C:\DATA\A.TXT" becomes "C:\DATA". If that throws
        /// ArgumentException, the search uses the My Documents folder instead. The node is selected
        /// without a back-navigation flag, and assigning SelectedFileInfo then runs SetNewFolder,
        /// which pushes the folder onto the history.
        /// </summary>
        void SetStartDirectory(string directoryName)
        {
            TreeNode startNode = this.Nodes[0];
            try
            {
                if (!System.IO.Directory.Exists(directoryName))
                {
                    directoryName = System.IO.Path.GetDirectoryName(directoryName);
                }
            }
            catch (ArgumentException)
            {
                directoryName = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            if (directoryName != null && directoryName != "" && directoryName != String.Empty && this.Nodes != null)
            {
                startNode = SearchNodeforDirectory(startNode, directoryName);
            }
            // Skips the work when the path resolved to the node that is already selected, or to
            // nothing.
            if (startNode != null && startNode != SelectedNode)
            {
                SetExsitingNode(startNode, false);
                Win32FileInfo selectedFileInfo = startNode.Tag as Win32FileInfo;
                if (selectedFileInfo != null)
                {
                    SelectedFileInfo = selectedFileInfo;
                }
            }
        }

        /// <summary>
        /// Searches a directory in the tree from a given startpoint
        /// Directories which are not already loaded will not be searched.
        /// </summary>
        /// <param name="startNode">searching starts from this point</param>
        /// <param name="directory">the directory path which should be searched</param>
        /// <returns>the treenode which belongs to the found directory</returns>
        TreeNode SearchNodeforDirectory(TreeNode startNode, string directory)
        {
            // For a file-system path, the first segment plus a separator names the drive, which is
            // found anywhere in the loaded tree. Each later segment is resolved by GetSubTreeNode,
            // which adds a missing child node. Example: "C:\DATA\X" splits to ["C:", "DATA", "X"],
            // looks up "C:\", then "DATA", then "X". A segment with no match leaves the node
            // unchanged, so the deepest matching ancestor is returned. A trailing separator yields
            // an empty last segment, which also changes nothing. The result is null when no drive
            // node is found.
            TreeNode wantedNode = startNode;
            if (directory != null && wantedNode != null && directory != "" && directory != String.Empty)
            {
                if (!directory.StartsWith("::"))
                {
                    string[] pathArray = null;
                    try
                    {
                        pathArray = directory.Split(System.IO.Path.DirectorySeparatorChar);
                    }
                    catch (Exception splitException)
                    {
                        ErrorService.AddMessageToLogFile(this, splitException);
                    }
                    if (pathArray != null && pathArray.GetLength(0) > 0)
                    {
                        wantedNode = SearchStartDrive(wantedNode, pathArray[0] + System.IO.Path.DirectorySeparatorChar);
                        if (wantedNode != null && pathArray.GetLength(0) > 1)
                        {
                            for (int i = 1; i < pathArray.GetLength(0); i++)
                            {
                                wantedNode = GetSubTreeNode(wantedNode, pathArray[i]);
                            }
                        }
                    }
                }
                else
                {
                    // Paths starting with "::" are shell namespace identifiers with no separators
                    // to walk; they are matched whole against node FilePath values.
                    wantedNode = SearchStartDrive(wantedNode, directory);
                }
            }
            return wantedNode;
        }

        /// <summary>
        /// Positions the freshly built tree on SelectedFileInfo. An existing plain directory is
        /// walked segment by segment; anything else (a shell identifier or a missing path) must
        /// equal some loaded node's FilePath.
        /// </summary>
        void SetStartDirectory(TreeNode rootNode)
        {
            if (this.SelectedFileInfo != null && rootNode != null)
            {
                TreeNode startNode = null;
                if (!this.SelectedFileInfo.FilePath.StartsWith("::") && System.IO.Directory.Exists(this.SelectedFileInfo.FilePath))
                {
                    startNode = SearchNodeforDirectory(rootNode, this.SelectedFileInfo.FilePath);
                }
                else
                {
                    startNode = SearchStartDrive(rootNode, this.SelectedFileInfo.FilePath);
                }

                // A match on the root itself leaves the selection as FillAndExpandDesktopNode set
                // it, i.e. on My Computer when that was found.
                if (startNode != rootNode)
                {
                    this.SelectedNode = startNode;
                }
            }
        }

        /// <summary>
        /// Finds the child of startNode whose last path segment equals directoryName, ignoring
        /// case, among the folders listed by GetSubFolderInfo. A child node with the same display
        /// text is reused; otherwise the new node is added. Without a Win32FileInfo tag, a
        /// subfolder list or a match, startNode itself is returned.
        /// </summary>
        TreeNode GetSubTreeNode(TreeNode startNode, string directoryName)
        {
            TreeNode wantedNode = startNode;
            if (startNode != null && directoryName != String.Empty)
            {
                Win32FileInfo startInfo = startNode.Tag as Win32FileInfo;
                if (startInfo != null)
                {
                    ICollection actualList = startInfo.GetSubFolderInfo();
                    if (actualList != null)
                    {
                        foreach (Win32FileInfo subWin32FileInfo in actualList)
                        {
                            string[] content = subWin32FileInfo.FilePath.Split(System.IO.Path.DirectorySeparatorChar);

                            if (content[content.GetLength(0) - 1].ToUpperInvariant() == directoryName.ToUpperInvariant())
                            {
                                wantedNode = CreateTreeNode(subWin32FileInfo);
                                if (wantedNode == null)
                                {
                                    break;
                                }
                                else
                                {
                                    bool bFound = false;
                                    foreach (TreeNode subNode in startNode.Nodes)
                                    {
                                        // Existing children are matched by display text, not by
                                        // path, so the created node is dropped when a same-named
                                        // child is already present.
                                        if (subNode.Text == wantedNode.Text)
                                        {
                                            wantedNode = subNode;
                                            bFound = true;
                                            break;
                                        }
                                    }
                                    if (bFound)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        startNode.Nodes.Add(wantedNode);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return wantedNode;
        }

        /// <summary>
        /// Depth-first search of the loaded nodes only, with no nodes created. A node matches when
        /// its FilePath equals drive, ignoring case, e.g. "c:\" matches "C:\", and its shell item
        /// type is not "System Folder". Returns null when nothing matches.
        /// </summary>
        TreeNode SearchStartDrive(TreeNode startNode, string drive)
        {
            TreeNode resultNode = null;
            if (startNode != null && drive != String.Empty)
            {
                Win32FileInfo win32FileInfo = startNode.Tag as Win32FileInfo;
                if (win32FileInfo != null)
                {
                    FolderItem folderItem = win32FileInfo.FolderItem;
                    if (win32FileInfo.FilePath.ToUpperInvariant() == drive.ToUpperInvariant() &&
                        folderItem != null && folderItem.Type != null &&
                        (!folderItem.Type.Equals("System Folder", StringComparison.InvariantCultureIgnoreCase)))
                    {
                        resultNode = startNode;
                    }
                }
                if (resultNode == null && startNode.Nodes != null)
                {
                    foreach (TreeNode searchNode in startNode.Nodes)
                    {
                        resultNode = SearchStartDrive(searchNode, drive);
                        if (resultNode != null)
                        {
                            break;
                        }
                    }
                }
            }
            return resultNode;
        }

        /// <summary>
        /// Adds a node for each non-browsable folder inside parentNode's shell folder, skipping
        /// names already present. isFixTreeNode is stored in each new node's Win32FileInfo and so
        /// decides whether pruning may remove it. Layout is suspended so many additions cause one
        /// relayout.
        /// </summary>
        void ExpandTreeNode(TreeNode parentNode, bool isFixTreeNode)
        {
            this.SuspendLayout();
            Win32FileInfo win32FileInfo = parentNode.Tag as Win32FileInfo;
            if (win32FileInfo != null)
            {
                FolderItem folderItem = win32FileInfo.FolderItem;
                if (folderItem != null)
                {
                    Folder dirFolder = folderItem.GetFolder as Folder;
                    foreach (FolderItem item in dirFolder.Items())
                    {
                        if (item.IsFolder && !item.IsBrowsable)
                        {
                            TreeNode folderNode = CreateTreeNode(item, isFixTreeNode);
                            if (folderNode != null)
                            {
                                bool bFound = false;
                                foreach (TreeNode subNode in parentNode.Nodes)
                                {
                                    if (subNode.Text == folderNode.Text)
                                    {
                                        folderNode = subNode;
                                        bFound = true;
                                        break;
                                    }
                                }
                                if (!bFound)
                                {
                                    parentNode.Nodes.Add(folderNode);
                                }
                            }
                        }
                    }
                }
            }
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Returns the child of parentNode with the same display text as item, or adds a new
        /// unfixed node for it. Returns null without a parent.
        /// </summary>
        TreeNode GetOrCreateTreeNode(FolderItem item, TreeNode parentNode)
        {
            if (parentNode != null)
            {
                string itemName = item.Name;
                TreeNode resultNode = this.CreateTreeNode(item);
                bool bFound = false;
                foreach (TreeNode subNode in parentNode.Nodes)
                {
                    if (subNode.Text == resultNode.Text)
                    {
                        resultNode = subNode;
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    parentNode.Nodes.Add(resultNode);
                }
                return resultNode;
            }
            return null;
        }

        TreeNode CreateTreeNode(FolderItem item)
        {
            return CreateTreeNode(item, false);
        }

        /// <summary>
        /// Returns null for a null item. Folder nodes get separate normal and selected folder
        /// icons. Reading GetFolder serves as a probe: if it throws anything other than
        /// OutOfMemoryException or StackOverflowException, the icon lookup gets an empty path
        /// instead of item.Path. Other items get the file icon for their path. The Tag records
        /// whether pruning must keep the node.
        /// </summary>
        TreeNode CreateTreeNode(FolderItem item, bool isFixTreeNode)
        {
            TreeNode resultNode = null;
            if (item != null)
            {
                resultNode = new TreeNode(item.Name);
                if (item.IsFolder && !item.IsBrowsable)
                {
                    string path = item.Path;
                    try
                    {
                        if (item.IsFolder)
                        {
                            object folder = item.GetFolder;
                        }
                    }
                    catch (InvalidCastException castException)
                    {
                        path = "";
                    }
                    catch (OutOfMemoryException m_oex)
                    {
                        throw m_oex;
                    }
                    catch (StackOverflowException so_ex)
                    {
                        throw so_ex;
                    }
                    catch
                    {
                        path = "";
                    }
                    resultNode.ImageIndex = fileSystemImageList.GetFolderIconIndex(path, item.Type, item.IsLink, false);
                    resultNode.SelectedImageIndex = fileSystemImageList.GetFolderIconIndex(path, item.Type, item.IsLink, true);
                }
                else
                {
                    resultNode.ImageIndex = fileSystemImageList.GetFileIconIndex(item.Path);
                    resultNode.SelectedImageIndex = resultNode.ImageIndex;
                }
                resultNode.Tag = new Win32FileInfo(item, isFixTreeNode);
            }
            return resultNode;
        }

        /// <summary>
        /// A Win32FileInfo without a shell item keeps the same instance as the Tag and takes a
        /// folder icon unless it carries its own FileIcon. One with a shell item is rebuilt through
        /// the FolderItem overload, which creates a new unfixed Win32FileInfo.
        /// </summary>
        TreeNode CreateTreeNode(Win32FileInfo info)
        {
            TreeNode resultNode = null;
            if (info.FolderItem == null)
            {
                resultNode = new TreeNode(info.FileName);
                if (info.FileIcon == null)
                {
                    resultNode.ImageIndex = fileSystemImageList.GetFolderIconIndex(info.FilePath, info.FileType, info.IsLink, false);
                    resultNode.SelectedImageIndex = fileSystemImageList.GetFolderIconIndex(info.FilePath, info.FileType, info.IsLink, true);
                }
                else
                {
                    resultNode.ImageIndex = fileSystemImageList.GetFileIconIndex(info.FileIcon);
                    resultNode.SelectedImageIndex = resultNode.ImageIndex;
                }
                resultNode.Tag = info;
            }
            else
            {
                resultNode = this.CreateTreeNode(info.FolderItem);
            }

            return resultNode;
        }

        /// <summary>
        /// The field is forced true while the tree is lazily built so building raises no
        /// FileSelected. Only the start-directory search uses the caller's flag, and the field is
        /// false again on return. The parameter shadows the field of the same name.
        /// </summary>
        internal void InitTreeView(string startFile, bool internalUpdate)
        {
            this.internalUpdate = true;
            if (!initialized)
            {
                this.AddRootNodes();
            }

            if (startFile != null && startFile != "" && startFile != String.Empty)
            {
                this.internalUpdate = internalUpdate;
                // Upper-casing is harmless here because drive and segment matching compare with
                // ToUpperInvariant.
                SetStartDirectory(startFile.ToUpperInvariant());
            }
            this.internalUpdate = false;
        }

        public Win32FileInfo SelectedFileInfo
        {
            get => this.selectedFileInfo;
            // The value is stored before AddRootNodes runs because AddRootNodes positions the new
            // tree from SelectedFileInfo. SetNewFolder then navigates to it and records it in the
            // history.
            set
            {
                this.selectedFileInfo = value;
                if (!initialized)
                {
                    this.AddRootNodes();
                }
                this.SetNewFolder(this.selectedFileInfo, true);
            }
        }

        /// <summary>
        /// Returns the selected-state icon index of the current folder, or -1 when none applies: a
        /// selected non-root node that is not a folder, or no selection and a SelectedFileInfo that
        /// is not a folder. The top-level node gets the desktop icon. With no selected node, the
        /// index comes from SelectedFileInfo.
        /// </summary>
        public int SelectedSmallFileIconIndex
        {
            get
            {
                int imageIndex = -1;
                if (this.SelectedNode != null && fileSystemImageList != null)
                {
                    Win32FileInfo win32FileInfo = SelectedNode.Tag as Win32FileInfo;
                    if (win32FileInfo != null && SelectedNode.Parent != null)
                    {
                        if (win32FileInfo.IsFolder)
                        {
                            if (win32FileInfo.FolderItem != null)
                            {
                                imageIndex = fileSystemImageList.GetFolderIconIndex(win32FileInfo.FilePath, win32FileInfo.FileType, win32FileInfo.IsLink, true);
                            }
                            else
                            {
                                imageIndex = fileSystemImageList.GetFolderIconIndex(win32FileInfo.FilePath, win32FileInfo.FileType, win32FileInfo.IsLink, true);
                            }
                        }
                    }
                    else if (SelectedNode.Parent == null)
                    {
                        imageIndex = fileSystemImageList.GetDesktopIconIndex();
                    }
                }
                else
                {
                    Win32FileInfo info = this.SelectedFileInfo;
                    if (info != null && info.IsFolder)
                    {
                        if (info.FolderItem != null)
                        {
                            imageIndex = fileSystemImageList.GetFolderIconIndex(info.FilePath, info.FileType, info.IsLink, true);
                        }
                        else
                        {
                            imageIndex = fileSystemImageList.GetFolderIconIndex(info.FilePath, info.FileType, info.IsLink, true);
                        }
                    }
                }
                return imageIndex;
            }
        }

        public bool IsOneLevelBackPossible()
        {
            bool isPossible = false;
            // More than one entry is needed because the top entry is the current folder; going
            // back pops it and then the previous one.
            if (this.DirectoryInfoStackSize > 1)
            {
                isPossible = true;
            }
            return isPossible;
        }

        /// <summary>
        /// True when a node other than a top-level one is selected. Before the tree exists and with
        /// nothing selected, it builds and prunes the tree with events silenced. It then selects
        /// the node for SelectedFileInfo's path and answers from that node, so the call has side
        /// effects.
        /// </summary>
        public bool IsOneLevelUpPossible()
        {
            bool isPossible = true;
            if (initialized && SelectedNode != null)
            {
                if (SelectedNode.Parent == null)
                {
                    isPossible = false;
                }
            }
            else if (SelectedNode == null)
            {
                isPossible = false;
                if (selectedFileInfo != null && !initialized)
                {
                    internalUpdate = true;
                    string directoryName = String.Empty;
                    if (selectedFileInfo != null)
                    {
                        directoryName = selectedFileInfo.FilePath;
                    }
                    AddRootNodes();
                    RemoveNotNeededNodes(this.Nodes, true, null);
                    internalUpdate = false;
                    if (directoryName != null && directoryName != String.Empty && this.Nodes.Count > 0)
                    {
                        SelectedNode = SearchNodeforDirectory(this.Nodes[0], directoryName);
                    }
                    if (SelectedNode != null)
                    {
                        isPossible = (SelectedNode.Parent != null);
                    }
                }
            }
            return isPossible;
        }

        /// <summary>
        /// Example: a history of [A, B, C] with C on top pops C and B, leaving [A]. SetNewFolder
        /// then pushes B again, unless B resolves to the root, so B becomes the current top.
        /// SetExsitingNode is called with bPopStack true, so FileSelected is raised even after the
        /// tree has been shown.
        /// </summary>
        public void OneFolderLevelBack()
        {
            if (!initialized)
            {
                this.AddRootNodes();
            }
            if (DirectoryInfoStackSize > 1)
            {
                this.RemoveDirectoryInfoFromStack();
                Win32FileInfo prevDirInfo = this.RemoveDirectoryInfoFromStack();
                if (prevDirInfo != null)
                {
                    SetNewFolder(prevDirInfo, true);
                    this.SetExsitingNode(this.SelectedNode, true);
                }
            }
        }

        /// <summary>
        /// Climbs one level at a time until a top-level node is selected and returns that node's
        /// Win32FileInfo. internalUpdate is set for the climb, and each step still pushes onto the
        /// history.
        /// </summary>
        public Win32FileInfo GetRootFileInfo()
        {
            Win32FileInfo lastWin32FileInfo = null;
            this.internalUpdate = true;
            while (this.IsOneLevelUpPossible())
            {
                this.OneFolderLevelUp();
            }
            if (this.SelectedNode != null)
            {
                lastWin32FileInfo = this.SelectedNode.Tag as Win32FileInfo;
            }
            this.internalUpdate = false;
            return lastWin32FileInfo;
        }

        /// <summary>
        /// Before the tree has been shown, it builds the tree if needed, then selects the parent
        /// through SetExsitingNode, which raises FileSelected. After that, it only reassigns
        /// SelectedNode and lets OnAfterSelect and AfterSelect raise the event. Either way the
        /// resulting selection is pushed onto the history.
        /// </summary>
        public void OneFolderLevelUp()
        {
            if (!this.treeFirstVisible)
            {
                if (!initialized)
                {
                    internalUpdate = true;
                    string directoryName = String.Empty;
                    if (selectedFileInfo != null)
                    {
                        directoryName = selectedFileInfo.FilePath;
                    }
                    AddRootNodes();
                    RemoveNotNeededNodes(this.Nodes, true, null);
                    internalUpdate = false;
                    if (directoryName != null && directoryName != String.Empty && this.Nodes.Count > 0)
                    {
                        SelectedNode = SearchNodeforDirectory(this.Nodes[0], directoryName);
                    }
                }

                if (this.SelectedNode != null && this.SelectedNode.Parent != null)
                {
                    SetExsitingNode(SelectedNode.Parent, false);
                }
            }
            else
            {
                if (this.SelectedNode != null && this.SelectedNode.Parent != null)
                {
                    this.SelectedNode = this.SelectedNode.Parent;
                }
            }
            Win32FileInfo fi = this.SelectedNode.Tag as Win32FileInfo;
            this.AddDirectoryInfoToStack(fi);
        }

        /// <summary>
        /// Before the tree has been shown, it does not look at info: it builds the tree if needed
        /// and selects the current node's parent, as OneFolderLevelUp does. Afterwards, it removes
        /// the first child of the selected node whose text equals info.FileName, ignoring case.
        /// </summary>
        public void DeleteItem(Win32FileInfo info)
        {
            if (!this.treeFirstVisible)
            {
                if (!initialized)
                {
                    internalUpdate = true;
                    string directoryName = String.Empty;
                    if (selectedFileInfo != null)
                    {
                        directoryName = selectedFileInfo.FilePath;
                    }
                    AddRootNodes();
                    RemoveNotNeededNodes(this.Nodes, true, null);
                    internalUpdate = false;
                    if (directoryName != null && directoryName != String.Empty && this.Nodes.Count > 0)
                    {
                        SelectedNode = SearchNodeforDirectory(this.Nodes[0], directoryName);
                    }
                }

                if (this.SelectedNode != null && this.SelectedNode.Parent != null)
                {
                    SetExsitingNode(SelectedNode.Parent, false);
                }
            }
            else
            {
                if (this.SelectedNode != null)
                {
                    TreeNodeCollection collection = SelectedNode.Nodes;
                    if (collection != null)
                    {
                        for (int i = 0; i < collection.Count; ++i)
                        {
                            TreeNode node = collection[i];
                            if (node.Text.ToUpperInvariant().CompareTo(info.FileName.ToUpperInvariant())
                                == 0)
                            {
                                node.Remove();
                                break;
                            }
                        }
                    }
                }
            }
        }

        public ImageList SmallImageList => this.fileSystemImageList.SmallImageList;

        public ImageList LargeImageList => this.fileSystemImageList.LargeImageList;

        public TreeNode RootNode => this.rootNode;

        public event FileSelectedEventHandler FileSelected;

        #region interface to window

        /// <summary>
        /// Keyboard-driven selections do not go through AfterSelect, so moving with the arrow keys
        /// raises nothing; Return in OnKeyUp commits the selection instead. After the base call,
        /// every unfixed node except the selected node and its ancestors is pruned. The selection
        /// is pushed onto the history only while the control is visible.
        /// </summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            if (e.Node != null && e.Action != TreeViewAction.ByKeyboard)
            {
                AfterSelect(e.Node);
            }
            base.OnAfterSelect(e);
            RemoveNotNeededNodes(this.Nodes, true, this.CollectParentNodesNodes(this.SelectedNode, null));
            if (this.Visible)
            {
                Win32FileInfo fileInfo = this.SelectedNode.Tag as Win32FileInfo;
                this.AddDirectoryInfoToStack(fileInfo);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e != null && (!e.Alt && !e.Control && !e.Shift) && e.KeyCode == Keys.Return)
            {
                AfterSelect(this.SelectedNode);
            }
        }

        /// <summary>
        /// The first selection the control processes only sets treeFirstVisible and raises no
        /// event. Every later one records the node's Win32FileInfo, raises FileSelected and expands
        /// the node's whole subtree.
        /// </summary>
        void AfterSelect(TreeNode node)
        {
            if (node != null && treeFirstVisible)
            {
                selectedFileInfo = node.Tag as Win32FileInfo;
            }

            // treeview is visible:
            if (treeFirstVisible)
            {
                FireFileSelectEvent((node.Tag as Win32FileInfo));
                this.SelectedNode.ExpandAll();
            }

            treeFirstVisible = true;
        }

        void FireFileSelectEvent(Win32FileInfo info)
        {
            if (!this.internalUpdate)
            {
                this.FileSelected?.Invoke(this, new FileSelectedEventArgs(info));
            }
        }

        /// <summary>
        /// Nodes without a Win32FileInfo tag are ignored. The event is raised here only before the
        /// tree has been shown or when going back, because otherwise AfterSelect raises it for the
        /// selection change.
        /// </summary>
        void SetExsitingNode(TreeNode nodeToSet, bool bPopStack)
        {
            Win32FileInfo info = nodeToSet.Tag as Win32FileInfo;
            if (info != null)
            {
                this.SelectedNode = nodeToSet;
                this.selectedFileInfo = info;
                if (!treeFirstVisible || bPopStack)
                {
                    FireFileSelectEvent(info);
                }
            }
        }

        /// <summary>
        /// Finds the shell item for fi's parent folder by looking in the grandparent folder for an
        /// item named like the parent's title. Returns null when the parent has no parent of its
        /// own or no name matches. The cast fails when fi is not a folder.
        /// </summary>
        FolderItem GetParentFolderItem(FolderItem fi)
        {
            FolderItem pi = null;
            if (fi != null)
            {
                Folder subFolder = (Folder) fi.GetFolder;
                Folder parentFolder = subFolder.ParentFolder;
                if (parentFolder.ParentFolder != null)
                {
                    // search parent folder item
                    foreach (FolderItem inFi in parentFolder.ParentFolder.Items())
                    {
                        if (inFi.Name == parentFolder.Title)
                        {
                            pi = inFi;
                            break;
                        }
                    }
                }
            }
            return pi;
        }

        /// <summary>
        /// Builds the item's ancestor chain and then walks it from the top down under rootNode,
        /// reusing or adding a node at each level. Example: X with parent P1 and grandparent P2
        /// gives the list [X, P1, P2]. P2 is placed under the root, P1 under P2 and X under P1, and
        /// X's node is returned. New nodes are unfixed, so later pruning can remove them.
        /// </summary>
        TreeNode CreateTreeNodeFromFolderItem(FolderItem folderItem)
        {
            TreeNode resultNode = null;
            if (folderItem != null)
            {
                ArrayList itemList = new ArrayList();
                itemList.Add(folderItem);
                while (folderItem != null)
                {
                    folderItem = GetParentFolderItem(folderItem);
                    if (folderItem != null)
                    {
                        itemList.Add(folderItem);
                    }
                }
                int count = itemList.Count - 1;
                TreeNode parent = rootNode;
                for (; count >= 0; count--)
                {
                    FolderItem item = itemList[count] as FolderItem;
                    parent = this.GetOrCreateTreeNode(item, parent);
                }
                resultNode = parent;
            }
            return resultNode;
        }

        /// <summary>
        /// Prunes all unfixed nodes, resets the selection to the root, finds or builds the node for
        /// info and selects it. A folder whose shell type is "System Folder" is first matched
        /// against the top-level nodes by FolderItem.Path. After that, the path is searched, and as
        /// a last resort the node chain is built from the shell item. Any exception is logged and
        /// swallowed, leaving the selection wherever it had got to.
        /// </summary>
        void SetNewFolder(Win32FileInfo info, bool addStack)
        {
            try
            {
                TreeNode newSelectednode = null;
                this.RemoveNotNeededNodes(this.Nodes, true, null);
                this.SelectedNode = rootNode;
                string directoryName = info.FilePath;
                if (info.FolderItem != null && info.FolderItem.Type == "System Folder")
                {
                    // first search directshown top-level folders in the roo node:
                    for (TreeNode node = rootNode.FirstNode; node != null; node = node.NextNode)
                    {
                        Win32FileInfo fi = node.Tag as Win32FileInfo;
                        if (fi != null)
                        {
                            if (fi.FolderItem != null && fi.FolderItem.Path == info.FilePath)
                            {
                                newSelectednode = node;
                                break;
                            }
                        }
                    }
                }

                // search matching node in the tree:
                if (newSelectednode == null)
                {
                    newSelectednode = SearchNodeforDirectory(rootNode, directoryName);
                }

                if (newSelectednode != null)
                {
                    if (addStack)
                    {
                        // SelectedNode is the root at this point, so the history is pushed for
                        // every found node except the root itself.
                        if (SelectedNode != newSelectednode)
                        {
                            Win32FileInfo fi = newSelectednode.Tag as Win32FileInfo;
                            if (fi != null)
                            {
                                this.AddDirectoryInfoToStack(fi);
                            }
                        }
                    }
                    SelectedNode = newSelectednode;
                    return;
                }

                // look for folder item, the folders are looked up in the view
                FolderItem wantedItem = info.FolderItem;
                if (wantedItem != null)
                {
                    TreeNode node = CreateTreeNodeFromFolderItem(wantedItem);
                    if (node != null)
                    {
                        if (SelectedNode != node)
                        {
                            Win32FileInfo fi = node.Tag as Win32FileInfo;
                            if (addStack)
                            {
                                if (fi != null)
                                {
                                    this.AddDirectoryInfoToStack(fi);
                                }
                            }
                        }
                    }
                    SelectedNode = node;
                }
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        /// <summary>
        /// Collects this node, and all parent nodes of it recursivly to a ArrayList
        /// </summary>
        /// <param name="startNode">start node</param>
        /// <param name="result">Output: Nodes, This node and all parentNodes of it.</param>
        /// <returns></returns>
        ArrayList CollectParentNodesNodes(TreeNode startNode, ArrayList result)
        {
            // Appends startNode and each of its ancestors up to the top-level node, nearest first;
            // the list is the keep-list for pruning.
            if (result == null)
            {
                result = new ArrayList();
            }
            Win32FileInfo fileInfo = startNode.Tag as Win32FileInfo;
            TreeNode parentNode = startNode;
            while (parentNode != null)
            {
                result.Add(parentNode);
                parentNode = parentNode.Parent;
            }
            return result;
        }

        /// <summary>
        /// Walks backwards so removing a node does not shift the indices still to be visited. An
        /// unfixed node is removed with its subtree unless it is in the keep-list, in which case
        /// its children are pruned in turn. A fixed node keeps its place, and its children are
        /// pruned when includeChildes is true. Nodes without a Win32FileInfo tag are left
        /// untouched.
        /// </summary>
        void RemoveNotNeededNodes(TreeNodeCollection nodes, bool includeChildes, ArrayList notToRemoveNodes)
        {
            for (int i = nodes.Count - 1; i >= 0; i--)
            {
                TreeNode node = nodes[i];
                if (node != null)
                {
                    Win32FileInfo fileInfo = node.Tag as Win32FileInfo;
                    if (fileInfo != null)
                    {
                        if (!fileInfo.IsFixTreeNode)
                        {
                            // node marked not to keep & parent can be found
                            if (notToRemoveNodes == null)
                            {
                                nodes.Remove(node);
                            }
                            else
                            {
                                if (!notToRemoveNodes.Contains(node))
                                {
                                    nodes.Remove(node);
                                }
                                else
                                {
                                    this.RemoveNotNeededNodes(node.Nodes, includeChildes, notToRemoveNodes);
                                }
                            }
                        }
                        else if (includeChildes && node.Nodes != null)
                        {
                            // node marked to keep, but search in its children:
                            this.RemoveNotNeededNodes(node.Nodes, includeChildes, notToRemoveNodes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the unfixed direct children of newSelectednode. For each fixed child, it applies
        /// the same pruning to the children of each of that child's children.
        /// </summary>
        void RemoveNotNeededNodes(TreeNode newSelectednode)
        {
            foreach (TreeNode node in newSelectednode.Nodes)
            {
                Win32FileInfo fileInfo = node.Tag as Win32FileInfo;
                if (fileInfo != null)
                {
                    if (!fileInfo.IsFixTreeNode)
                    {
                        node.Remove();
                    }
                    else if (node.Nodes != null)
                    {
                        foreach (TreeNode childNode in node.Nodes)
                        {
                            this.RemoveNotNeededNodes(childNode);
                        }
                    }
                }
            }
        }


        #endregion

        #region stack operations

        void AddDirectoryInfoToStack(Win32FileInfo fi)
        {
            lastFileInfoStack.Push(fi);
        }

        /// <summary>
        /// Stack.Pop throws InvalidOperationException when the stack is empty, so callers check
        /// DirectoryInfoStackSize first.
        /// </summary>
        Win32FileInfo RemoveDirectoryInfoFromStack()
        {
            return lastFileInfoStack.Pop() as Win32FileInfo;
        }

        int DirectoryInfoStackSize
        {
            get { return lastFileInfoStack.Count; }
        }

        void ClearDirectoryInfoStack()
        {
            lastFileInfoStack.Clear();
        }

        #endregion
    }
}
