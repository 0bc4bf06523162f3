/*
 * A WinForms panel that shows a PC picture, a connection line and the selected device's preview
 * picture, with a button that tests whether the configured device answers.
 * InitializeDeviceConnectionControl must run first: it stores the shared IDeviceOnlineAccess
 * object, hooks painting of the line and loads the state images. A test click shows the waiting
 * icon and awaits CheckDeviceCompatibilityAsync. That method asks the transfer service for the
 * device status, using the settings of the parent DeviceCommunicationControl, and writes the
 * online flag, device type and firmware into the shared object. The click handler then picks the
 * online or offline icon and sends messages to the output view and the reason label, while
 * SetDeviceOnlineData repaints the line green or grey.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.Unmanaged;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.S7DosWrapper;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// Overrides GetCommunicationSettings, CheckDeviceCompatibilityAsync, TransferFinished and
    /// TransferMessage of TransferServiceControl, and uses its Context and transferService.
    /// </summary>
    public class DeviceConnectionControl : TransferServiceControl
    {
        /// <summary>
        /// Message id passed with every ErrorService.AddMessage call in this class, so all of its
        /// output view entries share it.
        /// </summary>
        private const int TransferOverEthernetOutput = 9;

        /// <summary>
        /// Set by InitializeDeviceConnectionControl and read there only, to get the device type
        /// info.
        /// </summary>
        Siemens.Welrator.Hmi.Utah.Device.IHmiDevice selectedDevice;

        /// <summary>
        /// Replaced by SetDevicePreviewPicture, and its DeviceType selects the transfer service
        /// during a test, so it must be set before the test button is clicked.
        /// </summary>
        IDeviceTypeInfo deviceTypeInfo = null;

        //deviceOnlineAccess will indicate whether the deveice is online, and store the currently connectedDevice type.
        IDeviceOnlineAccess deviceOnlineAccess = null;

        /// <summary>
        /// Created in the constructor and read in InitializeDeviceConnectionControl, which fetches
        /// the PC and state images from it by key.
        /// </summary>
        System.Resources.ResourceManager resources;

        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button testConnectionButton;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel PNPCPictureBackground;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel previewPictureBackground;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel connectLinePanel;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.PictureBox PNPCPictureBox;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.PictureBox testConnectionPictureBox;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.PictureBox deviceTypePreviewPictureBox;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label reasonLabel;

        /// <summary>
        /// Each stays null when a value fails to parse, because TryParse writes null on failure,
        /// and the getters then return an empty string.
        /// </summary>
        System.Net.IPAddress selectedIPAddress;
        System.Net.IPAddress selectedSubnetMask;
        /// <summary>
        /// These are null until InitializeDeviceConnectionControl loads them, so the state box
        /// shows nothing before then.
        /// </summary>
        Image pnpcPic, stateOnline, stateOffline, stateNotSure, stateWaiting;
        /// <summary>
        /// Line pens: green while the shared object reports online, grey otherwise. Both are
        /// disposed in Dispose.
        /// </summary>
        Pen onlinePen = new Pen(Color.FromArgb(34, 177, 76), 3.0f);
        Pen offlinePen = new Pen(Color.FromArgb(195, 195, 195), 3.0f);
        /// <summary>
        /// Signalled by TransferFinished only while currentAction is QueryStatus.
        /// </summary>
        private readonly System.Threading.AutoResetEvent queryStatusEvent = new System.Threading.AutoResetEvent(false);
        private bool bTransferFinishedSuccess = false;

        /// <summary>
        /// Reset to None at the start of every test click, and compared in TransferFinished.
        /// </summary>
        private AppTransferAction currentAction = AppTransferAction.None;

        /// <summary>
        /// Returns the dotted text form of the held address, or an empty string when none is held.
        /// </summary>
        public string SelectedIPAddress
        {
            get
            {
                if (selectedIPAddress == null)
                {
                    return string.Empty;
                }

                return selectedIPAddress.ToString();
            }

            set
            {
                // An unparsable value clears the field instead of keeping the previous address.
                System.Net.IPAddress.TryParse(value, out this.selectedIPAddress);
            }
        }

        /// <summary>
        /// Works like SelectedIPAddress: empty when no mask is held.
        /// </summary>
        public string SelectedSubnetMask
        {
            get
            {
                if (selectedSubnetMask == null)
                {
                    return string.Empty;
                }

                return selectedSubnetMask.ToString();
            }

            set
            {
                // An unparsable value clears the field instead of keeping the previous mask.
                System.Net.IPAddress.TryParse(value, out this.selectedSubnetMask);
            }
        }
        /// <summary>
        /// Initializes a new instance of the DeviceConnectionControl class.
        /// </summary>
        public DeviceConnectionControl()
        {
            // Created before InitializeComponent. Its images are only read later, during
            // initialization.
            this.resources = new System.Resources.ResourceManager(typeof(DeviceConnectionControl));
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Help registrations and the paint hook are removed first, while Context and the
                // child controls still exist, before base.Dispose runs.
                this.UnRegisterHelp();
                this.UnHookEvents();

                // Only a Metafile preview is disposed here. Other image types taken from the
                // device type info are not disposed by this control.
                if (this.deviceTypePreviewPictureBox.Image != null && this.deviceTypePreviewPictureBox.Image is Metafile)
                {
                    this.deviceTypePreviewPictureBox.Image.Dispose();
                }

                this.onlinePen.Dispose();
                this.offlinePen.Dispose();
                this.queryStatusEvent.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the current network connection control's data and gui based on the given context and device.
        /// </summary>
        /// <param name="context">The context of the page and network connection control.</param>
        /// <param name="selectedDevice">The selected device that will be transfered.</param>
        public void InitializeDeviceConnectionControl(Siemens.Welrator.Hmi.Utah.Common.Base.IContext context, Siemens.Welrator.Hmi.Utah.Device.IHmiDevice selectedDevice, IDeviceOnlineAccess deviceOnlineAccess)
        {
            // Context must be set before RegisterHelp below, because registration looks the help
            // service up through it.
            Context = context;
            this.deviceOnlineAccess = deviceOnlineAccess;
            this.selectedDevice = selectedDevice;

            if (this.selectedDevice != null)
            {
                // Cached here. SetDevicePreviewPicture below stores the same info again when the
                // device is not null.
                deviceTypeInfo = this.selectedDevice.GetDeviceTypeInfo();
            }
            this.RegisterHelp();
            this.InitializeEvents();
            if (selectedDevice != null)
            {
                this.SetDevicePreviewPicture(selectedDevice.GetDeviceTypeInfo());
            }

            // Each as cast leaves its field null if the key is missing or holds something other
            // than an image.
            this.pnpcPic = this.resources.GetObject("PN/PC") as Image;
            this.stateOnline = this.resources.GetObject("Online") as Image;
            this.stateOffline = this.resources.GetObject("Offline") as Image;
            this.stateNotSure = this.resources.GetObject("Notsure") as Image;
            this.stateWaiting = this.resources.GetObject("Waiting") as Image;

            this.PNPCPictureBox.Image = this.pnpcPic;
            this.testConnectionPictureBox.Image = null;
            this.reasonLabel.ResetText();
            // Every initialization starts offline: type and firmware in the shared object are
            // cleared and the line is repainted grey.
            this.SetDeviceOnlineData(false);
        }

        /// <summary>
        /// A null info is ignored and keeps the previous picture, icon and reason text.
        /// </summary>
        public void SetDevicePreviewPicture(IDeviceTypeInfo deviceTypeInfo)
        {
            if (deviceTypeInfo != null)
            {
                this.deviceTypeInfo = deviceTypeInfo;

                this.deviceTypePreviewPictureBox.Image = deviceTypeInfo.DeviceImagePreview;

                // The new image is fitted into its background before the old test result is
                // cleared.
                this.ResizePreviewPicture();

                // A different device makes any earlier test result meaningless, so the icon, the
                // online data and the reason text are reset.
                this.testConnectionPictureBox.Image = null;
                this.SetDeviceOnlineData(false);
                this.reasonLabel.ResetText();
            }
        }

        /// <summary>
        /// Whatever the method name says, true shows and enables the button, its state icon and the
        /// line panel, and false hides all four.
        /// </summary>
        public void HideTestButton(bool supported)
        {
            this.testConnectionButton.Enabled = supported;
            this.testConnectionButton.Visible = supported;
            this.testConnectionPictureBox.Visible = supported;
            this.connectLinePanel.Visible = supported;
        }

        /// <summary>
        /// Only NT_IP_ONLY is handled. Any other network type leaves the address, the mask and the
        /// state unchanged.
        /// </summary>
        public void SetComSettings(string comSettings, NETWORK_TYPE modeType)
        {
            if (modeType == NETWORK_TYPE.NT_IP_ONLY)
            {
                // IP-only mode has no subnet mask, so it is dropped.
                selectedSubnetMask = null;
                IPAddress oldIpAddress = selectedIPAddress;

                // CheckHostName returns Unknown for empty or malformed text, which clears the
                // address. A plain host name passes this check but fails TryParse, which also
                // leaves the address null.
                if (Uri.CheckHostName(comSettings != null ? comSettings : string.Empty) != UriHostNameType.Unknown)
                {
                    IPAddress.TryParse(comSettings, out selectedIPAddress);
                }
                else
                {
                    selectedIPAddress = null;
                }

                // IPAddress.Equals compares values, so entering the same address again keeps the
                // last test result. Any change, including to or from null, resets the icon, the
                // reason text and the online data.
                if (!object.Equals(oldIpAddress, selectedIPAddress))
                {
                    testConnectionPictureBox.Image = null;
                    reasonLabel.ResetText();
                    SetDeviceOnlineData(false);
                }
            }
        }

        /// <summary>
        /// Shows the online icon only when the shared object reports online. Otherwise it clears
        /// the icon and leaves the reason text in place.
        /// </summary>
        internal void UpdateState()
        {
            if (deviceOnlineAccess?.Online == true)
            {
                testConnectionPictureBox.Image = stateOnline;
                testConnectionPictureBox.AccessibleName = "stateOnline";
                reasonLabel?.ResetText();
            }
            else
            {
                testConnectionPictureBox.Image = null;
            }
        }

        /// <summary>
        /// Overrides the default OnSizeChanged method in logical to adjust the contents in the control.
        /// </summary>
        /// <param name="e">EventArgs info.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Center the test connection button between the two pictures and place its state picture right beside it.
            testConnectionButton.Left = (this.PNPCPictureBackground.Width + this.previewPictureBackground.Left - testConnectionButton.Width) / 2;
            testConnectionPictureBox.Left = testConnectionButton.Left + testConnectionButton.Width;

            // The preview size depends on its background, which may have changed size too.
            this.ResizePreviewPicture();
        }

        /// <summary>
        /// The settings come from the parent DeviceCommunicationControl. Any other parent, or no
        /// parent, yields an empty string.
        /// </summary>
        protected override string GetCommunicationSettings()
        {
            DeviceCommunicationControl communicationControl = this.Parent as DeviceCommunicationControl;
            if (communicationControl != null)
            {
                return communicationControl.GetCommunicationSettings();
            }
            return string.Empty;
        }
        #region PrivateFunctions

        private void InitializeEvents()
        {
            // This paint hook is made only here, so the line is drawn only after
            // InitializeDeviceConnectionControl has run.
            this.connectLinePanel.Paint += new PaintEventHandler(ConnectLinePanel_DrawLine);
        }

        private void UnHookEvents()
        {
            // Removing with a new delegate works because delegates compare equal when they have
            // the same target and method.
            this.connectLinePanel.Paint -= new PaintEventHandler(ConnectLinePanel_DrawLine);
        }

        /// <summary>
        /// Registers help keys and tooltip resources for the button and its state icon. It does
        /// nothing without a Context or an IHmiHelp service.
        /// </summary>
        private void RegisterHelp()
        {
            if (this.Context != null)
            {
                IHmiHelp hmiHelp = this.Context.GetService(typeof(IHmiHelp)) as IHmiHelp;
                if (hmiHelp != null)
                {
                    hmiHelp.RegisterHelp(this.testConnectionButton, "TRANSFER_DEVICECONNECTIONCONTROL_TESTCONNECTIONBUTTON", new Siemens.Welrator.Hmi.Utah.Common.Services.MultiLanguageString("testConnectionButton.ToolTipText", typeof(DeviceConnectionControl)));

                    hmiHelp.RegisterHelp(this.testConnectionPictureBox, "TRANSFER_DEVICECONNECTIONCONTROL_TESTCONNECTIONPICTUREBOX", new Siemens.Welrator.Hmi.Utah.Common.Services.MultiLanguageString("testConnectionPictureBox.ToolTipText", typeof(DeviceConnectionControl)));
                }
            }
        }

        /// <summary>
        /// Dispose calls this method, so the same IHmiHelp service must still be reachable through
        /// Context then.
        /// </summary>
        private void UnRegisterHelp()
        {
            if (this.Context != null)
            {
                IHmiHelp hmiHelp = this.Context.GetService(typeof(IHmiHelp)) as IHmiHelp;
                if (hmiHelp != null)
                {
                    hmiHelp.UnregisterHelp(this.testConnectionButton);
                    hmiHelp.UnregisterHelp(this.testConnectionPictureBox);
                }
            }
        }

        /// <summary>
        /// Fits the preview image into 90% of its background, keeping the aspect ratio, and centres
        /// it. Without an image it does nothing.
        /// </summary>
        private void ResizePreviewPicture()
        {
            if (this.deviceTypePreviewPictureBox.Image == null)
            {
                return;
            }

            try
            {
                // Re-size the preview picture to fit with right aspect ratio.
                // 1. Get the image's aspect ratio.
                float deviceTypeWHRatio = this.deviceTypePreviewPictureBox.Image.PhysicalDimension.Width /
                    this.deviceTypePreviewPictureBox.Image.PhysicalDimension.Height;

                // 2. Select regulation.
                int width = this.deviceTypePreviewPictureBox.Size.Width;
                int height = this.deviceTypePreviewPictureBox.Size.Height;
                // For example, a 400x200 image (ratio 2) in a 200x150 background gets width 180
                // and height 90 and is placed at (10, 30). A ratio of 1 or less fits to 90% of the
                // height instead.
                if (deviceTypeWHRatio > 1)
                {
                    width = (int)(0.9f * this.previewPictureBackground.Width);
                    height = (int)(width / deviceTypeWHRatio);
                }
                else
                {
                    height = (int)(0.9f * this.previewPictureBackground.Height);
                    width = (int)(height * deviceTypeWHRatio);
                }

                // 3. Re-size and re-layout.
                this.deviceTypePreviewPictureBox.Size = new Size(width, height);
                this.deviceTypePreviewPictureBox.Location = new Point(this.previewPictureBackground.Width / 2 - width / 2,
                    this.previewPictureBackground.Height / 2 - height / 2);
            }
            catch (SystemException sysException)
            {
                // Resize errors are written to the log file instead of escaping from a size-change
                // event.
                ErrorService.AddMessageToLogFile(this, sysException);
            }
        }

        #endregion

        #region GUI EventFunctions

        /// <summary>
        /// An async void event handler: no caller can observe its exceptions, so everything that
        /// fails during the await is caught below and shown as offline.
        /// </summary>
        private async void TestButton_Click(object sender, System.EventArgs e)
        {            
            this.currentAction = AppTransferAction.None;
            // The waiting icon and the cleared online data stay visible while the query runs.
            testConnectionPictureBox.Image = stateWaiting;
            testConnectionPictureBox.AccessibleName = "stateWaiting";
            this.SetDeviceOnlineData(false);
            reasonLabel.ResetText();
            // Clearing this lets an error that repeats the last test's message reach the output
            // view again.
            previousMessage = string.Empty;
            try
            {
                bool onlineStatus = await CheckDeviceCompatibilityAsync();

                // The control may be disposed during the await. In that case only the offline icon
                // is set and no messages are sent.
                if (!this.IsDisposed)
                {
                    if (onlineStatus)
                    {
                        testConnectionPictureBox.Image = stateOnline;
                        testConnectionPictureBox.AccessibleName = "stateOnline";
                        // The success message needs both the type and the firmware, which
                        // CheckDeviceCompatibilityAsync stored in the shared object.
                        if (!String.IsNullOrEmpty(deviceOnlineAccess?.DeviceType) && !String.IsNullOrEmpty(deviceOnlineAccess?.FWVersion))
                        {
                            ErrorService.AddMessage(
                                this,
                                OutputChannels.EngineeringSystem,
                                TransferOverEthernetOutput,
                                MessageLevels.Info,
                                new MultiLanguageString("SuccessfullyConnectedToDevice",
                                                        typeof(ProTransResources),
                                                        DeviceTypeInfoHelper.ConvertDeviceTypeForDisplay(deviceOnlineAccess.DeviceType),
                                                        deviceOnlineAccess.FWVersion));
                        }
                    }
                    else
                    {
                        // The check returned false but we don't know the reason immediately -> use the GetLastErrorMessage
                        testConnectionPictureBox.Image = stateOffline;
                        testConnectionPictureBox.AccessibleName = "stateOffline";
                        // The service is fetched again here to read the reason for the failure.
                        this.transferService = TransferServiceExtensions.GetTransferService(this.Context, this.deviceTypeInfo.DeviceType);
                        MultiLanguageString timeoutMessage = this.transferService.GetLastErrorMessage();
                        if (!string.IsNullOrEmpty(timeoutMessage.ToString()))
                        {
                            // The message reaches the output view only when no device type was
                            // reported. If a device type was reported, only the reason label shows
                            // it, because a device with both type and firmware was already logged
                            // as a mismatch.
                            this.OutputMessage(timeoutMessage, MessageLevels.Error, string.IsNullOrEmpty(deviceOnlineAccess?.DeviceType));
                        }
                        else
                        {
                            timeoutMessage = new MultiLanguageString("targetConnectionFailed",typeof(ProTransResources), DeviceTypeInfoHelper.ConvertDeviceTypeForDisplay(deviceOnlineAccess.DeviceType),deviceOnlineAccess.FWVersion);
                            this.OutputMessage(timeoutMessage, MessageLevels.Error, string.IsNullOrEmpty(deviceOnlineAccess?.DeviceType));
                        }
                    }
                }
                else
                {
                    testConnectionPictureBox.Image = stateOffline;
                    testConnectionPictureBox.AccessibleName = "stateOffline";
                }
            }
            catch (System.Exception ex)
            {
                // The exception message is shown as the reason and the state is set to offline.
                this.testConnectionPictureBox.Image = stateOffline;
                testConnectionPictureBox.AccessibleName = "stateOffline";
                // The raw exception text becomes the message. It reaches the output view unless it
                // repeats the previous one, and it always goes to the reason label.
                this.OutputMessage((MultiLanguageString)ex.Message, MessageLevels.Error);
            }
        }

        private void ConnectLinePanel_DrawLine(object sender, PaintEventArgs e)
        {
            System.Drawing.Graphics g = e.Graphics;
            // Chooses the colour from the shared object, which SetDeviceOnlineData updates right
            // before it invalidates this panel.
            Pen p = deviceOnlineAccess.Online == true ? onlinePen : offlinePen;
            // Draws a horizontal line across the full width at half the panel's height.
            g.DrawLine(p, 0, connectLinePanel.Height / 2, connectLinePanel.Width, connectLinePanel.Height / 2);
            return;
        }

        protected async override Task<bool> CheckDeviceCompatibilityAsync()
        {
            // Code for query device online
            this.transferService = TransferServiceExtensions.GetTransferService(this.Context, this.deviceTypeInfo.DeviceType);
            // Without a transfer service for the device type, the else branch reports invalid
            // settings and marks the device offline.
            if (this.transferService != null)
            {
                DeviceCommunicationControl communicationControl = this.Parent as DeviceCommunicationControl;
                if (communicationControl != null)
                {
                    ResourceManager resourceManager = new ResourceManager(typeof(ProTransResources));
                    string progressTitle = resourceManager.GetString("QueryProgressTitle");
                    string progressMessage = resourceManager.GetString("EstablishingConnection");
                    // The progress dialog shows the EstablishingConnection text while the status
                    // query runs.
                    InitializeProgress(progressTitle, -1, true);
                    UpdateProgress(progressMessage, 1);
                    try
                    {
                        // The hooked events, the disabled container form and the progress dialog
                        // are all undone in finally, even when the query throws.
                        ConnectEvents();
                        EnableContainerForm(false);
                        
                        string pgCommunicationSettings = communicationControl.GetCommunicationSettings();
                        string ipText = string.Empty;
                        string routerText = string.Empty;
                        // Settings are split at the first semicolon. For example, "abc;de" gives
                        // position 3, IP "abc" and router "de". Text without a semicolon, or
                        // starting with one, leaves both parts empty.
                        int SeperatePos = pgCommunicationSettings.IndexOf(';');
                        if (SeperatePos > 0)
                        {
                            ipText = pgCommunicationSettings.Substring(0, SeperatePos);
                            routerText = pgCommunicationSettings.Substring(SeperatePos + 1);
                        }

                        QueryStatusResult status = await transferService.QueryStatusAsync(ipText, routerText, "");
                        // Only TransferResults.Ok counts as online. Type and firmware are stored
                        // even when offline, so a device that answers but does not match is still
                        // recorded.
                        bool isOnline = status.Results == TransferResults.Ok;
                        string devicetype = status.ConnectedDeviceType;
                        string firmwareVersion = status.ConnectedFWVerion;
                        SetDeviceOnlineData(isOnline, devicetype, firmwareVersion);
                        if (!isOnline)
                        {
                            // OnlineTool can find an unmatching device, Display the expected configed device and Connect :
                            if (!string.IsNullOrEmpty(devicetype) && !string.IsNullOrEmpty(firmwareVersion))
                            {
                                // display error in Output View
                                string offcialDeviceName = this.deviceTypeInfo?.OfficialDeviceName.Replace(DEVICE_ORIENT_TYPE_FLAG, "").TrimEnd();
                                if (offcialDeviceName != null)
                                    ErrorService.AddMessage(
                                        this,
                                        OutputChannels.EngineeringSystem,
                                        TransferOverEthernetOutput,
                                        MessageLevels.Error,
                                        new MultiLanguageString("TypeAndVersionOfWronglyFoundDevice", typeof(ProTransResources), offcialDeviceName,
                                                                DeviceTypeInfoHelper.ConvertDeviceTypeForDisplay(devicetype), firmwareVersion));
                            }
                        }
                        // The finally block runs before the caller receives this result.
                        return isOnline;
                    }
                    finally
                    {
                        EnableContainerForm(true);
                        DisconnectEvents();
                        CloseProgress();
                    }
                }
                else
                {
                    // ComControl parent not available
                    SetDeviceOnlineData(false);
                    return false;
                }
            }
            else
            {
                // No transfer service exists for the selected device type.
                this.OutputMessage(new MultiLanguageString("NoValidSettings", typeof(AppTransferSnapIn)), MessageLevels.Error);
                SetDeviceOnlineData(false);
                return false;
            }
        }

        /// <summary>
        /// Stores the result and wakes any waiter on queryStatusEvent, but only during a
        /// QueryStatus action.
        /// </summary>
        protected override void TransferFinished(bool success)
        {
            this.bTransferFinishedSuccess = success;
            if (currentAction == AppTransferAction.QueryStatus)
            {
                queryStatusEvent.Set();
            }
        }

        protected override void TransferMessage(MessageSeverity sev, string message)
        {
            // Null or empty texts are dropped. Every other text goes to the reason label and,
            // unless it repeats the last one, to the output view.
            if (message == null || message.Length == 0)
            {
                return;
            }
            MessageLevels errorLevel;
            // Warning and Error keep their level, and every other severity is reported as Info.
            switch (sev)
            {
                case MessageSeverity.Warning:
                    errorLevel = MessageLevels.Warning;
                    break;
                case MessageSeverity.Error:
                    errorLevel = MessageLevels.Error;
                    break;
                default:
                    errorLevel = MessageLevels.Info;
                    break;
            }
            OutputMessage((MultiLanguageString)message, errorLevel, true);
        }
        #endregion

        #region private members
        /// <summary>
        /// Holds the last text written to the output view, used to suppress duplicates.
        /// TestButton_Click clears it.
        /// </summary>
        private string previousMessage = string.Empty;
        void OutputMessage(MultiLanguageString message, Siemens.Welrator.Hmi.Utah.Common.Base.MessageLevels error, bool writeToOutputView = true)
        {
            // Only a text that differs from the last one written is added, so repeated transfer
            // messages appear once. The reason label is updated in every case, whatever the level.
            if (writeToOutputView && message.ToString() != previousMessage)
            {
                previousMessage = message.ToString();
                ErrorService.AddMessage(
                    this,
                    OutputChannels.EngineeringSystem,
                    TransferOverEthernetOutput,
                    error,
                    message);

            }
            this.reasonLabel.Text = message.ToString();
        }

        /// <summary>
        /// Omitted type and version clear those details in the shared object. Without a shared
        /// object only the line is repainted.
        /// </summary>
        private void SetDeviceOnlineData(bool isOnline, string deviceType = null, string deviceVersion = null)
        {
            if (this.deviceOnlineAccess != null)
            {
                this.deviceOnlineAccess.Online = isOnline;
                this.deviceOnlineAccess.DeviceType = deviceType;
                this.deviceOnlineAccess.FWVersion = deviceVersion;
            }
            // Invalidate makes ConnectLinePanel_DrawLine repaint the line in the colour that
            // matches the new state.
            this.connectLinePanel.Invalidate();
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Creates the child controls and applies their sizes, positions and texts from the
        /// resources. The reason label sits inside the line panel, so its text appears over the
        /// drawn line. The Click hook is made here, and the paint hook later, in InitializeEvents.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceConnectionControl));
            this.previewPictureBackground = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel();
            this.deviceTypePreviewPictureBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.PictureBox();
            this.testConnectionButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.testConnectionPictureBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.PictureBox();
            this.PNPCPictureBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.PictureBox();
            this.PNPCPictureBackground = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel();
            this.connectLinePanel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel();
            this.reasonLabel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.previewPictureBackground.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.deviceTypePreviewPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.testConnectionPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PNPCPictureBox)).BeginInit();
            this.PNPCPictureBackground.SuspendLayout();
            this.connectLinePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // previewPictureBackground
            // 
            componentResources.ApplyResources(this.previewPictureBackground, "previewPictureBackground");
            this.previewPictureBackground.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.previewPictureBackground.Controls.Add(this.deviceTypePreviewPictureBox);
            this.previewPictureBackground.Name = "previewPictureBackground";
            // 
            // deviceTypePreviewPictureBox
            // 
            this.deviceTypePreviewPictureBox.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            componentResources.ApplyResources(this.deviceTypePreviewPictureBox, "deviceTypePreviewPictureBox");
            this.deviceTypePreviewPictureBox.Name = "deviceTypePreviewPictureBox";
            this.deviceTypePreviewPictureBox.TabStop = false;
            // 
            // testConnectionButton
            // 
            this.testConnectionButton.IsSelectable = true;
            componentResources.ApplyResources(this.testConnectionButton, "testConnectionButton");
            this.testConnectionButton.Name = "testConnectionButton";
            this.testConnectionButton.Click += new System.EventHandler(this.TestButton_Click);
            // 
            // testConnectionPictureBox
            // 
            this.testConnectionPictureBox.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            componentResources.ApplyResources(this.testConnectionPictureBox, "testConnectionPictureBox");
            this.testConnectionPictureBox.Name = "testConnectionPictureBox";
            this.testConnectionPictureBox.TabStop = false;
            // 
            // PNPCPictureBox
            // 
            this.PNPCPictureBox.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            componentResources.ApplyResources(this.PNPCPictureBox, "PNPCPictureBox");
            this.PNPCPictureBox.Name = "PNPCPictureBox";
            this.PNPCPictureBox.TabStop = false;
            // 
            // PNPCPictureBackground
            // 
            this.PNPCPictureBackground.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.PNPCPictureBackground.Controls.Add(this.PNPCPictureBox);
            componentResources.ApplyResources(this.PNPCPictureBackground, "PNPCPictureBackground");
            this.PNPCPictureBackground.Name = "PNPCPictureBackground";
            // 
            // connectLinePanel
            // 
            componentResources.ApplyResources(this.connectLinePanel, "connectLinePanel");
            this.connectLinePanel.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.connectLinePanel.Controls.Add(this.reasonLabel);
            this.connectLinePanel.Name = "connectLinePanel";
            // 
            // reasonLabel
            // 
            componentResources.ApplyResources(this.reasonLabel, "reasonLabel");
            this.reasonLabel.ForeColor = System.Drawing.Color.Red;
            this.reasonLabel.Image = null;
            this.reasonLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.reasonLabel.ImageIndex = 0;
            this.reasonLabel.Name = "reasonLabel";
            this.reasonLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DeviceConnectionControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = Colors.DefaultPropertyBackColor;
            this.Controls.Add(this.testConnectionPictureBox);
            this.Controls.Add(this.PNPCPictureBackground);
            this.Controls.Add(this.testConnectionButton);
            this.Controls.Add(this.previewPictureBackground);
            this.Controls.Add(this.connectLinePanel);
            this.DoubleBuffered = true;
            this.Name = "DeviceConnectionControl";
            componentResources.ApplyResources(this, "$this");
            this.previewPictureBackground.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.deviceTypePreviewPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.testConnectionPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PNPCPictureBox)).EndInit();
            this.PNPCPictureBackground.ResumeLayout(false);
            this.connectLinePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
