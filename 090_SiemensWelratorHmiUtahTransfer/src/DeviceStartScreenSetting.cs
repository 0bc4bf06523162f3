/*
 * Lets the user pick a local graphic for an HMI device's start-up screen, then preview, rotate and
 * scale it, and send it to the device, fetch the current one, or reset the device to its default
 * over the transfer service. ShowActionControl binds the context, device type and transfer service
 * and builds a preview of the device from its proxy assembly. NotifyActionChanged fetches the
 * device's current image when this action becomes active. The orientation and size buttons change
 * the image held by displayAreaPictureBox. Apply renders that image at the display's pixel size
 * before uploading it. Apply, reset and fetch each verify the device address first, disable the
 * form and show progress while they run, and re-enable the form and close progress in finally.
 */
namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Net;
    using System.Reflection;
    using System.Resources;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.Services;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
    using Siemens.Welrator.Hmi.Utah.Device;
    using Siemens.Welrator.Hmi.Utah.Framework;
    using Siemens.Welrator.Hmi.Utah.GraphX.GraphXDevices;
    using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
    using Siemens.Welrator.Hmi.Utah.Text;

    public partial class DeviceStartScreenSetting : TransferServiceControl, ITransferComSetttings
    {
        #region Private Fields
        /// <summary>
        /// Resource lookup for this control's localized strings, dialog filter and button icons,
        /// created after InitializeComponent.
        /// </summary>
        private readonly ResourceManager resources;
        private ITransferOnlineAccessService transferOnlineAccessService;
        /// <summary>
        /// Name of the start-up screen file on the device, read from the device type's
        /// Transfer_BootScreenName property. Upload and fetch both pass it, and the fetched copy is
        /// loaded from the temp folder under this name.
        /// </summary>
        private string defaultBootScreenFileName = string.Empty;
        /// <summary>
        /// Local file most recently chosen through the dialog or typed into the path box.
        /// </summary>
        private FileInfo sourceFile;
        /// <summary>
        /// First screen layout of the device type. It supplies the display size used for the upload
        /// resolution, the portrait test and the scaling of the preview overlay. It keeps its
        /// previous value when the property read fails.
        /// </summary>
        private Screen_Layout currentDeviceLayout;
        /// <summary>
        /// Set to the outcome of the last reset or apply, and cleared when an image is fetched from
        /// the device.
        /// </summary>
        private bool bReset = true;
        #endregion
        public DeviceStartScreenSetting()
        {
            // Controls must exist before the event wiring and default icons below touch them.
            InitializeComponent();
            this.resources = new ResourceManager(typeof(DeviceStartScreenSetting));
            // NotifyActionChanged compares the newly selected action against this value to decide
            // whether this control is being shown.
            this.TransferAction = 6;
            this.InitializeEvents();
            // Starts in stretch mode and loads the six button icons.
            this.SetDefault();
        }

        #region public members
        public IDeviceOnlineAccess CurrentDeviceOnlineAccess { get; set; }

        public string CommunicationSettings { get; set; }

        public IHmiDevice SelectedDevice { get; set; }

        public IDeviceTypeInfo DeviceTypeInfo { get; set; }

        public int TransferAction { get; }

        public bool IsPortrait
        {
            get
            {
                // A layout counts as portrait only when the display is strictly taller than it is
                // wide, so a square display is treated as landscape. Upload and fetch rotate the
                // image, and FormatDeviceType strips the orientation flag, based on this result.
                return this.currentDeviceLayout.DisplaySize.Width < this.currentDeviceLayout.DisplaySize.Height;
            }
        }

        #endregion

        #region Overrides


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the help and event registrations made in ShowActionControl and
                // InitializeEvents, and detaches this control from the transfer service's message
                // event so the service holds no reference to it.
                this.UnRegisterHelp();
                this.UnhookEvents();
                if (this.transferService != null)
                {
                    this.transferService.TransferServiceMessage -= new TransferMessageEventHandler(this.TransferMessage);
                }
            }

            base.Dispose(disposing);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Refits the device preview and its display overlay to the new background size.
            this.ResizePreviewPicture();
        }
        #endregion

        #region ITransferActionControl interface implementation
        public void ShowActionControl(IHmiDevice selectedDevice, IContext context, IDeviceTypeInfo deviceTypeInfo)
        {
            // Context must be set first, because SetDevicePreviewPicture and RegisterHelp read
            // services from it.
            this.Context = context;
            this.SelectedDevice = selectedDevice;
            // A selected device's own type info takes precedence over the type info that was
            // passed in.
            this.DeviceTypeInfo = this.SelectedDevice != null ? this.SelectedDevice.GetDeviceTypeInfo() : deviceTypeInfo;
            this.SetDevicePreviewPicture(this.DeviceTypeInfo);
            this.RegisterHelp();
            this.onlineSettingInfoBlock.InformationAction.Text = this.resources.GetString("informationAction.Text");
            this.onlineSettingInfoBlock.InformationPanel.Title = this.resources.GetString("informationPanel.Title");
            // The online access service is looked up only once and then reused on later calls.
            if (this.transferOnlineAccessService == null)
            {
                this.transferOnlineAccessService = this.Context.GetService(typeof(ITransferOnlineAccessService)) as ITransferOnlineAccessService;
            }

            // Fetched again on every call, so the service always matches the current device type.
            this.transferService = this.Context.GetTransferService(this.DeviceTypeInfo.DeviceType);
        }

        public bool DoVerifySettings(string comSettings)
        {
            // Fails when the device access object is missing or its address is empty or cannot be
            // resolved. A null CurrentDeviceOnlineAccess throws inside the try and is caught, so
            // it also yields false.
            bool isIPHasActiveHost = true;
            try
            {
                if (string.IsNullOrEmpty(this.CurrentDeviceOnlineAccess.IPAddress?.ToString()))
                {
                    isIPHasActiveHost = false;
                }
                else
                {
                    // Success requires at least one resolved address. Any exception from the
                    // lookup lands in the catch and counts as failure.
                    isIPHasActiveHost = Dns.GetHostAddresses(this.CurrentDeviceOnlineAccess.IPAddress?.ToString()).Length > 0;
                }
            }
            catch (Exception)
            {
                isIPHasActiveHost = false;
            }

            if (isIPHasActiveHost)
            {
                // Settings are stored only after a successful check; a failed check leaves the
                // previous value in place and reports an error instead.
                this.CommunicationSettings = comSettings;
            }
            else
            {
                this.OutputMessage(new MultiLanguageString("incorrectIPAddress.Text", typeof(DeviceStartScreenSetting)), MessageLevels.Error);
            }

            return isIPHasActiveHost;
        }

        public async Task NotifyActionChanged(int previousAction, int currentAction)
        {
            // The message log is cleared on every action switch, whether or not this control
            // becomes active.
            this.onlineSettingInfoBlock.InformationText.ResetText();
            this.DisconnectEvents();
            if (currentAction == this.TransferAction)
            {
                // Gives the transfer service this control's form as parent window, when the
                // service exposes ITransferStatus.
                if (this.transferService != null)
                {
                    var transStatus = this.transferService as ITransferStatus;
                    if (transStatus != null)
                    {
                        var parentForm = this.FindForm();
                        transStatus.CurrentParentWindow = parentForm;
                    }
                }

                // The device's current start-up screen is fetched only when the compatibility
                // check passes.
                var isSupported = await this.CheckDeviceCompatibilityAsync();
                if (isSupported)
                {
                    await this.GetStartupScreenFromHMIAsync();
                }
            }
            else
            {
                // When another action is selected, the preview image and the path text are
                // dropped.
                this.displayAreaPictureBox.Image = null;
                this.filePathTextBox.ResetText();
            }
        }

        #endregion

        #region Event Handling

        private void FilePathButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                // The remembered folder is used only if it still exists; an empty string from
                // LoadLastOpenPath fails the Directory.Exists check.
                string lastFilePath = this.LoadLastOpenPath();
                if (Directory.Exists(lastFilePath))
                {
                    openFileDialog.InitialDirectory = lastFilePath;
                }

                this.InitializeOpenFileDialog(openFileDialog);

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    using (new WaitCursorHelper())
                    {
                        bool succeeded = false;
                        try
                        {
                            this.sourceFile = new FileInfo(openFileDialog.FileName);
                            if (File.Exists(this.sourceFile.FullName))
                            {
                                // The chosen file is loaded with DarkGray passed to the loader.
                                // Only a non-null result replaces the preview, fills the path box
                                // and stores the folder in the box's Tag for SaveLastOpenPath.
                                Bitmap backgroundImg = MetafileUtils.LoadImageFromFile(this.sourceFile.FullName, Color.DarkGray);
                                if (backgroundImg != null)
                                {
                                    this.displayAreaPictureBox.Image = backgroundImg;
                                    this.filePathTextBox.Text = this.sourceFile.FullName;
                                    this.filePathTextBox.Tag = this.sourceFile.Directory.FullName;
                                    this.SaveLastOpenPath();
                                    succeeded = true;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorService.AddMessageToLogFile(this, ex);
                        }

                        // A missing file, a null image or any exception leads here: the error is
                        // shown and the path box is cleared, while the previous preview image
                        // stays.
                        if (succeeded == false)
                        {
                            this.OutputMessage(new MultiLanguageString("loadLocalGraphicFailed.Text", typeof(DeviceStartScreenSetting)), MessageLevels.Error);
                            this.filePathTextBox.ResetText();
                        }
                    }
                }
            }
        }

        private async void ResetDefaultButton_Click(object sender, EventArgs e)
        {
            // Aborts silently when the UI error service is unavailable. A bad address also aborts,
            // but DoVerifySettings has already reported it.
            bool hasNecessarySerivce = this.Context.GetService(typeof(IUIErrorService)) is IUIErrorService;
            var isSucceeded = this.DoVerifySettings(this.CommunicationSettings);
            if (hasNecessarySerivce == false || isSucceeded == false)
            {
                return;
            }

            try
            {
                var resManager = new ResourceManager(typeof(ProTransResources));
                var progTitle = resManager.GetString("StartScreenSettings");
                var progText = resManager.GetString("RetrieveInformation");

                // Progress is opened and the form disabled before the network call. The finally
                // block undoes both in reverse order, even when an exception is thrown.
                this.InitializeProgress(progTitle, -1, false);
               
                this.UpdateProgress(progText, 1);
                this.EnableContainerForm(false);
                this.transferService = this.Context.GetTransferService(this.DeviceTypeInfo.DeviceType);
                this.ConnectEvents();
                // FormatDeviceType returns an empty string on a name it cannot convert. Unlike
                // Apply, this path still calls the reset with that value.
                var deviceType = this.FormatDeviceType(this.DeviceTypeInfo.OfficialDeviceName.ToString());

                var sucess = false;
                // the retry may be cost longer time, so here can't be sync.
                sucess = (await this.transferService.ResetBootScreen(this.CommunicationSettings, deviceType, this.CurrentDeviceOnlineAccess.IPAddress.ToString()) == TransferResults.Successful);
               
                // Any reset result other than Successful marks the device as offline.
                if (sucess == false)
                {
                    if (this.CurrentDeviceOnlineAccess != null)
                    {
                        this.CurrentDeviceOnlineAccess.Online = false;
                    }
                }

                var messageId = sucess == true ? "startupScreenResetSuccess.Text" : "startupScreenResetFail.Text";
                this.OutputMessage(messageId, sucess == true ? MessageLevels.Success : MessageLevels.Error);

                this.bReset = sucess;
                if (sucess == true)
                {
                    // After a successful reset, the preview is refreshed with the default image
                    // the device now holds.
                    await this.GetStartupScreenFromHMIAsync();
                }
            }
            catch
            {
                this.OutputMessage(new MultiLanguageString("startupScreenResetFail.Text", typeof(DeviceStartScreenSetting)), MessageLevels.Error);
            }
            finally
            {
                this.DisconnectEvents();
                this.EnableContainerForm(true);
                this.CloseProgress();
            }
        }

        private void FilePathTextBox_LostFocus(object sender, EventArgs e)
        {
            // An empty box is ignored. A path that FileInfo rejects is only logged, so sourceFile
            // and the saved folder keep their previous values.
            if (string.IsNullOrEmpty(this.filePathTextBox.Text) == false)
            {
                try
                {
                    this.sourceFile = new FileInfo(this.filePathTextBox.Text);
                    this.filePathTextBox.Tag = this.sourceFile.Directory.FullName;
                    this.SaveLastOpenPath();
                }
                catch (Exception ex)
                {
                    ErrorService.AddMessageToLogFile(this, ex);
                }
            }
        }

        /// <summary>
        /// Wired to the action link of the info block, not to a designer button.
        /// </summary>
        private async void ApplyButton_Click(object sender, EventArgs e)
        {
            bool hasNecessarySerivce = this.Context.GetService(typeof(IUIErrorService)) is IUIErrorService;
            var isSucceeded = this.DoVerifySettings(this.CommunicationSettings);
            if (hasNecessarySerivce == false || isSucceeded == false)
            {
                return;
            }

            // Without an image there is nothing to send, so only the no-graphic message is shown.
            if (this.displayAreaPictureBox.Image != null)
            {
                try
                {
                    var resManager = new ResourceManager(typeof(ProTransResources));
                    var progTitle = resManager.GetString("StartScreenSettings");
                    var progText = resManager.GetString("ApplySettings");
                    this.InitializeProgress(progTitle, -1, false);
                   
                    this.UpdateProgress(progText, 1);
                    this.EnableContainerForm(false);
                    this.transferService = this.Context.GetTransferService(this.DeviceTypeInfo.DeviceType);
                    this.ConnectEvents();
                    // Renders the preview image at the display's pixel size using the current size
                    // mode. For example, zoom mode on a 800x480 display gives an 800x480 bitmap
                    // with the image fitted and padded in black.
                    var targetImg = this.GenerateBootScreenImg(this.displayAreaPictureBox.Image, this.currentDeviceLayout.DisplaySize.Width, this.currentDeviceLayout.DisplaySize.Height, this.displayAreaPictureBox.SizeMode);
                    var deviceType = this.FormatDeviceType(this.DeviceTypeInfo.OfficialDeviceName.ToString());

                    // Portrait images are turned 90 degrees clockwise before upload.
                    // GetStartupScreenFromHMIAsync reverses this with Rotate90FlipXY, which GDI+
                    // treats as a 270 degree rotation.
                    if (this.IsPortrait)
                    {
                        targetImg.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    }

                    // If the device name could not be formatted, the upload is skipped without a
                    // result message; FormatDeviceType has already logged its own error.
                    if (string.IsNullOrEmpty(deviceType) == false)
                    {
                        bool succeeded = false;
                        // the transfer may be cost longer time, so here can't be sync.
                        succeeded = (await this.transferService.SetBootScreen(targetImg, this.CommunicationSettings, deviceType, this.defaultBootScreenFileName, this.CurrentDeviceOnlineAccess.IPAddress.ToString()) == TransferResults.Successful);
                       
                        // A failed transfer marks the device as offline, just as a failed reset or
                        // fetch does.
                        if (succeeded == false)
                        {
                            if (this.CurrentDeviceOnlineAccess != null)
                            {
                                this.CurrentDeviceOnlineAccess.Online = false;
                            }
                        }

                        this.OutputMessage(new MultiLanguageString(succeeded == true ? "startupScreenSetSuccess.Text" : "startupScreenSetFail.Text", typeof(DeviceStartScreenSetting)), succeeded == true ? MessageLevels.Success : MessageLevels.Error);
                        this.bReset = succeeded;
                    }

                    // The rendered bitmap is a separate copy, so disposing it leaves the preview
                    // image untouched.
                    targetImg.Dispose();
                }
                catch (Exception ex)
                {
                    ErrorService.AddMessageToLogFile(this, ex);
                    this.OutputMessage(new MultiLanguageString("startupScreenSetFail.Text", typeof(DeviceStartScreenSetting)), MessageLevels.Error);
                }
                finally
                {
                    this.DisconnectEvents();
                    this.EnableContainerForm(true);
                    this.CloseProgress();
                }
            }
            else
            {
                this.OutputMessage(new MultiLanguageString("noGraphicSelected.Text", typeof(DeviceStartScreenSetting)), MessageLevels.Error);
            }
        }

        private async void ShowFromHMIButton_Click(object sender, EventArgs e)
        {
            await this.GetStartupScreenFromHMIAsync();
        }

        private void ImageOrient_Change(object sender, EventArgs e)
        {
            // Each orientation button got its RotateFlipType as Tag in InitializeComponent; a
            // sender without such a Tag is ignored.
            if (sender is System.Windows.Forms.Button button)
            {
                if (button.Tag is RotateFlipType rotateType)
                {
                    if (this.displayAreaPictureBox.Image != null)
                    {
                        // Rotates the displayed image in place, so several clicks accumulate; four
                        // 90 degree clicks return it to its start. The same image is later
                        // rendered for upload.
                        this.displayAreaPictureBox.Image.RotateFlip(rotateType);
                        this.displayAreaPictureBox.Invalidate();
                    }
                }
            }
        }

        private void DisplayImage_SizeModeChange(object sender, EventArgs e)
        {
            if (sender is System.Windows.Forms.Button button)
            {
                // Zoom and stretch carry their PictureBoxSizeMode as Tag. The mode is only changed
                // while an image is shown, and it later selects the rendering in
                // GenerateBootScreenImg.
                if (button.Tag is PictureBoxSizeMode sizeMode)
                {
                    if (this.displayAreaPictureBox.Image != null)
                    {
                        this.displayAreaPictureBox.SizeMode = sizeMode;
                        this.displayAreaPictureBox.Invalidate();
                    }
                }
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// UnhookEvents removes exactly this set of handlers, so both lists must be changed
        /// together.
        /// </summary>
        private void InitializeEvents()
        {
            this.filePathButton.Click += this.FilePathButton_Click;
            this.filePathTextBox.LostFocus += this.FilePathTextBox_LostFocus;
            this.stretchButton.Click += this.DisplayImage_SizeModeChange;
            this.zoomButton.Click += this.DisplayImage_SizeModeChange;
            this.resetDefaultButton.Click += this.ResetDefaultButton_Click;
            this.onlineSettingInfoBlock.InformationAction.Click += this.ApplyButton_Click;
            this.rotate90CButton.Click += this.ImageOrient_Change;
            this.rotateMirrorButton.Click += this.ImageOrient_Change;
            this.rotateFlipButton.Click += this.ImageOrient_Change;
            this.rotate90CCButton.Click += this.ImageOrient_Change;
        }

        /// <summary>
        /// Mirrors InitializeEvents and is called from Dispose.
        /// </summary>
        private void UnhookEvents()
        {
            this.filePathButton.Click -= this.FilePathButton_Click;
            this.filePathTextBox.LostFocus -= this.FilePathTextBox_LostFocus;
            this.stretchButton.Click -= this.DisplayImage_SizeModeChange;
            this.zoomButton.Click -= this.DisplayImage_SizeModeChange;
            this.resetDefaultButton.Click -= this.ResetDefaultButton_Click;
            this.onlineSettingInfoBlock.InformationAction.Click -= this.ApplyButton_Click;
            this.rotate90CButton.Click -= this.ImageOrient_Change;
            this.rotateMirrorButton.Click -= this.ImageOrient_Change;
            this.rotateFlipButton.Click -= this.ImageOrient_Change;
            this.rotate90CCButton.Click -= this.ImageOrient_Change;
        }

        /// <summary>
        /// Both picture boxes share one help key and tooltip. Every control registered here must
        /// also be unregistered in UnRegisterHelp.
        /// </summary>
        private void RegisterHelp()
        {
            if (this.Context != null)
            {
                IHmiHelp help = this.Context.GetService(typeof(IHmiHelp)) as IHmiHelp;
                if (help != null)
                {
                    help.RegisterHelp(this.filePathButton, @"TRANSFER_DEVICESTARTUPSCREENSETTING_FILEPATHBUTTON", new MultiLanguageString("filePathButton.ToolTipText", typeof(DeviceStartScreenSetting)));
                    help.RegisterHelp(this.previewPictureBox, @"TRANSFER_DEVICESTARTUPSCREENSETTING_PREVIEWPICTUREBOX", new MultiLanguageString("previewPictureBox.ToolTipText", typeof(DeviceStartScreenSetting)));
                    help.RegisterHelp(this.displayAreaPictureBox, @"TRANSFER_DEVICESTARTUPSCREENSETTING_PREVIEWPICTUREBOX", new MultiLanguageString("previewPictureBox.ToolTipText", typeof(DeviceStartScreenSetting)));
                    help.RegisterHelp(this.showFromHMIButton, @"TRANSFER_DEVICESTARTUPSCREENSETTING_SHOWFROMHMIBUTTON", new MultiLanguageString("showFromHMIButton.ToolTipText", typeof(DeviceStartScreenSetting)));
                    help.RegisterHelp(this.onlineSettingInfoBlock.InformationAction, @"TRANSFER_DEVICESTARTUPSCREENSETTING_APPLYBUTTON", new MultiLanguageString("applyButton.ToolTipText", typeof(DeviceStartScreenSetting)));
                    help.RegisterHelp(this.onlineSettingInfoBlock.InformationText, @"TRANSFER_DEVICESTARTUPSCREENSETTING_TXTINFO", new MultiLanguageString("informationPanel.ToolTipText", typeof(DeviceStartScreenSetting)));
                    help.RegisterHelp(this.resetDefaultButton, @"TRANSFER_DEVICESTARTUPSCREENSETTING_RESETDEFAULTBUTTON", new MultiLanguageString("resetDefaultButton.ToolTipText", typeof(DeviceStartScreenSetting)));
                    help.RegisterHelp(this.rotateFlipButton, @"TRANSFER_DEVICESTARTUPSCREENSETTING_ROTATEFLIPBUTTON", new MultiLanguageString("rotateFlipButton.ToolTipText", typeof(DeviceStartScreenSetting)));
                    help.RegisterHelp(this.rotateMirrorButton, @"TRANSFER_DEVICESTARTUPSCREENSETTING_ROTATEMIRRORBUTTON", new MultiLanguageString("rotateMirrorButton.ToolTipText", typeof(DeviceStartScreenSetting)));
                    help.RegisterHelp(this.rotate90CCButton, @"TRANSFER_DEVICESTARTUPSCREENSETTING_LEFTROTATE90DEGREEBUTTON", new MultiLanguageString("rotate90CCButton.ToolTipText", typeof(DeviceStartScreenSetting)));
                    help.RegisterHelp(this.rotate90CButton, @"TRANSFER_DEVICESTARTUPSCREENSETTING_RIGHTROTATE90DEGREEBUTTON", new MultiLanguageString("rotate90CButton.ToolTipText", typeof(DeviceStartScreenSetting)));
                    help.RegisterHelp(this.stretchButton, @"TRANSFER_DEVICESTARTUPSCREENSETTING_STRETCHBUTTON", new MultiLanguageString("stretchButton.ToolTipText", typeof(DeviceStartScreenSetting)));
                    help.RegisterHelp(this.zoomButton, @"TRANSFER_DEVICESTARTUPSCREENSETTING_ZOOMBUTTON", new MultiLanguageString("zoomButton.ToolTipText", typeof(DeviceStartScreenSetting)));
                }
            }
        }

        private void UnRegisterHelp()
        {
            if (this.Context != null)
            {
                // Nothing is unregistered when the context or help service is missing.
                IHmiHelp help = this.Context.GetService(typeof(IHmiHelp)) as IHmiHelp;
                if (help != null)
                {
                    help.UnregisterHelp(this.filePathButton);
                    help.UnregisterHelp(this.previewPictureBox);
                    help.UnregisterHelp(this.displayAreaPictureBox);
                    help.UnregisterHelp(this.showFromHMIButton);
                    help.UnregisterHelp(this.onlineSettingInfoBlock.InformationAction);
                    help.UnregisterHelp(this.onlineSettingInfoBlock.InformationText);
                    help.UnregisterHelp(this.resetDefaultButton);
                    help.UnregisterHelp(this.rotateFlipButton);
                    help.UnregisterHelp(this.rotateMirrorButton);
                    help.UnregisterHelp(this.rotate90CCButton);
                    help.UnregisterHelp(this.rotate90CButton);
                    help.UnregisterHelp(this.stretchButton);
                    help.UnregisterHelp(this.zoomButton);
                }
            }
        }

        private void SetDefault()
        {
            // Stretch is the starting size mode, so Apply stretches the image until the zoom
            // button is pressed.
            this.displayAreaPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;

            this.stretchButton.BackgroundImage = this.resources.GetObject(@"Stretch") as Image;
            this.zoomButton.BackgroundImage = this.resources.GetObject(@"Zoom") as Image;
            this.rotate90CButton.BackgroundImage = this.resources.GetObject(@"Rotate_90C") as Image;
            this.rotateMirrorButton.BackgroundImage = this.resources.GetObject(@"Rotate_Mirror") as Image;
            this.rotateFlipButton.BackgroundImage = this.resources.GetObject(@"Rotate_Flip") as Image;
            this.rotate90CCButton.BackgroundImage = this.resources.GetObject(@"Rotate_90CC") as Image;

            this.stretchButton.BackgroundImageLayout = ImageLayout.Center;
            this.zoomButton.BackgroundImageLayout = ImageLayout.Center;
            this.rotate90CButton.BackgroundImageLayout = ImageLayout.Center;
            this.rotateMirrorButton.BackgroundImageLayout = ImageLayout.Center;
            this.rotateFlipButton.BackgroundImageLayout = ImageLayout.Center;
            this.rotate90CCButton.BackgroundImageLayout = ImageLayout.Center;
        }

        /// <summary>
        /// Nothing is done until CreateDeviceLayoutsImage has supplied a device image.
        /// </summary>
        private void ResizePreviewPicture()
        {
            if (this.previewPictureBox.Image == null)
            {
                return;
            }

            try
            {
                // Fits the device image into the background while keeping its aspect ratio, then
                // centres it. For example, a 1000x600 image in a 500x400 background gives 500x300
                // at (0, 50).
                this.CalculateNewSize(this.previewPictureBackground.Width, this.previewPictureBackground.Height, (int)this.previewPictureBox.Image.PhysicalDimension.Width, (int)this.previewPictureBox.Image.PhysicalDimension.Height, out int bootScreenWidth, out int bootScreenHeight);
                this.previewPictureBox.Size = new Size(bootScreenWidth, bootScreenHeight);
                this.previewPictureBox.Location = new Point((this.previewPictureBackground.Width / 2) - (bootScreenWidth / 2), (this.previewPictureBackground.Height / 2) - (bootScreenHeight / 2));
                // Places the display overlay at the device layout's display rectangle, scaled to
                // the preview size. For example, with a 1000x600 device, an 800x480 display at
                // (100, 60) and a 500x300 preview, the overlay is 400x240 at (50, 30).
                this.displayAreaPictureBox.Size = new Size(
                    (this.currentDeviceLayout.DisplaySize.Width * bootScreenWidth) / this.currentDeviceLayout.DeviceSize.Width,
                    (this.currentDeviceLayout.DisplaySize.Height * bootScreenHeight) / this.currentDeviceLayout.DeviceSize.Height);
                this.displayAreaPictureBox.Location = new Point(
                    (this.currentDeviceLayout.DisplayPosition.X * bootScreenWidth) / this.currentDeviceLayout.DeviceSize.Width,
                    (this.currentDeviceLayout.DisplayPosition.Y * bootScreenHeight) / this.currentDeviceLayout.DeviceSize.Height);
            }
            catch (SystemException se)
            {
                // A zero image or device dimension causes a DivideByZeroException, which is a
                // SystemException and is only logged here, leaving the previous sizes.
                ErrorService.AddMessageToLogFile(this, se);
            }
        }

        /// <summary>
        /// Nothing changes when no type info is given.
        /// </summary>
        private void SetDevicePreviewPicture(IDeviceTypeInfo deviceTypeInfo)
        {
            if (deviceTypeInfo != null)
            {
                // update preview image
                this.previewPictureBox.Image = this.CreateDeviceLayoutsImage();

                // update layout information
                if (UtahApplication.ManagerContext.GetService(typeof(IDeviceTypeService)) is IDeviceTypeService deviceTypeService)
                {
                    // The layout and file name are read from the application's manager context,
                    // not from this control's context.
                    IPropertyAccess propertyAccess = deviceTypeService.GetDeviceTypeProxy(deviceTypeInfo.DeviceType);
                    if (propertyAccess != null)
                    {
                        Screen_Layout[] layouts = null;
                        var onlinePropertyResult = PropertyResults.ProtocolError;
                        layouts = (Screen_Layout[])propertyAccess.GetProperty("Screen_Layouts", out onlinePropertyResult);
                        if (onlinePropertyResult == PropertyResults.Successful)
                        {
                            // Only the first layout in the array is used.
                            this.currentDeviceLayout = layouts[0];
                        }

                        // Both properties are read separately, and each is applied only if its own
                        // read succeeds.
                        var fileName = (string)propertyAccess.GetProperty("Transfer_BootScreenName", out onlinePropertyResult);
                        if (onlinePropertyResult == PropertyResults.Successful)
                        {
                            this.defaultBootScreenFileName = fileName;
                        }
                    }
                }

                // resize preview image
                this.ResizePreviewPicture();
            }
        }

        private void InitializeOpenFileDialog(OpenFileDialog openFileDialog)
        {
            // Selects the first filter entry from the localized filter string.
            openFileDialog.FilterIndex = 1;
            openFileDialog.Filter = this.resources.GetString("graphicFile.Filter");
            openFileDialog.Title = this.resources.GetString("filePathOpenDialog.Title");
        }

        private async Task GetStartupScreenFromHMIAsync()
        {
            // Same gate as Apply and Reset: returns without a progress window when the UI error
            // service is missing or the address check fails.
            bool hasNecessarySerivce = this.Context.GetService(typeof(IUIErrorService)) is IUIErrorService;
            var isSucceeded = this.DoVerifySettings(this.CommunicationSettings);
            if (hasNecessarySerivce == false || isSucceeded == false)
            {
                return;
            }

            // Kept outside the try so finally can delete the temp folder even after a failure.
            string tempPath = string.Empty;
            bool succeeded = false;

            try
            {
                var resManager = new ResourceManager(typeof(ProTransResources));
                var progTitle = resManager.GetString("StartScreenSettings");
                var progText = resManager.GetString("RetrieveInformation");
                this.InitializeProgress(progTitle, -1, false);
               
                this.UpdateProgress(progText, 1);
                this.EnableContainerForm(false);
                this.transferService = this.Context.GetTransferService(this.DeviceTypeInfo.DeviceType);
                this.ConnectEvents();
                var deviceType = this.FormatDeviceType(this.DeviceTypeInfo.OfficialDeviceName.ToString());
                (TransferResults, string) getResult = await this.transferService.GetBootScreen(this.CommunicationSettings, deviceType, this.CurrentDeviceOnlineAccess.IPAddress.ToString(), this.defaultBootScreenFileName);
                succeeded = getResult.Item1 == TransferResults.Successful;
                tempPath = getResult.Item2;

                if (succeeded)
                {
                    var defaultImg = MetafileUtils.LoadImageFromFile(Path.Combine(tempPath, this.defaultBootScreenFileName), Color.Transparent);
                    if (defaultImg != null)
                    {
                        if (this.IsPortrait)
                        {
                            // Undoes the 90 degree rotation that Apply adds to portrait images
                            // before upload.
                            defaultImg.RotateFlip(RotateFlipType.Rotate90FlipXY);
                        }

                        this.displayAreaPictureBox.Image = defaultImg;
                        // Clears the path box because the preview now shows the device's image
                        // rather than a local file.
                        this.filePathTextBox.ResetText();
                        this.bReset = false;
                    }
                    else
                    {
                        // A successful transfer whose file cannot be loaded is still reported as a
                        // failure.
                        succeeded = false;
                    }
                }
                else
                {
                    if (this.CurrentDeviceOnlineAccess != null)
                    {
                        this.CurrentDeviceOnlineAccess.Online = false;
                    }
                }
            }
            catch (Exception ex)
            {
                succeeded = false;
                ErrorService.AddMessageToLogFile(this, ex);
            }
            finally
            {
                this.DisconnectEvents();
                this.EnableContainerForm(true);
                this.CloseProgress();
                // The temp folder is removed, and the result message is shown, in every case once
                // the early checks have passed.
                this.DeleteTempFile(tempPath);
                var messageId = succeeded == true ? "startupScreenGetSuccess.Text" : "startupScreenGetFail.Text";
                this.OutputMessage(messageId, succeeded == true ? MessageLevels.Success : MessageLevels.Error);
            }
        }
        /// <summary>
        /// Loads the device's proxy assembly from
        /// BaseDirectory\DeviceProxies\Device.&lt;name&gt;.dll and creates the matching type by
        /// reflection. It then reads the proxy's private background field to get the device image.
        /// Returns null when services are missing or loading fails, and rethrows only
        /// OutOfMemoryException.
        /// </summary>
        [SuppressMessage("Reliability", "CA2000: dispose objects before losing scope", Justification = "Using is not available due to the fact that ownership is transferred to the BootScreenControl")]
        [SuppressMessage("Design", "CA1031: Do not catch general exceptions", Justification = "Exceptions are not expected,_every exception not handled is a bug, but the BootScreenControl _must continue to function.")]
        private Image CreateDeviceLayoutsImage()
        {
            Image image = null;
            DeviceBase deviceBase = null;
            Type deviceType = this.DeviceTypeInfo.DeviceType;
            var deviceTypeInfoStr = string.Empty;
            IDeviceTypeService deviceTypeService = this.Context.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;

            if (deviceTypeService != null)
            {
                // Supplies the internal version-and-name string that forms both the assembly file
                // name and the type name.
                deviceTypeInfoStr = deviceTypeService.GetDeviceTypeInfo(deviceType, false).InternalVersionAndName;
            }

            IConfiguration configuration = (IConfiguration)this.Context.GetService(typeof(IConfiguration));

            if (configuration != null)
            {
                var imageFileSb = new StringBuilder(configuration.BaseDirectory);
                if (imageFileSb != null)
                {
                    imageFileSb.Append(@"\DeviceProxies\");
                    imageFileSb.Append(this.CreateAssemblyNameFromDevice(deviceTypeInfoStr));

                    var handleSb = new StringBuilder("Siemens.Welrator.Hmi.Utah.Device.");
                    if (handleSb != null)
                    {
                        handleSb.Append(deviceTypeInfoStr);
                        try
                        {
                            // CreateInstanceFrom loads the assembly file by path, and the type
                            // name is the namespace prefix plus the same internal name.
                            deviceBase = (DeviceBase)Activator.CreateInstanceFrom(imageFileSb.ToString(), handleSb.ToString()).Unwrap();
                            image = deviceBase.GetType().GetField("background", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(deviceBase) as Image;
                            if (image != null)
                            {
                                var metaFile = image as Metafile;
                                // Only a metafile that is neither EMF nor EMF+ is converted to an
                                // anti-aliased EMF+ copy, and the original is disposed. For a
                                // bitmap the cast gives null, null is not equal to false, and the
                                // image is kept as it is.
                                if (metaFile?.GetMetafileHeader().IsEmfOrEmfPlus() == false)
                                {
                                    Image temp = image;
                                    image = MetafileUtils.MetafileToEmfPlusAntiAliased(image);
                                    temp.Dispose();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Out-of-memory errors propagate; any other failure is logged and
                            // yields a null image.
                            if (ex is OutOfMemoryException)
                            {
                                throw;
                            }

                            ErrorService.AddMessageToLogFile(this, ex);
                        }
                    }
                }
            }

            deviceBase = null;
            return image;
        }

        private string CreateAssemblyNameFromDevice(string deviceName)
        {
            // For example, a device name "X" gives "Device.X.dll".
            var sb = new StringBuilder("Device.");
            sb.Append(deviceName);
            sb.Append(".dll");
            return sb.ToString();
        }

        private Bitmap GenerateBootScreenImg(Image sourceImage, int newW, int newH, PictureBoxSizeMode mode)
        {
            Bitmap targetImg = null;

            // Only stretch and zoom can be chosen through the buttons. Any other mode, such as
            // AutoSize or CenterImage, returns a same-size copy of the source, ignoring the
            // display size.
            switch (mode)
            {
                case PictureBoxSizeMode.Normal:
                    targetImg = this.NormalImage(sourceImage, newW, newH);
                    break;
                case PictureBoxSizeMode.StretchImage:
                    targetImg = this.StretchImage(sourceImage, newW, newH);
                    break;
                case PictureBoxSizeMode.Zoom:
                    targetImg = this.ZoomImage(sourceImage, newW, newH);
                    break;
                default:
                    targetImg = new Bitmap(sourceImage);
                    break;
            }

            return targetImg;
        }

        private Bitmap StretchImage(Image sourceImage, int newW, int newH)
        {
            // The source is drawn over the full target size, so its aspect ratio is not kept. The
            // 24-bit format has no alpha channel.
            var targetImg = new Bitmap(newW, newH, PixelFormat.Format24bppRgb);
            Graphics g = Graphics.FromImage(targetImg);
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.DrawImage(sourceImage, new Rectangle(0, 0, newW, newH), new Rectangle(0, 0, sourceImage.Width, sourceImage.Height), GraphicsUnit.Pixel);
            g.Dispose();

            return targetImg;
        }

        private Bitmap NormalImage(Image sourceImage, int newW, int newH)
        {
            // The source rectangle is the on-screen overlay size in pixels rather than the image
            // size, so the top-left part of the image matching that size is scaled to the target.
            int width = this.displayAreaPictureBox.Width;
            int height = this.displayAreaPictureBox.Height;

            var targetImg = new Bitmap(newW, newH, PixelFormat.Format24bppRgb);
            Graphics g = Graphics.FromImage(targetImg);
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.DrawImage(sourceImage, new Rectangle(0, 0, newW, newH), new Rectangle(0, 0, width, height), GraphicsUnit.Pixel);
            g.Dispose();

            return targetImg;
        }

        private Bitmap ZoomImage(Image sourceImage, int desWidth, int desHeight)
        {
            int orCurrentW = sourceImage.Width;
            int orCurrentH = sourceImage.Height;

            int newW, newH;
            // Scales the source to fit inside the target while keeping its aspect ratio. For
            // example, 1024x768 into 800x480 gives 640x480.
            this.CalculateNewSize(desWidth, desHeight, orCurrentW, orCurrentH, out newW, out newH);

            int offsetX, offsetY;
            // For the same example, (800 - 640) / 2 gives an x offset of 80 and a y offset of 0.
            this.CalculateMargin(newW, newH, desWidth, desHeight, out offsetX, out offsetY);

            var targetImg = new Bitmap(desWidth, desHeight, PixelFormat.Format24bppRgb);
            Graphics graphics = Graphics.FromImage(targetImg);
            graphics.InterpolationMode = InterpolationMode.High;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            // The uncovered margins stay black in the uploaded image.
            graphics.Clear(Color.Black);
            graphics.DrawImage(sourceImage, new Rectangle(offsetX, offsetY, newW, newH), new Rectangle(0, 0, orCurrentW, orCurrentH), GraphicsUnit.Pixel);
            graphics.Dispose();
            return targetImg;
        }

        private void CalculateNewSize(int desWidth, int desHeight, int oWidth, int oHeight, out int tWidth, out int tHeight)
        {
            int tempW;
            int tempH;
            float zoomValue = 1.0f;
            // Fits along the longer side first, then rescales if the other side overflows. For
            // example, 1024x768 into 800x480: width 800 gives height 600, which exceeds 480, so
            // height 480 gives width 640. Integer division truncates, and a zero width or height
            // throws DivideByZeroException.
            if (oWidth >= oHeight)
            {
                tempW = (int)(zoomValue * desWidth);
                tempH = tempW * oHeight / oWidth;
            }
            else
            {
                tempH = (int)(zoomValue * desHeight);
                tempW = tempH * oWidth / oHeight;
            }

            if (tempW > desWidth)
            {
                tempW = (int)(zoomValue * desWidth);
                tempH = tempW * oHeight / oWidth;
            }

            if (tempH > desHeight)
            {
                tempH = (int)(zoomValue * desHeight);
                tempW = tempH * oWidth / oHeight;
            }

            tWidth = tempW;
            tHeight = tempH;
        }

        private void CalculateMargin(int imgWidth, int imgHeight, int containerWidth, int containerHeight, out int offsetX, out int offsetY)
        {
            // Centres along only one axis: horizontally when the image is narrower, otherwise
            // vertically when it is shorter. An image that already fills the container is placed
            // at the origin.
            if (imgWidth < containerWidth)
            {
                offsetX = (containerWidth - imgWidth) / 2;
                offsetY = 0;
            }
            else if (imgHeight < containerHeight)
            {
                offsetX = 0;
                offsetY = (containerHeight - imgHeight) / 2;
            }
            else
            {
                offsetX = 0;
                offsetY = 0;
            }
        }

        private void SaveLastOpenPath()
        {
            if (this.Context.GetService(typeof(ICustomizationService)) is ICustomizationService customizationService)
            {
                // The folder comes from the path box's Tag, which both the file dialog and the
                // LostFocus handler set before calling this.
                customizationService.SaveSetting(CustomizationTypes.Workspace, @"LAST_BOOTSCREEN_PATH", this.filePathTextBox.Tag.ToString() ?? string.Empty);
            }
        }

        private string LoadLastOpenPath()
        {
            var lastPath = string.Empty;
            // Returns an empty string when the customization service or the saved setting is
            // missing.
            if (this.Context.GetService(typeof(ICustomizationService)) is ICustomizationService customizationService)
            {
                string oldPath = customizationService.GetSettingString(CustomizationTypes.Workspace, @"LAST_BOOTSCREEN_PATH");
                if (string.IsNullOrEmpty(oldPath) == false)
                {
                    lastPath = oldPath;
                }
            }

            return lastPath;
        }

        private string FormatDeviceType(string oriDeviceTypeStr)
        {
            var deviceTypeStr = string.Empty;
            // Inserts an underscore before the character preceding "IE", then removes all
            // whitespace. For example, "AB 12 IE" has "IE" at 6, so "_" goes in at 5 to give "AB
            // 12_ IE", and then "AB12_IE". If "IE" is missing or comes first, the index becomes
            // negative, Insert throws, and the method logs an error and returns an empty string.
            var strIndex = oriDeviceTypeStr.IndexOf("IE");
            try
            {
                deviceTypeStr = Regex.Replace(oriDeviceTypeStr.Insert(strIndex - 1, "_"), @"\s", string.Empty);
                if (this.IsPortrait)
                {
                    // Portrait devices also have the orientation flag removed from the name.
                    deviceTypeStr = deviceTypeStr.Replace(DEVICE_ORIENT_TYPE_FLAG, string.Empty).TrimEnd();
                }
            }
            catch
            {
                var errorMsg = this.resources.GetString("incorrectDeviceType.Text");
                ErrorService.AddMessage(this, OutputChannels.Utah, 9, MessageLevels.Error, errorMsg, null, null, null, null, null);
            }

            return deviceTypeStr;
        }

        private bool SupportsCustomizedStartScreen(IDeviceOnlineAccess deviceOnlineAccess)
        {
            IDeviceTypeService deviceTypeService = this.Context.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;

            if (deviceTypeService != null)
            {
                // Only the first type whose name and firmware version both match the device
                // decides the result. That type yields false when its proxy or capability property
                // is unavailable.
                foreach (IDeviceTypeInfo typeInfo in deviceTypeService.DeviceTypeInfoList)
                {
                    if (typeInfo.OfficialDeviceName == deviceOnlineAccess.DeviceType && typeInfo.OfficialVersion == deviceOnlineAccess.FWVersion)
                    {
                        IPropertyAccess propertyAccess = deviceTypeService.GetDeviceTypeProxy(typeInfo.DeviceType);

                        if (propertyAccess != null)
                        {
                            var transProCapsRes = PropertyResults.ProtocolError;
                            string resultString = propertyAccess.GetProperty("Transfer_ProSaveCaps", out transProCapsRes) as string;

                            // Check whether StartupScreenSetting is listed in the Transfer_ProSaveCaps property.
                            if (resultString != null && transProCapsRes == PropertyResults.Successful)
                            {
                                // The capability string is searched case-insensitively for the
                                // feature name as a substring.
                                return resultString.IndexOf("StartupScreenSetting", StringComparison.InvariantCultureIgnoreCase) >= 0;
                            }
                        }

                        return false;
                    }
                }
            }

            return false;
        }

        private void DeleteTempFile(string tempPath)
        {
            // An empty path means nothing was fetched, so there is nothing to delete.
            if (string.IsNullOrEmpty(tempPath) == false)
            {
                DirectoryInfo sourceDir = new DirectoryInfo(tempPath);
                try
                {
                    if (Directory.Exists(tempPath))
                    {
                        // delete all the files and folders in temp path first and if there are readonly fils inside make them writable
                        foreach (var file in Directory.GetFiles(tempPath, @"*", SearchOption.AllDirectories))
                        {
                            var fileAttribute = new FileInfo(file);
                            if ((fileAttribute.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            {
                                // XOR clears the read-only bit here because it was just found to
                                // be set. Files with that bit set would otherwise fail to delete.
                                fileAttribute.Attributes = fileAttribute.Attributes ^ FileAttributes.ReadOnly;
                            }

                            fileAttribute.Delete();
                        }

                        if ((sourceDir.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        {
                            sourceDir.Attributes = sourceDir.Attributes ^ FileAttributes.ReadOnly;
                        }

                        // Refresh drops the cached attributes, so the recursive delete below sees
                        // the folder as writable.
                        sourceDir.Refresh();

                        // then delete the temp folder
                        sourceDir.Delete(true);
                    }
                }
                catch (IOException ex)
                {
                    // Delete failures are only logged, so the fetch result and its message are
                    // unaffected.
                    ErrorService.AddMessageToLogFile(this, ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    ErrorService.AddMessageToLogFile(this, ex);
                }
            }
        }

        #endregion

        #region Override
        /// <summary>
        /// Message transfering
        /// </summary>
        /// <param name="sev">Message level</param>
        /// <param name="message">text</param>
        protected override void TransferMessage(MessageSeverity sev, string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            // Info maps to Info and Error to Error; every other severity is shown as Success.
            var messageLevel = sev == MessageSeverity.Info ? MessageLevels.Info : sev == MessageSeverity.Error ? MessageLevels.Error : MessageLevels.Success;
            this.OutputMessage(new MultiLanguageString(message), messageLevel);
        }

        /// <summary>
        /// Output message
        /// </summary>
        /// <param name="resID">Message key</param>
        /// <param name="messageLevel">Message level</param>
        protected override void OutputMessage(string resID, MessageLevels messageLevel)
        {
            this.OutputMessage(new MultiLanguageString(resID, typeof(DeviceStartScreenSetting)), messageLevel);
        }

        /// <summary>
        /// Output message
        /// </summary>
        /// <param name="message">Message content</param>
        /// <param name="level">Message level</param>
        protected override void OutputMessage(MultiLanguageString message, MessageLevels level)
        {
            ErrorService.AddMessage(this, OutputChannels.Utah, 9, level, message, null, null, null, null, null);
            // Each message is appended as a timestamped line. The caret is then moved to the end
            // and scrolled into view so the newest line stays visible.
            this.onlineSettingInfoBlock.InformationText.Text += string.Format("{0}    {1}{2}", DateTime.Now, message.ToString(), Environment.NewLine);
            this.onlineSettingInfoBlock.InformationText.SelectionStart = this.onlineSettingInfoBlock.InformationText.Text.Length;
            this.onlineSettingInfoBlock.InformationText.ScrollToCaret();
        }

        /// <summary>
        /// Get child settings
        /// </summary>
        protected override ITransferComSetttings GetChildSettings()
        {
            // The base class receives this control as its own communication-settings provider.
            return this;
        }

        /// <summary>
        /// To Check support startup screen feature.
        /// </summary>
        /// <param name="deviceOnlineAccess">IDeviceOnlineAccess object</param>
        /// <returns>Bool</returns>
        protected override bool SupportsFeature(IDeviceOnlineAccess deviceOnlineAccess)
        {
            // Feature support depends only on the device type's Transfer_ProSaveCaps property.
            return this.SupportsCustomizedStartScreen(deviceOnlineAccess);
        }

        /// <summary>
        /// Get progress title
        /// </summary>
        /// <param name="resID">Message key</param>
        protected override string GetProgressTitle(string resID)
        {
            // Titles are looked up in this control's own resources, not in ProTransResources.
            return this.resources.GetString(resID);
        }

        /// <summary>
        /// Get progress text
        /// </summary>
        /// <param name="resID">Message key</param>
        protected override string GetProgressText(string resID)
        {
            return this.resources.GetString(resID);
        }
        #endregion
    }
}
