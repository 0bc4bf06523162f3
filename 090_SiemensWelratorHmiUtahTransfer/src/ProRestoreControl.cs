/*
 * Lets the user pick a backup file, shows information about it and starts a restore of it through
 * the device's transfer service. Opening the file dialog stores the chosen path, plus a
 * semicolon-separated list of names when CSV recipe files are chosen, and saves both per device
 * type so InitInternal can load them again. ShowFileData either reads a header from the file
 * directly or sends a GET_FILE_INFO command through RestoreInfo, depending on FileType. The info
 * block's action starts btnStart_Click, which checks the input and hands the path, with any CSV
 * list after a '?', to RestoreInternal. The base-class overrides send transfer texts and finish
 * messages into the same info area, each preceded by a timestamp.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Text;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Transfer.Ui;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// This user control implements the UI for Restore
    /// </summary>
    public class ProRestoreControl : ProSaveBase
    {
        #region Private members

        /// <summary>
        /// Label in front of the path box; only layout and resource text are set for it here.
        /// </summary>
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label restoreFromFileLabel;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Read-only path box and the single source of the restore path: it holds a .psb file, one
        /// .csv file, or the folder of several chosen .csv files.
        /// </summary>
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox txtRestorePath;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button btnSelectPath;
        private System.Windows.Forms.Label lblComSettings;
        /// <summary>
        /// Selects how ShowFileData reads file information; the default Smart sends a command
        /// through the transfer service instead of reading the file itself.
        /// </summary>
        private RestoreFileType _fileType = RestoreFileType.Smart;
        /// <summary>
        /// Set only by ShowActionControl when the device type lists the RECIPES_CSV backup mode;
        /// nothing in this class sets it back to false.
        /// </summary>
        private bool _isSupportCSVRecipes = false;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button btnGetFileInfo;
        /// <summary>
        /// Internal device name passed as the first argument of the info and loader-type Restore
        /// calls; RestoreInternal passes the device from the communication settings instead.
        /// </summary>
        private string currentProSaveType;

        /// <summary>
        /// The settings key is this prefix plus " - " and the device type's internal version and
        /// name, so each device type keeps its own saved path.
        /// </summary>
        private const string restorePathName = "TransferRestorePath";    // History record file name
        /// <summary>
        /// Key prefix for the saved CSV list; built the same way as the path key, and InitInternal
        /// and btnSelectPath_Click must use the same form.
        /// </summary>
        private const string csvListName = "TransferRestoreCSVList";

        private GroupPanel grpMain;
        private IEventManager _eventManager = null;
        /// <summary>
        /// Info block that holds the scrolling message text, the information title and the start
        /// action, whose click runs btnStart_Click.
        /// </summary>
        private OnlineSettingInfoBlock infoBlock;
        private GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtDatatype;
        private System.Windows.Forms.TextBox txtUnit;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Names of the chosen CSV files joined with ';' and no path, or empty when a .psb file was
        /// chosen; a non-empty value changes how start, get-info and ShowFileData treat the path.
        /// </summary>
        private string csvList = string.Empty;
        private string lastDirectory = String.Empty;
        /// <summary>
        /// Last command run, checked by ShowFinishMessage: GetFileInfo drops the pending finish
        /// message, StartRestore shows it.
        /// </summary>
        private Command currentCommand;
        private enum Command
        {
            StartRestore,   // Call IExecution.ExecuteCommand
            GetFileInfo,    // Call GetBackupFileInfo
        }
        #endregion Private members

        #region Constructors

        /// <summary>
        /// Creates the controls only: Context is not set and InitInternal is not called, so no
        /// saved path is loaded and no help is registered.
        /// </summary>
        public ProRestoreControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The designer layout must exist before InitInternal, because InitInternal writes into
        /// txtRestorePath and registers help on the controls.
        /// </summary>
        public ProRestoreControl(IContext context)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            Context = context;
            InitInternal();
        }
        #endregion Constructors

        #region Implement abstract events
        /// <summary>
        /// Get the unique identification name of the AppTransferSnapIn component for MessageBox title.
        /// </summary>
        public override string TransferMessageBoxCaption
        {
            get
            {
                // A new resource manager reads "grpMain.Title" from this control type's resources
                // on every read, so the caption follows the current UI culture.
                return new ComponentResourceManager(GetType()).GetString("grpMain.Title");
            }
        }
        /// <summary>
        /// Get the EventManager service.
        /// </summary>
        public IEventManager EventManager
        {
            get
            {
                // Looked up lazily and cached; while Context is null or has no such service the
                // lookup is tried again on each read and null is returned.
                if (_eventManager == null)
                {
                    if (Context != null)
                    {
                        _eventManager = Context.GetService(typeof(IEventManager)) as IEventManager;
                    }
                }
                return _eventManager;
            }
        }
        /// <summary>
        /// Sets the parameter of the remote settings as text for the ToolTip window.
        /// </summary>
        public string ComSettings
        {
            set
            {
                // Write-only; the text appears only in the lblComSettings label.
                lblComSettings.Text = value;
            }
        }

        /// <summary>
        /// Get the full name of the backup file.
        /// </summary>
        public string RestoreFile
        {
            get
            {
                // Returns the box text as shown, which after a multi-file CSV selection is a
                // folder rather than a file.
                return this.txtRestorePath.Text;
            }
        }
        public RestoreFileType FileType
        {
            set { _fileType = value; }
            get { return _fileType; }
        }

        /// <summary>
        /// Get the transfer action flags of the AppTransferSnapIn component when adding an ActionTabPage.
        /// </summary>
        public override int TransferAction
        {
            // Cast of the Restore flag that the base class uses for this page.
            get { return (int)AppTransferAction.Restore; }
        }
        #endregion Implement  abstract events

        #region Protected events
        /// <summary>
        /// Initializes the path of the PRO file.
        /// </summary>
        protected override void InitInternal()
        {
            // Without a Context nothing is loaded and help is not registered, so the path box
            // stays at its designer state.
            if (Context != null)
            {
                ICustomizationService service = Context.GetService(typeof(ICustomizationService)) as ICustomizationService;
                // Loads the path saved under the per-device key, which btnSelectPath_Click writes
                // after each dialog.
                txtRestorePath.Text = service.GetSettingString(CustomizationTypes.Hmi, restorePathName + " - " + DeviceTypeInfo.InternalVersionAndName);
                csvList = service.GetSettingString(CustomizationTypes.Hmi, csvListName + " - " + DeviceTypeInfo.InternalVersionAndName);
                // Help is registered only here, and UnRegisterHelp in Dispose removes the same
                // controls.
                RegisterHelp();
            }
        }
        /// <summary>
        /// Release all resources occupied by the component.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only when disposing: designer components first, then event and
            // help removal, then the base class.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                DisconnectEvents();
                UnRegisterHelp();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Called by the execution engine to check whether the component needs to be displayed.
        /// </summary>
        /// <param name="selectedDevice">The IHmiDevice interface of the HMI device.</param>
        /// <param name="context">Context</param>
        public override void ShowActionControl(IHmiDevice selectedDevice, IContext context, IDeviceTypeInfo deviceTypeInfo)
        {
            // The base call runs first; the device type service is then taken from Context.
            base.ShowActionControl(selectedDevice, context, deviceTypeInfo);
            // Check system options
            string[] transfer_ESBackupModes = new string[0];
            Siemens.Welrator.Hmi.Utah.Device.IDeviceTypeService deviceTypeService = Context.GetService(typeof(Siemens.Welrator.Hmi.Utah.Device.IDeviceTypeService)) as IDeviceTypeService;
            if (deviceTypeService != null)
            {
                IPropertyAccess propertyAccess = deviceTypeService.GetDeviceTypeProxy(deviceTypeInfo.DeviceType);
                if (propertyAccess != null)
                {
                    PropertyResults propertyResults;
                    // Reads the device type's list of backup modes; without a service or proxy the
                    // list stays empty and CSV support keeps its current value.
                    transfer_ESBackupModes = (string[])propertyAccess.GetProperty("Transfer_ESBackupModes", out propertyResults);
                }
            }
            foreach (string s in transfer_ESBackupModes)
            {
                // The comparison ignores case through ToUpper, so "recipes_csv" also turns on CSV
                // recipe support.
                if (s.ToUpper() == "RECIPES_CSV")
                {
                    _isSupportCSVRecipes = true;
                    break;
                }
            }
        }
        /// <summary>
        /// Restore the loader type from the *.psb file.
        /// </summary>
        /// <param name="restoreFile"></param>
        /// <returns>LoaderType </returns>
        public string GetLoaderType(string restoreFile)
        {
            string dirName = null;
            // Marks the current action as Restore before the service call, so CanShowFinishMessage
            // returns false while it runs.
            currentAction = AppTransferAction.Restore;
            transferService = TransferServiceExtensions.GetTransferService(Context, DeviceTypeInfo.DeviceType);
            if (transferService != null)
            {
                try
                {
                    ConnectEvents();
                    System.Exception exception = null;
                    TransferResults result = TransferResults.InternalError;
                    {
                        try
                        {
                            // The self-help time difference value was created as a subfolder corresponding to the restore file.
                            dirName = System.IO.Path.GetRandomFileName();
                            // Deal with the space in the path.
                            if (dirName.IndexOf(' ') > -1)
                            {
                                // Path parts are quoted when they contain a space, because the
                                // command string separates its parts with spaces.
                                dirName = "\"" + dirName + "\"";
                            }
                            if (restoreFile.IndexOf(' ') > -1)
                            {
                                restoreFile = "\"" + restoreFile + "\"";
                            }
                            string procfg = restoreFile + " GET_LOADER_TYPE@" + dirName;
                            currentProSaveType = GetInternalDeviceName(DeviceTypeInfo.DeviceType);
                            // The internal device name goes first, an empty parameter second and
                            // the command string third, as in RestoreInfo.
                            result = transferService.Restore(currentProSaveType, String.Empty, procfg);
                        }
                        catch (Exception e)
                        {
                            // A thrown exception is logged and kept so the failure message below
                            // can carry it; result then stays InternalError.
                            ErrorService.AddMessageToLogFile(this, e);
                            exception = e;
                        }

                        if (result != TransferResults.OK)
                        {
                            // A null return tells the caller that getting the loader type failed;
                            // on success the random folder name is returned.
                            dirName = null;    //Error returned
                            MultiLanguageString mls = new MultiLanguageString("RestoreFailed", typeof(AppTransferSnapIn));
                            ErrorService.AddMessage(this,OutputChannels.UserInterface, currentCategory, MessageLevels.Debug, mls, null, exception, null, null, null);
                        }
                    }
                }
                catch (Exception ex) 
                {
                    MultiLanguageString mls = new MultiLanguageString("RestoreFailed", typeof(AppTransferSnapIn));
                    // Failures outside the inner try, for example in ConnectEvents, go to all
                    // output channels instead of only the user interface.
                    ErrorService.AddMessage(this,OutputChannels.All, currentCategory, MessageLevels.Debug, mls, null, ex, null, null, null);
                }
            }
            // Also null when no transfer service is found for the device type.
            return dirName;
        }
        #endregion Protected events

        #region Private methods
        /// <summary>
        /// Initialize the GUI components of the component
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(ProRestoreControl));
            this.btnSelectPath = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.restoreFromFileLabel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.txtRestorePath = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox();
            this.lblComSettings = new System.Windows.Forms.Label();
            this.btnGetFileInfo = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.grpMain = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtDatatype = new System.Windows.Forms.TextBox();
            this.txtUnit = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.infoBlock = new OnlineSettingInfoBlock();
            this.grpMain.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            this.btnSelectPath.IsSelectable = true;
            resources.ApplyResources(this.btnSelectPath, "btnSelectPath");
            this.btnSelectPath.Name = "btnSelectPath";
            this.btnSelectPath.UseVisualStyleBackColor = true;
            this.btnSelectPath.Click += new System.EventHandler(this.btnSelectPath_Click);
            resources.ApplyResources(this.restoreFromFileLabel, "restoreFromFileLabel");
            this.restoreFromFileLabel.Image = null;
            this.restoreFromFileLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.restoreFromFileLabel.ImageIndex = 0;
            this.restoreFromFileLabel.Name = "restoreFromFileLabel";
            this.restoreFromFileLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            resources.ApplyResources(this.txtRestorePath, "txtRestorePath");
            this.txtRestorePath.FinishProvider = null;
            this.txtRestorePath.Name = "txtRestorePath";
            this.txtRestorePath.ReadOnly = true;
            this.txtRestorePath.SolutionProvider = null;
            this.txtRestorePath.UserInputConstraints = null;
            this.lblComSettings.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblComSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lblComSettings, "lblComSettings");
            this.lblComSettings.Name = "lblComSettings";
            resources.ApplyResources(this.btnGetFileInfo, "btnGetFileInfo");
            this.btnGetFileInfo.IsSelectable = true;
            this.btnGetFileInfo.Name = "btnGetFileInfo";
            this.btnGetFileInfo.UseVisualStyleBackColor = true;
            this.btnGetFileInfo.Click += new System.EventHandler(this.btnGetFileInfo_Click);
            resources.ApplyResources(this.grpMain, "grpMain");
            this.grpMain.AutoHeight = false;
            this.grpMain.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.grpMain.Controls.Add(this.infoBlock);
            this.grpMain.Controls.Add(this.restoreFromFileLabel);
            this.grpMain.Controls.Add(this.groupBox1);
            this.grpMain.Controls.Add(this.btnGetFileInfo);
            this.grpMain.Controls.Add(this.btnSelectPath);
            this.grpMain.Controls.Add(this.txtRestorePath);
            this.grpMain.Controls.Add(this.lblComSettings);
            this.grpMain.DrawStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Style.Custom;
            this.grpMain.Name = "grpMain";
            this.grpMain.TitleAlignment = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Alignment.Left;
            this.grpMain.TitleVisible = true;
            resources.ApplyResources(this.infoBlock, "infoBlock");
            this.infoBlock.Name = "infoBlock";
            this.infoBlock.InformationActionClicked += new System.EventHandler(this.btnStart_Click);
            this.groupBox1.Controls.Add(this.txtDatatype);
            this.groupBox1.Controls.Add(this.txtUnit);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label4);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            resources.ApplyResources(this.txtDatatype, "txtDatatype");
            this.txtDatatype.Name = "txtDatatype";
            this.txtDatatype.ReadOnly = true;
            resources.ApplyResources(this.txtUnit, "txtUnit");
            this.txtUnit.Name = "txtUnit";
            this.txtUnit.ReadOnly = true;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            this.Controls.Add(this.grpMain);
            this.Name = "ProRestoreControl";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.ProRestoreControl_Load);
            this.grpMain.ResumeLayout(false);
            this.grpMain.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Choose to restore the path button click the handler function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectPath_Click(object sender, EventArgs e)
        {
            // Clears the cancel flag so CanShowTransferMessage lets transfer messages through
            // again.
            commandCancelled = false;
            ICustomizationService customization = Context.GetService(typeof(ICustomizationService)) as ICustomizationService;
            System.Resources.ResourceManager res_mgr = new System.Resources.ResourceManager(typeof(ProTransResources));
            string proTypeName = res_mgr.GetString("FileTypeName");
            string csvTypeName = res_mgr.GetString("CSVFileTypeName");
            string AllFileTypeName = res_mgr.GetString("AllFileTypes");
            string title = res_mgr.GetString("SelectRestoreFile");

            OpenFileDialog fileDialog = new OpenFileDialog();
            // With CSV support the filter offers .psb and .csv and allows several files; otherwise
            // a single .psb or any file.
            if (_isSupportCSVRecipes)
            {                
                fileDialog.Filter = proTypeName + " (*.psb)|*.psb|" + csvTypeName + " (*.csv)|*.csv";
                fileDialog.Multiselect = true;
            }
            else
            {
                fileDialog.Filter = proTypeName + " (*.psb)|*.psb|" + AllFileTypeName + " (*.*)|*.*";
                fileDialog.Multiselect = false;
            }
            // The dialog opens in the folder of the current path when one is set.
            string file = this.txtRestorePath.Text;
            if (!string.IsNullOrWhiteSpace(file))
            {
                fileDialog.InitialDirectory = Path.GetDirectoryName(file);
            }
            fileDialog.CheckPathExists = true;
            fileDialog.CheckFileExists = true;
            fileDialog.Title = title;
            fileDialog.FilterIndex = 1;
            fileDialog.RestoreDirectory = true;
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                // Only the extension of the first chosen name decides whether the selection is
                // taken as CSV recipe files.
                if (_isSupportCSVRecipes && Path.GetExtension(fileDialog.SafeFileName).ToUpper() == ".CSV")
                {
                    if (fileDialog.FileNames.Length > 1)
                    {
                        //Multiple files are selected.
                        string dir = Path.GetDirectoryName(fileDialog.FileNames[0]);
                        txtRestorePath.Text = dir;

                        // The names are joined with ';' and the trailing one is cut off: choosing
                        // a.csv and b.csv gives "a.csv;b.csv".
                        csvList = String.Empty;
                        foreach (string file2 in fileDialog.SafeFileNames)
                        {
                            csvList += file2 + ";";
                        }
                        // Remove last ;
                        csvList = csvList.Substring(0, csvList.Length - 1);
                    }
                    else
                    {
                        // A single CSV keeps its full path in the box, and its name alone becomes
                        // the one-entry list.
                        txtRestorePath.Text = fileDialog.FileName;
                        csvList = fileDialog.SafeFileName;
                    }
                }
                else
                {
                    txtRestorePath.Text = fileDialog.FileName;
                    // A .psb or other file clears the list, so start and get-info check that the
                    // file exists.
                    csvList = String.Empty;
                }

                // Information is refreshed right after a new choice.
                ShowFileData();
            }
            fileDialog.Dispose();
            // Both settings are saved after the dialog closes, whether or not a file was chosen;
            // cancelling saves the unchanged values again.
            customization.SaveSetting(CustomizationTypes.Hmi, restorePathName + " - " + DeviceTypeInfo.InternalVersionAndName, this.txtRestorePath.Text);
            customization.SaveSetting(CustomizationTypes.Hmi, csvListName + " - " + DeviceTypeInfo.InternalVersionAndName, csvList);
        }
        /// <summary>
        /// StartRestore button click functional handler, call device transfer interface to start recovery operation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStart_Click(object sender, EventArgs e)
        {
            // Clears the cancel flag so messages from this restore are shown.
            commandCancelled = false;
            String restoreFile = this.txtRestorePath.Text.Trim();
            if (!string.IsNullOrWhiteSpace(csvList))
            {
                // The CSV names are added after a '?', for example "C:\\Data?a.csv;b.csv"; the
                // file checks below are skipped because the path can be a folder.
                restoreFile += "?" + csvList;
            }
            else
            {
                string errorText = string.Empty;
                UIErrorServiceLevel level = UIErrorServiceLevel.Warning;
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(ProTransResources));
                if (rm != null)
                {
                    // An empty path gives a warning; a path that does not exist gives an error; in
                    // both cases the restore does not start.
                    if (string.IsNullOrWhiteSpace(restoreFile))
                    {
                        errorText = rm.GetString("NoFileBackup");
                    }
                    else if (!File.Exists(restoreFile))
                    {
                        errorText = rm.GetString("PathNotFound");
                        level = UIErrorServiceLevel.Error;
                    }
                    if (!string.IsNullOrWhiteSpace(errorText))
                    {
                        IUIErrorService errorService = Context.GetService(typeof(IUIErrorService)) as IUIErrorService;
                        if (errorService != null)
                        {
                            errorService.DisplayErrorMessage(mainForm, MessageBoxButtons.OK, level, rm.GetString("Restore"), errorText);
                        }
                        return;
                    }
                }
            }
            // When ContainHanZi reports true for the combined path, the restore is not started and
            // the CanNotContainHanZi text is written into the info area.
            if (!ContainHanZi(restoreFile))
            {
                // Uses the base class's CommunicationSettings and the current FileType.
                RestoreInternal(CommunicationSettings, restoreFile, _fileType);
            }
            else
            {
                ShowMessage(new System.Resources.ResourceManager(typeof(ProTransResources)).GetString("CanNotContainHanZi"));
            }
        }
        /// <summary>
        /// Re-acquire Start of backup file information
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGetFileInfo_Click(object sender, EventArgs e)
        {
            // Clears the cancel flag so messages from this request are shown.
            commandCancelled = false;
            System.Resources.ResourceManager resourceManager = null;
            // The file checks run only without a CSV list, as in btnStart_Click, because with
            // several CSV files the path is a folder.
            if (string.IsNullOrWhiteSpace(csvList))
            {
                String restoreFile = this.txtRestorePath.Text.Trim();
                string errorText = string.Empty;
                UIErrorServiceLevel level = UIErrorServiceLevel.Warning;
                resourceManager = new System.Resources.ResourceManager(typeof(ProTransResources));
                if (resourceManager != null)
                {
                    if (string.IsNullOrWhiteSpace(restoreFile))
                    {
                        errorText = resourceManager.GetString("NoFileBackup");
                    }
                    else if (!File.Exists(restoreFile))
                    {
                        errorText = resourceManager.GetString("PathNotFound");
                        level = UIErrorServiceLevel.Error;
                    }
                    if (!string.IsNullOrWhiteSpace(errorText))
                    {
                        IUIErrorService errorService = Context.GetService(typeof(IUIErrorService)) as IUIErrorService;
                        if (errorService != null)
                        {
                            errorService.DisplayErrorMessage(mainForm, MessageBoxButtons.OK, level, resourceManager.GetString("Restore"), errorText);
                        }
                        return;
                    }
                }
            }
            resourceManager = new System.Resources.ResourceManager(typeof(ProTransResources));
            String description = resourceManager.GetString("EstablishingConnection");
            resourceManager = new System.Resources.ResourceManager(typeof(AppTransferSnapIn));
            String title = resourceManager.GetString("RestoreDialogTitle");

            // Opens the progress display with the restore dialog title, a -1 maximum and the
            // "establishing connection" text, then ShowFileData fetches the information.
            InitializeProgress(title, -1, true);
            UpdateProgress(description, 1);
            ShowFileData();
        }
        private void ProRestoreControl_Load(object sender, EventArgs e)
        {
            // Resource texts for the info block title and the start action are set when the
            // control loads.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(ProTransResources));
            if (rm != null)
            {
                String informationTitle = rm.GetString("InformationTitle");
                this.infoBlock.InformationPanel.Title = informationTitle;
                String transferText = rm.GetString("StartRestore");
                this.infoBlock.InformationAction.Text = transferText;
            }
        }
        /// <summary>
        /// Display PRO file message
        /// </summary>
        public void ShowFileData()
        {
            // Nothing is shown for an empty path, and the info text is not cleared in that case.
            if (string.IsNullOrWhiteSpace(txtRestorePath.Text))
            {
                return;
            }
            // Show Information
            FileStream fs = null;
            // Clears earlier messages and marks the command as GetFileInfo, so ShowFinishMessage
            // will drop the finish message of this request.
            this.infoBlock.InformationText.Clear();
            currentCommand = Command.GetFileInfo;
            OutputTimeStamp();
            try
            {
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(ProTransResources));
                // Direct mode reads the file's header itself; Smart mode lets the transfer service
                // report the information.
                if (_fileType == RestoreFileType.Direct)
                {

                    fs = File.OpenRead(txtRestorePath.Text);

                    if (fs != null)
                    {
                        // The first bytes are decoded as ASCII and shown in txtUnit; the next four
                        // bytes hold the type code.
                        byte[] Headers = new byte[260];
                        fs.Read(Headers, 0, 259);
                        string infoString = "";
                        infoString = new ASCIIEncoding().GetString(Headers);
                        byte[] buffer = new byte[4];
                        fs.Read(buffer, 0, 4);
                        // The bytes are swapped in pairs before conversion: read bytes 00 08 00 00
                        // become 08 00 00 00, which gives 8 on a little-endian machine and picks
                        // the full backup text.
                        long datatype = BitConverter.ToInt32(new byte[] { buffer[1], buffer[0], buffer[3], buffer[2] }, 0);
                        string typestring = "";
                        switch (datatype)
                        {
                            case 1: typestring = rm.GetString("Recipes.Text"); break;
                            case 2: typestring = rm.GetString("Passwords.Text"); break;
                            case 8: typestring = rm.GetString("FullBackup.Text"); break;
                            // Codes other than 1, 2 and 8 show the unknown type text.
                            default: typestring = rm.GetString("Unknown.Text"); break;
                        }
                        this.txtDatatype.Text = typestring;
                        this.txtUnit.Text = infoString;
                    }
                }
                else if(_fileType == RestoreFileType.Smart)
                {
                    if (!string.IsNullOrWhiteSpace(csvList))
                    {
                        // With CSV files chosen, the list itself is shown as the information and
                        // the service is not asked.
                        this.infoBlock.InformationText.Text = csvList;
                    }
                    else
                    {
                        // A saved path whose file no longer exists is cleared from the box, so
                        // later start or info clicks report that no file is selected.
                        if (!File.Exists(txtRestorePath.Text))
                        {
                            txtRestorePath.Text = String.Empty;
                            return;
                        }
                        RestoreInfo(txtRestorePath.Text);
                    }
                }
            }
            catch (Exception e)
            {
                // Read and service errors are only written to the trace, so the info area can stay
                // empty after a failure.
                System.Diagnostics.Trace.WriteLine(e.ToString());
            }
            finally
            {
                // The stream opened in Direct mode is closed here even if reading threw.
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
            }
        }
        public void RestoreInfo(string filePath)
        {
            currentAction = AppTransferAction.Restore;
            transferService = TransferServiceExtensions.GetTransferService(Context, DeviceTypeInfo.DeviceType);
            if (transferService != null)
            {
                try
                {
                    ConnectEvents();
                    System.Exception exception = null;
                    TransferResults result = TransferResults.InternalError;
                    try
                    {
                        // As in GetLoaderType, a path containing spaces is quoted because the
                        // command string separates its parts with spaces.
                        if (filePath.IndexOf(' ') > -1)
                        {
                            filePath = "\"" + filePath + "\"";
                        }
                        string procfg = filePath + " GET_FILE_INFO";
                        currentProSaveType = GetInternalDeviceName(DeviceTypeInfo.DeviceType);
                        result = transferService.Restore(currentProSaveType, String.Empty, procfg);
                    }
                    catch (Exception e)
                    {
                        ErrorService.AddMessageToLogFile(this, e);
                        exception = e;
                    }

                    // A failed or thrown call writes the restore-failed message to the user
                    // interface channel with any caught exception.
                    if (result != TransferResults.OK)
                    {
                        MultiLanguageString mls = new MultiLanguageString("RestoreFailed", typeof(AppTransferSnapIn));
                        ErrorService.AddMessage(this,OutputChannels.UserInterface, currentCategory, MessageLevels.Debug, mls, null, exception);
                    }
                }
                catch (Exception ex) 
                {
                    // Errors outside the inner try go to all output channels.
                    MultiLanguageString mls = new MultiLanguageString("RestoreFailed", typeof(AppTransferSnapIn));
                    ErrorService.AddMessage(this,OutputChannels.All, currentCategory, MessageLevels.Debug, mls, null, ex, null, null, null);
                }
            }
        }
        /// <summary>
        /// The actual interface to perform the restore device communication.
        /// </summary>
        /// <param name="sCommunicationSettings"></param>
        /// <param name="restoreFile"></param>
        private void RestoreInternal(string sCommunicationSettings, string restoreFile, RestoreFileType restoreType)
        {
            // The timestamp is written and the restore category is cleared before any new messages
            // are added.
            this.OutputTimeStamp();
            this.CheckCategories();
            this.currentCategory = categoryRestore;
            ErrorService.ClearCategory(this.categoryRestore);
            this.currentAction = AppTransferAction.Restore;
            this.currentCommand = Command.StartRestore;
            // Asks for a confirmation warning when the restore is cancelled, going by the value's
            // name.
            this.cancelHandling = CancelHandling.ConfirmationWarning;
            this.transferService = TransferServiceExtensions.GetTransferService(Context, DeviceTypeInfo.DeviceType);
            // Without a transfer service for the device type, or with empty communication
            // settings, the method returns quietly.
            if (transferService != null)
            {
                ConnectEvents();

                MultiLanguageString mls;
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(AppTransferSnapIn));
                if (sCommunicationSettings != null && sCommunicationSettings.Length > 0)
                {
                    string sDevice = "";
                    string sParameter = "";
                    // The settings split at the first ';': "DEV;addr=1" gives device "DEV" and
                    // parameter "addr=1"; with no ';', or ';' first, both stay empty.
                    int nIndex = sCommunicationSettings.IndexOf(';');
                    if (nIndex > 0)
                    {
                        sDevice = sCommunicationSettings.Substring(0, nIndex);
                        sParameter = sCommunicationSettings.Substring(nIndex + 1);
                    }

                    try
                    {
                        String title = rm.GetString("RestoreProgressTitle");
                        String infoText = rm.GetString("ActivityStartRestore");
                        // Progress runs to a maximum of 100 and starts at 1 with the start-restore
                        // activity text.
                        InitializeProgress(title, 100, true);
                        UpdateProgress(infoText, 1);
                        System.Exception exception = null;
                        TransferResults result = TransferResults.InternalError;
                        try
                        {
                            // The restore file may carry the '?'-joined CSV list added by
                            // btnStart_Click.
                            result = transferService.Restore(sDevice, sParameter, restoreFile);
                        }
                        catch (Exception e)
                        {
                            ErrorService.AddMessageToLogFile(this, e);
                            exception = e;
                        }

                        if (result != TransferResults.OK)
                        {
                            mls = new MultiLanguageString("RestoreFailed", typeof(AppTransferSnapIn));
                            ErrorService.AddMessage(this,OutputChannels.UserInterface, currentCategory, MessageLevels.Debug, mls, null, exception);
                        }
                    }
                    catch (Exception ex) 
                    { 
                        mls = new MultiLanguageString("RestoreFailed", typeof(AppTransferSnapIn));
                        ErrorService.AddMessage(this,OutputChannels.All, currentCategory, MessageLevels.Debug, mls, null, ex, null, null, null); 
                    }
                }
            }
        }
        /// <summary>
        /// Get the type of the internal device name based on the device type
        /// </summary>
        /// <param name="deviceType"></param>
        /// <returns>internal device name.</returns>
        private string GetInternalDeviceName(System.Type deviceType)
        {
            string RtName = string.Empty;

            // Uses the application's manager context rather than this control's Context.
            Siemens.Welrator.Hmi.Utah.Device.IDeviceTypeService managerServices = UtahApplication.ManagerContext.GetService(typeof(Siemens.Welrator.Hmi.Utah.Device.IDeviceTypeService)) as Siemens.Welrator.Hmi.Utah.Device.IDeviceTypeService;
            if (managerServices != null)
            {
                try
                {
                    IDeviceTypeInfo deviceTypeInfo = managerServices.GetDeviceTypeInfo(deviceType, false);
                    if (deviceTypeInfo != null)
                    {
                        // Returns an empty string when the service or device type info is missing,
                        // or when the lookup throws; the exception goes to the trace channel.
                        RtName = deviceTypeInfo.InternalVersionAndName;
                    }
                }
                catch (Exception e)
                {
                    ErrorService.AddMessage(this, OutputChannels.Trace, e);
                }
            }
            return RtName;
        }
        /// <summary>
        /// Display restore execution text in information area.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="infoTextArgs">BackupPath information</param>
        private void SetInfoText(object sender, ProRestoreEventArgs infoTextArgs)
        {
            // Appends the event's text as is, with no newline or timestamp added.
            this.infoBlock.InformationText.Text += infoTextArgs.InfoText;
        }

        /// <summary>
        /// Register user control window element help
        /// </summary>
        private void RegisterHelp()
        {
            if (Context != null)
            {
                IHmiHelp help = Context.GetService(typeof(IHmiHelp)) as IHmiHelp;
                if (help != null)
                {
                    // Registers the same five elements that UnRegisterHelp removes; a control
                    // added to one list must be added to the other.
                    help.RegisterHelp(this.txtRestorePath, "TRANSFER_PROSAVE_RESTORECONTROL_RESTOREPATH"
                        , new MultiLanguageString("txtRestorePath.ToolTipText", typeof(ProTransResources)));
                    help.RegisterHelp(this.btnGetFileInfo, "TRANSFER_PROSAVE_RESTORECONTROL_GETFILEINFO"
                        , new MultiLanguageString("btnGetFileInfo.ToolTipText", typeof(ProTransResources)));
                    help.RegisterHelp(this.infoBlock.InformationText, "TRANSFER_PROSAVE_RESTORECONTROL_RESTOREINFO"
                        , new MultiLanguageString("txtFileInfo.ToolTipText", typeof(ProTransResources)));
                    help.RegisterHelp(this.btnSelectPath, "TRANSFER_PROSAVE_RESTORECONTROL_SELECTPATH"
                        , new MultiLanguageString("btnSelectRestorePath.ToolTipText", typeof(ProTransResources)));
                    help.RegisterHelp(this.infoBlock.InformationAction, "TRANSFER_PROSAVE_RESTORECONTROL_START"
                        , new MultiLanguageString("btnStartRestore.ToolTipText", typeof(ProTransResources)));
                }
            }
        }
        /// <summary>
        /// Release control help registration
        /// </summary>
        private void UnRegisterHelp()
        {
            if (Context != null)
            {
                IHmiHelp help = Context.GetService(typeof(IHmiHelp)) as IHmiHelp;
                if (help != null)
                {
                    help.UnregisterHelp(this.txtRestorePath);
                    help.UnregisterHelp(this.btnGetFileInfo);
                    help.UnregisterHelp(this.infoBlock.InformationText);
                    help.UnregisterHelp(this.btnSelectPath);
                    help.UnregisterHelp(this.infoBlock.InformationAction);
                }
            }
        }
        /// <summary>
        /// Output information information to the information area and scroll to the last line of the information area
        /// </summary>
        /// <param name="message">Information information to be displayed.</param>
        private void ShowMessage(string message)
        {
            // Adds a newline only when text is already there and does not end with one, so
            // messages never run into each other.
            if (!string.IsNullOrWhiteSpace(this.infoBlock.InformationText.Text) && !this.infoBlock.InformationText.Text.EndsWith(Environment.NewLine))
            {
                this.infoBlock.InformationText.Text += Environment.NewLine;
            }
            this.infoBlock.InformationText.Text += message;
            // Moves the caret to the end and scrolls there so the newest message stays visible.
            this.infoBlock.InformationText.SelectionStart = this.infoBlock.InformationText.Text.Length;
            this.infoBlock.InformationText.ScrollToCaret();
        }
        protected override bool CanShowFinishMessage()
        {
            // Returns false whenever the current action is Restore, whatever the base class
            // allows.
            return this.currentAction != AppTransferAction.Restore && base.CanShowFinishMessage();
        }
        protected override void ShowFinishMessage()
        {
            if (!this.CanShowFinishMessage())
            {
                return;
            }
            // The finish message of a GetFileInfo request is discarded; any other command writes
            // it into the info area.
            if (currentCommand == Command.GetFileInfo)
            {
                this.lastMessage = String.Empty;
            }
            else
            {
                this.ShowMessage(this.lastMessage);
            }
        }
        protected override bool CanShowTransferMessage(MessageSeverity severity, string message)
        {
            // Severity and message are ignored; only a cancel hides the message.
            return !commandCancelled;
        }
        protected override void SetText(string text)
        {
            // Text from the base class goes into the info area through ShowMessage.
            this.ShowMessage(text);
        }

        public async override System.Threading.Tasks.Task NotifyActionChanged(int previousAction, int currentAction)
        {
            // The info block is reset before the base class handles the change.
            this.infoBlock.ResetText();
            if (currentAction == (int)AppTransferAction.Restore)
            {
                await base.NotifyActionChanged(previousAction, currentAction);
                // When the page becomes Restore and the base class's test succeeded, the file
                // information is shown again.
                if (testResult == TestResult.Success)
                {
                    this.ShowFileData();
                }
            }
            else
            {
                await base.NotifyActionChanged(previousAction, currentAction);
            }
        }
        protected override void OutputTimeStamp()
        {
            // On empty text only the timestamp is written; after text ending in a newline one
            // newline goes first, otherwise two, so each block starts after a blank line.
            String timeStamp = DateTime.Now.ToString(DATETIME_FORMAT);
            if (!string.IsNullOrWhiteSpace(this.infoBlock.InformationText.Text))
            {
                timeStamp = System.Environment.NewLine + timeStamp;
                if (!this.infoBlock.InformationText.Text.EndsWith(Environment.NewLine))
                {
                    timeStamp = System.Environment.NewLine + timeStamp;
                }
            }
            this.infoBlock.InformationText.Text += timeStamp;
        }
        #endregion Private methods
    }
}
