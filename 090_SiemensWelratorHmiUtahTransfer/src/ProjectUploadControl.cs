/*
 * Hosts a DeviceCommunicationControl for a selected HMI device and keeps the host dialog's title
 * in step with the current device type name and IP address. Callers first run
 * InitDeviceMaintenanceControl to store the context and device and to resolve the transfer
 * manager, then ShowDeviceMaintenanceControl to set up the embedded control and attach the dialog.
 * The constructor wires IP, mode and type change events from the embedded control to the title
 * logic, and Dispose detaches them. The Help and OnlineError buttons close a parent SimpleDialog
 * with OK or Abort.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;

using System.Resources;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.S7DosWrapper;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// Summary description for ProjectUploadControl.
    /// </summary>
    public class ProjectUploadControl : Common.UI.Controls.UserControl, IDialogActionNotification
    {
        private IContext context;
        /// <summary>
        /// Dialog whose title is kept current; it is set only on the first
        /// ShowDeviceMaintenanceControl call.
        /// </summary>
        private IDialog container;
        private IHmiDevice currentSelectedDevice;
        private IAppTransferManager appTransferManager;

        private ResourceManager resources = new ResourceManager(typeof(ProjectUploadControl));
        private System.Windows.Forms.SplitContainer splitContainer;
        private string communicationSettings;

        private DeviceCommunicationControl deviceCommunicationControl;

        public IDeviceTypeInfo CurrentDeviceTypeInfo { get; private set; }
        /// <summary>
        /// Reads through to the embedded control on every access, so it always reflects that
        /// control's current access object.
        /// </summary>
        public IDeviceOnlineAccess CurrentOnlineAccess { get { return this.deviceCommunicationControl.CurrentDeviceOnlineAccess; } }
        public string TitleString { get; private set; }

        public ProjectUploadControl()
        {
            // InitializeComponent must run first, because InitializeEvents subscribes to the
            // deviceCommunicationControl that it creates.
            this.InitializeComponent();

            this.InitializeEvents();
        }

        #region Overwrited-Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the three handlers added in the constructor, so the embedded control no
                // longer holds references to this instance.
                this.UnhookEvents();            }

            base.Dispose(disposing);
        }

        #endregion //Overwrited-Methods

        #region Interface Impl. - IDialogActionNotification

        /// <summary>
        /// Acts only when the direct parent is a SimpleDialog; other buttons and other parents are
        /// ignored.
        /// </summary>
        public void DialogAction(DialogButtons dlgButton)
        {
            SimpleDialog sDialog = this.Parent as SimpleDialog;

            if (sDialog != null)
            {
                if (dlgButton == DialogButtons.Help)
                {
                    sDialog.DialogResult = DialogResult.OK;
                }
                else if (dlgButton == DialogButtons.OnlineError)
                {
                    //Clear Error.
                    ErrorService.Clear();
                    //Back to the previous page.
                    sDialog.DialogResult = DialogResult.Abort;
                }
            }
        }

        #endregion //Interface Impl. - IDialogActionNotification        

        #region Public-Methods

        public void InitDeviceMaintenanceControl(IContext context, IHmiDevice selectedDevice)
        {
            this.context = context;
            this.currentSelectedDevice = selectedDevice;
           
            this.communicationSettings = string.Empty;

            // The transfer manager is resolved only once, so a later call with another context
            // keeps the first manager.
            if (this.appTransferManager == null)
            {
                this.appTransferManager = (IAppTransferManager)this.context.GetService(typeof(IAppTransferManager));
            }
        }        

        public void ShowDeviceMaintenanceControl(IDialog parent)
        {
            this.deviceCommunicationControl.InitDeviceCommunicationControl(this.context, this.currentSelectedDevice, true, false, true);

            // The first dialog passed in is kept, and later calls cannot replace it.
            if (this.container == null)
            {
                this.container = parent;
            }            

            // With no selected device, no title is built here; it waits for a change event from
            // the embedded control.
            if (this.currentSelectedDevice != null)
            {
                this.deviceCommunicationControl.ShowDeviceCommunicationControl(this.currentSelectedDevice);

                this.DeviceTypeChanged();
            }

            // This runs after DeviceTypeChanged, so with a selected device it replaces the type
            // info that call read from the embedded control, but the title already built used the
            // embedded control's value.
            this.CurrentDeviceTypeInfo = this.currentSelectedDevice != null ? this.currentSelectedDevice.GetDeviceTypeInfo() : this.deviceCommunicationControl.DeviceTypeInfo;
        }

        #endregion //Public-Methods

        #region Private-Methods

        private void InitializeEvents()
        {
            // IP and mode changes only rebuild the title, while a type change first refreshes
            // CurrentDeviceTypeInfo.
            this.deviceCommunicationControl.DeviceIPChanged += new DeviceCommunicationControl.DeviceIPChangedEventHandler(this.DoChangeContainerTitle);
            this.deviceCommunicationControl.DeviceModeChanged += new DeviceCommunicationControl.DeviceModeChangedEventHandler(this.DoChangeContainerTitle);
            this.deviceCommunicationControl.DeviceTypeChanged += new DeviceCommunicationControl.DeviceTypeChangedEventHandler(this.DeviceTypeChanged);
        }

        private void UnhookEvents()
        {
            this.deviceCommunicationControl.DeviceIPChanged -= new DeviceCommunicationControl.DeviceIPChangedEventHandler(this.DoChangeContainerTitle);
            this.deviceCommunicationControl.DeviceModeChanged -= new DeviceCommunicationControl.DeviceModeChangedEventHandler(this.DoChangeContainerTitle);
            this.deviceCommunicationControl.DeviceTypeChanged -= new DeviceCommunicationControl.DeviceTypeChangedEventHandler(this.DeviceTypeChanged);
        }

        private void DeviceTypeChanged()
        {
            this.CurrentDeviceTypeInfo = this.deviceCommunicationControl.DeviceTypeInfo;

            this.DoSetDefaultPage();
        }

        private void DoSetDefaultPage()
        {
            this.DoChangeContainerTitle();
        }

        private void DoChangeContainerTitle()
        {
            // A null type info or IP becomes an empty string, so neither part of the title ever
            // shows as null.
            string deviceName = this.CurrentDeviceTypeInfo?.OfficialDisplayDeviceName ?? string.Empty;
            string deviceIP = this.CurrentOnlineAccess?.IPAddress?.ToString() ?? string.Empty;
          
            // The title text comes from the AppTransferSnapIn resources, not from this control's
            // own.
            ResourceManager resource = new ResourceManager(typeof(AppTransferSnapIn));
            string titleName = resource.GetString("ProjectUploadControlDialogTitle");

            // For example, with title text T, name N and no IP the result is "T  -  N"; with IP A
            // it is "T  -  N (A)".
            if (string.IsNullOrEmpty(deviceIP))
            {
                this.TitleString = titleName + "  -  " + deviceName;
            }
            else
            {
                this.TitleString = $"{titleName}  -  {deviceName} ({deviceIP})";
            }

            //Set the title of the parent window.                 
            var dialog = this.container;
            // Before a dialog is attached, only TitleString is updated.
            if (dialog != null) dialog.Title = this.TitleString;
        }

        /// <summary>
        /// Gives the embedded control a blank DeviceOnlineAccess with an empty IP, so
        /// CurrentOnlineAccess starts non-null and early titles carry no IP part.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProjectUploadControl));
            Siemens.Welrator.Hmi.Utah.Transfer.DeviceOnlineAccess deviceOnlineAccess1 = new Siemens.Welrator.Hmi.Utah.Transfer.DeviceOnlineAccess();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.deviceCommunicationControl = new Siemens.Welrator.Hmi.Utah.Transfer.DeviceCommunicationControl();
            this.SuspendLayout();
            // 
            // deviceCommunicationControl
            // 
            resources.ApplyResources(this.deviceCommunicationControl, "deviceCommunicationControl");
            this.deviceCommunicationControl.CommunicationSettings = "";
            deviceOnlineAccess1.CommunicationSetting = null;
            deviceOnlineAccess1.DeviceType = null;
            deviceOnlineAccess1.FWVersion = null;
            deviceOnlineAccess1.HWVersion = null;
            deviceOnlineAccess1.IPAddress = "";
            deviceOnlineAccess1.LocalDefaultRouter = null;
            deviceOnlineAccess1.LocalGateway = null;
            deviceOnlineAccess1.LocalIPAddress = null;
            deviceOnlineAccess1.LocalSubnetMask = null;
            deviceOnlineAccess1.LTSAP = ((uint)(0u));
            deviceOnlineAccess1.MACAddress = null;
            deviceOnlineAccess1.MLFB = null;
            deviceOnlineAccess1.ModeType = unchecked((Siemens.Welrator.Hmi.Utah.S7DosWrapper.NETWORK_TYPE)(-1));
            deviceOnlineAccess1.Online = false;
            deviceOnlineAccess1.RTSAP = ((uint)(0u));
            deviceOnlineAccess1.SerialNumber = null;
            deviceOnlineAccess1.StationName = null;
            deviceOnlineAccess1.StationType = null;
            deviceOnlineAccess1.LocalDNSAddress = "";
            this.deviceCommunicationControl.CurrentDeviceOnlineAccess = deviceOnlineAccess1;
            this.deviceCommunicationControl.DeviceTypeInfo = null;
            this.deviceCommunicationControl.Name = "deviceCommunicationControl";
            this.deviceCommunicationControl.SelectedDevice = null;
            // 
            // ProjectUploadControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Size = new System.Drawing.Size(720, 596);
            this.Controls.Add(this.deviceCommunicationControl);   
            DoubleBuffered = true;
            this.Name = "ProjectUploadControl";
            this.ResumeLayout(false);
        }

        #endregion //Private-Methods
    }
}
