/*
 * A user control for choosing a backup type and target path, remembering those choices in local
 * customization settings, and starting a backup through the device's transfer service. With a
 * context, construction fills the type list from the device's backup modes and registers help.
 * Each switch to the backup action restores the saved path and selection. Selecting a type sets
 * outputType (folder or file), and outputType decides which setting key the path uses. The start
 * action checks the path, asks before overwriting an existing file, and hands the settings, type
 * and path to BackupInternal, which writes progress and results into the info block text.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Threading.Tasks;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

using Button = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label;
using TextBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    public class ProBackupControl : ProSaveBase
    {
        #region Controls

        private ComboBox cbBackupType;
        private Label typeLabel;
        private Button btnSelectPath;
        private Container components = null;
        /// <summary>
        /// Key prefix for file targets; a hyphen and the device name returned by
        /// GetOfficialDisplayDeviceName are appended, so each device type keeps its own remembered
        /// file.
        /// </summary>
        private const string SETTING_NAME_FILE = "TransferBackupFileName";
        /// <summary>
        /// Key for folder targets; it has no device suffix, so one folder is shared across device
        /// types.
        /// </summary>
        private const string SETTING_NAME_FOLDER = "TransferBackupFolderName";
        private Label backupToFileLabel;
        private TextBox txtBackupFile;
        private GroupPanel grpMain;
        /// <summary>
        /// Setting key under which the combo box's selected index is stored.
        /// </summary>
        private string settingNameType = "TransferBackupType";
        /// <summary>
        /// Start directory for the file dialog, updated whenever a file or folder is picked.
        /// </summary>
        private string lastDirectory = string.Empty;

        /// <summary>
        /// Chosen by cbBackupType_SelectedIndexChanged and read when the path is browsed, restored
        /// or saved, so it must match the current selection.
        /// </summary>
        private OutputType outputType;
        private System.Windows.Forms.Label lblComSettings;
        private OnlineSettingInfoBlock infoBlock;

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="ProBackupControl"/> class.
        /// </summary>
        public ProBackupControl()
        {
            //
            // Needed for Windows Forms Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Context is assigned before InitInternal because InitInternal does nothing without a
        /// context; the parameterless constructor therefore leaves the combo box empty and
        /// registers no help.
        /// </summary>
        public ProBackupControl(IContext context)
        {
            // For Designer support
            this.InitializeComponent();
            this.Context = context;
            this.InitInternal();
        }

        /// <summary>
        ///  Initialize the custom form view, because at design time we don't
        ///  have any context and so many things can't work
        /// </summary>
        protected override void InitInternal()
        {
            if (null != this.Context)
            {
                // The context is here, so that you can get information.
                InitControls();
                // Own context sensitive help starts here
                RegisterHelp();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected override void Dispose(bool disposing)
        {
            // When disposing, the current path and type index are also written back to settings
            // and the help registrations are removed.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                DisconnectEvents();

                this.SaveValues();
                this.UnRegisterHelp();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support 
        /// Don't change the content of this method with the code editor
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProBackupControl));
            this.btnSelectPath = new Button();
            this.typeLabel = new Label();
            this.cbBackupType = new ComboBox();
            this.backupToFileLabel = new Label();
            this.grpMain = new GroupPanel();
            this.txtBackupFile = new TextBox();
            this.infoBlock = new OnlineSettingInfoBlock();
            this.lblComSettings = new System.Windows.Forms.Label();
            this.grpMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSelectPath
            // 
            resources.ApplyResources(this.btnSelectPath, "btnSelectPath");
            this.btnSelectPath.IsSelectable = true;
            this.btnSelectPath.Name = "btnSelectPath";
            this.btnSelectPath.UseVisualStyleBackColor = true;
            this.btnSelectPath.Click += new EventHandler(this.btnSelectPath_Click);
            // 
            // typeLabel
            // 
            resources.ApplyResources(this.typeLabel, "typeLabel");
            this.typeLabel.Image = null;
            this.typeLabel.ImageAlign = ContentAlignment.MiddleLeft;
            this.typeLabel.ImageIndex = 0;
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // cbBackupType
            // 
            resources.ApplyResources(this.cbBackupType, "cbBackupType");
            this.cbBackupType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbBackupType.Items.AddRange(new object[] {
            resources.GetString("cbBackupType.Items"),
            resources.GetString("cbBackupType.Items1"),
            resources.GetString("cbBackupType.Items2"),
            resources.GetString("cbBackupType.Items3")});
            this.cbBackupType.Name = "cbBackupType";
            this.cbBackupType.SelectedIndexChanged += new EventHandler(this.cbBackupType_SelectedIndexChanged);
            // 
            // backupToFileLabel
            // 
            resources.ApplyResources(this.backupToFileLabel, "backupToFileLabel");
            this.backupToFileLabel.Image = null;
            this.backupToFileLabel.ImageAlign = ContentAlignment.MiddleLeft;
            this.backupToFileLabel.ImageIndex = 0;
            this.backupToFileLabel.Name = "backupToFileLabel";
            this.backupToFileLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // grpMain
            // 
            resources.ApplyResources(this.grpMain, "grpMain");
            this.grpMain.AutoHeight = false;
            this.grpMain.BorderStyleFlat = BorderStyle.None;
            this.grpMain.Controls.Add(this.txtBackupFile);
            this.grpMain.Controls.Add(this.infoBlock);
            this.grpMain.Controls.Add(this.typeLabel);
            this.grpMain.Controls.Add(this.btnSelectPath);
            this.grpMain.Controls.Add(this.backupToFileLabel);
            this.grpMain.Controls.Add(this.cbBackupType);
            this.grpMain.Controls.Add(this.lblComSettings);
            this.grpMain.DrawStyle = GroupPanel.Style.LineLeftTop;
            this.grpMain.Name = "grpMain";
            this.grpMain.TitleAlignment = GroupPanel.Alignment.Left;
            this.grpMain.TitleVisible = true;
            // 
            // txtBackupFile
            // 
            resources.ApplyResources(this.txtBackupFile, "txtBackupFile");
            this.txtBackupFile.FinishProvider = null;
            this.txtBackupFile.Name = "txtBackupFile";
            this.txtBackupFile.ReadOnly = true;
            this.txtBackupFile.SolutionProvider = null;
            this.txtBackupFile.UserInputConstraints = null;
            // 
            // infoBlock
            // 
            resources.ApplyResources(this.infoBlock, "infoBlock");
            this.infoBlock.Name = "infoBlock";
            this.infoBlock.InformationActionClicked += new EventHandler(this.btnStart_Click);
            // 
            // lblComSettings
            // 

            this.lblComSettings.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblComSettings.FlatStyle = FlatStyle.System;
            resources.ApplyResources(this.lblComSettings, "lblComSettings");
            this.lblComSettings.Name = "lblComSettings";
            // 
            // ProBackupControl
            // 
            this.Controls.Add(this.grpMain);
            this.Name = "ProBackupControl";
            resources.ApplyResources(this, "$this");
            this.Load += new EventHandler(this.ProBackupControl_Load);
            this.grpMain.ResumeLayout(false);
            this.grpMain.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        #region Implementation of ITransferProperties

        /// <summary>
        /// Browses for the target according to outputType: a folder dialog in folder mode,
        /// otherwise a save dialog for backup files; the chosen path is saved at once under the
        /// matching key.
        /// </summary>
        private void btnSelectPath_Click(object sender, EventArgs e)
        {
            ICustomizationService service = Context.GetService(typeof(ICustomizationService)) as ICustomizationService;
            ResourceManager rm = new ResourceManager(typeof(ProTransResources));

            if (this.outputType == OutputType.Folder)
            {
                using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
                {
                    // Prefills the dialog with the current text so it opens at the last chosen
                    // folder.
                    if (!string.IsNullOrEmpty(this.txtBackupFile.Text))
                    {
                        folderBrowserDialog.SelectedPath = this.txtBackupFile.Text;
                    }

                    if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        string filepath = folderBrowserDialog.SelectedPath;
                        this.txtBackupFile.Text = filepath;
                        this.lastDirectory = filepath;
                        service.SaveSetting(CustomizationTypes.Local, SETTING_NAME_FOLDER, this.txtBackupFile.Text);
                    }
                }
            }
            else
            {
                // File
                string filterName = rm.GetString("FileTypeName");
                string filterAllFiles = rm.GetString("AllFileTypes");
                string title = rm.GetString("SaveBackupAsFile");

                try
                {
                    using (FileOpenSaveDialog dlg = new FileOpenSaveDialog(this.Context, this.lastDirectory, true, false))
                    {
                        // The filter string holds description and pattern pairs separated by bars:
                        // backup files first, then all files.
                        dlg.FileFilter = filterName + " (*.psb)|*.psb|" + filterAllFiles + " (*.*)|*.*";
                        dlg.Title = title;
                        dlg.InitialDirectory = this.lastDirectory;
                        dlg.FileName = Path.GetFileName(this.txtBackupFile.Text);
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            string filepath = dlg.FileName;

                            // The directory is taken before any extension is appended, which does
                            // not change it.
                            string dir = Path.GetDirectoryName(filepath);
                            // The extension is compared ignoring case. A name without it gets the
                            // extension appended. For example, "backup" becomes "backup"
                            // plus the backup extension.
                            if (!filepath.EndsWith(PROSAVE_BACKUP_EXT, StringComparison.OrdinalIgnoreCase))
                            {
                                filepath += PROSAVE_BACKUP_EXT;
                            }

                            this.txtBackupFile.Text = filepath;
                            this.lastDirectory = dir;


                            // Get the type of current communication settings.
                            Type selectedType = this.GetTypeFromLinkInfo(this.CommunicationSettings);
                            // The version will determine the TABLE_VERSION in the SaveD.INI file.
                            string version = GetOfficialDisplayDeviceName(selectedType);

                            // Uses the same device-suffixed key as SaveValues and RetrieveValues
                            // so the pick is found again for this device type.
                            service.SaveSetting(CustomizationTypes.Local, SETTING_NAME_FILE + "-" + version, filepath);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure in the dialog is only logged; the path text stays as it was if it
                    // had not yet been assigned.
                    ErrorService.AddMessageToLogFile(this, ex);
                }
            }
        }

        /// <summary>
        /// Sets outputType from the chosen item and loads the path stored for that mode, falling
        /// back to a default under My Documents when the stored value fails validation.
        /// </summary>
        private void cbBackupType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The item is identified by comparing its text with the localized resource strings, so
            // the items and these lookups must come from the same resources.
            ResourceManager rm = new ResourceManager(typeof(ProBackupControl));
            ICustomizationService service = Context.GetService(typeof(ICustomizationService)) as ICustomizationService;

            string selectBackupType = this.cbBackupType.SelectedItem?.ToString();

            // Get the type of current communication settings.
            Type type = this.GetTypeFromLinkInfo(this.CommunicationSettings);
            // The version will determine the TABLE_VERSION in the SaveD.INI file.
            string version = GetOfficialDisplayDeviceName(type);
            string value = string.Empty;

            // Only the item loaded from the Items3 resource, which InitControls adds for the
            // RECIPES_CSV mode, selects folder output; every other item, and no selection, means
            // file output.
            if (selectBackupType == rm.GetString("cbBackupType.Items3"))
            {
                this.outputType = OutputType.Folder;

                value = service?.GetSettingString(CustomizationTypes.Local, SETTING_NAME_FOLDER);

                // We need a default value
                if (!this.ValidatePath(value))
                {
                    // Supply a default path
                    value = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Temp");
                }
            }
            else
            {
                this.outputType = OutputType.File;

                // File mode also requires ValidateExtension to pass, so a stored path with another
                // extension is replaced by the default file.
                value = service?.GetSettingString(CustomizationTypes.Local, SETTING_NAME_FILE + "-" + version);

                // We need a default value
                if (!this.ValidatePath(value) || !this.ValidateExtension(value))
                {
                    // Supply a default path
                    value = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Temp.psb");
                }
            }

            if (!string.IsNullOrWhiteSpace(value))
            {
                this.txtBackupFile.Text = value;
            }
        }

        /// <summary>
        /// Runs when the info block's action is clicked. It clears commandCancelled so transfer
        /// messages show again, then stops with a message in the info block on a blank path or when
        /// ContainHanZi reports true.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            this.commandCancelled = false;
            string filePath = this.txtBackupFile.Text.Trim();
            if (string.IsNullOrWhiteSpace(filePath))
            {
                // No valid file path
                this.ShowMessage(new ResourceManager(typeof(ProTransResources)).GetString("NoValidFile"));
                return;
            }

            if (this.ContainHanZi(filePath))
            {
                // Chinese is not permitted
                this.ShowMessage(new ResourceManager(typeof(ProTransResources)).GetString("CanNotContainHanZi"));
                return;
            }

            // File.Exists is false for a directory, so folder targets never get the overwrite
            // prompt.
            if (File.Exists(filePath))
            {
                // Check out if should overwrite existing
                ResourceManager rm = new ResourceManager(typeof(ProTransResources));
                IUIErrorService uiErrorService = Context.GetService(typeof(IUIErrorService)) as IUIErrorService;
                IWorkbenchFrame workbenchFrame = Context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;

                // If either service is missing, no prompt is shown and the backup proceeds over
                // the existing file.
                if ((null != uiErrorService) && (null != workbenchFrame))
                {
                    string caption = rm.GetString("FileAlreadyExistsCaption");
                    string text = rm.GetString("FileAlreadyExistsText");
                    // The resource text holds the two characters backslash and n where it wants
                    // line breaks; they are turned into real newlines here.
                    text = text.Replace("\\n", Environment.NewLine);
                    UIErrorServiceLevel level = UIErrorServiceLevel.Warning;
                    MessageBoxButtons buttons = MessageBoxButtons.YesNo;

                    // Any answer other than Yes, including closing the box, cancels the start.
                    if (uiErrorService.DisplayErrorMessage(workbenchFrame.MainFrame, buttons, level, caption, text) != DialogResult.Yes)
                    {
                        return;
                    }
                }
            }

            // BackupType is read here, and its getter also persists the current path and
            // selection.
            this.BackupInternal(this.CommunicationSettings, this.BackupType, filePath);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the title for the message box of the transfer dialog.
        /// </summary>
        /// <value>The transfer message box caption.</value>
        public override string TransferMessageBoxCaption
        {
            get
            {
                // Uses the runtime type's resources, so a derived control reads its own
                // grpMain.Title.
                ComponentResourceManager resources = new ComponentResourceManager(this.GetType());
                return resources.GetString("grpMain.Title");
            }
        }

        /// <summary>
        /// Maps the displayed item to the keyword passed to the transfer service: Items2 gives
        /// FULL_BACKUP, Items gives RECEIPES, Items1 gives PASSWORDS and Items3 gives RECIPES_CSV.
        /// An empty string is returned when nothing is selected or the text matches none of them.
        /// Reading it calls SaveValues first.
        /// </summary>
        public string BackupType
        {
            get
            {
                this.SaveValues();
                ResourceManager rm = new ResourceManager(typeof(ProBackupControl));
                string result = "";
                string selectedText = this.cbBackupType.SelectedItem?.ToString();
                if (selectedText == rm.GetString("cbBackupType.Items2"))
                {
                    result = "FULL_BACKUP";
                }
                else if (selectedText == rm.GetString("cbBackupType.Items"))
                {
                    result = "RECEIPES";
                }
                else if (selectedText == rm.GetString("cbBackupType.Items1"))
                {
                    result = "PASSWORDS";
                }
                else if (selectedText == rm.GetString("cbBackupType.Items3"))
                {
                    result = "RECIPES_CSV";
                }

                return result;
            }
        }

        public string BackupFile
        {
            get
            {
                // As with BackupType, reading this property saves the path and selection to
                // settings.
                this.SaveValues();
                return this.txtBackupFile.Text;
            }
        }

        public string ComSettings
        {
            set
            {
                this.lblComSettings.Text = value;
            }
        }

        public override int TransferAction
        {
            get { return (int)AppTransferAction.Backup; }
        }

        #endregion

        #region Implementation
        public Type DeviceType
        {
            set
            {
                try
                {
                    this.deviceType = value;
                }
                catch (Exception ex)
                {
                    ErrorService.AddMessageToLogFile(this, ex);
                }
            }
        }
        private Type deviceType;

        /// <summary>
        /// Fills the combo box from the device's Transfer_ESBackupModes property, adding one
        /// localized item per recognized mode in the device's order. Unrecognized mode strings are
        /// skipped, and without the service or the proxy the list stays empty.
        /// </summary>
        private void InitControls()
        {
            // First clear the items
            this.cbBackupType.Items.Clear();

            string[] backupmodes = new string[0];
            IDeviceTypeService service = Context.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
            if (null != service)
            {
                IPropertyAccess propertyAccess = service.GetDeviceTypeProxy(this.DeviceTypeInfo.DeviceType);

                if (null != propertyAccess)
                {
                    PropertyResults result;
                    backupmodes = (string[])propertyAccess.GetProperty("Transfer_ESBackupModes", out result);
                }
            }

            bool found = false;
            ResourceManager rm = new ResourceManager(typeof(ProBackupControl));
            foreach (string slot in backupmodes)
            {
                switch (slot)
                {
                    case "FULL":
                        this.cbBackupType.Items.Add(rm.GetString("cbBackupType.Items2"));
                        found = true;
                        break;

                    case "RECIPE":
                        this.cbBackupType.Items.Add(rm.GetString("cbBackupType.Items"));
                        found = true;
                        break;

                    case "PASSWORD":
                        this.cbBackupType.Items.Add(rm.GetString("cbBackupType.Items1"));
                        found = true;
                        break;

                    case "RECIPES_CSV":
                        this.cbBackupType.Items.Add(rm.GetString("cbBackupType.Items3"));
                        found = true;
                        break;
                }
            }

            // After Clear the index is normally -1, so the first item becomes selected. That fires
            // cbBackupType_SelectedIndexChanged, which sets outputType and the path.
            if (found && this.cbBackupType.SelectedIndex < 1)
            {
                this.cbBackupType.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Restores the saved path for the current outputType and the saved type index. The path is
        /// set first; when setting the index changes the selection, the change handler then loads
        /// the path for the new output type.
        /// </summary>
        private void RetrieveValues()
        {
            ICustomizationService service = Context.GetService(typeof(ICustomizationService)) as ICustomizationService;
            if (null != service)
            {
                Type selectedType = this.GetTypeFromLinkInfo(this.CommunicationSettings);
                string version = GetOfficialDisplayDeviceName(selectedType);

                string value;
                if (this.outputType == OutputType.Folder)
                {
                    value = service.GetSettingString(CustomizationTypes.Local, SETTING_NAME_FOLDER);

                    // We need a default value
                    if (!this.ValidatePath(value))
                    {
                        // Supply a default path
                        value = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Temp");
                    }
                }
                else
                {
                    value = service.GetSettingString(CustomizationTypes.Local, SETTING_NAME_FILE + "-" + version);

                    // We need a default value
                    if (!this.ValidatePath(value) || !this.ValidateExtension(value))
                    {
                        // Supply a default path
                        value = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Temp.psb");
                    }
                }


                if (!string.IsNullOrWhiteSpace(value))
                {
                    this.txtBackupFile.Text = value;
                }

                int index = service.GetSettingInt(CustomizationTypes.Local, this.settingNameType);
                // A stored index of -1, or one at or beyond the item count, falls back to the
                // first item when any exist.
                if ((this.cbBackupType.Items.Count > index) && (index != -1))
                {
                    this.cbBackupType.SelectedIndex = index;
                }
                else if (this.cbBackupType.Items.Count > 0)
                {
                    this.cbBackupType.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Writes the path under the folder key or the device-suffixed file key according to
        /// outputType, plus the selected index. Without a context or customization service nothing
        /// is saved.
        /// </summary>
        private void SaveValues()
        {
            if (this.Context != null)
            {
                ICustomizationService service = Context.GetService(typeof(ICustomizationService)) as ICustomizationService;
                if (null != service)
                {
                    // Get the type of current communication settings.
                    Type type = this.GetTypeFromLinkInfo(this.CommunicationSettings);
                    // The version will determine the TABLE_VERSION in the SaveD.INI file.
                    string version = GetOfficialDisplayDeviceName(type);

                    if (this.outputType == OutputType.Folder)
                    {
                        service.SaveSetting(CustomizationTypes.Local, SETTING_NAME_FOLDER, this.txtBackupFile.Text);
                    }
                    else
                    {
                        service.SaveSetting(CustomizationTypes.Local, SETTING_NAME_FILE + "-" + version, this.txtBackupFile.Text);
                    }

                    // Save the last selection.
                    service.SaveSetting(CustomizationTypes.Local, this.settingNameType, this.cbBackupType.SelectedIndex);
                }
            }
        }


        #region Methods

        /// <summary>
        /// Logs a timestamp, sets the state the base class and handlers use for this run, then
        /// calls the device's transfer service. If no transfer service is found, nothing more
        /// happens.
        /// </summary>
        private void BackupInternal(string sCommunicationSettings, string backupType, string backupFile)
        {
            // output the time (local) in the log area
            this.OutputTimeStamp();
            this.CheckCategories();

            this.currentCategory = this.categoryBackup;
            this.currentAction = AppTransferAction.Backup;
            // Cancel requests during a backup go through confirmation, and lastMessage is cleared
            // so ShowFinishMessage cannot print a previous run's text.
            this.cancelHandling = CancelHandling.Confirmation;
            this.lastMessage = string.Empty;

            this.transferService = TransferServiceExtensions.GetTransferService(this.Context, this.DeviceTypeInfo.DeviceType);
            if (null != this.transferService)
            {
                MultiLanguageString message;
                ResourceManager rmTransfer = new ResourceManager(typeof(AppTransferSnapIn));
                string transferMethod = "";
                string parameters = "";
                // The settings string is split at the first semicolon into method and parameters;
                // "A;B" gives "A" and "B". With no semicolon, or one at the start, both stay
                // empty.
                int index = sCommunicationSettings.IndexOf(';');

                if (index > 0)
                {
                    transferMethod = sCommunicationSettings.Substring(0, index);
                    parameters = sCommunicationSettings.Substring(index + 1);
                }

                try
                {
                    // Events are connected before the transfer call so its notifications reach
                    // this control.
                    this.ConnectEvents();

                    string title = rmTransfer.GetString("BackupProgressTitle");
                    string action = rmTransfer.GetString("ActivityStartBackup");
                    // The progress range is 100 and starts at 1 so the bar shows activity before
                    // the service reports.
                    this.InitializeProgress(title, 100, true);
                    this.UpdateProgress(action, 1);

                    Exception ex = null;
                    // Starts as Error so an exception from Backup is treated as a failure; it goes
                    // to the logbook only, with the exception attached. On OK this method does not
                    // call FinishTransfer.
                    TransferResults result = TransferResults.Error;
                    try
                    {
                        result = this.transferService.Backup(transferMethod, parameters, backupType, backupFile);
                    }
                    catch (Exception ex1)
                    {
                        ErrorService.AddMessageToLogFile(this, ex1);
                        ex = ex1;
                    }

                    if (result != TransferResults.OK)
                    {
                        message = new MultiLanguageString("BackupFailed", typeof(AppTransferSnapIn));
                        ErrorService.AddMessage(this, OutputChannels.Logbook, this.currentCategory, MessageLevels.Error, message, null, ex, null, null, null);

                        this.FinishTransfer(false);
                    }
                }
                catch (Exception ex1)
                {
                    // Failures outside the Backup call, such as connecting events or setting up
                    // progress, are reported to the logbook and a message box, and the transfer is
                    // finished as failed.
                    message = new MultiLanguageString("BackupFailed", typeof(AppTransferSnapIn));
                    ErrorService.AddMessage(this,
                        OutputChannels.LogbookAndMessageBox,
                        this.currentCategory,
                        MessageLevels.Error,
                        message,
                        null,
                        ex1,
                        null, // help topic id
                        null,
                        null);

                    this.FinishTransfer(false);
                }
            }
        }

        #endregion

        #region Context sensitive help

        /// <summary>
        /// Register context sensitive help for this viewer
        /// </summary>
        private void RegisterHelp()
        {
            if (null != this.Context)
            {
                IHmiHelp helpService = Context.GetService(typeof(IHmiHelp)) as IHmiHelp;
                if (null != helpService)
                {
                    helpService.RegisterHelp(this.cbBackupType, "TRANSFER_PROSAVE_BACKUPCONTROL_BACKUPTYPE", new MultiLanguageString("cbBackupType.ToolTipText", typeof(ProTransResources)));

                    helpService.RegisterHelp(this.txtBackupFile, "TRANSFER_PROSAVE_BACKUPCONTROL_BACKUPFILE", new MultiLanguageString("txtBackupFile.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(this.btnSelectPath, "TRANSFER_PROSAVE_BACKUPCONTROL_SELECTPATH", new MultiLanguageString("btnSelectBackupPath.ToolTipText", typeof(ProTransResources)));

                    helpService.RegisterHelp(this.infoBlock.InformationAction, "TRANSFER_PROSAVE_BACKUPCONTROL_START", new MultiLanguageString("btnStartBackup.ToolTipText", typeof(ProTransResources)));

                    helpService.RegisterHelp(this.infoBlock.InformationText, "TRANSFER_PROSAVE_BACKUPCONTROL_BACKUPINFO", new MultiLanguageString("txtBackupInfo.ToolTipText", typeof(ProTransResources)));
                }
            }
        }

        private void UnRegisterHelp()
        {
            if (null != this.Context)
            {
                IHmiHelp helpService = Context.GetService(typeof(IHmiHelp)) as IHmiHelp;
                if (null != helpService)
                {
                    helpService.UnregisterHelp(this.cbBackupType);
                    helpService.UnregisterHelp(this.txtBackupFile);
                    helpService.UnregisterHelp(this.btnSelectPath);
                    helpService.UnregisterHelp(this.infoBlock.InformationAction);
                    helpService.UnregisterHelp(this.infoBlock.InformationText);
                }
            }
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Sets the info panel title and the action button's text from the transfer resources when
        /// the control loads.
        /// </summary>
        private void ProBackupControl_Load(object sender, EventArgs e)
        {
            ResourceManager rmTransfer = new ResourceManager(typeof(ProTransResources));
            if (rmTransfer != null)
            {
                string infoPanelTitle = rmTransfer.GetString("InformationTitle");
                this.infoBlock.InformationPanel.Title = infoPanelTitle;

                string btnStartBackupText = rmTransfer.GetString("StartBackup");
                this.infoBlock.InformationAction.Text = btnStartBackupText;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Appends a message to the info text on its own line, adding a newline only when the text
        /// is not blank and does not already end with one, then scrolls to the end.
        /// </summary>
        private void ShowMessage(string message)
        {
            if (!string.IsNullOrWhiteSpace(this.infoBlock.InformationText.Text)
                             && !this.infoBlock.InformationText.Text.EndsWith(Environment.NewLine))
            {
                this.infoBlock.InformationText.Text += Environment.NewLine;
            }

            this.infoBlock.InformationText.Text += message;

            // scroll to the end 
            this.infoBlock.InformationText.SelectionStart = this.infoBlock.InformationText.Text.Length;
            this.infoBlock.InformationText.ScrollToCaret();
        }
        #endregion

        #region  ProSaveBase Implementation
        protected override bool CanShowFinishMessage()
        {
            // Returns false whenever currentAction is Backup, which BackupInternal sets, so
            // ShowFinishMessage prints nothing after a backup started here.
            return (AppTransferAction.Backup != this.currentAction) && base.CanShowFinishMessage();
        }

        protected override void ShowFinishMessage()
        {
            if (!this.CanShowFinishMessage())
            {
                return;
            }

            // Output in text box
            this.ShowMessage(this.lastMessage);
        }

        protected override bool CanShowTransferMessage(MessageSeverity severity, string message)
        {
            // Severity and text are ignored; messages are hidden only after a cancel, until the
            // next start clears the flag.
            return !this.commandCancelled;
        }

        protected override void SetText(string text)
        {
            this.ShowMessage(text);
        }

        public override async Task NotifyActionChanged(int previousAction, int currentAction)
        {
            // The info block is reset on every action change, but settings are restored and the
            // base is notified only when switching to the backup action.
            this.infoBlock.ResetText();
            if (currentAction == (int)AppTransferAction.Backup)
            {
                RetrieveValues();
                await base.NotifyActionChanged(previousAction, currentAction);
            }
        }

        /// <summary>
        /// Appends the local time so that, when text exists, exactly one blank line separates it
        /// from earlier output: "abc" gets two newlines added, and "abc" ending in a newline gets
        /// one.
        /// </summary>
        protected override void OutputTimeStamp()
        {
            string timeStamp = DateTime.Now.ToString(DATETIME_FORMAT);
            if (!string.IsNullOrWhiteSpace(this.infoBlock.InformationText.Text))
            {
                timeStamp = Environment.NewLine + timeStamp;
                if (!this.infoBlock.InformationText.Text.EndsWith(Environment.NewLine))
                {
                    timeStamp = Environment.NewLine + timeStamp;
                }
            }

            this.infoBlock.InformationText.Text += timeStamp;
        }
        #endregion

        #endregion

    }


}
