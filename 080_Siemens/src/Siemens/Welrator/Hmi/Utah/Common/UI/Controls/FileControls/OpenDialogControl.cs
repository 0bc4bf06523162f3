/*
 * Builds a file open/save panel that combines a folder browser, a side bar of places (history, a
 * stand-alone entry, My Documents, Desktop, My Computer, network and caller-added folders), a file
 * name box with file-system autocompletion and a file type list. Browser selections, typing and
 * side bar clicks all act on FileBrowseControl, whose SelectedFileChanged and BrowseModeChanged
 * events feed back into the name box, the hosting dialog's OK button and the highlighted side bar
 * link. The chosen file type's extensions are pushed into the browser's AllowedExtensions, and the
 * same list drives extension stripping and appending during validation. Typing enables OK in
 * either mode, while a browser selection that is not an existing file disables it only in open
 * mode. When the hosting form closes with DialogResult.OK, Check validates the combined path and
 * cancels the close with a warning if it fails, or opens the path instead when it names a
 * directory.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Security;          // SecurityException
using System.Windows.Forms;
using DevExpress.SideBar;
using DevExpress.SideBar.Objects;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

using UtahWin32 = Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
    /// <summary>
    /// Callers configure it through properties after construction; FileFilter must be set for type
    /// filtering and extension checks, otherwise the type list stays empty and no extension is
    /// added or stripped.
    /// </summary>
    public class OpenDialogControl : System.Windows.Forms.UserControl
    {
        #region private member
        /// <summary>
        /// Passed into the FileBrowseControl constructor in InitializeComponent; this control
        /// itself only docks it at the top.
        /// </summary>
        private FileComboBox fileComboBox;
        private FileBrowseControl fileBrowseControl1;
        /// <summary>
        /// Service provider for the customization and UI error services; the constructor queries it
        /// once, GetLastDirectory and ShowMessage on every call.
        /// </summary>
        IContext appContext = null;
        Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label fileNameLabel;
        Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label fileOfTypeLabel;
        DevExpress.SideBar.SideBarCtl openModeSideBar;
        Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel filePanel;
        System.Windows.Forms.ComboBox fileTypeComboBox;
        FileAutoCompleteCombobox fileNameComboBox;
        System.Windows.Forms.ImageList sideBarImageList;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Looked up once in the constructor; InitSideBar adds the history entry only when this is
        /// present.
        /// </summary>
        ICustomizationService customizationService = null;
        /// <summary>
        /// Loads the side bar captions from the resources tied to Win32FileInfo, separate from this
        /// control's own resources used for icons and layout.
        /// </summary>
        ResourceManager resourceManager = null;
        /// <summary>
        /// These six identifier strings are stored on the fixed side bar items and select the
        /// matching cases in linkChangedEventHandler; any other identifier falls to the
        /// custom-directory lookup there.
        /// </summary>
        const string histroyString = "History";
        const string standAloneString = "StandAlone";
        const string myDocumentsIdent = "MyDocuments";
        const string DesktopIdent = "Desktop";
        const string myComputerIdent = "MyComputer";
        const string myNetworkIdent = "MyNetwork";
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel fileModePanel;
        /// <summary>
        /// Fixed at construction; it switches Enter and Backspace handling, OK-button enabling and
        /// the existence check in Check.
        /// </summary>
        bool saveMode;
        Hashtable identifierHash = null; //Applied identifierHash for restoring right idx from custom directory 
        /// <summary>
        /// One entry of the file type list: the text shown to the user plus the extensions that
        /// entry allows.
        /// </summary>
        internal class ExtensionInfo
        {
            public string FilterName = null;
            /// <summary>
            /// Holds extensions with a leading dot, such as ".pdf"; the first one is what
            /// CreateFileNameWithExtension appends.
            /// </summary>
            public ArrayList FilterTypes = new ArrayList();
            internal ExtensionInfo(string filterName)
            {
                FilterName = filterName;
            }
            /// <summary>
            /// Gives the combo box its display text, since its items are ExtensionInfo objects.
            /// </summary>
            public override string ToString()
            {
                return FilterName;
            }
        }

        /// <summary>
        /// Copied from the browser on each selection change and exposed through ProjectFileInfo.
        /// </summary>
        private IProjectFileInfo projectFileInfo = null;
        /// <summary>
        /// Decide whether InitSideBar adds the stand-alone and history entries.
        /// </summary>
        bool showProjectButton = true;
        bool showHistoryButton = true;
        /// <summary>
        /// Form whose Closing event currently carries onParentClosingEventHandler, kept so the
        /// handler can be detached when the control moves to another form.
        /// </summary>
        private System.Windows.Forms.Form lastParent = null;
        private CancelEventHandler onParentClosingEventHandler = null;
        /// <summary>
        /// keyDown is set by a key-down in the name box and cleared on key-up, so key-up logic runs
        /// only for keys pressed there; keyDownfileName is the box text captured when Backspace
        /// went down.
        /// </summary>
        private bool keyDown = false;
        private string keyDownfileName = string.Empty;
        /// <summary>
        /// Maps each BrowseModes value to the first side bar link added for it; SetCurrentLink uses
        /// it to highlight the link that matches a mode.
        /// </summary>
        private System.Collections.Hashtable modeLinkCash = new System.Collections.Hashtable();
        #endregion
        #region public member
        /// <summary>
        /// Raised after the file type selection changes, at which point the browser already has the
        /// new extensions.
        /// </summary>
        public EventHandler FileFilterSelectionChanged = null;
        /// <summary>
        /// Key of the machine-level customization setting that GetLastDirectory reads to reopen the
        /// last folder.
        /// </summary>
        public const string openLastFolderKey = "OpenDialogLastFolder";
        #endregion
        #region Constructor
        /// <summary>
        /// Each shorter constructor forwards to the six-argument one, defaulting to open mode with
        /// both history and stand-alone buttons shown; this one also starts with no start-up
        /// directory.
        /// </summary>
        public OpenDialogControl(IContext appContext, BrowseModes browseMode)
            :
                this(appContext, string.Empty, browseMode, false, true, true)
        {
        }

        public OpenDialogControl(IContext appContext, string startUpDirectory)
            :
                this(appContext, startUpDirectory, BrowseModes.StandAlone, false, true, true)
        {
        }


        public OpenDialogControl(IContext appContext, string startUpDirectory, BrowseModes browseMode)
            :
                this(appContext, startUpDirectory, browseMode, false, true, true)
        {
        }


        public OpenDialogControl(IContext appContext, string startUpDirectory, BrowseModes browseMode, bool bSaveMode)
            :
            this(appContext, startUpDirectory, browseMode, bSaveMode, true, true)
        {
        }

        public OpenDialogControl(IContext appContext, string startUpDirectory, BrowseModes browseMode, bool bSaveMode, bool showProjectButton)
            :
            this(appContext, startUpDirectory, browseMode, bSaveMode, showProjectButton, true)
        {
        }
        /// <summary>
        /// Upper bound for the file name without its matching filter extension, enforced by
        /// CheckFileName; exceeding it ends as the E_InvalidFilePathLength warning.
        /// </summary>
        int maxFileNameLength = 260;
        public int MaxFileNameLength { get { return maxFileNameLength; } set { maxFileNameLength = value; } }
        /// <summary>
        /// Upper bound for directory plus name with extension, enforced by CheckMaxLength.
        /// </summary>
        int maxFilePathLength = 248;
        public int MaxFilePathLength { get { return maxFilePathLength; } set { maxFilePathLength = value; } }


        /// <summary>
        /// Order matters: child controls are created first, then the context and services are
        /// stored, and only then is the side bar built and the events wired.
        /// </summary>
        public OpenDialogControl(IContext appContext, string startUpDirectory, BrowseModes browseMode, bool bSaveMode, bool showProjectButton, bool showHistoryButton)
        {
            saveMode = bSaveMode;
            this.showProjectButton = showProjectButton;
            this.showHistoryButton = showHistoryButton;

            // Assigned through the type, so the value is shared by every FileBrowseControl; it is
            // set before InitializeComponent creates the browser.
            FileBrowseControl.startUpDirectory = startUpDirectory;
            resourceManager = new ResourceManager(typeof(Win32FileInfo));

            // Creates the child controls; every step below relies on them existing.
            InitializeComponent();

            this.appContext = appContext;
            fileBrowseControl1.AppContext = appContext;
            // Must come before InitSideBar, which checks customizationService to decide on the
            // history entry.
            customizationService = appContext.GetService(typeof(ICustomizationService)) as ICustomizationService;

            InitSideBar();
            fileTypeComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            fileTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            fileNameComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;

            //set SelectedThreeView over TableView otherwise ControlMode deactivated
            fileBrowseControl1.BringToFront();

            fileNameComboBox.AutoCompleteFlag = (AutoCompleteFlags)AutoCompleteFlags.SHACF_FILESYS_ONLY;

            // subscribe 
            FileSelectionChangedHandler fileSelectionChanged = new FileSelectionChangedHandler(fileSelectionChangedEventHandler);
            // Browser selection changes update the name box and the OK button.
            fileBrowseControl1.SelectedFileChanged += fileSelectionChanged;

            BrowseModeChangedEventHandler onBrowseModeChanged = new BrowseModeChangedEventHandler(onBrowseModeChangedEventHandler);
            // Mode changes made inside the browser re-highlight the matching side bar link.
            fileBrowseControl1.BrowseModeChanged += onBrowseModeChanged;

            // Setting the mode and then highlighting its link keeps the side bar in step with the
            // starting mode; SetCurrentLink leaves the bar unchanged if no link was registered for
            // that mode, for example History when the history button is hidden.
            BrowseMode = browseMode;
            SetCurrentLink(browseMode);

            if ((initialDirectory != null) && (Directory.Exists(initialDirectory)))
            {
                fileBrowseControl1.SetStartDirectory(initialDirectory);
            }

            // Attached after InitializeComponent's newFilterSelectedEventHandler, so it runs
            // second and subscribers already see the browser's updated AllowedExtensions.
            fileTypeComboBox.SelectedValueChanged += new EventHandler(InvokeFileFilterSelectionChanged);
            ParentChanged += new EventHandler(OnParentChangedEventHandler);
            // Kept in a field so OnParentChangedEventHandler can attach it to the current form and
            // detach it from the previous one.
            onParentClosingEventHandler = new CancelEventHandler(OnParentClosingEventHandler);
        }


        /// <summary>
        /// Does nothing without a context; otherwise builds one side bar group and adds the entries
        /// in a fixed order, so the first link registered per mode is predictable.
        /// </summary>
        private void InitSideBar()
        {
            if (appContext != null)
            {
                // Layout is suspended while items are built and resumed after the try block, so it
                // is resumed even when a resource lookup throws.
                SuspendLayout();
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                try
                {
                    System.Resources.ResourceManager res =
                        new System.Resources.ResourceManager(typeof(OpenDialogControl));
                    // init SideBar
                    DevExpress.SideBar.Objects.Group sideBarGroup1 = new DevExpress.SideBar.Objects.Group();
                    //Don't change size & place in gropup.
                    sideBarGroup1.SimpleStyle = false;
                    // The single group that AddSideBarIconInternal later reaches as Groups[0].
                    this.openModeSideBar.Groups.Add(sideBarGroup1);
                    this.openModeSideBar.LargeImageList = sideBarImageList;
                    this.openModeSideBar.SmallImageList = sideBarImageList;
                    this.openModeSideBar.HideGroupCaption = true;
                    System.Drawing.Icon systemIcon = null;
                    string identifierText = string.Empty;

                    if (customizationService != null)
                    {
                        // History needs both the customization service and showHistoryButton.
                        if (this.showHistoryButton)
                        {
                            string windowsSystemIconFileName;
                            // The shell's own folder icon is preferred; the embedded icon is the
                            // fallback when the shell returns none, and the same pattern repeats
                            // for each shortcut below.
                            systemIcon = FileSystemImageList.GetSpecialFolderIcon(FileSystemImageList.CSIDL.CSIDL_HISTORY, false, false, out windowsSystemIconFileName);
                            if (systemIcon == null)
                            {
                                systemIcon = res.GetObject("history.ico") as System.Drawing.Icon;
                            }
                            identifierText = resourceManager.GetString("HistoryFolder.Caption");
                            // History is added first, so it becomes the first link and the
                            // modeLinkCash entry for BrowseModes.History.
                            AddSideBarIconInternal(systemIcon, identifierText, "", histroyString, BrowseModes.History, false, false);
                            systemIcon.Dispose();
                        }
                    }
                    if (showProjectButton)
                    {
                        systemIcon = res.GetObject("standalone.ico") as System.Drawing.Icon;
                        identifierText = resourceManager.GetString("NativeFolder.Caption");
                        // Registered under StandAlone before the folder shortcuts, so this link,
                        // when shown, is the one SetCurrentLink highlights for StandAlone; without
                        // it the My Documents link takes that role because AddToModeLinkCash keeps
                        // the first link per mode.
                        AddSideBarIconInternal(systemIcon, identifierText, "", standAloneString, BrowseModes.StandAlone, false, false);
                        systemIcon.Dispose();
                    }
                    string folderLocationString;
                    systemIcon = null;
                    systemIcon = FileSystemImageList.GetSpecialFolderIcon(FileSystemImageList.CSIDL.CSIDL_PERSONAL, false, false, out folderLocationString); //use systemIcon
                    if (systemIcon == null)
                    {
                        systemIcon = res.GetObject("mydocuments.ico") as System.Drawing.Icon;
                    }
                    identifierText = resourceManager.GetString("myDocuments.Text");
                    // The remaining shortcuts are always added and all map to StandAlone; their
                    // identifiers, not the mode, decide which folder linkChangedEventHandler
                    // opens.
                    AddSideBarIconInternal(systemIcon, identifierText, "", myDocumentsIdent, BrowseModes.StandAlone, false, false);
                    systemIcon.Dispose();

                    systemIcon = null;
                    systemIcon = FileSystemImageList.GetSpecialFolderIcon(FileSystemImageList.CSIDL.CSIDL_DESKTOP, false, false, out folderLocationString); //use systemIcon 
                    if (systemIcon == null)
                    {
                        systemIcon = res.GetObject("desktop.ico") as System.Drawing.Icon;
                    }
                    identifierText = resourceManager.GetString("Desktop.Text");
                    AddSideBarIconInternal(systemIcon, identifierText, "", DesktopIdent, BrowseModes.StandAlone, false, false);
                    systemIcon.Dispose();

                    systemIcon = null;
                    systemIcon = FileSystemImageList.GetSpecialFolderIcon(FileSystemImageList.CSIDL.CSIDL_DRIVES, false, false, out folderLocationString); //use systemIcon 
                    if (systemIcon == null)
                    {
                        systemIcon = res.GetObject("mycomputer.ico") as System.Drawing.Icon;
                    }
                    identifierText = resourceManager.GetString("myComputer.Text");
                    AddSideBarIconInternal(systemIcon, identifierText, "", myComputerIdent, BrowseModes.StandAlone, false, false);
                    systemIcon.Dispose();

                    systemIcon = null;
                    systemIcon = FileSystemImageList.GetSpecialFolderIcon(FileSystemImageList.CSIDL.CSIDL_NETWORK, false, false, out folderLocationString); //use systemIcon
                    if (systemIcon == null)
                    {
                        systemIcon = res.GetObject("networkplaces.ico") as System.Drawing.Icon;
                    }
                    identifierText = resourceManager.GetString("myNetwork.Text");
                    AddSideBarIconInternal(systemIcon, identifierText, "", myNetworkIdent, BrowseModes.StandAlone, false, false);
                    systemIcon.Dispose();
                }
                catch (Exception exc)
                {
                    // Any failure stops the remaining entries; the exception goes to
                    // ProjectError.CheckRethrowGlobalExceptions and is then written to the trace
                    // channel.
                    ProjectError.CheckRethrowGlobalExceptions(exc);
                    ErrorService.AddMessage(this, OutputChannels.TraceChannel, exc);
                }
                ResumeLayout(true);
            }
        }
        #endregion



        #region dispose & init

        /// <summary>
        /// Detaches the browser events before releasing the image list and the component container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // unsubscribe from event
                FileSelectionChangedHandler fileSelectionChanged = new FileSelectionChangedHandler(fileSelectionChangedEventHandler);
                // A new delegate for the same method and target compares equal to the subscribed
                // one, so these removals detach the handlers attached in the constructor.
                fileBrowseControl1.SelectedFileChanged -= fileSelectionChanged;
                BrowseModeChangedEventHandler onBrowseModeChanged = new BrowseModeChangedEventHandler(onBrowseModeChangedEventHandler);
                fileBrowseControl1.BrowseModeChanged -= onBrowseModeChanged;

                //Erst alle controls mittels Dispose freigeben, dann
                //das Formular selber. Sonst wird die Memory nicht frei.

                if (sideBarImageList != null)
                {
                    sideBarImageList.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls with layout values loaded from this type's resources, hands
        /// fileComboBox to the FileBrowseControl constructor, and wires the name box key, text and
        /// selection events, the type list's filter handler and the side bar's StuckLinkChanged
        /// event, so those handlers are live as soon as construction finishes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OpenDialogControl));

            this.fileComboBox = new FileComboBox();
            this.fileBrowseControl1 = new FileBrowseControl(this.fileComboBox);

            this.filePanel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel();
            this.fileOfTypeLabel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.fileNameLabel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.fileTypeComboBox = new System.Windows.Forms.ComboBox();
            this.fileTypeComboBox.Name = "fileTypeComboBox";
            this.fileNameComboBox = new FileAutoCompleteCombobox();
            this.fileNameComboBox.Name = "fileNameComboBox";
            this.openModeSideBar = new DevExpress.SideBar.SideBarCtl();
            this.openModeSideBar.Name = "openModeSideBar";
            this.sideBarImageList = new System.Windows.Forms.ImageList(this.components);
            fileModePanel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel();
            this.filePanel.SuspendLayout();
            this.fileModePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // fileComboBox
            // 
            this.fileComboBox.BackColor = System.Drawing.SystemColors.Control;
            this.fileComboBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.fileComboBox.DockPadding.All = 1;
            this.fileComboBox.Name = "fileComboBox";
            this.fileComboBox.Size = new System.Drawing.Size(488, 32);
            this.fileComboBox.TabIndex = 0;
            // 
            // fileBrowseControl1
            // 
            this.fileBrowseControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("fileBrowseControl1.Anchor")));
            this.fileBrowseControl1.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("fileBrowseControl1.AutoScrollMargin")));
            this.fileBrowseControl1.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("fileBrowseControl1.AutoScrollMinSize")));
            this.fileBrowseControl1.BrowseMode = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls.BrowseModes.StandAlone;
            this.fileBrowseControl1.DecorationType = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorType.Outside;
            this.fileBrowseControl1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("fileBrowseControl1.Dock")));
            this.fileBrowseControl1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("fileBrowseControl1.ImeMode")));
            this.fileBrowseControl1.Location = ((System.Drawing.Point)(resources.GetObject("fileBrowseControl1.Location")));
            this.fileBrowseControl1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("fileBrowseControl1.RightToLeft")));
            this.fileBrowseControl1.Size = ((System.Drawing.Size)(resources.GetObject("fileBrowseControl1.Size")));
            // 
            // filePanel
            // 
            this.filePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("filePanel.Anchor")));
            this.filePanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("filePanel.AutoScrollMargin")));
            this.filePanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("filePanel.AutoScrollMinSize")));
            this.filePanel.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.filePanel.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.fileOfTypeLabel,
						this.fileNameLabel,
						this.fileTypeComboBox,
						this.fileNameComboBox});
            this.filePanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("filePanel.Dock")));
            this.filePanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("filePanel.ImeMode")));
            this.filePanel.Location = ((System.Drawing.Point)(resources.GetObject("filePanel.Location")));
            this.filePanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("filePanel.RightToLeft")));
            this.filePanel.Size = ((System.Drawing.Size)(resources.GetObject("filePanel.Size")));
            // 
            // fileOfTypeLabel
            // 
            this.fileOfTypeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("fileOfTypeLabel.Anchor")));
            this.fileOfTypeLabel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("fileOfTypeLabel.AutoScrollMargin")));
            this.fileOfTypeLabel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("fileOfTypeLabel.AutoScrollMinSize")));
            this.fileOfTypeLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("fileOfTypeLabel.Dock")));
            this.fileOfTypeLabel.Font = ((System.Drawing.Font)(resources.GetObject("fileOfTypeLabel.Font")));
            this.fileOfTypeLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fileOfTypeLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("fileOfTypeLabel.ImeMode")));
            this.fileOfTypeLabel.Location = ((System.Drawing.Point)(resources.GetObject("fileOfTypeLabel.Location")));
            this.fileOfTypeLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("fileOfTypeLabel.RightToLeft")));
            this.fileOfTypeLabel.Size = ((System.Drawing.Size)(resources.GetObject("fileOfTypeLabel.Size")));
            this.fileOfTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.fileOfTypeLabel.Text = ((string)(resources.GetObject("fileOfTypeLabel.Text")));
            // 
            // fileNameLabel
            // 
            this.fileNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("fileNameLabel.Anchor")));
            this.fileNameLabel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("fileNameLabel.AutoScrollMargin")));
            this.fileNameLabel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("fileNameLabel.AutoScrollMinSize")));
            this.fileNameLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("fileNameLabel.Dock")));
            this.fileNameLabel.Font = ((System.Drawing.Font)(resources.GetObject("fileNameLabel.Font")));
            this.fileNameLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fileNameLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("fileNameLabel.ImeMode")));
            this.fileNameLabel.Location = ((System.Drawing.Point)(resources.GetObject("fileNameLabel.Location")));
            this.fileNameLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("fileNameLabel.RightToLeft")));
            this.fileNameLabel.Size = ((System.Drawing.Size)(resources.GetObject("fileNameLabel.Size")));
            this.fileNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.fileNameLabel.Text = ((string)(resources.GetObject("fileNameLabel.Text")));
            // 
            // fileTypeComboBox
            // 
            this.fileTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("fileTypeComboBox.Anchor")));
            this.fileTypeComboBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("fileTypeComboBox.Dock")));
            this.fileTypeComboBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("fileTypeComboBox.ImeMode")));
            this.fileTypeComboBox.Location = ((System.Drawing.Point)(resources.GetObject("fileTypeComboBox.Location")));
            this.fileTypeComboBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("fileTypeComboBox.RightToLeft")));
            this.fileTypeComboBox.Size = ((System.Drawing.Size)(resources.GetObject("fileTypeComboBox.Size")));
            this.fileTypeComboBox.SelectedValueChanged += new System.EventHandler(this.newFilterSelectedEventHandler);
            // 
            // fileNameComboBox
            // 
            this.fileNameComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("fileNameComboBox.Anchor")));
            this.fileNameComboBox.AutoCompleteFlag = (AutoCompleteFlags)(((int)(AutoCompleteFlags.SHACF_FILESYS_ONLY)));
            this.fileNameComboBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("fileNameComboBox.Dock")));
            this.fileNameComboBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("fileNameComboBox.ImeMode")));
            this.fileNameComboBox.Location = ((System.Drawing.Point)(resources.GetObject("fileNameComboBox.Location")));
            this.fileNameComboBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("fileNameComboBox.RightToLeft")));
            this.fileNameComboBox.Size = ((System.Drawing.Size)(resources.GetObject("fileNameComboBox.Size")));
            this.fileNameComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.fileNameKeyDown);
            this.fileNameComboBox.SelectionChangeCommitted += new System.EventHandler(this.selectedFileNameChanged);
            this.fileNameComboBox.TextChanged += new System.EventHandler(this.fileNameTextChanged);
            this.fileNameComboBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.fileNameKeyUp);

            // 
            // openModeSideBar
            // 
            this.openModeSideBar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("openModeSideBar.Anchor")));
            this.openModeSideBar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("openModeSideBar.Dock")));
            this.openModeSideBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("openModeSideBar.ImeMode")));
            this.openModeSideBar.Location = ((System.Drawing.Point)(resources.GetObject("openModeSideBar.Location")));
            this.openModeSideBar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("openModeSideBar.RightToLeft")));
            this.openModeSideBar.Size = ((System.Drawing.Size)(resources.GetObject("openModeSideBar.Size")));
            this.openModeSideBar.StuckLinkChanged += new DevExpress.SideBar.SideBarLinkEventHandler(this.linkChangedEventHandler);

            // 
            // sideBarImageList
            // 
            this.sideBarImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.sideBarImageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("sideBarImageList.ImageSize")));
            this.sideBarImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // fileModePanel
            // 
            this.fileModePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("fileModePanel.Anchor")));
            this.fileModePanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("fileModePanel.AutoScrollMargin")));
            this.fileModePanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("fileModePanel.AutoScrollMinSize")));
            this.fileModePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.fileModePanel.BorderStyleFlat = System.Windows.Forms.BorderStyle.Fixed3D;
            this.fileModePanel.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.openModeSideBar});
            this.fileModePanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("fileModePanel.Dock")));
            this.fileModePanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("fileModePanel.ImeMode")));
            this.fileModePanel.Location = ((System.Drawing.Point)(resources.GetObject("fileModePanel.Location")));

            this.fileModePanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("fileModePanel.RightToLeft")));
            this.fileModePanel.Size = ((System.Drawing.Size)(resources.GetObject("fileModePanel.Size")));

            // 
            // OpenDialogControl
            // 
            this.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("$this.Anchor")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.Controls.AddRange(new System.Windows.Forms.Control[] {this.fileBrowseControl1,
																		  this.filePanel,
						this.fileModePanel,
						this.fileComboBox});
            this.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("$this.Dock")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));

            this.filePanel.ResumeLayout(false);
            this.fileModePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion



        #region event handling
        /// <summary>
        /// Eventhandler for the file Change event of fileBrowseControl. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fileSelectionChangedEventHandler(object sender, FileSelectionChangedEventArgs e)
        {
            // Null event data is ignored.
            if (e != null)
            {
                ChangeFileSelection(e.FilePath);
            }
        }

        /// <summary>
        /// Translates a browser selection into the name box text and the OK button state, depending
        /// on whether the path is an existing file and on the mode.
        /// </summary>
        private void ChangeFileSelection(string filePath)
        {
            this.projectFileInfo = fileBrowseControl1.ProjectFileInfo;
            // An existing file puts only its name in the box; SelectedFile later recombines it
            // with the browser's current directory.
            if (File.Exists(filePath))
            {
                fileNameComboBox.Text = Path.GetFileName(filePath);
                DialogHelper.EnableButton(this, DialogButtons.OK);
                return;
            }

            // In save mode a typed name that does not end in a separator keeps OK enabled even
            // when the browser selection is a folder or nothing; a name like "backup\" does not
            // count.
            if (saveMode && fileNameComboBox.Text.Length > 0)
            {
                String fileNameFromComboBox = fileNameComboBox.Text;
                if (!fileNameFromComboBox.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    DialogHelper.EnableButton(this, DialogButtons.OK);
                    return;
                }
            }

            // Open mode disables OK for anything that is not an existing file; save mode with an
            // empty name or trailing separator leaves the button as it was.
            if (!saveMode)
            {
                DialogHelper.DisableButton(this, DialogButtons.OK);
            }
        }

        /// <summary>
        /// Eventhandler for the BroseModeChanged event of fileBrowseControl 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onBrowseModeChangedEventHandler(object sender, BrowseModeChangedEventArgs e)
        {
            if (e != null)
            {
                SetCurrentLink(e.BrowseMode);
            }
        }

        private void SetCurrentLink(BrowseModes browseMode)
        {
            try
            {
                if (this.openModeSideBar != null && this.modeLinkCash != null)
                {
                    DevExpress.SideBar.Objects.Link linkToActivate = this.modeLinkCash[browseMode] as DevExpress.SideBar.Objects.Link;
                    // Modes without a registered link, such as NoMode or a hidden History entry,
                    // leave the side bar unchanged.
                    if (linkToActivate != null)
                    {
                        this.openModeSideBar.PressedLink = linkToActivate;
                        this.openModeSideBar.ActiveLink = linkToActivate;
                        this.openModeSideBar.StuckLink = linkToActivate;
                        this.openModeSideBar.Refresh();
                    }
                }
            }
            catch (System.Exception exc)
            {
                ProjectError.CheckRethrowGlobalExceptions(exc);
                ErrorService.AddMessage(this, OutputChannels.TraceChannel, exc);
            }
        }



        private void InvokeFileFilterSelectionChanged(object sender, System.EventArgs e)
        {
            if (this.FileFilterSelectionChanged != null)
            {
                FileFilterSelectionChanged(this, e);
            }
        }


        /// <summary>
        /// Runs on both showing and hiding; in open mode OK is disabled whenever the browser has no
        /// selected file path, so the dialog does not start with OK available for nothing.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!this.saveMode)
            {
                if ((null == fileBrowseControl1.SelectedFileInfo) || (null == fileBrowseControl1.SelectedFileInfo.FilePath)
                    || (string.Empty == fileBrowseControl1.SelectedFileInfo.FilePath) || ("" == fileBrowseControl1.SelectedFileInfo.FilePath))
                {
                    DialogHelper.DisableButton(this, DialogButtons.OK);
                }
            }
        }

        /// <summary>
        /// Keeps only the first link per mode; later links for the same mode, such as the folder
        /// shortcuts and caller-added entries under StandAlone, are not stored.
        /// </summary>
        private void AddToModeLinkCash(BrowseModes browseMode, DevExpress.SideBar.Objects.Link link)
        {
            if (this.modeLinkCash != null)
            {
                if (!this.modeLinkCash.Contains(browseMode))
                {
                    this.modeLinkCash.Add(browseMode, link);
                }
            }
        }
        #endregion

        #region properties & methods

        /// <summary>
        /// History mode returns the browser's selected entry as it is, or an empty string without
        /// one; every other mode builds the path from the browser's current directory and the name
        /// box through BuildSelectedFilePath, whose return code is not used here.
        /// </summary>
        public string SelectedFile
        {
            get
            {
                string selectedFile = string.Empty;

                if (fileBrowseControl1.BrowseMode == Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls.BrowseModes.History)
                {
                    if (fileBrowseControl1.SelectedFileInfo != null)
                        selectedFile = fileBrowseControl1.SelectedFileInfo.FilePath;
                }
                else
                {
                    BuildSelectedFilePath(ref selectedFile);
                }

                return selectedFile;
            }
        }


        /// <summary>
        /// Reflects the browser's value as of the last selection change, not a fresh read.
        /// </summary>
        public IProjectFileInfo ProjectFileInfo
        {
            get
            {
                return this.projectFileInfo;
            }
        }

        private string fileFilter = string.Empty;
        private string fileName = string.Empty;
        private string initialDirectory = string.Empty;
        /// <summary>
        /// The setter also writes the name box, which raises TextChanged and so enables OK; the
        /// getter returns the stored initial value, not what the user has typed since.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                fileNameComboBox.Text = value;
            }
        }

        /// <summary>
        /// Check whether the current file name is equal to initially set file name
        /// </summary>
        /// <returns>Return true if equal, otherwise false</returns>
        public bool IsCurrentFileNameEqualToInitName
        {
            // Compares case-insensitively, so "Report.PDF" in the box matches an initial
            // "report.pdf".
            get
            {
                if (0 != String.Compare(fileNameComboBox.Text, fileName, true))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// The setter navigates the browser right away; the getter returns the stored value even
        /// after the user has moved elsewhere.
        /// </summary>
        public string InitialDirectory
        {
            set
            {
                initialDirectory = value;
                fileBrowseControl1.SetStartDirectory(initialDirectory);
            }
            get
            {
                return initialDirectory;
            }
        }


        /// <summary>
        /// fileFilter have to consits of pair with FilterName and FilterTypes
        /// FilterName represents shown text in fileTypeComboBox 
        /// FilterType represents effective control over browsing files
        /// e.g.Documents( pdf)|*.pdf|All files (*.*) |*.*
        /// with these string, only pdf documents will be shown
        /// With default string string.Empty , all files will be shown
        /// 
        /// </summary>
        public string FileFilter
        {
            // Each assignment parses the string through ExtractFileFilter, which appends entries
            // to the type list and applies the first one to the browser.
            set
            {
                fileFilter = value;
                ExtractFileFilter();
            }
            get
            {
                return fileFilter;
            }
        }
        /// <summary>
        /// If File name is used for Backup,the outPutbox for file name will be empty
        /// we have to do od something other than GetFileName from SelectedFile
        ///  For example, 
        ///  Project/ with Project, there should be a name for BackUp
        ///  Project/                                  Project with Project--> error
        /// Because file name in outputbox is empty, we should set it explicit
        /// </summary>
        public bool IsFileNameEmpty
        {
            // True when the name box is missing or holds no text, even if the browser has a folder
            // selected.
            get
            {
                if (fileNameComboBox != null && fileNameComboBox.Text != null
                    && fileNameComboBox.Text.Length > 0)
                    return false;
                return true;

            }
        }

        /// <summary>
        /// Setting the index raises SelectedValueChanged, so the browser's extensions and
        /// FileFilterSelectionChanged follow; -1 from the getter means no selection.
        /// </summary>
        public int SelectedFileFilterIndex
        {
            set
            {
                if (fileTypeComboBox != null)
                    fileTypeComboBox.SelectedIndex = value;
            }
            get
            {
                if (fileTypeComboBox != null)
                    return fileTypeComboBox.SelectedIndex;
                return -1;
            }
        }

        /// <summary>
        /// The setter forwards to the browser.
        /// </summary>
        public BrowseModes BrowseMode
        {
            set
            {
                if (fileBrowseControl1 != null)
                {
                    fileBrowseControl1.BrowseMode = value;
                }
            }
            // When the selected entry asks for a mode other than NoMode that differs from the
            // browser's current one, that requested mode is reported, so callers see the mode the
            // selection would switch to; otherwise the browser's mode, and StandAlone without a
            // browser.
            get
            {
                BrowseModes browsemode = BrowseModes.StandAlone;
                if (fileBrowseControl1 != null)
                {
                    // Wenn jetzt ein Projekt geöffnet wurde, soll natürlich der BrowseMode umschalten
                    //
                    Win32FileInfo winInfo = fileBrowseControl1.SelectedFileInfo;
                    if (winInfo != null && (winInfo.BroseModeToActviate != BrowseModes.NoMode) && winInfo.BroseModeToActviate != fileBrowseControl1.BrowseMode)
                    {
                        browsemode = winInfo.BroseModeToActviate;
                    }
                    else
                    {
                        browsemode = fileBrowseControl1.BrowseMode;
                    }
                }
                return browsemode;
            }

        }

        /// <summary>
        /// Adds a caller-defined place at the top of the side bar that opens pathDef when clicked.
        /// The identifier is the image count followed by the display name, e.g. with 5 images and
        /// "Backup" it is "5Backup"; registering it in identifierHash lets the default case of
        /// linkChangedEventHandler find pathDef. Returns false after logging if anything throws.
        /// </summary>
        public bool AddSideBarIcon(System.Drawing.Icon icon, string displayName, string pathDef)
        {
            try
            {
                UtahWin32.FrameworkBugFix.UpdateIconSize(icon);

                string identifier = sideBarImageList.Images.Count + displayName;

                AddSideBarIconInternal(icon, displayName, pathDef, identifier, BrowseModes.StandAlone, true, true);
            }
            catch (System.Exception e)
            {
                ProjectError.CheckRethrowGlobalExceptions(e);
                ErrorService.AddMessageToLogFile(this, e);
                return false;
            }
            return true;
        }
        /// <summary>
        /// The image index is the list count before the add, so it points at the image just
        /// appended; the item goes into both the first group's links and the side bar's item list,
        /// at the front or the end depending on insertAtFirstPosition.
        /// </summary>
        private void AddSideBarIconInternal(System.Drawing.Icon icon, string displayName, string pathDef, string identifier, BrowseModes browseMode, bool addIdentifierHash, bool insertAtFirstPosition)
        { //didn't use for addressing (path,idx) ,just simple idx counter, 
            int idx = sideBarImageList.Images.Count;
            sideBarImageList.Images.Add(icon);
            DevExpress.SideBar.Objects.Item buttonItem = new DevExpress.SideBar.Objects.Item();
            buttonItem.Caption = displayName;
            buttonItem.LargeImageIndex = idx;
            buttonItem.SmallImageIndex = idx;
            {//applying for putting history at first position
                buttonItem.Idenitfier = identifier;
            }
            DevExpress.SideBar.Objects.Group group = openModeSideBar.Groups[0];
            DevExpress.SideBar.Objects.Link link;
            if (insertAtFirstPosition)
            {
                link = group.Links.Insert(0, buttonItem);
                this.openModeSideBar.Items.Insert(0, buttonItem);
            }
            else
            {
                link = group.Links.Add(buttonItem);
                this.openModeSideBar.Items.Add(buttonItem);
            }
            this.AddToModeLinkCash(browseMode, link);

            //Applied identifierHash for restoring right idx from custom directory (not the stupid, error-prone idx counter.)
            if (addIdentifierHash)
            {
                if (this.identifierHash == null)
                {
                    this.identifierHash = new System.Collections.Hashtable();
                }
                // Hashtable.Add throws on an identifier that is already present; for caller-added
                // entries AddSideBarIcon catches that and returns false.
                this.identifierHash.Add(identifier, pathDef);
            }
        }

        /// <summary>
        /// Moves the Closing subscription from the previous form to the current one, so a
        /// reparented control does not leave the old form subscribed.
        /// </summary>
        private void OnParentChangedEventHandler(object sender, EventArgs e)
        {
            Form currentParent = this.ParentForm;
            if (lastParent != null)
                lastParent.Closing -= onParentClosingEventHandler;
            if (null != currentParent)
                currentParent.Closing += onParentClosingEventHandler;
            lastParent = currentParent;
        }

        /// <summary>
        /// Only an OK close is validated; a failed Check sets Cancel, leaving the dialog open with
        /// the warning Check has shown, while other results close without validation.
        /// </summary>
        private void OnParentClosingEventHandler(object sender, CancelEventArgs e)
        {
            if (null != this.ParentForm && DialogResult.OK == this.ParentForm.DialogResult)
            {
                e.Cancel = !Check();
            }
        }

        /// <summary>
        /// Splits the filter on '|' into name and pattern pairs and each pattern on ';'. A pattern
        /// contributes '.' plus the text after its dot only when it has exactly one dot: "Documents
        /// (*.pdf)|*.pdf;*.lnk" gives an entry shown as "Documents (*.pdf)" with ".pdf" and ".lnk",
        /// "*.*" gives ".*", and "*.tar.gz" gives nothing. Pairs with an empty half are skipped.
        /// </summary>
        private void ExtractFileFilter()
        {
            if (fileFilter != null && fileFilter != string.Empty && "" != fileFilter)
            {
                String[] filterArray = fileFilter.Split('|');
                //FilterName and FilterTypes will appear in pair 
                //with FilterName as more readable part and Filter type as real technical part
                // e.g. "Documents (*.pdf)|*.pdf" will allow to open pdf documents in projects

                for (int i = 0; i < filterArray.GetLength(0); i += 2)
                {
                    if ("" != filterArray[i] && "" != filterArray[i + 1])
                    {
                        ExtensionInfo info = new ExtensionInfo(filterArray[i]);
                        String[] allTypes = filterArray[i + 1].Split(';');

                        for (int j = 0; j < allTypes.GetLength(0); j++)
                        {
                            String[] type = allTypes[j].Split('.');
                            if ((type.GetLength(0) == 2) && "" != type[1])
                            {
                                info.FilterTypes.Add('.' + type[1]);		//e.g. ".pdf" + ".lnk"
                            }
                        }
                        fileTypeComboBox.Items.Add(info);
                        // Only the pair at position 0 is preselected and applied to the browser;
                        // if that pair was skipped, no entry is selected until the user picks one.
                        if (i == 0)
                        {
                            fileTypeComboBox.SelectedItem = info;
                            fileBrowseControl1.AllowedExtensions = info.FilterTypes;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the browser's listing in step with the chosen type; items that are not
        /// ExtensionInfo are ignored.
        /// </summary>
        private void newFilterSelectedEventHandler(object sender, System.EventArgs e)
        {
            ExtensionInfo info = fileTypeComboBox.SelectedItem as ExtensionInfo;
            if (info != null)
            {
                fileBrowseControl1.AllowedExtensions = info.FilterTypes;
            }
        }

        /// <summary>
        /// Dispatches a side bar click on the clicked item's identifier; events that carry no link
        /// or item do nothing.
        /// </summary>
        private void linkChangedEventHandler(object sender, SideBarLinkEvent e)
        {
            if (e.Link != null && e.Link.Item != null)
            {
                string idString = (string)e.Link.Item.Idenitfier;
                switch (idString)
                {
                    case histroyString:
                        {
                            fileBrowseControl1.BrowseMode = BrowseModes.History;
                            break;
                        }
                    case standAloneString:
                        {
                            fileBrowseControl1.BrowseMode = BrowseModes.StandAlone;
                            // The stand-alone entry reopens the folder last stored under
                            // openLastFolderKey and falls back to the personal folder when none is
                            // stored.
                            string lastDirectory = GetLastDirectory();
                            if (!string.IsNullOrWhiteSpace(lastDirectory))
                            {
                                fileBrowseControl1.SetDirectoryPath(lastDirectory);
                            }
                            else
                            {
                                fileBrowseControl1.SetSpecialFolder(ShellSpecialFolderConstants.ssfPERSONAL);
                            }

                            break;
                        }
                    case myDocumentsIdent:
                        {
                            fileBrowseControl1.BrowseMode = BrowseModes.StandAlone;
                            fileBrowseControl1.SetSpecialFolder(ShellSpecialFolderConstants.ssfPERSONAL);
                            break;
                        }
                    case DesktopIdent:
                        {
                            fileBrowseControl1.BrowseMode = BrowseModes.StandAlone;
                            fileBrowseControl1.SetSpecialFolder(ShellSpecialFolderConstants.ssfDESKTOP);
                            break;
                        }
                    case myComputerIdent:
                        {
                            fileBrowseControl1.BrowseMode = BrowseModes.StandAlone;
                            fileBrowseControl1.SetSpecialFolder(ShellSpecialFolderConstants.ssfDRIVES);
                            break;
                        }
                    case myNetworkIdent:
                        {
                            fileBrowseControl1.BrowseMode = BrowseModes.StandAlone;
                            fileBrowseControl1.SetSpecialFolder(ShellSpecialFolderConstants.ssfNETWORK);
                            break;
                        }
                    default:
                        {
                            fileBrowseControl1.BrowseMode = BrowseModes.StandAlone;
                            // Caller-added entries: identifierHash maps the clicked item's
                            // identifier to the path given to AddSideBarIcon, and the browser
                            // starts there; without a match only the mode changes.
                            fileTypeComboBox.Enabled = true; //remain default enabled option
                            if (this.identifierHash != null)
                            { //Improved Backup/Save As.. using proper idx for unique custom directory (not the stupid, error-prone idx counter)
                                string pathDef = this.identifierHash[e.Link.Item.Idenitfier] as string;
                                if (pathDef != null)
                                {
                                    fileBrowseControl1.SetStartDirectory(pathDef);
                                }
                            }
                            break;
                        }
                }
                this.openModeSideBar.StuckLink = null; //#908698. Control is focused after selecting history item but the link is still highlighted.
            }
        }

        /// <summary>
        /// A committed drop-down choice and any text change both route through onFileNameChanged.
        /// </summary>
        private void selectedFileNameChanged(object sender, System.EventArgs e)
        {
            onFileNameChanged();
        }

        private void fileNameTextChanged(object sender, EventArgs e)
        {
            onFileNameChanged();
        }

        /// <summary>
        /// In save mode, file path & directory path are both needed
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        protected int BuildSelectedFilePath(ref string filePath)
        {
            // Returns 2 when the combined path is an existing file, 1 when it is an existing
            // directory and 0 otherwise, including when Path.Combine rejects the name; filePath
            // holds the combined path unless the combine throws.
            int retVal = 0;
            filePath = "";
            // Environment variables are expanded first, so "%TEMP%\a.txt" becomes an absolute path
            // that Path.Combine returns unchanged, ignoring the browser's folder.
            string inlineFileName = System.Environment.ExpandEnvironmentVariables(fileNameComboBox.Text);       //#698672 OK Button gets activated by opening new .hmi files 

            try
            {
                //remove end '\' and '//'
                string directory = fileBrowseControl1.CurrentDirectory;
                if (0 < directory.Length)
                {
                    if (directory.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        directory = directory.Remove(directory.Length - 1, 1);
                    }
                }
                // A leading separator would make the name rooted and Path.Combine would drop the
                // current directory; with it removed, "\a.txt" in "C:\data" becomes
                // "C:\data\a.txt".
                if (inlineFileName != null && inlineFileName.Length > 0 && inlineFileName[0] == Path.DirectorySeparatorChar)
                {
                    inlineFileName = inlineFileName.Remove(0, 1);
                }
                try
                {
                    filePath = System.IO.Path.Combine(fileBrowseControl1.CurrentDirectory, inlineFileName);
                    if (System.IO.File.Exists(filePath))
                    {
                        retVal = 2;
                    }
                    else if (System.IO.Directory.Exists(filePath))
                    {
                        retVal = 1; //only directory will be auto-navigated
                    }
                }
                catch (System.ArgumentException)
                {
                    retVal = 0;
                }
            }
            catch (System.Exception exc)
            {
                ProjectError.CheckRethrowGlobalExceptions(exc);
                ErrorService.AddMessage(this, OutputChannels.TraceChannel, exc);
                retVal = 0;
            }
            return retVal;
        }

        /// <summary>
        /// Any edit enables OK in either mode; whether the name is acceptable is decided later by
        /// Check when the dialog closes with OK.
        /// </summary>
        private void onFileNameChanged()
        {
            DialogHelper.EnableButton(this, DialogButtons.OK);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This function is an event handler, refactor function doesn't appear to make any sense most likely would break the code")]
        private void fileNameKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Remembers the text as it was before Backspace takes effect, so the key-up side can
            // tell whether the box was already empty.
            if (e.KeyCode == System.Windows.Forms.Keys.Back && !e.Alt && !e.Shift && !e.Control && fileBrowseControl1 != null)
            {
                if (fileNameComboBox.Text == "" || fileNameComboBox.Text == string.Empty || fileNameComboBox.Text == null)
                {
                    keyDownfileName = string.Empty;
                }
                else
                {
                    keyDownfileName = fileNameComboBox.Text;
                }
            }
            // Marks that a key went down in the name box; fileNameKeyUp acts only on key-ups that
            // follow such a key-down.
            if (e != null) //detect 'Key Up' in fileName
                keyDown = true;
        }

        private void fileNameKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e != null)
            {
                if (keyDown)
                {
                    if (this.saveMode)
                        SaveModeKeyUp(e);
                    else
                        OpenModeKeyUp(e);
                }
                // Reset after every key-up so a later key-up without its own key-down here is
                // ignored.
                keyDown = false;
            }
        }

        /// <summary>
        /// Enter first treats the text as a full path, with relative names resolved against the
        /// process working directory, then as a name inside the browser's current directory. A
        /// directory clears the box and navigates there; a file goes to CheckAndActivateNewFile.
        /// </summary>
        private void OpenModeKeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Return && !e.Alt && !e.Shift && !e.Control)
            {
                string fileName = fileNameComboBox.Text;
                bool addToCombobox = false;
                if (Directory.Exists(fileName))
                {
                    fileNameComboBox.Text = "";
                    fileBrowseControl1.SetStartDirectory(fileName);
                    addToCombobox = true;
                }
                else if (File.Exists(fileName))
                {
                    CheckAndActivateNewFile(fileName);
                    addToCombobox = true;
                }

                if (!addToCombobox)
                {
                    try
                    {
                        // Invalid path characters make Path.Combine throw ArgumentException, which
                        // only clears the box.
                        string fullPath = Path.Combine(fileBrowseControl1.CurrentDirectory, fileName);
                        if (File.Exists(fullPath))
                        {
                            CheckAndActivateNewFile(fullPath);
                        }
                        else if (Directory.Exists(fullPath))
                        {
                            fileNameComboBox.Text = "";
                            fileBrowseControl1.SetStartDirectory(fullPath);
                        }
                    }
                    catch (System.ArgumentException)
                    {
                        fileNameComboBox.Text = "";
                    }
                }
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Back && !e.Alt && !e.Shift && !e.Control && fileBrowseControl1 != null && keyDownfileName == string.Empty)
            {
                if (fileNameComboBox.Text == "" || fileNameComboBox.Text == string.Empty || fileNameComboBox.Text == null)
                {
                    fileBrowseControl1.OneLevelUp();
                }
            }
        }

        /// <summary>
        /// Enter runs the same validation as an OK close; its result is not used here, but Check
        /// still shows warnings or opens a typed folder.
        /// </summary>
        private void SaveModeKeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Return && !e.Alt && !e.Shift && !e.Control)
            {
                Check();
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Back && !e.Alt && !e.Shift && !e.Control && fileBrowseControl1 != null && keyDownfileName == string.Empty)
            {
                if (fileNameComboBox.Text == "" || fileNameComboBox.Text == string.Empty || fileNameComboBox.Text == null)
                {
                    fileBrowseControl1.OneLevelUp();
                }
            }
        }


        /// <summary>
        /// Enforces the length limits through CheckMaxLength, which can throw PathTooLongException
        /// for Check to catch, then returns false if any character of the combined path is among
        /// the invalid path characters; once false, ret stays false.
        /// </summary>
        private bool CheckFilePath(string directory, string fileName)
        {
            CheckMaxLength(directory, fileName); //fine for FileAttachment dialog (but not save as), the filepath in register doesnt contain ".pdf" , the path is much longer, even in GetOpenFileName  
            string fullyQualifiedPath = Path.Combine(directory, fileName);
            bool ret = false;
            if (fullyQualifiedPath != null)
            {
                ret = true;
                char[] invalidPath = Path.GetInvalidPathChars();
                foreach (char letter in fullyQualifiedPath)
                {
                    foreach (char test in invalidPath)
                    {
                        if (letter == test)
                        {
                            ret = false;
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// An empty name fails. A suffix matching one of the selected type's extensions is removed
        /// before the length check, so "report.pdf" with ".pdf" is measured as "report" (6
        /// characters) against MaxFileNameLength; a name that is too long throws instead of
        /// returning false. Any invalid file name character then rejects it.
        /// </summary>
        private bool CheckFileName(string fileName)
        {
            if (fileName == String.Empty)
            {
                return false;
            }

            if (fileName.Contains("."))		//necessary as filter-checking-part because only the length of a filename will be checked
            {
                //get filter string
                ExtensionInfo info = (ExtensionInfo)this.fileTypeComboBox.SelectedItem;
                //remove filter string if necessary
                if (info != null && info.FilterTypes != null)
                {
                    foreach (string filter in info.FilterTypes)
                    {
                        if (fileName.EndsWith(filter, true, CultureInfo.InvariantCulture))
                        {
                            fileName = fileName.Substring(0, fileName.Length - filter.Length);
                            break;
                        }
                    }
                }
            }

            //check file name length
            if (fileName.Length > this.MaxFileNameLength)
            {
                throw new PathTooLongException();
            }

            bool ret = true;

            //check forbidden chars for filenames
            char[] invalidPath = Path.GetInvalidFileNameChars();
            foreach (char letter in fileName)
            {
                foreach (char test in invalidPath)
                {
                    if (letter == test)
                    {
                        ret = false;
                        break;
                    }
                }
                if (ret == false)
                {
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// True only when the name contains a dot and ends, ignoring case, with one of the selected
        /// type's extensions; with no type selected it is always false.
        /// </summary>
        private bool IncludesExtension(string fileName)
        {
            if (fileName.Contains("."))
            {
                //get filter string
                ExtensionInfo info = (ExtensionInfo)this.fileTypeComboBox.SelectedItem;
                //remove filter string if necessary
                if (info != null)
                {
                    foreach (string filter in info.FilterTypes)
                    {
                        if (fileName.EndsWith(filter, true, CultureInfo.InvariantCulture))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Appends the selected type's first extension when none of its extensions is present:
        /// "report" with ".pdf" becomes "report.pdf", while "report.PDF" is kept as it is.
        /// </summary>
        private string CreateFileNameWithExtension(string fileName)
        {
            if (!IncludesExtension(fileName))
            {
                ExtensionInfo info = (ExtensionInfo)this.fileTypeComboBox.SelectedItem;
                if (info != null && info.FilterTypes != null)
                {
                    fileName += info.FilterTypes[0].ToString();
                }
            }
            return fileName;
        }


        /// <summary>
        /// Measures the path as it would be saved, extension included: "C:\data" plus "report" with
        /// ".pdf" gives "C:\data\report.pdf", 18 characters, within the default 248.
        /// </summary>
        private void CheckMaxLength(string directory, string fileName)
        {
            fileName = CreateFileNameWithExtension(fileName);
            if ((Path.Combine(directory, fileName).Length > this.MaxFilePathLength)) //(248 max characters could be saved in Control Center & Visual Tool Log)
            {
                throw new PathTooLongException();
            }
        }

        /// <summary>  
        /// After the equality of the current text in the file name combobox and
        /// the initial file name has been checked, this function is called to 
        /// do some check job.(1).the file name length;(2).the file path length;(3)
        /// whether the path is valid
        /// </summary>
        /// <returns>Return true is all checks are passed, otherwise false</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This function is not reachable, the function needs a complete rewrite")]
        private bool Check()
        {
            // Validates SelectedFile in order: open-mode existence, file name, directory
            // characters and lengths, then full-path resolution. Each failure shows one warning
            // and returns false, and an exceeded limit anywhere ends as PathTooLongException and
            // E_InvalidFilePathLength.
            bool isValidFilename = false;

            try
            {
                string newFilePath = this.SelectedFile;						//filePath
                string newFileName = Path.GetFileName(newFilePath);				//"Path.GetFileNameWithoutExtension(..)" not needed in this case because we are always adding an extension

                // A path with no file name part, such as one ending in a separator, skips the name
                // checks and counts as a valid name.
                if ((newFileName == string.Empty) && (newFilePath != string.Empty))
                {
                    isValidFilename = true;
                }
                else
                {
                    isValidFilename = CheckFileName(newFileName);
                }

                // Open mode only accepts a name that already exists as a file or a directory.
                if (!this.saveMode
                    && ((newFileName != string.Empty) && !File.Exists(newFilePath)) && !Directory.Exists(newFilePath))
                {
                    this.ShowWarning("E_InvalidFile");
                    return false;
                }

                if (!isValidFilename)
                {
                    this.ShowWarning("E_InvalidFileName");
                    return false;		// 248 max characters could be saved in Control Center & Visual Tool Log
                }

                if (!CheckFilePath(Path.GetDirectoryName(newFilePath), newFileName))
                {
                    this.ShowWarning("E_InvalidDirectoryName");
                    return false;
                }

                try
                {
                    // add last :\
                    if (newFilePath.EndsWith(":", true, CultureInfo.InvariantCulture))
                    {
                        // A bare drive such as "C:" would resolve to that drive's current
                        // directory; "C:\" resolves to its root.
                        newFilePath += Path.DirectorySeparatorChar;
                    }

                    // possibly raises an exception for invalid mask
                    string dir = Path.GetFullPath(newFilePath);
                    //calling "GetFullPath" is necessary because it will thrown a built in exception  because of error "invalid path format"
                    // e.g. path:  "C:\hmi\''temp"

                    if (Directory.Exists(dir))
                    {
                        // A path that resolves to a directory opens it instead of accepting it,
                        // and false keeps the dialog open.
                        fileNameComboBox.Text = "";
                        fileBrowseControl1.SetStartDirectory(dir);
                        return false;
                    }
                    // The parent folder must exist; otherwise the ArgumentException is caught
                    // below as E_InvalidDirectoryName.
                    if (!Directory.Exists(Path.GetDirectoryName(dir)))
                    {
                        throw new ArgumentException("Invalid path");
                    }
                }
                catch (System.NotSupportedException)
                {
                    this.ShowWarning("E_InvalidDirectoryName");
                    return false;
                }
            }
            catch (ArgumentException)
            {
                this.ShowWarning("E_InvalidDirectoryName");
                return false;
            }
            catch (PathTooLongException)
            {
                this.ShowWarning("E_InvalidFilePathLength");
                return false;
            }
            catch (SecurityException)
            {
                this.ShowWarning("E_Security");
                return false;
            }
            return true;
        }

        private void CheckAndActivateNewFile(string newFile)
        {
            // The chosen path is read back later through SelectedFile; this call only asks
            // DialogHelper to act on the dialog's OK button.
            DialogHelper.SimulateDialogButtonActivity(this, DialogButtons.OK);
        }

        private void ShowWarning(string resId)
        {
            // Warnings use the resource id under this control's type, with no parameters and only
            // an OK button.
            ShowMessage(resId, typeof(OpenDialogControl), null, MessageBoxButtons.OK, UIErrorServiceLevel.Warning);
        }

        /// <summary>
        /// display a message for this library
        /// </summary> 
        private void ShowMessage(string resId, Type type, object[] parameters, MessageBoxButtons buttons, UIErrorServiceLevel level)
        {
            // Nothing is shown without a parent form or context, or when no IUIErrorService is
            // registered; the parent form's caption becomes the title.
            if (this.ParentForm != null && this.appContext != null)
            {
                MultiLanguageString message;
                if (parameters != null && parameters.Length != 0)
                {
                    message = new MultiLanguageString(resId, type, parameters);
                }
                else
                {
                    message = new MultiLanguageString(resId, type);
                }

                string title = this.ParentForm.Text;
                IUIErrorService errorService = appContext.GetService(typeof(IUIErrorService)) as IUIErrorService;
                if (errorService != null)
                {
                    errorService.DisplayErrorMessage(this.ParentForm, buttons, level, title, message.ToString());
                }
            }
        }

        /// <summary>
        /// The stored setting is inspected by reflection: only an object whose runtime type is
        /// named "LastUsedInfos" is used, and its StorageFile property becomes the folder. A
        /// missing setting, another type or a missing property yields an empty string or null, both
        /// treated as no folder by the caller.
        /// </summary>
        private string GetLastDirectory()
        {
            string lastDirectory = string.Empty;

            var customizationService = this.appContext.GetService(typeof(ICustomizationService)) as ICustomizationService;
            if (customizationService != null)
            {
                var lastUsedInfo = customizationService.GetSetting(CustomizationTypes.Machine, openLastFolderKey);

                Type currentType = lastUsedInfo?.GetType();

                Type lastUsedInfoType = currentType;
                if (currentType != null && lastUsedInfoType.Name == "LastUsedInfos")
                {
                    // Get storage path
                    lastDirectory = lastUsedInfoType.GetProperty("StorageFile")?.GetValue(lastUsedInfo)?.ToString();
                }
            }

            return lastDirectory;
        }
        #endregion
    }
}
