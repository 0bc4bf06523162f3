/*
 * Shows a Windows shell folder tree rooted at the desktop, in which each node is a DirectoryNode
 * bound to a shell FolderItem and child nodes are loaded only when needed. A node that may have
 * subfolders gets one placeholder child so the tree draws an expand sign. On expand or
 * double-click, AddSubDirectories removes that placeholder and AddDirectories lists the real shell
 * items once, guarded by the SubDirectoriesAdded flag. Renaming moves the directory on disk and
 * rebinds the node to the re-parsed shell item. CreateDirectory makes a uniquely named "New
 * Folder" and opens it for editing, and SetSelectedNode walks from the computer node one path
 * segment at a time.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security;
using System.Text;
using System.IO;
using Microsoft.Win32;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.FolderBrowserControl
{
    /// <summary>
    /// Every node this control adds, placeholders included, is a DirectoryNode, which the event
    /// overrides rely on when they cast e.Node or SelectedNode.
    /// </summary>
    public class FolderBrowser : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TreeView
    {
        #region data members

        /// <summary>
        /// Owns the components handed to FileSystemImageList and is disposed in Dispose after the
        /// image list.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Source of the icon indexes stored on nodes; its SmallImageList becomes the tree's
        /// ImageList, so it must exist before any node is built.
        /// </summary>
        private FileSystemImageList fileSystemImageList;
        /// <summary>
        /// Supplies localized texts by resource id, such as "dlg_caption" and "err_invalid_chars",
        /// for every message this control shows.
        /// </summary>
        private SafeResourceManager systemResourceManager;
        /// <summary>
        /// Shared shell object used for NameSpace lookups when expanding, renaming and creating
        /// folders.
        /// </summary>
        private Shell shell32;
        /// <summary>
        /// Set by FillDirectoryTree to the desktop child whose text equals the title of the drives
        /// namespace; SetSelectedNode starts its search from this node's children.
        /// </summary>
        private DirectoryNode myComputerNode;

        #endregion

        #region contructors

        /// <summary>
        /// Exceptions thrown by Initialize reach the caller unchanged.
        /// </summary>
        public FolderBrowser() : base()
        {
            Initialize();
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one catches a failure in Initialize and
        /// reports it instead of throwing.
        /// </summary>
        public FolderBrowser(IContext context) : base()
        {
            try
            {
                Initialize();
            }
            catch (Exception ex)
            {
                HandleException(ex, "err_constructor");
            }
        }

        #endregion

        #region private Helpers

        /// <summary>
        /// Passes null for args; the overload below turns that into a one-element array, so args[0]
        /// can always be read.
        /// </summary>
        private void HandleException(Exception ex, string resId)
        {
            HandleException(ex, resId, null);
        }

        /// <summary>
        /// Picks the output by the exact runtime type through GetType().Equals, so derived types
        /// such as DirectoryNotFoundException, which derives from IOException, do not match the
        /// IOException branch and end up in the final logging branch.
        /// </summary>
        private void HandleException(Exception ex, string resId, params object[] args)
        {
            // The IOException branch reads args[0] as its caption, so a missing argument list
            // becomes a single empty string.
            if (args == null)
            {
                args = new object[] { string.Empty };
            }

            string captionMessage = systemResourceManager.GetString("dlg_caption");

            // The error service may be absent, so every branch below falls back to a plain
            // MessageBox.
            IUIErrorService uiErrorService = UtahApplication.SnapinContext.GetService(typeof(IUIErrorService)) as IUIErrorService;

            if (ex.GetType().Equals(typeof(System.Security.SecurityException)))
            {
                if (uiErrorService != null)
                {
                    uiErrorService.DisplayErrorMessage(this, MessageBoxButtons.OK, UIErrorServiceLevel.Error, captionMessage, systemResourceManager.GetString("warn_security_permission"));
                }
                else
                {
                    MessageBox.Show(systemResourceManager.GetString("warn_security_permission"), captionMessage, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else if (ex.GetType().Equals(typeof(System.IO.IOException)))
            {
                if (uiErrorService != null)
                {
                    // For I/O errors the caption is the first argument, which callers set to the
                    // affected path, and the text is the exception message.
                    uiErrorService.DisplayErrorMessage(this, MessageBoxButtons.OK, UIErrorServiceLevel.Warning, (string)args[0], ex.Message);
                }
                else
                {
                    MessageBox.Show(ex.Message, (string)args[0], MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else if (ex.GetType().Equals(typeof(UnauthorizedAccessException)))
            {
                StringBuilder stringBuilder = new StringBuilder();
                // Builds the localized access-denied text, then a blank line, then the exception's
                // own message.
                stringBuilder.Append(systemResourceManager.GetString("warn_access_denied")).Append(Environment.NewLine).Append(Environment.NewLine).Append(ex.Message);
                if (uiErrorService != null)
                {
                    uiErrorService.DisplayErrorMessage(this, MessageBoxButtons.OK, UIErrorServiceLevel.Error, captionMessage, stringBuilder.ToString());
                }
                else
                {
                    MessageBox.Show(stringBuilder.ToString(), captionMessage, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                // Any other exception is not shown in a dialog: it is posted to the events channel
                // under resId with args and also written to the log file.
                ErrorService.AddMessage(this, OutputChannels.Events, 0, MessageLevels.Info, resId, string.Empty, string.Empty, null, args);
                ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        /// <summary>
        /// The order matters: components must exist before FileSystemImageList is built on it, and
        /// the ImageList must be set before FillDirectoryTree so the nodes' icon indexes refer to
        /// it.
        /// </summary>
        private void Initialize()
        {
            InitializeComponent();

            shell32 = new ShellClass();

            systemResourceManager = new SafeResourceManager(GetType());
            fileSystemImageList = new FileSystemImageList(components);
            ImageList = fileSystemImageList.SmallImageList;
            ImageList.ColorDepth = ColorDepth.Depth32Bit;
            // Enables in-place renaming for the whole tree; OnBeforeLabelEdit then cancels it for
            // nodes whose RenameOK is false.
            LabelEdit = true;
            FillDirectoryTree();
        }

        /// <summary>
        /// Managed members are released only when disposing is true; the image list reference is
        /// cleared so it is not disposed twice.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (systemResourceManager != null)
                {
                    systemResourceManager.Dispose();
                }

                if (fileSystemImageList != null)
                {
                    fileSystemImageList.Dispose();
                    fileSystemImageList = null;
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Only creates the container and sets the control name; Initialize calls it first.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Name = "FolderBrowser";
        }
        #endregion

        #region private adds
        /// <summary>
        /// Fills the TreeView whith the system directories needed for the FolderBrowser Control
        /// </summary>
        private void FillDirectoryTree()
        {
            // Clearing first means the tree can be rebuilt from scratch on each call.
            Nodes.Clear();

            // A separate local shell object; the shell32 field is not used while the root is
            // built.
            ShellClass shell = new ShellClass();

            //Get the Desktop Folder
            Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.Folder f = shell.NameSpace(ShellSpecialFolderConstants.ssfDESKTOP);
            // Starts with a text-only root named after the desktop namespace, which has no
            // FileInfo; it is replaced below when a matching shell item is found.
            DirectoryNode parentNode = new DirectoryNode(f.Title);

            // The drives namespace is used only for its Title, to recognize the computer node
            // among the desktop children.
            Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.Folder folder = shell.NameSpace(ShellSpecialFolderConstants.ssfDRIVES);
            // This local shadows the field of the same name; both are assigned together when the
            // match is found.
            DirectoryNode myComputerNode = null;

            // Searches the parent of the desktop directory for the item whose name equals that
            // directory's title, so the root gets a real FolderItem, a FileInfo and the desktop
            // icon.
            Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.Folder mc = shell.NameSpace(ShellSpecialFolderConstants.ssfDESKTOPDIRECTORY);

            foreach (FolderItem item in mc.ParentFolder.Items())
            {
                if (item.Name == mc.Title)
                {
                    parentNode = new DirectoryNode(item, fileSystemImageList);
                    parentNode.ImageIndex = fileSystemImageList.GetDesktopIconIndex();
                    break;
                }
            }

            // The root's children are added right below, so it is marked as loaded and never
            // listed again.
            Nodes.Add(parentNode);
            parentNode.SubDirectoriesAdded = true;

            // The children come from the desktop namespace f, not from the item found in the loop
            // above.
            Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.FolderItems items = f.Items();

            for (int i = 0; i < items.Count; i++)
            {
                FolderItem item = items.Item(i);

                // Keeps folder items that are not flagged as browsable and leaves out one fixed
                // shell namespace path.
                if (item.IsFolder && !item.IsBrowsable && item.Path != "::{645FF040-5081-101B-9F08-00AA002F954E}")
                {
                    DirectoryNode n = new DirectoryNode(item, fileSystemImageList);

                    if (n != null)
                    {
                        parentNode.Nodes.Add(n);
                        // Gives the child an expand sign only if CreateDummy decides it may have
                        // subfolders.
                        n.CreateDummy();
                    }

                    // The computer node is found by display text; if several children match, the
                    // last one wins.
                    if (n.Text == folder.Title)
                    {
                        myComputerNode = n;
                        this.myComputerNode = myComputerNode;
                    }
                }
            }
            if (!parentNode.IsExpanded)
            {
                parentNode.Expand();
            }

            // Scrolls to and selects the computer node only when it is not already visible after
            // the root expands.
            if ((myComputerNode != null) && !myComputerNode.IsVisible)
            {
                myComputerNode.EnsureVisible();
                SelectedNode = myComputerNode;
            }
        }

        /// <summary>
        /// Lists the shell items under parentNode and adds one DirectoryNode, with its own
        /// placeholder, for each qualifying subfolder. The flag is set first, so a node without
        /// FileInfo or whose folder cannot be resolved is still treated as loaded and not retried.
        /// Layout is suspended while the nodes are added.
        /// </summary>
        private void AddDirectories(DirectoryNode parentNode)
        {
            SuspendLayout();
            parentNode.SubDirectoriesAdded = true;

            if (parentNode.FileInfo != null)
            {
                FolderItem folderItem = parentNode.FileInfo.FolderItem;

                if (folderItem != null)
                {
                    Folder folder = null;

                    // This one fixed path is resolved through the personal special folder instead
                    // of through GetFolder; the rename and create code treat it the same way.
                    if (folderItem.Path == "::{450D8FBA-AD25-11D0-98A8-0800361B1103}")
                    {
                        folder = shell32.NameSpace(ShellSpecialFolderConstants.ssfPERSONAL);
                    }
                    else
                    {
                        folder = folderItem.GetFolder as Folder;
                    }

                    if (folder != null)
                    {
                        foreach (FolderItem item in folder.Items())
                        {
                            // Uses the same folder filter as the root, but leaves out a different
                            // fixed namespace path.
                            if (item.IsFolder && !item.IsBrowsable && (item.Path != "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}\\::{21EC2020-3AEA-1069-A2DD-08002B30309D}"))
                            {
                                DirectoryNode n = new DirectoryNode(item, fileSystemImageList);
                                parentNode.Nodes.Add(n);
                                n.CreateDummy();
                            }
                        }
                    }
                }
            }
            ResumeLayout(false);
        }

        /// <summary>
        /// Runs on every expand or double-click but does real work only once. Example: a node with
        /// a placeholder is expanded for the first time, so all its children are cleared, HasDummy
        /// becomes false and AddDirectories loads the real children and sets SubDirectoriesAdded; a
        /// second expand finds both flags settled and does nothing.
        /// </summary>
        private void AddSubDirectories(DirectoryNode parentNode)
        {
            if (parentNode.HasDummy == true)
            {
                parentNode.Nodes.Clear();
                parentNode.HasDummy = false;
            }

            if (parentNode.SubDirectoriesAdded == false)
            {
                AddDirectories(parentNode);
            }
        }
        #endregion

        #region public getter

        /// <summary>
        /// Returns the directory path for a given directory node
        /// </summary>
        public string GetPathFromNode(System.Windows.Forms.TreeNode node)
        {
            // Any node that is not a DirectoryNode, including null, gives an empty string.
            if (node is DirectoryNode dNode)
            {
                return dNode.Path;
            }

            return string.Empty;
        }
        #endregion

        #region event Handler
        /// <summary>
        /// NewFolder Event Handler
        /// </summary>
        private void NewFolderHandler(Object sender, EventArgs e)
        {
            // If the selected node is null or not a DirectoryNode, CreateDirectory does nothing.
            CreateDirectory(SelectedNode);
        }

        /// <summary>
        /// Rename Event Handler
        /// </summary>
        private void RenameHandler(Object sender, EventArgs e)
        {
            if (SelectedNode != null)
            {
                // BeginEdit raises OnBeforeLabelEdit, which may cancel the edit for protected
                // nodes.
                SelectedNode.BeginEdit();
            }
        }

        /// <summary>
        /// Shows a wait cursor while the children load and restores the default cursor in finally,
        /// even when loading fails.
        /// </summary>
        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                base.OnBeforeExpand(e);

                // The desktop directory title is looked up on each expand, only to recognize the
                // root.
                Folder f = shell32.NameSpace(ShellSpecialFolderConstants.ssfDESKTOPDIRECTORY);
                if (f != null)
                {
                    // The root node, whose text equals the desktop directory title, is never
                    // populated here.
                    if ((e.Node != null) && ((e.Node.Parent != null) || (e.Node.Text != f.Title)))
                    {
                        // A node is loaded unless it is a top-level node whose text equals the
                        // desktop directory title.
                        AddSubDirectories((DirectoryNode)e.Node);
                    }
                }
            }
            catch (Exception ex)
            {
                // Passes the node's path so the I/O branch of HandleException uses it as the
                // dialog caption.
                HandleException(ex, "err_access_directory", ((DirectoryNode)e.Node).Path);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// A double-click loads the selected node's children even when it is not expanded, so a
        /// later expand finds them already in place.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                base.OnDoubleClick(e);
                if (SelectedNode != null)
                {
                    AddSubDirectories((DirectoryNode)SelectedNode);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, "err_access_directory", ((DirectoryNode)SelectedNode).Path);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            try
            {
                base.OnBeforeLabelEdit(e);

                // Cancels the edit for the root, for nodes without shell info and for folders
                // whose type text is not "File Folder".
                if (((DirectoryNode)e.Node).RenameOK == false)
                {
                    e.CancelEdit = true;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, "err_edit_label", ((DirectoryNode)e.Node).Path, string.Empty);
            }
        }

        /// <summary>
        /// Validates the new label, moves the directory on disk, then rebinds the node to the new
        /// shell item. e.Label is null when the edit ended without a change, and an unchanged label
        /// is skipped.
        /// </summary>
        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            try
            {
                base.OnAfterLabelEdit(e);

                if ((e.Node != null) && (e.Label != null) && (e.Node.Text != null) && (e.Node.Text != e.Label))
                {
                    // Separators and the volume colon are rejected along with the invalid path
                    // characters, because the label must be one path segment; for example "a\b" or
                    // "C:x" is refused.
                    char[] invalidChars = new char[] { Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar, Path.VolumeSeparatorChar };
                    if (e.Label.Length == 0)
                    {
                        // This and the invalid-character exception are caught below, shown to the
                        // user, and the edit is cancelled.
                        throw new ArgumentException(systemResourceManager.GetString("err_empty_path"));
                    }
                    else if (e.Label.IndexOfAny(Path.GetInvalidPathChars()) != -1 || (e.Label.IndexOfAny(invalidChars) != -1))
                    {
                        // The message lists every rejected character, separated by two spaces.
                        StringBuilder stringBuilder = new StringBuilder();
                        stringBuilder.Append(systemResourceManager.GetString("err_invalid_chars")).Append(Environment.NewLine);
                        foreach (char chr in invalidChars)
                        {
                            stringBuilder.Append(chr).Append("  ");
                        }
                        foreach (char chr in Path.GetInvalidPathChars())
                        {
                            stringBuilder.Append(chr).Append("  ");
                        }
                        throw new ArgumentException(stringBuilder.ToString());
                    }

                    DirectoryNode renamedNode = ((DirectoryNode)e.Node);

                    if (renamedNode != null)
                    {
                        // Built from the old path, before the node is rebound to the new item.
                        DirectoryInfo folderToRename = new DirectoryInfo(renamedNode.Path);
                        // The disk rename happens only when the parent is a DirectoryNode with
                        // FileInfo; otherwise nothing is moved and the edit is not cancelled.
                        if (renamedNode.Parent is DirectoryNode parent && (parent.FileInfo != null))
                        {
                            // The new path is the parent's path joined with the label, for example
                            // "C:\Data" and "Reports" give "C:\Data\Reports".
                            string newPath = Path.Combine(parent.Path, e.Label);
                            // MoveTo throws, for instance when the target already exists; the
                            // catch below then shows the error and cancels the edit.
                            folderToRename.MoveTo(newPath);

                            Folder folder = null;

                            if (parent.FileInfo.FilePath == "::{450D8FBA-AD25-11D0-98A8-0800361B1103}")
                            {
                                folder = shell32.NameSpace(ShellSpecialFolderConstants.ssfPERSONAL);
                            }
                            else
                            {
                                folder = parent.FileInfo.FolderItem.GetFolder as Folder;
                            }

                            if (folder != null)
                            {
                                // Re-reads the renamed folder from the shell so SetInfo can
                                // refresh the text, icons and FileInfo; a null result leaves the
                                // node unchanged.
                                FolderItem fi = folder.ParseName(e.Label);
                                renamedNode.SetInfo(fi);
                                // Loaded children still carry paths under the old name, so they
                                // are dropped and listed again; AddDirectories sets the flag back
                                // to true.
                                if (renamedNode.SubDirectoriesAdded)
                                {
                                    renamedNode.Nodes.Clear();
                                    AddDirectories(renamedNode);
                                }
                                // Raises selection handling for the renamed node so listeners
                                // receive its new path.
                                OnAfterSelect(new TreeViewEventArgs(renamedNode));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only these three exact types are shown as a formatted rename message built from
                // the node text and the exception message; any other exception goes through
                // HandleException.
                if (ex.GetType().Equals(typeof(System.ArgumentException)) ||
                    ex.GetType().Equals(typeof(System.IO.IOException)) || ex.GetType().Equals(typeof(SecurityException)))
                {
                    string message = systemResourceManager.GetFormatString("err_edit_label", e.Node.Text, ex.Message);
                    string caption = systemResourceManager.GetString("dlg_caption");

                    IUIErrorService UIErrorService = UtahApplication.SnapinContext.GetService(typeof(IUIErrorService)) as IUIErrorService;

                    if (UIErrorService != null)
                    {
                        UIErrorService.DisplayErrorMessage(this, MessageBoxButtons.OK, UIErrorServiceLevel.Warning, caption, message);
                    }
                    else
                    {
                        MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    HandleException(ex, "err_edit_label", e.Node.Text, string.Empty);
                }
                // Any failure cancels the edit, so the node keeps its old label.
                e.CancelEdit = true;
            }
        }

        protected override void OnAfterSelect(System.Windows.Forms.TreeViewEventArgs e)
        {
            if (e.Node != null)
            {
                // Runs before the base handler and outside the try, so its exceptions are not
                // caught here; only exceptions from the base selection handlers are logged to the
                // automation channel.
                SetAutotestInfo(this.GetPathFromNode(e.Node));
            }
            try
            {
                base.OnAfterSelect(e);
            }
            catch (Exception ex)
            {
                ErrorService.AddMessage(this, OutputChannels.AutomationInterface, ex);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            try
            {
                if (SelectedNode != null)
                {
                    // Resets the light-gray highlight that SelectDirectoryNode puts on the node it
                    // selects.
                    SelectedNode.BackColor = System.Drawing.Color.White;
                }
                base.OnMouseDown(e);
                // A right-click selects the node under the pointer, so actions such as new folder
                // and rename then act on that node.
                if (e.Button == MouseButtons.Right)
                {
                    TreeNode currentNode = GetNodeAt(e.X, e.Y);
                    if (currentNode != null)
                    {
                        SelectedNode = currentNode;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, "err_select_directory", string.Empty);
            }
        }
        #endregion

        #region public functions
        /// <summary>
        /// Creates a uniquely named "New Folder" under a DirectoryNode, adds a node for it and
        /// opens it for renaming. Failures are reported with the parent node's path.
        /// </summary>
        public void CreateDirectory(System.Windows.Forms.TreeNode parentNode)
        {
            try
            {
                if (parentNode is DirectoryNode d)
                {
                    string parentPath = d.Path;
                    FolderItem parent = d.FileInfo.FolderItem;

                    // if the parent node is a link, we must take the real path as parent path
                    if ((parent != null) && parent.IsLink)
                    {
                        // For a link, the folder is created inside the link target rather than
                        // beside the link.
                        ShellLinkObject shellLinkObject = parent.GetLink as ShellLinkObject;
                        if (shellLinkObject != null)
                        {
                            parentPath = shellLinkObject.Path;
                        }
                    }

                    // A drive root such as "C:\" is trimmed to "C:" so that appending "\New
                    // Folder" gives "C:\New Folder" and not a doubled separator.
                    if (Path.GetPathRoot(parentPath) == parentPath)
                    {
                        parentPath = parentPath.TrimEnd(Path.DirectorySeparatorChar);
                    }

                    parentPath += @"\New Folder";

                    // check if a folder with "New Folder" as name exists
                    // if so we add a counter to it
                    DirectoryInfo di = null;

                    di = new DirectoryInfo(parentPath);

                    string path = parentPath;
                    int counter = 0;

                    // Example: if "New Folder" and "New Folder (1)" already exist, the loop stops
                    // at counter 2 and uses "New Folder (2)".
                    while (di.Exists)
                    {
                        counter += 1;

                        // After 1000 tries the loop ends with di still existing, so the check
                        // below skips creation and nothing is created.
                        if (counter > 1000)
                        {
                            //Something goes wrong 
                            break;
                        }

                        path = parentPath + " (" + counter.ToString() + ")";
                        di = new DirectoryInfo(path);
                    }

                    if (!di.Exists)
                    {
                        // now we create the directory
                        di = Directory.CreateDirectory(path);
                        Folder folder = null;

                        // The same fixed shell path is mapped to the personal folder, as in
                        // AddDirectories.
                        if (d.FileInfo.FilePath == "::{450D8FBA-AD25-11D0-98A8-0800361B1103}")
                        {
                            folder = shell32.NameSpace(ShellSpecialFolderConstants.ssfPERSONAL);
                        }
                        else
                        {
                            folder = d.FileInfo.FolderItem.GetFolder as Folder;
                        }

                        // now we create an item in our tree view
                        if ((di != null) && (folder != null))
                        {
                            // The new folder's shell item is found by name inside the parent's
                            // shell folder.
                            DirectoryNode n = new DirectoryNode(folder.ParseName(di.Name), fileSystemImageList);

                            // A parent with no children had no placeholder, so a later expand
                            // would list the new folder again next to this node; marking it as
                            // loaded prevents that. A parent that still holds a placeholder stays
                            // unloaded, and its first expand clears all children, this node
                            // included, and reloads them from disk.
                            if (d.Nodes.Count == 0)
                            {
                                d.SubDirectoriesAdded = true;
                            }

                            d.Nodes.Add(n);
                            n.EnsureVisible();
                            // Starts label editing at once, so the name the user types is applied
                            // through OnAfterLabelEdit.
                            n.BeginEdit();
                            OnAfterSelect(new TreeViewEventArgs(n));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, "err_create_directory", ((DirectoryNode)parentNode).Path);
            }
        }

        /// <summary>
        /// Selects the node for an existing directory by walking down from the computer node. Empty
        /// or non-existent paths do nothing. Trailing separators are trimmed, so "C:\Data\" is
        /// searched as "C:\Data".
        /// </summary>
        public void SetSelectedNode(string directoryPath)
        {
            try
            {
                if (!string.IsNullOrEmpty(directoryPath))
                {
                    if (SelectedNode != null)
                    {
                        // Collapses the tree only when something is already selected, so the old
                        // branch closes before the new walk.
                        CollapseAll();
                    }
                    if (Directory.Exists(directoryPath))
                    {
                        char[] invalids = new char[] { Path.DirectorySeparatorChar };
                        directoryPath = directoryPath.TrimEnd(invalids);
                        // Loads the drive list first if the computer node still holds only its
                        // placeholder.
                        if (myComputerNode.HasDummy)
                        {
                            AddSubDirectories(myComputerNode);
                        }
                        SelectDirectoryNode(directoryPath, myComputerNode.Nodes, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, "err_select_directory", directoryPath);
            }
        }
        #endregion

        #region private selection function

        /// <summary>
        /// Compares each node's path, with trailing separators trimmed, with the whole target path
        /// to select it, or with the prefix that ends at the next separator to descend into it.
        /// Example for "C:\Data\Logs": the prefix "C:" matches the drive node "C:\" and the walk
        /// goes on from index 3; the prefix "C:\Data" matches next; then no separator is left, the
        /// prefix is empty and the node "C:\Data\Logs" equals the path and is selected.
        /// </summary>
        private void SelectDirectoryNode(string path, System.Windows.Forms.TreeNodeCollection allNodes, int startIndex)
        {
            string subPath = "";
            string currentPath = "";
            char[] invalids = new char[] { Path.DirectorySeparatorChar };
            int i = 0;
            // When no separator follows startIndex, subPath stays empty and only an exact match
            // can succeed at this level.
            if ((i = path.IndexOf(Path.DirectorySeparatorChar, startIndex)) != -1)
            {
                subPath = path.Substring(0, i);
            }

            foreach (TreeNode foundNode in allNodes)
            {
                currentPath = GetPathFromNode(foundNode);
                currentPath = currentPath.TrimEnd(invalids);

                if (path == currentPath)
                {
                    // The gray highlight marks the found node until the next mouse-down resets it.
                    foundNode.BackColor = System.Drawing.Color.LightGray;
                    SelectedNode = foundNode;
                    break;
                }
                else if (subPath == currentPath)
                {
                    DirectoryNode node = (DirectoryNode)foundNode;
                    if (!node.SubDirectoriesAdded)
                    {
                        AddSubDirectories(node);
                    }
                    if (foundNode.Nodes.Count > 0)
                    {
                        // The next search starts just past the separator that ended the matched
                        // prefix.
                        startIndex = subPath.Length + 1;
                        SelectDirectoryNode(path, foundNode.Nodes, startIndex);
                    }
                    else
                    {
                        // A matching prefix node without children ends the walk, since the target
                        // cannot lie beneath it.
                        break;
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// A node representing a directory in the file system
    /// </summary>
    class DirectoryNode : System.Windows.Forms.TreeNode
    {
        #region data members

        /// <summary>
        /// True once real children have been listed, or when no listing is needed;
        /// AddSubDirectories checks it before calling AddDirectories.
        /// </summary>
        private bool subDirectoriesAdded = false;     // flag for the directory handling
        /// <summary>
        /// True while the node holds its single placeholder child; AddSubDirectories clears the
        /// children and resets it.
        /// </summary>
        private bool hasDummy = false;

        /// <summary>
        /// Created by SetInfo; it stays null for text-only nodes, which makes Path fall back to
        /// joining node texts and makes RenameOK false.
        /// </summary>
        private Win32FileInfo fileInfo;
        private FileSystemImageList fileSystemImageList;
        private Shell shell32;
        /// <summary>
        /// The item passed to the constructor; CreateDummy reads it, and SetInfo does not change
        /// it.
        /// </summary>
        private FolderItem folderItem;

        #endregion

        #region constructors

        /// <summary>
        /// Text-only node, used for placeholders and for the fallback desktop root; it has no shell
        /// info.
        /// </summary>
        internal DirectoryNode(string text)
        : base(text)
        {
        }

        /// <summary>
        /// The "Dummy" text is replaced by the item name in SetInfo when the item is not null. The
        /// image list is stored before SetInfo because SetInfo reads icon indexes from it.
        /// </summary>
        internal DirectoryNode(FolderItem item, FileSystemImageList fileSystemImageList)
        : base("Dummy")
        {
            this.fileSystemImageList = fileSystemImageList;
            shell32 = new ShellClass();

            this.folderItem = item;

            SetInfo(item);
        }

        #endregion

        #region public members

        internal Win32FileInfo FileInfo
        {
            get
            {
                return fileInfo;
            }
        }

        /// <summary>
        /// A null item leaves the node unchanged. Non-browsable folders get separate normal and
        /// selected folder icons; any other item uses its file icon for both states.
        /// </summary>
        internal void SetInfo(FolderItem item)
        {
            if (item != null)
            {
                Text = item.Name;

                if (item.IsFolder && !item.IsBrowsable)
                {
                    ImageIndex = fileSystemImageList.GetFolderIconIndex(item.Path, item.Type, item.IsLink, false);
                    SelectedImageIndex = fileSystemImageList.GetFolderIconIndex(item.Path, item.Type, item.IsLink, true);
                }
                else
                {
                    ImageIndex = fileSystemImageList.GetFileIconIndex(item.Path);
                    SelectedImageIndex = ImageIndex;
                }
                fileInfo = new Win32FileInfo(item, false);
            }
        }

        /// <summary>
        /// Adds at most one placeholder per call. Items outside the file system always get one
        /// without looking inside; file-system items get one only if at least one listed subfolder
        /// entry is a folder. Otherwise the node shows no expand sign.
        /// </summary>
        internal void CreateDummy()
        {
            // in case of remote directory nodes
            if ((folderItem != null) && !folderItem.IsFileSystem)
            {
                DirectoryNode dummyNode = new DirectoryNode("Dummy");
                Nodes.Add(dummyNode);
                hasDummy = true;
                return;
            }

            if (fileInfo != null)
            {
                System.Collections.ICollection fi = fileInfo.GetSubFolderInfo();
                if ((fi != null) && (fi.Count > 0))
                {
                    foreach (Win32FileInfo info in fi)
                    {
                        if ((info != null) && (info.FolderItem != null) && info.FolderItem.IsFolder)
                        {
                            DirectoryNode dummyNode = new DirectoryNode("Dummy");
                            Nodes.Add(dummyNode);
                            hasDummy = true;
                            return;
                        }
                    }
                }
            }
        }

        #endregion

        internal bool SubDirectoriesAdded
        {
            get
            {
                return subDirectoriesAdded;
            }

            set
            {
                this.subDirectoriesAdded = value;
            }
        }

        internal bool HasDummy
        {
            get
            {
                return hasDummy;
            }
            set
            {
                this.hasDummy = value;
            }
        }

        #region Public members 

        /// <summary>
        /// Uses the rules in this order: a link gives its target path; the fixed namespace path
        /// gives the user's documents folder; any other path starting with "::" gives the node
        /// text; a node without FileInfo gives its node texts joined from the root; otherwise the
        /// stored file path.
        /// </summary>
        public string Path
        {
            get
            {
                string path = string.Empty;

                if (FileInfo != null)
                {
                    // depending on the way the item was found the paht information must be calculated in different ways

                    // if folder exists by direct access, we use the filepath as path
                    path = FileInfo.FilePath;
                    FolderItem folderItem = FileInfo.FolderItem;

                    // also if there is a folder link, we also take the filepath 
                    if ((folderItem != null) && folderItem.IsLink)
                    {
                        ShellLinkObject shellLinkObject = folderItem.GetLink as ShellLinkObject;
                        if (shellLinkObject != null)
                        {
                            path = shellLinkObject.Path;
                        }
                    }
                    // if the folder cannot be accessed directly, we have to take the way over the text strings 
                    else if (path.StartsWith("::"))
                    {
                        if (path == @"::{450D8FBA-AD25-11D0-98A8-0800361B1103}")
                        {
                            path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                        }
                        else
                        {
                            path = Text;
                        }
                    }
                }
                else
                {
                    // otherwise we calculate the path over all titles
                    path = GetPathRecursive(this);
                }

                return path;
            }
        }

        /// <summary>
        /// Builds a path from shell folder titles. A title containing a colon is cut to start one
        /// character before it and ")" becomes a separator: for "Local Disk (C:)" the colon is at
        /// index 13, the substring from index 12 is "C:)", and the result is "C:\".
        /// </summary>
        private string GetPathRecursive(Folder folder)
        {
            int driveLabelPosition = 0;

            if ((driveLabelPosition = folder.Title.IndexOf(System.IO.Path.VolumeSeparatorChar)) != -1)
            {
                return folder.Title.Substring(driveLabelPosition - 1).Replace(")", System.IO.Path.DirectorySeparatorChar.ToString());
            }
            else if (folder.ParentFolder == null)
            {
                return folder.Title;
            }
            return System.IO.Path.Combine(GetPathRecursive(folder.ParentFolder), folder.Title);
        }

        /// <summary>
        /// Joins the node texts from the top-level node down, for example "Desktop", then "Data",
        /// gives "Desktop\Data".
        /// </summary>
        private string GetPathRecursive(TreeNode node)
        {
            // A root node returns its own Text.
            if (node.Parent == null)
            {
                return node.Text;
            }
            return System.IO.Path.Combine(GetPathRecursive(node.Parent), node.Text);
        }

        /// <summary>
        /// Only nodes with a parent, shell info and a type text of exactly "File Folder" may be
        /// renamed; the type is compared as a literal string.
        /// </summary>
        public bool RenameOK
        {
            get
            {
                // only the root node has no parent, this one cannot be renamed
                if (Parent == null)
                {
                    return false;
                }
                else
                {
                    return (fileInfo != null) && (fileInfo.FolderItem != null)
                        && (fileInfo.FolderItem.Type == "File Folder");
                }
            }
        }

        #endregion
    }
}
