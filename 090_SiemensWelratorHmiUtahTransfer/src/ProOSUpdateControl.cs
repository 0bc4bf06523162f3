/*
 * Runs the operating-system update page of the transfer dialog. The user picks an image file,
 * reads its firmware information, queries the device status and starts the update through the
 * transfer service for the current device type. Each of these operations first sets
 * currentCommand, currentCategory, currentAction and the cancel handling, then splits
 * CommunicationSettings and calls the service. currentCommand later decides, in
 * CanShowTransferMessage and CanShowFinishMessage, whether output reaches the info block line by
 * line or as a single finish message. NotifyActionChanged prepares the page when the OS update
 * action becomes current, and the boot flag and MAC text are saved only after a successful
 * transfer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Threading.Tasks;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

using Button = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button;
using Label = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label;
using TextBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox;
using CheckBox = System.Windows.Forms.CheckBox;
using MaskedTextBox = System.Windows.Forms.MaskedTextBox;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    public class ProOSUpdateControl : ProSaveBase
    {

        #region Constants

        private const string settingNameFile = "TransferOSUpdateFileName";
        /// <summary>
        /// Setting keys read by RetrieveValues and written by SaveValues. The "Other" key holds
        /// "BOOTING " when the boot box is checked, and the MAC key holds the masked text. Both go
        /// to the user folder, while the communication key is read from the machine folder.
        /// </summary>
        private const string settingNameOther = "TransferOSUpdateOther";
        private const string settingNameMACAddress = "TransferOSUpdateMACAddress";
        private const string settingNameComParameters = "TransferGeneralComSettings";

        private const string IMAGE_FILE_EXT_V1_V2 = ".img";
        private const string IMAGE_FILE_EXT_V3_V4 = ".fwf";

        #endregion Constants

        #region Fields

        private System.ComponentModel.Container components;
        private Button btnSelectPath;
        private CheckBox chkBoot;
        private Label imagePathLabel;
        /// <summary>
        /// GetFirmwarePath uses this device's type info when it is set, and falls back to
        /// DeviceTypeInfo while it stays null.
        /// </summary>
        private IHmiDevice hmiDevice = null;
        private GroupPanel grpMain;
        private MaskedTextBox macAddressBox;
        private Label lblMAC;
        private Button btnStatus;
        private OnlineSettingInfoBlock infoBlock;
        private TextBox txtImagePath;
        /// <summary>
        /// Records which operation ran last. The message routing overrides below read it to decide
        /// whether service output is shown per line or only as a finish message.
        /// </summary>
        private Command currentCommand;

        /// <summary>
        /// Controls whether the info block's start action is visible. InitInternal applies it.
        /// </summary>
        private bool isStandalone = true;
        /// <summary>
        /// Starts as the newer extension. NotifyActionChanged replaces it with the extension of the
        /// image name in the device mapping file. It drives the dialog filter, the default
        /// extension and the suffix that FileDialog_FileOk appends.
        /// </summary>
        private string imageFileExt = IMAGE_FILE_EXT_V3_V4;

        #endregion Fields

        #region Properties
        /// <summary>
        /// Gets the message box caption specific for the current transfer type
        /// </summary>
        public override string TransferMessageBoxCaption
        {
            get
            {
                // The resource manager is built from the runtime type on every read, so a derived
                // control's resources supply the caption.
                ComponentResourceManager resources = new ComponentResourceManager(GetType());
                return resources.GetString("grpMain.Title");
            }
        }

        /// <summary>
        /// Gets the value specifing this transfer type
        /// </summary>
        public override int TransferAction
        {
            get
            {
                return (int)AppTransferAction.OSUpdate;
            }
        }

        protected override bool KeepEventsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Despite its name, this holds the full path of the last chosen image file, not a folder.
        /// The file dialog derives its initial directory from it with GetDirectoryName.
        /// </summary>
        private String rootPath = "";
        public String ImagePath
        {
            get { return rootPath; }
            set { rootPath = value; }
        }

        /// <summary>
        /// Read from the read-only text box, which only the file dialog and GetFirmwarePath
        /// (through RetrieveValues) fill.
        /// </summary>
        public String ImageFile
        {
            get { return txtImagePath.Text; }
        }

        public Boolean Booting
        {
            get
            {
                return chkBoot.Checked;
            }
        }

        public String MACAddress
        {
            get { return this.macAddressBox.Text; }
        }

        public bool NoErase => false;

        public bool Impex => false;

        /// <summary>
        /// Selects the output behaviour of the running operation. See CanShowFinishMessage and
        /// CanShowTransferMessage.
        /// </summary>
        private enum Command
        {
            StartOSUpdate,
            GetFirmwareInfo,
            GetDeviceStatus
        }
        #endregion Properties

        #region Construction and Destruction

        public ProOSUpdateControl()
        {
            InitializeComponent();
        }
        protected override void InitInternal()
        {
            // Without a Context the page stays unconfigured. RegisterHelp would find no help
            // service, and the start action's visibility would keep its designer value.
            if (Context != null)
            {
                ShowStandaloneUI();
                // The MAC field starts hidden. Only chkBoot_CheckedChanged shows it again, and its
                // visibility also decides whether the MAC text is added to command lines.
                ShowMACAddress(false);
                RegisterHelp();
            }
        }

        private void ShowStandaloneUI()
        {
            this.infoBlock.InformationAction.Visible = isStandalone;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Events are disconnected and help is unregistered even when disposing is false.
            // UnRegisterHelp itself does nothing without a Context.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // disconnect all local events
            this.DisconnectEvents();
            this.UnRegisterHelp();

            base.Dispose(disposing);
        }
        #endregion

        #region Windows Forms Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProOSUpdateControl));
            this.grpMain = new GroupPanel();
            this.txtImagePath = new TextBox();
            this.infoBlock = new OnlineSettingInfoBlock();
            this.btnStatus = new Button();
            this.lblMAC = new Label();
            this.macAddressBox = new MaskedTextBox();
            this.imagePathLabel = new Label();
            this.btnSelectPath = new Button();
            this.chkBoot = new System.Windows.Forms.CheckBox();
            this.grpMain.SuspendLayout();
            this.SuspendLayout();
            //
            // grpMain
            //
            resources.ApplyResources(this.grpMain, "grpMain");
            this.grpMain.AutoHeight = false;
            this.grpMain.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.grpMain.Controls.Add(this.txtImagePath);
            this.grpMain.Controls.Add(this.infoBlock);
            this.grpMain.Controls.Add(this.btnStatus);
            this.grpMain.Controls.Add(this.lblMAC);
            this.grpMain.Controls.Add(this.macAddressBox);
            this.grpMain.Controls.Add(this.imagePathLabel);
            this.grpMain.Controls.Add(this.btnSelectPath);
            this.grpMain.Controls.Add(this.chkBoot);
            this.grpMain.DrawStyle = GroupPanel.Style.Office11;
            this.grpMain.Name = "grpMain";
            this.grpMain.TitleAlignment = GroupPanel.Alignment.Center;
            this.grpMain.TitleVisible = true;
            //
            // txtImagePath
            //
            resources.ApplyResources(this.txtImagePath, "txtImagePath");
            this.txtImagePath.FinishProvider = null;
            this.txtImagePath.Name = "txtImagePath";
            this.txtImagePath.ReadOnly = true;
            this.txtImagePath.SolutionProvider = null;
            this.txtImagePath.UserInputConstraints = null;
            //
            // infoBlock
            //
            resources.ApplyResources(this.infoBlock, "infoBlock");
            this.infoBlock.Name = "infoBlock";
            this.infoBlock.InformationActionClicked += new System.EventHandler(this.btnStart_Click);
            //
            // btnStatus
            //
            resources.ApplyResources(this.btnStatus, "btnStatus");
            this.btnStatus.IsSelectable = true;
            this.btnStatus.Name = "btnStatus";
            this.btnStatus.UseVisualStyleBackColor = true;
            this.btnStatus.Click += new System.EventHandler(this.btnStatus_Click);
            //
            // lblMAC
            //
            resources.ApplyResources(this.lblMAC, "lblMAC");
            this.lblMAC.Image = null;
            this.lblMAC.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMAC.ImageIndex = 0;
            this.lblMAC.Name = "lblMAC";
            this.lblMAC.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // macAddressBox
            //
            resources.ApplyResources(this.macAddressBox, "macAddressBox");
            this.macAddressBox.AsciiOnly = true;
            this.macAddressBox.Name = "macAddressBox";
            this.macAddressBox.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.macAddressBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.macAddressBox_KeyDown);
            //
            // imagePathLabel
            //
            resources.ApplyResources(this.imagePathLabel, "imagePathLabel");
            this.imagePathLabel.Image = null;
            this.imagePathLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.imagePathLabel.ImageIndex = 0;
            this.imagePathLabel.Name = "imagePathLabel";
            this.imagePathLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // btnSelectPath
            //
            resources.ApplyResources(this.btnSelectPath, "btnSelectPath");
            this.btnSelectPath.IsSelectable = true;
            this.btnSelectPath.Name = "btnSelectPath";
            this.btnSelectPath.UseVisualStyleBackColor = true;
            this.btnSelectPath.Click += new System.EventHandler(this.btnSelectPath_Click);
            //
            // chkBoot
            //
            resources.ApplyResources(this.chkBoot, "chkBoot");
            this.chkBoot.Name = "chkBoot";
            this.chkBoot.CheckedChanged += new System.EventHandler(this.chkBoot_CheckedChanged);
            //
            // ProOSUpdateControl
            //
            this.Controls.Add(this.grpMain);
            this.Name = "ProOSUpdateControl";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.ProOSUpdateControl_Load);
            this.grpMain.ResumeLayout(false);
            this.grpMain.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Lets the user choose an image file and then reads its firmware info. async void is
        /// needed because this is an event handler, so exceptions escaping ShowFWInfoAsync are not
        /// observed by any caller.
        /// </summary>
        private async void btnSelectPath_Click(object sender, EventArgs e)
        {
            this.commandCancelled = false;
            ResourceManager resourceManager = new ResourceManager(typeof(ProTransResources));
            string typeName = resourceManager.GetString("FileTypeNameImage");
            string allFileTypes = resourceManager.GetString("AllFileTypes");
            string title = resourceManager.GetString("SelectImageFile");
            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                fileDialog.FileOk += FileDialog_FileOk;
                fileDialog.DefaultExt = imageFileExt;
                fileDialog.AddExtension = true;
                String fileName = this.txtImagePath.Text;
                string ext = imageFileExt;
                // The filter is built from imageFileExt, the image extension expected for the
                // device.
                fileDialog.Filter = typeName + " (*" + ext + ")|*" + ext;
                fileDialog.CheckPathExists = true;
                // The initial directory comes from rootPath when it is set. Otherwise it comes
                // from the text box path, which then also seeds rootPath. For example, rootPath
                // "D:\fw\panel.fwf" opens the dialog in "D:\fw".
                if (rootPath != null && rootPath.Length > 0)
                {
                    fileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(rootPath);
                }
                else if (!string.IsNullOrEmpty(fileName))
                {
                    fileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    rootPath = fileName;
                }
                fileDialog.CheckFileExists = true;
                fileDialog.Title = title;
                fileDialog.FilterIndex = 1;
                fileDialog.RestoreDirectory = true;
                fileDialog.ShowReadOnly = false;
                // The dialog is modal. Only OK updates the path and triggers the firmware query,
                // so Cancel leaves both the text box and rootPath unchanged.
                DialogResult result = fileDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    txtImagePath.Text = fileDialog.FileName;
                    rootPath = fileDialog.FileName;
                    // The info text is cleared first, so the firmware output starts in an empty
                    // block and the timestamp gets no leading blank line.
                    this.infoBlock.InformationText.Clear();
                    await ShowFWInfoAsync(this.ImageFile);
                }
            }
        }

        /// <summary>
        /// Appends the expected extension when the chosen name lacks it. The comparison is
        /// case-insensitive through ToUpper: "a.FWF" stays as it is, while "a.bin" becomes
        /// "a.bin.fwf" when imageFileExt is ".fwf".
        /// </summary>
        private void FileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!(sender is OpenFileDialog fileDialog))
            {
                return;
            }
            if (!fileDialog.FileName.ToUpper().EndsWith(imageFileExt.ToUpper()))
            {
                fileDialog.FileName += imageFileExt;
            }
        }

        /// <summary>
        /// Queries the device status without asking for confirmation on cancel. Setting
        /// currentCommand to GetDeviceStatus suppresses per-line transfer messages and allows the
        /// finish message instead.
        /// </summary>
        private async void btnStatus_Click(object sender, EventArgs e)
        {
            this.infoBlock.InformationText.Clear();
            OutputTimeStamp();
            this.cancelHandling = CancelHandling.NoConfirmation;
            this.commandCancelled = false;
            string imageFile = this.ImageFile;
            Boolean booting = this.Booting;

            this.CheckCategories();
            this.currentCategory = this.categoryOSUpdate;

            this.currentAction = AppTransferAction.OSUpdate;
            this.currentCommand = Command.GetDeviceStatus;

            this.transferService = Context.GetTransferService(DeviceTypeInfo.DeviceType);

            if (transferService != null)
            {
                MultiLanguageString message;
                ResourceManager resourceManager = new ResourceManager(typeof(ProTransResources));
                string activity = resourceManager.GetString("EstablishingConnection");

                resourceManager = new ResourceManager(typeof(AppTransferSnapIn));
                String title = resourceManager.GetString("OSUpdateProgressTitle");
                string communicationSetting = "";
                string stationSetting = "";
                // CommunicationSettings is split at its first ';'. For example, "x;y;z" gives
                // communication "x" and station "y;z". If the string has no ';' or starts with
                // one, both parts stay empty.
                int commaPos = CommunicationSettings.IndexOf(';');
                if (commaPos > 0)
                {
                    communicationSetting = CommunicationSettings.Substring(0, commaPos);
                    stationSetting = CommunicationSettings.Substring(commaPos + 1);
                }

                try
                {
                    // connect all events
                    this.ConnectEvents();
                    String cmdLine = "/GET_DEVICE_STATUS ";
                    cmdLine = cmdLine + imageFile;
                    if (chkBoot.Checked)
                    {
                        cmdLine = cmdLine + " #@";
                    }
                    if (macAddressBox.Visible)
                    {
                        cmdLine = cmdLine + macAddressBox.Text;
                    }
                    // A total of -1 gives a progress display with no known byte count, and step 1
                    // shows the connection activity text.
                    InitializeProgress(title, -1, true);
                    UpdateProgress(activity, 1);
                    Exception backupEx = null;
                    QueryStatusResult transferResult = new QueryStatusResult(TransferResults.FailedWithoutActivityInfo);
                    try
                    {
                        // An exception here is logged and kept as backupEx. transferResult then
                        // keeps its failing default, so the failure message below still appears
                        // with the exception attached.
                        transferResult = await transferService.QueryStatusAsync(communicationSetting, stationSetting, imageFile);
                    }
                    catch (System.Exception ex)
                    {
                        ErrorService.AddMessageToLogFile(this, ex);
                        backupEx = ex;
                    }
                    if (transferResult.Results != TransferResults.Success)
                    {
                        message = new MultiLanguageString("OSUpdateFailed", typeof(AppTransferSnapIn));
                        ErrorService.AddMessage(this, OutputChannels.Both, this.currentCategory, MessageLevels.Always, message, null, backupEx);
                    }
                }
                catch (System.Exception ex)
                {
                    message = new MultiLanguageString("OSUpdateFailed", typeof(AppTransferSnapIn));
                    ErrorService.AddMessage(this, OutputChannels.Both, this.currentCategory, MessageLevels.Always, message, null, ex);
                }
            }
        }

        private void macAddressBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender is MaskedTextBox)
            {
                // Only hex digits, number-pad digits and the Home, End, Left, Right, Backspace and
                // Delete keys get through. KeyData includes modifiers, so Shift+A is suppressed.
                // Typed letters A–F are still accepted with either case.
                if (!IsValidKey4MACChar(e.KeyData))
                {
                    e.SuppressKeyPress = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Wired to the info block's start action. When ContainHanZi reports true for the path, a
        /// resource message is shown and no update starts.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            if (ContainHanZi(ImageFile))
            {
                ShowMessage("CanNotContainHanZi", "");
                return;
            }
            OSUpdate(ImageFile);
        }

        /// <summary>
        /// The MAC field is shown only when boot is checked, the online access mode is industrial
        /// Ethernet and the official device name matches one of the two listed names. In every
        /// other case it is hidden. A null CurrentDeviceOnlineAccess makes the ?. comparison false,
        /// so the field stays hidden.
        /// </summary>
        private void chkBoot_CheckedChanged(object sender, EventArgs e)
        {
            bool showMAC = false;
            if (chkBoot.Checked)
            {
                if (CurrentDeviceOnlineAccess?.ModeType == S7DosWrapper.NETWORK_TYPE.INDUSTRIAL_ETHERNET)
                {
                    string recentDeviceType = DeviceTypeInfo.OfficialDeviceName;
                    if (recentDeviceType == "Smart 1000 IE" || recentDeviceType == "Smart 700 IE")
                    {
                        showMAC = true;
                    }
                }
            }
            ShowMACAddress(showMAC);
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Reads firmware information for the given image file. With currentCommand at
        /// GetFirmwareInfo, service messages go straight into the info block unless a cancel was
        /// recorded. If the path is empty, only the timestamp and the state fields are set, and no
        /// service call is made.
        /// </summary>
        private async Task ShowFWInfoAsync(string imageFile)
        {
            OutputTimeStamp();
            string fullPath = imageFile;
            Boolean booting = this.Booting;

            this.CheckCategories();
            this.currentCategory = this.categoryOSUpdate;

            this.currentAction = AppTransferAction.OSUpdate;
            this.currentCommand = Command.GetFirmwareInfo;

            this.transferService = Context.GetTransferService(DeviceTypeInfo.DeviceType);
            if (transferService != null)
            {
                MultiLanguageString message;
                ResourceManager resourceManager = new ResourceManager(typeof(AppTransferSnapIn));
                if (fullPath != null && fullPath.Length > 0)
                {
                    String communicationSetting = "";
                    String stationSetting = "";
                    int commaPos = CommunicationSettings.IndexOf(';');
                    if (commaPos > 0)
                    {
                        communicationSetting = CommunicationSettings.Substring(0, commaPos);
                        stationSetting = CommunicationSettings.Substring(commaPos + 1);
                    }
                    // The title must be read before resourceManager is replaced, because it comes
                    // from the AppTransferSnapIn resources while the activity text comes from
                    // ProTransResources.
                    String title = resourceManager.GetString("OSUpdateProgressTitle");
                    resourceManager = new ResourceManager(typeof(ProTransResources));
                    String retrieve = resourceManager.GetString("RetrieveInformation");
                    //Here the no of bytes to be written are unknown, hence-1 is hidden in the progress bar
                    InitializeProgress(title, -1, true);
                    UpdateProgress(retrieve, 1);
                    try
                    {
                        // connect all events
                        this.ConnectEvents();
                        String cmdLine = "/GET_FIRMWARE_INFO " + fullPath;
                        Exception backupEx = null;
                        TransferResults transferResult = TransferResults.FailedWithoutActivityInfo;
                        try
                        {
                            // The firmware query works in the same way as the status query: an
                            // exception is logged, kept for the message, and leaves the default
                            // failing result in place.
                            transferResult = await transferService.GetFirmwareInfoAsync(communicationSetting, stationSetting, imageFile);
                        }
                        catch (System.Exception ex)
                        {
                            ErrorService.AddMessageToLogFile(this, ex);
                            backupEx = ex;
                        }
                        if (transferResult != TransferResults.Success)
                        {
                            message = new MultiLanguageString("OSUpdateFailed", typeof(AppTransferSnapIn));
                            ErrorService.AddMessage(this, OutputChannels.Both, this.currentCategory, MessageLevels.Always, message, null, backupEx);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        message = new MultiLanguageString("OSUpdateFailed", typeof(AppTransferSnapIn));
                        ErrorService.AddMessage(this, OutputChannels.Both, this.currentCategory, MessageLevels.Always, message, null, ex);
                    }
                }
            }
        }
        /// <summary>
        /// Starts the update itself. ConfirmationWarning makes the base ask before cancelling. The
        /// service call is synchronous, so the UI thread is occupied until it returns.
        /// </summary>
        private void OSUpdate(string imageFile)
        {
            this.OutputTimeStamp();
            this.cancelHandling = CancelHandling.ConfirmationWarning;
            this.commandCancelled = false;
            string fullPath = imageFile;
            Boolean booting = this.Booting;

            this.CheckCategories();
            this.currentCategory = this.categoryOSUpdate;

            this.currentAction = AppTransferAction.OSUpdate;
            this.currentCommand = Command.StartOSUpdate;

            this.transferService = Context.GetTransferService(DeviceTypeInfo.DeviceType);

            if (transferService != null)
            {
                MultiLanguageString message;
                ResourceManager resourceManager = new ResourceManager(typeof(AppTransferSnapIn));
                if (fullPath != null && fullPath.Length > 0)
                {
                    String communicationSetting = "";
                    String stationSetting = "";
                    int commaPos = CommunicationSettings.IndexOf(';');
                    if (commaPos > 0)
                    {
                        communicationSetting = CommunicationSettings.Substring(0, commaPos);
                        stationSetting = CommunicationSettings.Substring(commaPos + 1);
                    }

                    try
                    {
                        // connect all events
                        this.ConnectEvents();
                        String title = resourceManager.GetString("OSUpdateProgressTitle");
                        String activity = resourceManager.GetString("ActivityStartOSUpdate");
                        // Unlike the queries, the update uses a fixed total of 100 for its
                        // progress bar.
                        InitializeProgress(title, 100, true);
                        UpdateProgress(activity, 1);
                        // The command line is the path, then " #@" when boot is checked, then the
                        // MAC text when the field is visible. For example, "D:\fw\x.fwf #@" is
                        // followed by the masked text. Because TextMaskFormat is
                        // IncludePromptAndLiterals, that text contains the separators and the
                        // prompt characters of any unfilled positions.
                        String cmdLine = fullPath;
                        if (chkBoot.Checked)
                        {
                            cmdLine = cmdLine + " #@";
                        }
                        if (macAddressBox.Visible)
                        {
                            cmdLine = cmdLine + macAddressBox.Text;
                        }
                        Exception backupEx = null;
                        TransferResults transferResult = TransferResults.FailedWithoutActivityInfo;
                        try
                        {
                            transferResult = transferService.OSUpdate(communicationSetting, stationSetting, fullPath, cmdLine);
                        }
                        catch (System.Exception ex)
                        {
                            ErrorService.AddMessageToLogFile(this, ex);
                            backupEx = ex;
                        }
                        if (transferResult != TransferResults.Success)
                        {
                            message = new MultiLanguageString("OSUpdateFailed", typeof(AppTransferSnapIn));
                            ErrorService.AddMessage(this, OutputChannels.Both, this.currentCategory, MessageLevels.Always, message, null, backupEx);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        message = new MultiLanguageString("OSUpdateFailed", typeof(AppTransferSnapIn));
                        ErrorService.AddMessage(this, OutputChannels.Both, this.currentCategory, MessageLevels.Always, message, null, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Restores the page when the OS update action becomes current. The image path is always
        /// replaced from the transfer manager, even by an empty string. The MAC text is replaced
        /// only when a non-blank value was saved, so a blank setting keeps the current box content.
        /// </summary>
        private void RetrieveValues()
        {
            ICustomizationService customization = Context.GetService(typeof(ICustomizationService)) as ICustomizationService;
            if (customization != null)
            {
                this.txtImagePath.Text = GetFirmwarePath();
                string recoveredValue;
                customization.GetSettingString(CustomizationTypes.UserFolder, settingNameOther);
                customization.GetSettingString(CustomizationTypes.MachineFolder, settingNameComParameters);

                recoveredValue = customization.GetSettingString(CustomizationTypes.UserFolder, settingNameMACAddress);
                if (!string.IsNullOrWhiteSpace(recoveredValue))
                {
                    this.macAddressBox.Text = recoveredValue;
                }
            }
        }

        /// <summary>
        /// Asks the transfer manager for the image path by the key "DEVICE=" plus the device's
        /// internal version and name. The device in hmiDevice takes precedence over DeviceTypeInfo,
        /// and if both are null the result is empty.
        /// </summary>
        private string GetFirmwarePath()
        {
            string path = string.Empty;
            if (hmiDevice != null)
            {
                path = (UtahApplication.ManagerContext.GetService(typeof(IAppTransferManager)) as IAppTransferManager)
                    ?.GetImagePath("DEVICE=" + this.hmiDevice.GetDeviceTypeInfo().InternalVersionAndName);
            }
            else if (DeviceTypeInfo != null)
            {
                path = (UtahApplication.ManagerContext.GetService(typeof(IAppTransferManager)) as IAppTransferManager)
                    ?.GetImagePath("DEVICE=" + DeviceTypeInfo.InternalVersionAndName);
            }

            // Quotes around the path returned by the manager are stripped. If the manager service
            // is missing or returns no path, an empty string is returned.
            return path?.Replace("\"", "") ?? string.Empty;

        }

        /// <summary>
        /// Called only from FinishTransferNotify after a successful transfer. The MAC text is saved
        /// even while the field is hidden.
        /// </summary>
        private void SaveValues()
        {
            ICustomizationService customization = Context.GetService(typeof(ICustomizationService)) as ICustomizationService;
            if (customization != null)
            {
                string settingValue = "";
                if (this.chkBoot.Checked)
                {
                    settingValue = settingValue + "BOOTING ";
                }
                customization.SaveSetting(CustomizationTypes.UserFolder, settingNameOther, settingValue);
                customization.SaveSetting(CustomizationTypes.UserFolder, settingNameMACAddress, this.macAddressBox.Text);
            }
        }
        /// <summary>
        /// The key must equal one of the listed values exactly, so any modifier combination fails.
        /// The number-pad check relies on NumPad0 through NumPad9 being consecutive values of the
        /// Keys enum.
        /// </summary>
        private bool IsValidKey4MACChar(Keys keys)
        {

            if (keys == Keys.D0 || keys == Keys.D1 || keys == Keys.D2 || keys == Keys.D3 || keys == Keys.D4 || keys == Keys.D5
                || keys == Keys.D6 || keys == Keys.D7 || keys == Keys.D8 || keys == Keys.D9 || keys == Keys.A || keys == Keys.B
                || keys == Keys.C || keys == Keys.D || keys == Keys.E || keys == Keys.F || keys == Keys.Home || keys == Keys.End
                || keys == Keys.Left || keys == Keys.Right || keys == Keys.Back || keys == Keys.Delete
                || (keys >= Keys.NumPad0 && keys <= Keys.NumPad9))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Label and box always change visibility together. Both OSUpdate and btnStatus_Click test
        /// the box's visibility before appending the MAC text.
        /// </summary>
        private void ShowMACAddress(bool bVisible = true)
        {
            this.lblMAC.Visible = bVisible;
            this.macAddressBox.Visible = bVisible;
        }

        #region Help

        /// <summary>
        /// Registers a help ID and tooltip resource for each of seven controls. UnRegisterHelp must
        /// release the same seven, so both lists need to change together.
        /// </summary>
        private void RegisterHelp()
        {
            if (Context != null)
            {
                IHmiHelp hmiHelp = Context.GetService(typeof(IHmiHelp)) as IHmiHelp;
                if (hmiHelp != null)
                {
                    hmiHelp.RegisterHelp(this.txtImagePath, "TRANSFER_PROSAVE_OSUPDATECONTROL_IMAGEPATH", new MultiLanguageString("txtImagePath.ToolTipText", typeof(ProTransResources)));
                    hmiHelp.RegisterHelp(this.btnSelectPath, "TRANSFER_PROSAVE_OSUPDATECONTROL_SELECTPATH", new MultiLanguageString("btnOSUpdateSelectPath.ToolTipText", typeof(ProTransResources)));
                    hmiHelp.RegisterHelp(this.btnStatus, "TRANSFER_PROSAVE_OSUPDATECONTROL_STATUS", new MultiLanguageString("btnStatus.ToolTipText", typeof(ProTransResources)));
                    hmiHelp.RegisterHelp(this.chkBoot, "TRANSFER_PROSAVE_OSUPDATECONTROL_RESET", new MultiLanguageString("chkBoot.ToolTipText", typeof(ProTransResources)));
                    hmiHelp.RegisterHelp(this.macAddressBox, "TRANSFER_PROSAVE_OSUPDATECONTROL_MACADDRESS", new MultiLanguageString("macAddressBox.ToolTipText", typeof(ProTransResources)));
                    hmiHelp.RegisterHelp(this.infoBlock.InformationText, "TRANSFER_PROSAVE_OSUPDATECONTROL_OSUPDATEINFO", new MultiLanguageString("txtInfo.ToolTipText", typeof(ProTransResources)));
                    hmiHelp.RegisterHelp(this.infoBlock.InformationAction, "TRANSFER_PROSAVE_OSUPDATECONTROL_START", new MultiLanguageString("btnStartOSUpdate.ToolTipText", typeof(ProTransResources)));
                }
            }
        }

        private void UnRegisterHelp()
        {
            if (this.Context != null)
            {
                IHmiHelp hmiHelp = Context.GetService(typeof(IHmiHelp)) as IHmiHelp;
                if (hmiHelp != null)
                {
                    hmiHelp.UnregisterHelp(this.txtImagePath);
                    hmiHelp.UnregisterHelp(this.btnStatus);
                    hmiHelp.UnregisterHelp(this.chkBoot);
                    hmiHelp.UnregisterHelp(this.macAddressBox);
                    hmiHelp.UnregisterHelp(this.infoBlock.InformationText);
                    hmiHelp.UnregisterHelp(this.btnSelectPath);
                    hmiHelp.UnregisterHelp(this.infoBlock.InformationAction);
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Fills the info panel title and the start-action caption from resources when the control
        /// loads.
        /// </summary>
        private void ProOSUpdateControl_Load(object sender, EventArgs e)
        {
            ResourceManager resourceManager = new ResourceManager(typeof(ProTransResources));
            if (resourceManager != null)
            {
                string title = resourceManager.GetString("InformationTitle");
                this.infoBlock.InformationPanel.Title = title;

                string buttonText = resourceManager.GetString("StartOSUpdate");
                this.infoBlock.InformationAction.Text = buttonText;
            }
        }

        /// <summary>
        /// Compares text with the last non-empty line of the info block. For example, with the
        /// block holding "12:00:00" followed by a newline and "Done", the text "Done" counts as a
        /// duplicate.
        /// </summary>
        private bool IsDuplicatedMessage(string text)
        {
            string[] messages = this.infoBlock.InformationText.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            return messages[messages.Length - 1] == text;
        }

        /// <summary>
        /// Set the transfer message
        /// </summary>
        protected override void SetText(string text)
        {
            if (!string.IsNullOrWhiteSpace(this.infoBlock.InformationText.Text) && !this.infoBlock.InformationText.Text.EndsWith(Environment.NewLine))
            {
                this.infoBlock.InformationText.Text += Environment.NewLine;
            }
            this.infoBlock.InformationText.Text += text;
            this.infoBlock.InformationText.SelectionStart = this.infoBlock.InformationText.Text.Length;
            this.infoBlock.InformationText.ScrollToCaret();
        }

        /// <summary>
        /// Runs on every action switch, and the info block is reset first. Leaving the OS update
        /// action unchecks boot, which through chkBoot_CheckedChanged also hides the MAC field.
        /// </summary>
        public override async Task NotifyActionChanged(int previousAction, int currentAction)
        {
            this.infoBlock.ResetText();
            if (currentAction != (int)AppTransferAction.OSUpdate)
            {
                this.chkBoot.Checked = false;
                await base.NotifyActionChanged(previousAction, currentAction);
                return;
            }
            this.cancelHandling = CancelHandling.NoConfirmation;

            // Saved values are restored before the base call, so the base works with the restored
            // path and MAC text.
            this.RetrieveValues();
            await base.NotifyActionChanged(previousAction, currentAction);
            // Extension lookup and the firmware query run only when the base call leaves
            // testResult at Success.
            if (this.testResult == TestResult.Success)
            {
                IDeviceTypeService svc = UtahApplication.ManagerContext.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
                if (svc != null)
                {
                    // Only the extension of the mapped image name is kept. For example, "Data.img"
                    // yields ".img". A blank result leaves the previous extension in place.
                    string ext = System.IO.Path.GetExtension(ParseSingleNodeValueInDeviceMappingFile("/DeviceMapping/FunctionMapping/GenerateImage/Datastore/@ImageName"));
                    if (!string.IsNullOrWhiteSpace(ext))
                    {
                        imageFileExt = ext;
                    }
                }
                await ShowFWInfoAsync(this.ImageFile);
            }
        }

        /// <summary>
        /// Appends lastMessage only when it is non-blank and differs from the last line already
        /// shown. AfterShowFinishMessage runs in every case, even when nothing is appended.
        /// </summary>
        protected override void ShowFinishMessage()
        {
            if (CanShowFinishMessage() && !string.IsNullOrWhiteSpace(this.lastMessage)
                && !IsDuplicatedMessage(this.lastMessage))
            {
                if (!this.infoBlock.InformationText.Text.EndsWith(Environment.NewLine))
                {
                    this.infoBlock.InformationText.Text += Environment.NewLine;
                }
                this.infoBlock.InformationText.Text += this.lastMessage;
                this.infoBlock.InformationText.SelectionStart = this.infoBlock.InformationText.Text.Length;
                this.infoBlock.InformationText.ScrollToCaret();
            }
            AfterShowFinishMessage();
        }

        /// <summary>
        /// Clears the cached firmware version, online flag and device type after each finish
        /// message, so the device state has to be read again before it is used.
        /// </summary>
        protected override void AfterShowFinishMessage()
        {
            base.AfterShowFinishMessage();
            CurrentDeviceOnlineAccess.FWVersion = "";
            CurrentDeviceOnlineAccess.Online = false;
            CurrentDeviceOnlineAccess.DeviceType = "";
        }

        /// <summary>
        /// The status query and the update always allow the finish message. The firmware query
        /// depends on the base rule.
        /// </summary>
        protected override bool CanShowFinishMessage()
        {
            return this.currentCommand == Command.StartOSUpdate || this.currentCommand == Command.GetDeviceStatus ||
                base.CanShowFinishMessage();
        }

        /// <summary>
        /// Per-line messages appear only for the firmware query, and only while no cancel has been
        /// recorded. The severity and text are not examined.
        /// </summary>
        protected override bool CanShowTransferMessage(MessageSeverity severity, string message)
        {
            return this.currentCommand != Command.StartOSUpdate && this.currentCommand != Command.GetDeviceStatus && !this.commandCancelled;
        }

        /// <summary>
        /// Only a successful transfer persists the boot flag and MAC text. A failure keeps the
        /// earlier saved values.
        /// </summary>
        protected override void FinishTransferNotify(bool success)
        {
            if (success)
            {
                this.SaveValues();
            }
        }

        /// <summary>
        /// The timestamp always ends up separated from earlier output by a blank line. Text ending
        /// in a newline gets one more newline, and text not ending in one gets two. An empty or
        /// blank block gets the stamp with no newline before it.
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
    }
}
