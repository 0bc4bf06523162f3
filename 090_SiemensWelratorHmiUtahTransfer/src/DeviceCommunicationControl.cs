/*
 * Combines an interface-selection control, a connection-details control and a device grid browser
 * into one communication settings panel, and relays events between them. When the interface or
 * device type changes, the panel reloads device capabilities, decides whether the grid browser can
 * be used, and, outside mini mode, shows or hides the grid and resizes itself or its parent
 * dialog. Picking a device in the grid pushes its IP into the other two controls. Scans and
 * updates disable the interface control while they run. The constructor wires the child events and
 * Dispose removes them, but InitDeviceCommunicationControl must run before any change event
 * arrives, because the handlers use the capability object it creates.
 */
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Transfer;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.S7DosWrapper;
using System.ComponentModel;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Resources;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    [SuppressMessage("Maintainability", "CA1506", Justification = "Centralizes dialog event wiring.")]
    [SuppressMessage("Design", "CA1031", Justification = "Compatibility-sensitive dialog code requires broad exception handling here.")]
    public class DeviceCommunicationControl : Common.UI.Controls.UserControl, ITransferComSetttings
    {
        private const int FindTargetDeviceAction = 9;

        /// <summary>
        /// Mini mode defaults to true. When it is false, the connection control is hidden and
        /// DoCheckIdentifyAvailable may show or hide the grid and resize the layout.
        /// </summary>
        private bool miniMode = true;
        private readonly ResourceManager resources;
        private DeviceInterfaceControl deviceInterfaceControl;
        private DeviceConnectionControl deviceConnectionControl;
        private DeviceGridControl deviceGridControl;
        private TransferDeviceCaps actionCompatibility;
        private String communicationSettings;
        /// <summary>
        /// This is the grid's designer height, captured after resources are applied. It is restored
        /// whenever the device browser becomes available again.
        /// </summary>
        private int defaultDeltaHeight;
        private IDeviceOnlineAccess currentOnlineAccess;
        private IDeviceTypeInfo deviceTypeInfo;
        public IContext Context { get; private set; }

        public int TransferAction { get; }

        public IDeviceTypeInfo DeviceTypeInfo
        {
            // The selected device's own type always wins. The stored field is returned only while
            // no device is selected, although the setter writes it either way.
            get { return SelectedDevice != null ? SelectedDevice.GetDeviceTypeInfo() : deviceTypeInfo; }
            set { deviceTypeInfo = value; }
        }

        public IDeviceOnlineAccess CurrentDeviceOnlineAccess
        {
            get
            {
                // Every read copies the current IP, mode and subnet mask from the connection
                // control. A caller that keeps the returned reference therefore sees the latest
                // values only after reading the property again.
                if (currentOnlineAccess != null)
                {
                    currentOnlineAccess.IPAddress = deviceConnectionControl.SelectedIPAddress;
                    currentOnlineAccess.ModeType = ModeType;
                    currentOnlineAccess.LocalSubnetMask = deviceConnectionControl.SelectedSubnetMask;
                }
                else
                {
                    // The object is created lazily on the first read and then reused.
                    currentOnlineAccess = new DeviceOnlineAccess {IPAddress = deviceConnectionControl.SelectedIPAddress, ModeType = ModeType, LocalSubnetMask = deviceConnectionControl.SelectedSubnetMask };
                }

                return currentOnlineAccess;
            }
            set
            {
            }
        }

        public IHmiDevice SelectedDevice { get; set; }

        public string SelectedNic
        {
            // This returns an empty string when the grid is missing or reports no NIC.
            get { return deviceGridControl?.SelectedNic ?? String.Empty; }
        }

        public NETWORK_TYPE ModeType
        {
            get;
            private set;
        } = NETWORK_TYPE.IF_INVALID;

        public String CommunicationSettings
        {
            get;
            set;
        } = String.Empty;

        public event DeviceTypeChangedEventHandler DeviceTypeChanged;

        public delegate void DeviceTypeChangedEventHandler();

        public event DeviceIPChangedEventHandler DeviceIPChanged;

        public delegate void DeviceIPChangedEventHandler();

        public event DeviceModeChangedEventHandler DeviceModeChanged;

        public delegate void DeviceModeChangedEventHandler();

        /// <summary>
        /// Initialisierung
        /// </summary>
        public DeviceCommunicationControl()
        {
            resources = new ResourceManager(typeof(DeviceCommunicationControl));

            // The action id is fixed. NotifyActionChanged compares against the same constant.
            TransferAction = FindTargetDeviceAction;

            InitializeComponent();

            InitializeEvents();

            // This must follow InitializeComponent, because the grid only exists and has its
            // resource-defined height after that call.
            defaultDeltaHeight = deviceGridControl.Height;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaching the handlers stops the child controls from calling back into a
                // disposed panel.
                UnhookEvents();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Datenbank und Einstellungen anzeigen
        /// </summary>
        /// <param name="context"></param>
        /// <param name="selectedDevice"></param>
        public void InitDeviceCommunicationControl(IContext context, IHmiDevice selectedDevice, Boolean miniMode = true, Boolean showUSBStick = true, Boolean onlyProjectUploadDevices = false)
        {
            this.Context = context;
            this.SelectedDevice = selectedDevice;
            actionCompatibility = new TransferDeviceCaps();
            // The last flag tells the interface control whether no device was supplied.
            deviceInterfaceControl.InitControl(Context, miniMode, selectedDevice == null, showUSBStick, onlyProjectUploadDevices);
            deviceGridControl.InitializeDeviceGridControl(Context, selectedDevice, onlyProjectUploadDevices);
            this.miniMode = miniMode;

            if (this.miniMode)
            {
                // Reading CurrentDeviceOnlineAccess here creates or refreshes the shared
                // online-access object from the connection control's current values before handing
                // it over.
                deviceConnectionControl.InitializeDeviceConnectionControl(Context, selectedDevice, CurrentDeviceOnlineAccess);
            }
            else
            {
                deviceConnectionControl.Hide();
                // The interface control sits at y 25 with the grid directly below it. For example,
                // an interface height of 300 and a grid height of 200 give a panel height of 500
                // with the grid top at 300.
                deviceInterfaceControl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                Width = deviceInterfaceControl.Width;
                Height = deviceInterfaceControl.Height + deviceGridControl.Height;
                deviceInterfaceControl.Location = new Point(0, 25);
                deviceGridControl.Top = deviceInterfaceControl.Height;
            }
        }

        /// <summary>
        /// Dem übergebebenem Gerät Kommunikationseinstellungen zuweisen.
        /// </summary>
        /// <param name="selectedDevice"></param>
        public void ShowDeviceCommunicationControl(IHmiDevice selectedDevice)
        {
            // This reads the SelectedDevice property, not the parameter, so the stored type stays
            // null when no device was set during init.
            deviceTypeInfo = SelectedDevice?.GetDeviceTypeInfo();
            deviceInterfaceControl.ShowDeviceSettings(selectedDevice, selectedDevice.DeviceInterface, 0);
            // The control moves up by 30 pixels on every call, so repeated calls accumulate the
            // shift.
            deviceInterfaceControl.Top = deviceInterfaceControl.Top - 30;
            deviceInterfaceControl.Invalidate();
        }

        public string GetCommunicationSettings()
        {
            // Besides returning the setting string, this writes the interface settings back to the
            // selected device as a side effect.
            communicationSettings = deviceInterfaceControl.GetSettingString();
            if (SelectedDevice != null)
            {
                SelectedDevice.DeviceInterface = deviceInterfaceControl.GetSettings();
            }
            return communicationSettings;
        }

        public bool DoVerifySettings(string communicationSettings)
        {
            return true;
        }

        public void ShowActionControl(IHmiDevice selectedDevice, IContext context, IDeviceTypeInfo deviceTypeInfo)
        {
        }

        public Task NotifyActionChanged(int previousAction, int currentAction)
        {
            // Connection state is refreshed only when this panel's own action becomes current. The
            // method finishes synchronously.
            if (currentAction == FindTargetDeviceAction)
            {
                deviceConnectionControl.UpdateState();
            }
            return Task.CompletedTask;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (miniMode)
            {
                // This centres the interface control horizontally. For example, a client width of
                // 600 and a control width of 300 give Left = 150.
                deviceInterfaceControl.Left = this.ClientSize.Width / 2 - deviceInterfaceControl.Width / 2;
            }
        }

        private void InitializeEvents()
        {
            deviceInterfaceControl.InterfaceModeChangedEvent += ChangeInterfaceMode;
            deviceInterfaceControl.SelectedDeviceTypeChangedEvent += ChangeSelectedDeviceInfo;
            deviceInterfaceControl.SelectedDeviceIPChangedEvent += ChangeSelectedIPFromDeviceInterface;
            deviceGridControl.DeviceOnlineAccessSelected += ChangeSelectedIPFromGrid;
            // handle activity indicators
            deviceGridControl.DeviceScanStartedEvent += StartScanning;
            deviceGridControl.DeviceScanFinishedEvent += FinishScanning;
            deviceGridControl.DeviceUpdateStartedEvent += StartUpdating;
            deviceGridControl.DeviceUpdateFinishedEvent += FinishUpdating;
        }

        private void UnhookEvents()
        {
            deviceInterfaceControl.InterfaceModeChangedEvent -= ChangeInterfaceMode;
            deviceInterfaceControl.SelectedDeviceTypeChangedEvent -= ChangeSelectedDeviceInfo;
            deviceInterfaceControl.SelectedDeviceIPChangedEvent -= ChangeSelectedIPFromDeviceInterface;
            deviceGridControl.DeviceOnlineAccessSelected -= ChangeSelectedIPFromGrid;
            // handle activity indicators
            deviceGridControl.DeviceScanStartedEvent -= StartScanning;
            deviceGridControl.DeviceScanFinishedEvent -= FinishScanning;
            deviceGridControl.DeviceUpdateStartedEvent -= StartUpdating;
            deviceGridControl.DeviceUpdateFinishedEvent -= FinishUpdating;
        }

        private void StartScanning(object sender, EventArgs e)
        {
            deviceInterfaceControl.Enabled = false;
        }

        private void FinishScanning(object sender, EventArgs e)
        {
            deviceInterfaceControl.Enabled = true;
        }

        private void StartUpdating()
        {
            // An update also locks the whole parent SimpleDialog, whereas a scan disables only the
            // interface control.
            deviceInterfaceControl.Enabled = false;
            if (Parent is SimpleDialog dlg)
            {
                dlg.Enabled = false;
            }
        }

        private void FinishUpdating()
        {
            deviceInterfaceControl.Enabled = true;
            if (Parent is SimpleDialog dlg)
            {
                dlg.Enabled = true;
            }
        }

        /// <summary>
        /// IP-Einstellung bei geändertem Gerätestyp updaten
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeSelectedIPFromDeviceInterface(object sender, DeviceInterfaceControl.InterfaceSettingsChangedEventArgs e)
        {
            // The event's mode value is cast to NETWORK_TYPE before it reaches the connection
            // control.
            deviceConnectionControl.SetComSettings(e.ComSettings, (NETWORK_TYPE)e.ModeType);
            DeviceIPChanged?.Invoke();
        }

        /// <summary>
        /// Geändertes Gerätetyp aus Datenbankfilterung holen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeSelectedDeviceInfo(object sender, DeviceInterfaceControl.InterfaceSettingsChangedEventArgs e)
        {
            // When the event carries no type, SelectedDevice must be set, or this line throws.
            deviceTypeInfo = e.DeviceTypeInfo ?? SelectedDevice.GetDeviceTypeInfo();
            // Capabilities are loaded from the resolved type, including the fallback above.
            actionCompatibility.LoadDeviceCaps(deviceTypeInfo?.DeviceType);
            // Capabilities are loaded before the availability check so that the grid decision uses
            // the new device type.
            DoCheckIdentifyAvailable();
            deviceConnectionControl.SetDevicePreviewPicture(deviceTypeInfo);
            deviceGridControl.SetDeviceTypeFilter(deviceTypeInfo);
            deviceGridControl.StopScreenFlashing();

            DeviceTypeChanged?.Invoke();
        }

        /// <summary>
        /// IP-Einstellung des Geräbrowser an mit Klick ausgewählte IP anpassen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeSelectedIPFromGrid(object sender, DeviceGridControl.DeviceOnlineAccessSelectedEventArgs e)
        {
            // Grid selections always switch the connection to ISO-on-TCP, and they raise only
            // DeviceIPChanged.
            deviceInterfaceControl.SelectEthernetDevice(e.SelectedDeviceType, e.SelectedIP);
            deviceConnectionControl.SetComSettings(e.SelectedIP, NETWORK_TYPE.IF_ISO_TCP);
            deviceConnectionControl.SelectedSubnetMask = e.SelectedSubnetMask;
            DeviceIPChanged?.Invoke();
        }

        /// <summary>
        /// Modus für gewählten Gerätetyp umschalten
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeInterfaceMode(object sender, DeviceInterfaceControl.InterfaceSettingsChangedEventArgs e)
        {
            // Capabilities are reloaded from the stored field, not the DeviceTypeInfo property, so
            // a selected device's type is not consulted here.
            actionCompatibility.LoadDeviceCaps(deviceTypeInfo?.DeviceType);
            ModeType = (NETWORK_TYPE)e.ModeType;
            // Leaving ISO-on-TCP clears the IP address, since other modes carry none.
            if (!ModeType.Equals(NETWORK_TYPE.IF_ISO_TCP))
            {
                deviceConnectionControl.SelectedIPAddress = null;
            }

            DoCheckIdentifyAvailable();

            deviceGridControl.StopScreenFlashing();
            DeviceModeChanged?.Invoke();
        }

        private void DoCheckIdentifyAvailable()
        {
            // ModeType starts as IF_INVALID, so until a mode is chosen the grid keeps whatever
            // enabled state and size it already has.
            if (ModeType.Equals(NETWORK_TYPE.IF_INVALID))
            {
                return;
            }
            var isENetAvailable = ModeType.Equals(NETWORK_TYPE.IF_ISO_TCP);
            var isIdentifyPossible = actionCompatibility?.IdentifyDevice ?? false;
            // The browser is usable only when the mode is ISO-on-TCP and the loaded capabilities
            // allow identification. Missing capabilities count as false.
            var isDeviceBrowserAvailable = isENetAvailable && isIdentifyPossible;

            deviceGridControl.Enabled = isDeviceBrowserAvailable;

            if (!miniMode)
            {
                if (isDeviceBrowserAvailable)
                {
                    deviceGridControl.Show();
                }
                else
                {
                    deviceGridControl.Hide();
                }

                // The grid's height moves between 0 and its default, and the panel changes by the
                // difference. With a default of 200, hiding gives 200 − 0 = 200, so the panel
                // shrinks by 200. Showing again gives 0 − 200 = −200, so it grows by 200.
                // Repeating the same state gives 0, so nothing changes.
                var deltaHeight = isDeviceBrowserAvailable ? defaultDeltaHeight : 0;
                var boxDeltaHeight = deviceGridControl.Height - deltaHeight;

                if (this.Parent is SimpleDialog dialog)
                {
                    // Setting the minimum size together with the size keeps the user from
                    // shrinking the dialog below the new layout.
                    dialog.MinimumSize = new Size(dialog.Width, dialog.Height - boxDeltaHeight);
                    dialog.Size = dialog.MinimumSize;
                }
                else
                {
                    this.Size = new Size(this.Width, this.Height - boxDeltaHeight);
                }

                deviceGridControl.Height = deltaHeight;
            }
        }

        /// <summary>
        /// This creates the three child controls and applies their localized layout resources.
        /// Controls are added grid first and interface last, which sets their stacking order.
        /// ResumeLayout(false) defers the pending layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResources = new ComponentResourceManager(typeof(DeviceCommunicationControl));
            deviceInterfaceControl = new DeviceInterfaceControl();
            deviceGridControl = new DeviceGridControl();
            deviceConnectionControl = new DeviceConnectionControl();
            SuspendLayout();
            // 
            // deviceInterfaceControl
            // 
            componentResources.ApplyResources(deviceInterfaceControl, "deviceInterfaceControl");
            deviceInterfaceControl.Name = "deviceInterfaceControl";
            // 
            // deviceGridControl
            // 
            componentResources.ApplyResources(deviceGridControl, "deviceGridControl");
            deviceGridControl.CurrentOnlineAccess = null;
            deviceGridControl.Name = "deviceGridControl";
            // 
            // deviceConnectionControl
            // 
            componentResources.ApplyResources(deviceConnectionControl, "deviceConnectionControl");
            deviceConnectionControl.Name = "deviceConnectionControl";
            deviceConnectionControl.SelectedIPAddress = null;
            // 
            // DeviceCommunicationControl
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(deviceGridControl);
            Controls.Add(deviceConnectionControl);
            Controls.Add(deviceInterfaceControl);
            DoubleBuffered = true;
            Name = "DeviceCommunicationControl";
            componentResources.ApplyResources(this, "$this");
            ResumeLayout(false);
        }
    }
}
