/*
 * Shows a "look in" label, a panel holding a file icon, a text box and a drop-down button, and a
 * toolbar of file actions, and turns input on them into two events. ShowControl is raised when the
 * drop-down button is pressed while no drop-down is open. ToolBarButtonClicked carries a
 * FileToolBarButtons value, both for toolbar clicks and for the four view items of a context menu.
 * The tree is supplied from outside: ShowDropDownTreeView places a given FileBrowseTreeViewWrapper
 * in a floating form just below the panel, and CloseDropDownForm takes it out again when the form
 * deactivates, when the tree loses focus away from the drop-down button, or on a plain Escape. The
 * shared flags dropDownFormOpen and mouseOver decide whether a press on the drop-down button opens
 * or closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Resources;
using System.Windows.Forms;

using DevExpress.XtraBars;

using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
    /// <summary>
    ///  A "dropdown, tree-based" combobox for displaying the hierarchy of a File system.
    /// </summary>
    public class FileComboBox : UserControl
    {
        /// <summary>
        /// Raised only from InvokeSelectEvent, with a size spanning from the panel's text box to
        /// the drop-down button's right edge.
        /// </summary>
        public event TreeViewVisibleEventHandler ShowControl;
        /// <summary>
        /// Raised with the tag of a clicked tagged toolbar button, or with LARGEICONS_BUTTON,
        /// SMALLICONS_BUTTON, LIST_BUTTON or DETAILS_BUTTON from the context menu items.
        /// </summary>
        public event FileToolBarButtonClickedEventHandler ToolBarButtonClicked;

        /// <summary>
        /// Not created in this class; it stays null until the ImageList property is set, and
        /// SetFile reads it only for an index of zero or more.
        /// </summary>
        private System.Windows.Forms.ImageList imageList;
        private Panel fileTreePanel;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TextBox textBox;
        /// <summary>
        /// Pressing it toggles the drop-down; its mouse move and leave events maintain mouseOver.
        /// </summary>
        private Siemens.Welrator.PlantOperation.UI.Controls.DropDownButton dropDownButton;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ToolBar fileBrowseToolBar;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ToolBarButton buttonBack;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ToolBarButton buttonUp;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ToolBarButton buttonDelete;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ToolBarButton buttonCreateFolder;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ToolBarButton buttonListView;
        /// <summary>
        /// Set by OnToolBar_ButtonDropDown and cleared by every OnToolBar_MouseUp, so it is
        /// non-null only between a drop-down arrow press and the next mouse-up on the toolbar.
        /// </summary>
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ToolBarButton contextMenuButton;
        private System.Windows.Forms.Label lookInLabel;
        private System.Windows.Forms.ImageList toolBarIconsImageList;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Non-null only while a drop-down is shown; ShowDropDownTreeView builds a new form each
        /// time and CloseDropDownForm drops it.
        /// </summary>
        private System.Windows.Forms.Form dropDownForm;
        /// <summary>
        /// Belongs to the caller; this control only hosts it in the drop-down and removes it from
        /// the form before closing.
        /// </summary>
        private FileBrowseTreeViewWrapper fileTreeViewWrapper;

        /// <summary>
        /// Built by GetContextMenu and cached; it stays null if building fails before the empty
        /// menu is created, so a later call tries again.
        /// </summary>
        private Siemens.Welrator.Hmi.Utah.Framework.Resources.IContextMenuResource iContextMenuResource;

        private MenuItemX menuItemLargeIcon;
        private MenuItemX menuItemSmallIcon;
        private MenuItemX menuItemList;
        private MenuItemX menuItemDetails;

        private bool dropDownFormOpen = false;
        /// <summary>
        /// True from a mouse move over the drop-down button until the mouse leaves it; while true,
        /// a tree focus loss caused by pressing that button does not close the form, so the
        /// button's own MouseDown closes it instead of reopening it.
        /// </summary>
        private bool mouseOver = false;


        /// <summary>
        /// 
        /// </summary>
        public FileComboBox()
        {
            // Creates every child control first; the icon, tag and menu steps below all depend on
            // them.
            InitializeComponent();

            SepicalIconHandling();

            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;

            //Initialize the toolbar contents
            fileBrowseToolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Underneath;

            //Set the tag, to identify the toolbar button for common code
            buttonBack.Tag = FileToolBarButtons.BACKBUTTON;
            // Only these five buttons get a FileToolBarButtons tag; SearchToolBarButton and
            // onToolBarButtonClicked ignore any button without one.
            buttonUp.Tag = FileToolBarButtons.UPBUTTON;
            buttonDelete.Tag = FileToolBarButtons.DELETE_BUTTON;
            buttonCreateFolder.Tag = FileToolBarButtons.CREATEFOLDER_BUTTON;
            buttonListView.Tag = FileToolBarButtons.LISTVIEW_BUTTON;

            // Builds the menu now; the return value is not needed because GetContextMenu stores it
            // in iContextMenuResource.
            GetContextMenu();
        }


        /// <summary>
        /// 
        /// </summary>
        public System.Windows.Forms.ImageList ImageList
        {
            get { return imageList; }
            set { imageList = value; }
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileIconIndex"></param>
        public void SetFile(string fileName, int fileIconIndex)
        {
            // Layout is suspended so the text and icon changes cause a single layout pass on
            // resume.
            this.SuspendLayout();

            textBox.Text = fileName;

            // The left test runs first, so an index of -1 or less never touches imageList and
            // works before ImageList is set; an index past the end, such as 5 in a list of 5
            // images, clears the icon just as -1 does.
            if (fileIconIndex > -1 && fileIconIndex < imageList.Images.Count)
            {
                pictureBox1.Image = imageList.Images[fileIconIndex];
            }
            else
            {
                pictureBox1.Image = null;
            }

            this.ResumeLayout(true);
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileName"></param>
        public void SetFile(string fileName)
        {
            // Passing -1 shows the name without an icon.
            SetFile(fileName, -1);
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileBrowseTreeViewWrapper"></param>
        public void ShowDropDownTreeView(FileBrowseTreeViewWrapper fileBrowseTreeViewWrapper)
        {
            //we don't want to change the parent of the fileBrowseTreeView control here - do it in FileBrowseControl.
            this.fileTreeViewWrapper = fileBrowseTreeViewWrapper;

            //Initialize the form
            this.dropDownForm = new UTAHForm();
            //we want the form to be  free floating and should not dependent on its parent
            this.dropDownForm.Parent = null;
            // Without maximize, minimize and control box the form shows only its fixed single
            // border around the tree.
            this.dropDownForm.MaximizeBox = false;
            this.dropDownForm.MinimizeBox = false;
            this.dropDownForm.ControlBox = false;
            this.dropDownForm.ShowInTaskbar = false;
            //do stuff to form
            this.HookDropDownForm();
            // Deactivate was hooked just above, so activating any other window closes the
            // drop-down through CloseDropDownForm.
            this.dropDownForm.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.dropDownForm.Name = "DropDownForm";

            this.SuspendLayout();
            // Fill docking makes the wrapper take the form's whole client area once it is added.
            this.fileTreeViewWrapper.Dock = DockStyle.Fill; //dock here to get bounds right
            this.fileTreeViewWrapper.Visible = false;
            //setup bounds

            this.dropDownForm.Controls.AddRange(new Control[] { this.fileTreeViewWrapper });

            // The panel's bottom-left corner in screen coordinates becomes the form's location;
            // with a client height of 18 the point (0, 18) lies on the panel's lower inner edge.
            Rectangle rect = fileTreePanel.ClientRectangle;
            Point point = new Point(0, rect.Height);
            Point onScreen = fileTreePanel.PointToScreen(point);

            //resume layouting
            this.ResumeLayout(false);
            //wait for the parent to be set
            this.HookTreeView();
            // After the tree handlers are hooked, these two lines leave the wrapper visible inside
            // the drop-down form.
            fileTreeViewWrapper.Visible = false;
            fileTreeViewWrapper.Visible = true;

            // The drop-down is as wide as the panel's client area and a fixed 280 pixels high.
            this.dropDownForm.Size = new Size(fileTreePanel.ClientRectangle.Size.Width, 280);

            this.dropDownForm.SuspendLayout();
            // Manual start position is required for the Location set next to be used instead of a
            // default placement.
            this.dropDownForm.StartPosition = FormStartPosition.Manual;
            this.dropDownForm.Location = onScreen;
            // Shown modeless with this control as owner, so focus can leave it and raise the
            // closing handlers.
            this.dropDownForm.Show(this);
            this.dropDownForm.ResumeLayout();

            // Set only after the form is shown; the drop-down button's MouseDown reads it.
            this.dropDownFormOpen = true;

            //Make sure the treeview is focused, to catch and release the deactivate event
            this.fileTreeViewWrapper.FileBrowseTreeView.Focus();
        }


        /// <summary>
        /// 
        /// </summary>
        public void CloseDropDownForm()
        {
            // A null form means nothing is open, so repeated calls, including the one from
            // Dispose, do nothing.
            if (this.dropDownForm != null)
            {
                // The tree handlers and the Deactivate handler are removed before focus moves and
                // the form closes, so the LostFocus and Deactivate raised by those steps cannot
                // call back into this method.
                this.UnHookTreeView();
                if (this.fileTreeViewWrapper.ContainsFocus)
                {
                    this.dropDownForm.Focus();
                }
                // Taking the wrapper out first means closing the modeless form, which disposes the
                // form and its child controls, leaves the wrapper usable for the next drop-down.
                this.dropDownForm.Controls.Remove(this.fileTreeViewWrapper);
                this.UnHookDropDownForm();
                this.dropDownForm.Close();
                this.dropDownFormOpen = false;
                // Clearing the field makes the null check above treat the drop-down as closed.
                this.dropDownForm = null;
            }
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="buttonType"></param>
        /// <param name="enable"></param>
        public void EnableDisableToolBarButton(FileToolBarButtons buttonType, bool enable)
        {
            // Values with no tagged button, such as the four view values used by the context menu,
            // find nothing and are ignored.
            ToolBarButton toolBarButton = SearchToolBarButton(buttonType);

            if (toolBarButton != null)
            {
                toolBarButton.Enabled = enable;
            }
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Closes any open drop-down first so the borrowed tree wrapper is detached and
                // unhooked before this control goes away.
                this.CloseDropDownForm();

                if (components != null)
                {
                    components.Dispose();
                }

                // Menu handlers, the menu resource and several child controls are released here
                // only when the context menu was built; when it is null these steps are skipped.
                if (iContextMenuResource != null)
                {
                    if (menuItemLargeIcon != null)
                    {
                        // Removing with a new delegate works because delegates to the same method
                        // on the same instance compare equal.
                        menuItemLargeIcon.Click -= new System.EventHandler(this.LargeIcons_Click);
                    }
                    if (menuItemSmallIcon != null)
                    {
                        menuItemSmallIcon.Click -= new System.EventHandler(this.SmallIcons_Click);
                    }
                    if (menuItemList != null)
                    {
                        menuItemList.Click -= new System.EventHandler(this.List_Click);
                    }
                    if (menuItemDetails != null)
                    {
                        menuItemDetails.Click -= new System.EventHandler(this.Details_Click);
                    }

                    //ContextMenu has to be disposed when not needed any longer
                    if (iContextMenuResource != null)
                    {
						iContextMenuResource.RemoveAll();
                        iContextMenuResource.ReleaseForced();
                    }

                    if (fileBrowseToolBar != null)
                    {
                        fileBrowseToolBar.Dispose();
                    }
                    if (toolBarIconsImageList != null)
                    {
                        toolBarIconsImageList.Dispose();
                    }

                    if (dropDownButton != null)
                    {
                        // Detaches the three handlers attached in InitializeComponent.
                        dropDownButton.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.OnDropDownButton_MouseDown);
                        dropDownButton.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.OnDropDownButton_MouseMove);
                        dropDownButton.MouseLeave -= new System.EventHandler(this.OnDropDownButton_MouseLeave);
                    }
                    if (pictureBox1 != null)
                    {
                        pictureBox1.Dispose();
                    }
                    if (textBox != null)
                    {
                        textBox.Dispose();
                    }
                }
            }
            base.Dispose(disposing);
        }

        #region Context Menu Handling

        /// <summary>
        /// Helper for MenuItem creation
        /// </summary>
        /// <param name="newText"></param>
        /// <param name="newEnabled"></param>
        /// <param name="newShortCut"></param>
        /// <param name="newEventHandler"></param>
        /// <returns></returns>
        protected MenuItemX CreateMenuItemX(string newText, bool newEnabled,
                System.Windows.Forms.Shortcut newShortCut,
                System.EventHandler newEventHandler)
        {
			//base function does not support the menu item type
			MenuItemX menuItem = new MenuItemX();
			menuItem.Text = newText;
			menuItem.Enabled = newEnabled;
			// The WinForms Shortcut value is wrapped in a BarShortcut for the item's ItemShortcut.
			menuItem.ItemShortcut = new BarShortcut(newShortCut);
			menuItem.Click += newEventHandler;

            return menuItem;
        }

        #endregion

        #region Private member functions

        //Component designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FileComboBox));
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new System.Windows.Forms.ListViewItem.ListViewSubItem[] {
                      new System.Windows.Forms.ListViewItem.ListViewSubItem(null, "", System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, Siemens.Welrator.Hmi.Utah.Text.FontGenerator.GenerateFont("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0))))}, -1);
            this.lookInLabel = new System.Windows.Forms.Label();
            this.fileBrowseToolBar = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ToolBar();
            this.buttonBack = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ToolBarButton();
            this.buttonUp = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ToolBarButton();
            this.buttonDelete = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ToolBarButton();
            this.buttonCreateFolder = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ToolBarButton();
            this.buttonListView = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ToolBarButton();
            this.toolBarIconsImageList = new System.Windows.Forms.ImageList(this.components);
            this.dropDownButton = new Siemens.Welrator.PlantOperation.UI.Controls.DropDownButton();
            this.fileTreePanel = new Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            //
            // lookInLabel
            //

            this.lookInLabel.Text = ((string)(resources.GetObject("lookInLabel.Text")));
            this.lookInLabel.Font = ((System.Drawing.Font)(resources.GetObject("lookInLabel.Font")));
            this.lookInLabel.Location = ((System.Drawing.Point)(resources.GetObject("lookInLabel.Location")));
            this.lookInLabel.Size = ((System.Drawing.Size)(resources.GetObject("lookInLabel.Size")));
            this.lookInLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // buttonBack
            //

            this.buttonBack.Checked = false;
            this.buttonBack.CommandID = null;
            this.buttonBack.ID = null;
            this.buttonBack.InternalName = null;
            this.buttonBack.ParentInternalName = null;
            this.buttonBack.Position = 0;
            this.buttonBack.PropertyValue = null;
            this.buttonBack.SnapInType = null;
            this.buttonBack.TextVisible = false;
            //
            // buttonUp
            //

            this.buttonUp.Checked = false;
            this.buttonUp.CommandID = null;
            this.buttonUp.ID = null;
            this.buttonUp.InternalName = null;
            this.buttonUp.ParentInternalName = null;
            this.buttonUp.Position = 1;
            this.buttonUp.PropertyValue = null;
            this.buttonUp.SnapInType = null;
            this.buttonUp.TextVisible = false;
            //
            // buttonDelete
            //

            this.buttonDelete.Checked = false;
            this.buttonDelete.CommandID = null;
            this.buttonDelete.ID = null;
            this.buttonDelete.InternalName = null;
            this.buttonDelete.ParentInternalName = null;
            this.buttonDelete.Position = 2;
            this.buttonDelete.PropertyValue = null;
            this.buttonDelete.SnapInType = null;
            this.buttonDelete.TextVisible = false;
            //
            // buttonCreateFolder
            //

            this.buttonCreateFolder.Checked = false;
            this.buttonCreateFolder.CommandID = null;
            this.buttonCreateFolder.ID = null;
            this.buttonCreateFolder.InternalName = null;
            this.buttonCreateFolder.ParentInternalName = null;
            this.buttonCreateFolder.Position = 3;
            this.buttonCreateFolder.PropertyValue = null;
            this.buttonCreateFolder.SnapInType = null;
            this.buttonCreateFolder.TextVisible = false;
            //
            // buttonListView
            //

            this.buttonListView.Checked = false;
            this.buttonListView.CommandID = null;
            this.buttonListView.ID = null;
            this.buttonListView.InternalName = null;
            this.buttonListView.ParentInternalName = null;
            this.buttonListView.Position = 4;
            this.buttonListView.PropertyValue = null;
            this.buttonListView.SnapInType = null;
            this.buttonListView.TextVisible = false;
            this.buttonListView.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            //
            // toolBarIconsImageList
            //

            this.toolBarIconsImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.toolBarIconsImageList.ImageSize = new System.Drawing.Size(16, 16);
            //
            // fileBrowseToolBar
            //

            this.fileBrowseToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.fileBrowseToolBar.AutoSize = false;
            this.fileBrowseToolBar.BackColor = System.Drawing.SystemColors.Control;
            this.fileBrowseToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {this.buttonBack,
                                                                    this.buttonUp,
                                                                    this.buttonDelete,
                                                                    this.buttonCreateFolder,
                                                                    this.buttonListView
                            });
            this.fileBrowseToolBar.ButtonSize = new System.Drawing.Size(16, 16);
            this.fileBrowseToolBar.CaptionText = null;
            this.fileBrowseToolBar.CustomVisibleState = Siemens.Welrator.Hmi.Utah.Framework.Resources.CustomVisibleStates.show;
            this.fileBrowseToolBar.Divider = false;
            this.fileBrowseToolBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.fileBrowseToolBar.DropDownArrows = true;
            this.fileBrowseToolBar.Floating = false;
            this.fileBrowseToolBar.ID = null;
            this.fileBrowseToolBar.ImageList = this.toolBarIconsImageList;
            this.fileBrowseToolBar.InternalName = null;
            this.fileBrowseToolBar.Name = "fileBrowseToolBar";
            this.fileBrowseToolBar.ShowToolTips = true;
            this.fileBrowseToolBar.Size = new System.Drawing.Size(150, 28);
            this.fileBrowseToolBar.SnapInType = null;
            this.fileBrowseToolBar.SnapInTypeName = "";
            this.fileBrowseToolBar.TabIndex = 2;
            this.fileBrowseToolBar.VisibleState = true;

            this.fileBrowseToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.onToolBarButtonClicked);
            this.fileBrowseToolBar.ButtonDropDown += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnToolBar_ButtonDropDown);
            this.fileBrowseToolBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnToolBar_MouseUp);

            this.fileBrowseToolBar.Location = new System.Drawing.Point(360, 0); //move to the right edge
            this.fileTreePanel.SuspendLayout();
            //
            // pictureBox1
            //

            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.None;
            this.pictureBox1.Location = new System.Drawing.Point(2, 2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            //
            // dropDownButton
            //

            this.dropDownButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton.Name = "dropDownButton";
            this.dropDownButton.Size = new System.Drawing.Size(16, 22);
            this.dropDownButton.TabIndex = 7;
            this.dropDownButton.TabStop = false;

            this.dropDownButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnDropDownButton_MouseDown);
            this.dropDownButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnDropDownButton_MouseMove);
            this.dropDownButton.MouseLeave += new System.EventHandler(this.OnDropDownButton_MouseLeave);
            this.dropDownButton.Type =  Siemens.Welrator.PlantOperation.UI.Controls.DropDownType.DropDown;
            //
            // fileTreePanel
            //

            this.fileTreePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.fileTreePanel.BackColor = System.Drawing.SystemColors.Window;
            this.fileTreePanel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left|System.Windows.Forms.AnchorStyles.Right);
            this.fileTreePanel.Location = new System.Drawing.Point(107, 0);
            this.fileTreePanel.Name = "fileTreePanel";
            this.fileTreePanel.Size = new System.Drawing.Size(250, 22);
            this.fileTreePanel.TabIndex = 6;
            this.fileTreePanel.Controls.AddRange(new System.Windows.Forms.Control[] {this.pictureBox1,
                                                                    this.textBox,
                                                                    this.dropDownButton});
            this.fileTreePanel.Layout += new LayoutEventHandler(FileTreePanel_Layout);
            //
            // textBox
            //

            this.textBox.Name = "textBox";
            this.textBox.TabIndex = 0;
            this.textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            //
            // FileComboBox
            //

            this.Controls.AddRange(new System.Windows.Forms.Control[] {this.lookInLabel,
                                                    this.fileTreePanel,
                                                    this.fileBrowseToolBar
                            });
            this.BackColor = System.Drawing.SystemColors.Control;
            this.DockPadding.All = 4;
            this.Name = "FileComboBox";
            this.Size = new System.Drawing.Size(520, 32);
            this.fileTreePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }


        /// <summary>
        /// Unfortunately the current framework (2.0) does the Icon size scaling but does not correct the height and size.
        /// This is why a special icon handling function follows here.
        /// Although no direct framework code issue we decided to bug fix this. Values no confirmed or proofed.
        /// </summary>
        private void SepicalIconHandling()
        {
            // Each of the five toolbar icons is loaded from this class's resources and passed
            // through UpdateIconSize before it is assigned to its button; a missing resource
            // becomes null through the as cast.
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FileComboBox));

            Icon icon = resources.GetObject("delete.ico") as Icon;
            FrameworkBugFix.UpdateIconSize(icon);
            buttonDelete.Icon = icon;

            icon = resources.GetObject("newFolder.Ico") as Icon;
            FrameworkBugFix.UpdateIconSize(icon);
            buttonCreateFolder.Icon = icon;

            icon = resources.GetObject("listView.ico") as Icon;
            FrameworkBugFix.UpdateIconSize(icon);
            buttonListView.Icon = icon;

            icon = resources.GetObject("FolderUP.ico") as Icon;
            FrameworkBugFix.UpdateIconSize(icon);
            buttonUp.Icon = icon;

            icon = resources.GetObject("back.ico") as Icon;
            FrameworkBugFix.UpdateIconSize(icon);
            buttonBack.Icon = icon;
        }


        private void HookDropDownForm()
        {
            if (this.dropDownForm != null)
            {
                this.dropDownForm.Deactivate += new System.EventHandler(this.DropDownForm_Deactivate);
            }
        }


        /// <summary>
        /// Must run while dropDownForm still points at the form, which is why CloseDropDownForm
        /// calls it before clearing the field.
        /// </summary>
        private void UnHookDropDownForm()
        {
            if (this.dropDownForm != null)
            {
                this.dropDownForm.Deactivate -= new System.EventHandler(this.DropDownForm_Deactivate);
            }
        }


        private void HookTreeView()
        {
            if (this.fileTreeViewWrapper != null)
            {
                // LostFocus and KeyUp are the focus and keyboard paths that close the drop-down;
                // UnHookTreeView removes the same two handlers.
                this.fileTreeViewWrapper.FileBrowseTreeView.LostFocus += new System.EventHandler(this.FileTreeView_LostFocus);
                this.fileTreeViewWrapper.FileBrowseTreeView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FileTreeView_KeyUp);
            }
        }


        private void UnHookTreeView()
        {
            if (this.fileTreeViewWrapper != null)
            {
                this.fileTreeViewWrapper.FileBrowseTreeView.LostFocus -= new System.EventHandler(this.FileTreeView_LostFocus);
                this.fileTreeViewWrapper.FileBrowseTreeView.KeyUp -= new System.Windows.Forms.KeyEventHandler(this.FileTreeView_KeyUp);
            }
        }


        private void DropDownForm_Deactivate(object sender, System.EventArgs e)
        {
            this.CloseDropDownForm();
        }


        private void FileTreeView_LostFocus(object sender, System.EventArgs e)
        {
            // See mouseOver: a press on the drop-down button is left to its own MouseDown handler.
            if (!this.mouseOver)
            {
                CloseDropDownForm();
            }
        }


        private void FileTreeView_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e != null)
            {
                // Only a bare Escape closes; Escape with Alt, Ctrl or Shift is ignored.
                if (e.Alt == false && e.Control == false && e.Shift == false)
                {
                    if (e.KeyCode == Keys.Escape)
                    {
                        CloseDropDownForm();
                    }
                }
            }
        }


        private ToolBarButton SearchToolBarButton(FileToolBarButtons buttonType)
        {
            // Returns the first button whose tag equals the given value, or null; the is check
            // skips untagged buttons before the cast.
            ToolBarButton toolBarButton = null;

            if (this.fileBrowseToolBar != null && this.fileBrowseToolBar.Buttons != null)
            {
                foreach (ToolBarButton button in this.fileBrowseToolBar.Buttons)
                {
                    if ((button.Tag is FileToolBarButtons) && ((FileToolBarButtons)button.Tag == buttonType))
                    {
                        toolBarButton = button;
                        break;
                    }
                }
            }
            return toolBarButton;
        }


        private Siemens.Welrator.Hmi.Utah.Framework.Resources.IContextMenuResource GetContextMenu()
        {
            // Once built, the cached resource is returned on every later call.
            if (iContextMenuResource == null)
            {
                try
                {
                    System.Resources.ResourceManager locTextManager = new System.Resources.ResourceManager(typeof(FileComboBox));

                    // If the resource manager service is not available the as cast yields null,
                    // the next line throws, and the catch logs it so null is returned.
                    Framework.Resources.IResourceManager iResourMan = (UtahApplication.ManagerContext.GetService(typeof(Framework.Resources.IResourceManager))) as Framework.Resources.IResourceManager;

                    iContextMenuResource = iResourMan.CreateEmptyContextMenu();

                    // Each item's text is read from this class's resources, and each item is wired
                    // to the handler that raises the matching FileToolBarButtons value.
                    string strLargeIcons = locTextManager.GetString("LargeIcons");
                    this.menuItemLargeIcon = CreateMenuItemX(strLargeIcons, true, Shortcut.None, new System.EventHandler(this.LargeIcons_Click));
                    iContextMenuResource.AddItem(menuItemLargeIcon);

                    string strSmallIcons = locTextManager.GetString("SmallIcons");
                    this.menuItemSmallIcon = CreateMenuItemX(strSmallIcons, true, Shortcut.None, new System.EventHandler(this.SmallIcons_Click));
                    iContextMenuResource.AddItem(this.menuItemSmallIcon);

                    string strList = locTextManager.GetString("List");
                    this.menuItemList = CreateMenuItemX(strList, true, Shortcut.None, new System.EventHandler(this.List_Click));
                    iContextMenuResource.AddItem(this.menuItemList);

                    string strDetails = locTextManager.GetString("Details");
                    this.menuItemDetails = CreateMenuItemX(strDetails, true, Shortcut.None, new System.EventHandler(this.Details_Click));
                    iContextMenuResource.AddItem(this.menuItemDetails);
                }
                catch (Exception ex)
                {
                    // Failures are logged rather than thrown, so the constructor and
                    // OnToolBar_MouseUp carry on without a menu.
                    ErrorService.AddMessageToLogFile(this, ex);
                }
            }

            return iContextMenuResource;
        }

        #region ToolBar UI Event Handling

        private void OnDropDownButton_MouseDown(object sender, MouseEventArgs eA)
        {
            // When open, a press closes; otherwise subscribers are asked through ShowControl to
            // show the tree.
            if (dropDownFormOpen)
            {
                this.CloseDropDownForm();
            }
            else
            {
                this.InvokeSelectEvent();
            }
        }


        private void OnDropDownButton_MouseMove(object sender, MouseEventArgs eA)
        {
            // MouseMove sets the flag on any movement over the button, and MouseLeave below clears
            // it.
            this.mouseOver = true;
        }


        private void OnDropDownButton_MouseLeave(object sender, EventArgs eA)
        {
            this.mouseOver = false;
        }


        private void InvokeSelectEvent()
        {
            if (this.dropDownButton != null)
            {
                if (this.ShowControl != null)
                {
                    // Height comes from the text box; width spans from the text box's left edge to
                    // the drop-down button's right edge plus one pixel. For a client area of 246
                    // by 18, the text box starts at 24 and the 16 pixel button at 230, so the
                    // width is 230 - 24 + 16 + 1 = 223.
                    Size size = this.textBox.Size;
                    size.Width = this.dropDownButton.Location.X - this.textBox.Location.X + this.dropDownButton.Size.Width + 1;
                    this.ShowControl(this, new TreeViewVisibleEventArgs(size));
                }
            }
        }


        private void onToolBarButtonClicked(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            if (e != null && e.Button != null)
            {
                // Untagged buttons are ignored; for tagged ones the tag itself becomes the event
                // value.
                if (e.Button.Tag is FileToolBarButtons)
                {
                    if (this.ToolBarButtonClicked != null)
                    {
                        this.ToolBarButtonClicked(this, new FileToolBarButtonClickedEventArgs((FileToolBarButtons)e.Button.Tag));
                    }
                }
            }
        }


        private void FileTreePanel_Layout(object sender, LayoutEventArgs e)
        {
            Rectangle rect = this.fileTreePanel.ClientRectangle;

            // Centers the text box vertically and starts it one client height plus 6 pixels from
            // the left, leaving room for the 16 by 16 icon at (2, 2); it then fills up to the
            // drop-down button. For a client area of 246 by 18 and a 16 pixel button: start 24,
            // width 246 - 24 - 16 = 206.
            int y = (rect.Height - this.textBox.PreferredHeight) / 2;
            int startpos = rect.Height + 6;
            int width = rect.Width - startpos - this.dropDownButton.Width;
            this.textBox.Location = new Point(startpos, y);
            this.textBox.Width = width;
        }


        private void OnToolBar_ButtonDropDown(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e != null)
            {
                if (sender is ToolBar)
                {
                    // Remembers whose arrow was pressed so the following mouse-up can place the
                    // menu under it; only buttonListView has the drop-down style.
                    contextMenuButton = (ToolBarButton)e.Button;
                }
            }
        }

        private void OnToolBar_MouseUp(object sender, MouseEventArgs e)
        {
            if (contextMenuButton != null)
            {
                try
                {
                    // The menu opens at the button's bottom-left corner, computed in toolbar
                    // coordinates and then converted to screen coordinates.
                    Point showpoint = contextMenuButton.Rectangle.Location;
                    showpoint.Y = showpoint.Y + contextMenuButton.Rectangle.Height;
                    showpoint = ((ToolBar)sender).PointToScreen(showpoint);

                    // Null when the menu could not be built, and then nothing is shown.
                    Siemens.Welrator.Hmi.Utah.Framework.Resources.IContextMenuResource iContextMenuRes = GetContextMenu();

                    if (iContextMenuRes != null)
                    {
                        iContextMenuRes.Show(this, showpoint);
                    }
                }
                catch (System.SystemException eA)
                {
                    ErrorService.AddMessageToLogFile(this, eA);
                }
            }
            // Cleared on every mouse-up, shown or not, so a later plain click on the toolbar opens
            // no menu.
            contextMenuButton = null;
        }


        private void LargeIcons_Click(object sender, EventArgs e)
        {
            // The four view handlers raise ToolBarButtonClicked with a view value that no toolbar
            // button carries as its tag.
            if (this.ToolBarButtonClicked != null)
            {
                this.ToolBarButtonClicked(this, new FileToolBarButtonClickedEventArgs(FileToolBarButtons.LARGEICONS_BUTTON));
            }
        }


        private void SmallIcons_Click(object sender, EventArgs e)
        {
            if (this.ToolBarButtonClicked != null)
            {
                this.ToolBarButtonClicked(this, new FileToolBarButtonClickedEventArgs(FileToolBarButtons.SMALLICONS_BUTTON));
            }
        }


        private void List_Click(object sender, EventArgs e)
        {
            if (this.ToolBarButtonClicked != null)
            {
                this.ToolBarButtonClicked(this, new FileToolBarButtonClickedEventArgs(FileToolBarButtons.LIST_BUTTON));
            }
        }


        private void Details_Click(object sender, EventArgs e)
        {
            if (this.ToolBarButtonClicked != null)
            {
                this.ToolBarButtonClicked(this, new FileToolBarButtonClickedEventArgs(FileToolBarButtons.DETAILS_BUTTON));
            }
        }

        #endregion

        #endregion
    }
}
