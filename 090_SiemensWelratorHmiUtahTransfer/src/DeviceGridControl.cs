/*
 * Shows the devices found on a chosen network interface in a grid, lets the user change their
 * station name, IP parameters or DHCP client ID, and can make a selected device flash.
 * InitializeDeviceGridControl wires everything once, in this order: it resolves the transfer
 * service, loads saved scan results, builds the ten grid columns, fills the interface list and
 * hooks events. A refresh clears the list, opens a connection on the chosen interface, reads the
 * life list and rebuilds the grid while an animation of rotating dots covers it. Cell edits come
 * back through the column editors' events, are validated and confirmed, and are then written by
 * DoDeviceOnlineSettings; the old values are restored when any of these steps fails. Dispose
 * unhooks events, stops the timers and saves the checkbox state, the selected interface and the
 * scanned devices to user settings.
 */
namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.Linq;
    using System.Resources;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    using Common.Base;
    using Common.Services;
    using Common.UI.Controls;
    using Common.UI.GridControl;
    using Common.UI.GridControl.DataBinding;
    using Common.UI.GridControl.UtahGridAdapter;
    using Common.UI.Theme;

    using Common.Utils.Helpers;

    using Device;

    using S7DosWrapper;

    using SystemDiagnosis;

    using Timer = System.Timers.Timer;

    /// <summary>
    /// The constructor only builds the child controls; no service, data or event wiring exists
    /// until InitializeDeviceGridControl has been called with a context, and most members assume
    /// that call has happened.
    /// </summary>
    public class DeviceGridControl : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl
    {
        #region ENUMS 

        /// <summary>
        /// The numeric values 0, 1 and 2 are passed as int to
        /// DeviceOnlineAccessViewData.UpdateCaches, and each value selects the service call and
        /// parameter layout used in DoDeviceOnlineSettings, so reordering the members changes both.
        /// </summary>
        private enum DeviceSettingMode 
        {
            StationName = 0,
            NetworkParams,
            DCHClientID
        }

        private enum NetworkParamColumnIndex
        {
            StationName = 0,
            DeviceType,
            FWVersion,
            IPAddress,
            MACAddress,
            SubnetMask,
            Gateway,
            SerialNumber,
            MLFB
        }
        #endregion

        #region METHODES

        /// <summary>
        /// Holds a device type name and firmware version taken from a device type info; while
        /// Enable is false every device counts as a match.
        /// </summary>
        public class DeviceTypeFilter
        {
            /// <summary>
            /// Using this method can avoid user modifies any device types on devicegridcontrol and cause 
            /// the associated device that is found but is different with filter data can't access.
            /// </summary>
            private string deviceType;
            private string fwVersion;
            public bool Enable { get; set; }

            /// <summary>
            /// Sets only the two strings and leaves Enable as it was.
            /// </summary>
            public void SetDeviceTypeFilter(string deviceType, string fwVersion)
            {
                this.deviceType = deviceType;
                this.fwVersion = fwVersion;
            }

            /// <summary>
            /// Enable defaults to false here, so the calls made by this control store the type data
            /// but leave filtering switched off.
            /// </summary>
            public void SetDeviceTypeFilter(IDeviceTypeInfo deviceTypeInfo, bool enable = false)
            {
                this.deviceType = deviceTypeInfo.OfficialDeviceName;
                this.fwVersion = deviceTypeInfo.OfficialVersion;
                this.Enable = enable;
            }

            public bool IsMatch(IDeviceOnlineAccess deviceOnlineAccess)
            {
                // A disabled filter accepts any device without looking at its data.
                if (!this.Enable)
                {
                    return true;
                }

                // With the filter enabled, a device that reports no type is rejected before any
                // comparison.
                if (string.IsNullOrEmpty(deviceOnlineAccess.DeviceType))
                {
                    return false;
                }

                // deviceOnlineAccess.DeviceType: 6AV2 133-8MA23-0AA0-V1.1
                // This.deviceType: 6AV2 133-8MA22-0AA0
                // Do not compare HW version.
                return this.deviceType.Contains(deviceOnlineAccess.DeviceType);
            }

            /// <summary>
            /// True when either stored string is null or empty, so a filter set from an info
            /// lacking either value counts as unset.
            /// </summary>
            public bool IsNull()
            {
                return string.IsNullOrEmpty(this.deviceType) || string.IsNullOrEmpty(this.fwVersion);
            }
        }

        #endregion

        /// <summary>
        /// Carries a snapshot of three strings for subscribers; the IP is the ToString of the
        /// device's IPAddress value at the moment of selection.
        /// </summary>
        public class DeviceOnlineAccessSelectedEventArgs : EventArgs
        {
            public string SelectedDeviceType
            {
                get;
            }

            public string SelectedIP
            {
                get;
            }

            public string SelectedSubnetMask
            {
                get;
            }

            public DeviceOnlineAccessSelectedEventArgs(string selectedDeviceType, string selectedIpAddress, string selectedSubnetMask)
            {
                this.SelectedDeviceType = selectedDeviceType;
                this.SelectedIP = selectedIpAddress;
                this.SelectedSubnetMask = selectedSubnetMask;
            }
        }

        /// <summary>
        /// Set once by InitializeDeviceGridControl; a non-null value marks the control as
        /// initialized, and every settings load or save method resolves its services from it.
        /// </summary>
        private IContext context;

        /// <summary>
        /// Opens and closes the device connection, scans, writes names and parameters and drives
        /// flashing; Dispose stops its SNMP communication and then drops the reference.
        /// </summary>
        private ITransferOnlineAccessService transferOnlineAccessService;

        private ResourceManager resources;

        private UtahGridAdapter gridAdapter;

        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button flashButton;

        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button refreshButton;

        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox cacheCheckBox;

        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ComboBox interfaceComboBox;

        private Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Grid deviceDataGridView;

        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel deviceGridGroupPanel;

        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label interfaceLabel;

        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.PictureBox scanningPictureBox;

        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel panelDeviceGrid;

        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel panelHideMask;

        /// <summary>
        /// Holds a clone of the selected or last written device, so later edits to the grid row do
        /// not change it; the public setter stores the given object as is.
        /// </summary>
        private IDeviceOnlineAccess currentOnlineAccess;

        /// <summary>
        /// Master list behind the grid: cached devices are added at initialization, scans append to
        /// it, and ClearDeviceGrid empties it.
        /// </summary>
        private List<IDeviceOnlineAccess> deviceOnlineAccesses;

        private readonly DeviceTypeFilter deviceTypeFilter;

        /// <summary>
        /// Recreated by InitAnimationTimer on every refresh and closed by StopWaitingAnimation.
        /// </summary>
        private Timer animationTimer;

        /// <summary>
        /// Created anew by each StartFlashing call and closed by StopFlashing.
        /// </summary>
        private Timer flashingTimer;

        /// <summary>
        /// Pixel sizes of sample texts measured in the bold grid font by InitializeGrid; together
        /// with the fixed widths below they size the columns and the last-column recalculation.
        /// </summary>
        private Size ipTextSize;

        private Size macTextSize;

        private Size mlfbTextSize;

        private Size serialNumberTextSize;

        /// <summary>
        /// Width the MLFB column gets when the grid is wide enough; recomputed on every size
        /// change.
        /// </summary>
        private int lastColWidth;

        /// <summary>
        /// When true, the grid shows only devices whose type and firmware are in
        /// supportedProjectUploadDeviceList.
        /// </summary>
        private bool onlyShowProjectUploadDevices;

        /// <summary>
        /// Built on first use and kept for the control's lifetime; its entries carry only
        /// DeviceType and FWVersion and serve as match keys.
        /// </summary>
        private IList<IDeviceOnlineAccess> supportedProjectUploadDeviceList;

        /// <summary>
        /// True between a successful StartFlashing and the next StopFlashing; the flash tick
        /// reports a lost device only while it is set.
        /// </summary>
        private bool isFlashing;

        /// <summary>
        /// Fixed pixel widths of the StationName, FWVersion and DeviceType columns.
        /// </summary>
        private readonly int fwTextSize = 100;

        private readonly int stationNameTextSize = 100;

        private readonly int deviceTypeTextSize = 100;

        /// <summary>
        /// Starts at -1 so the first animation tick advances to frame 0; StopWaitingAnimation
        /// resets it.
        /// </summary>
        private int frameIndex = -1;

        /// <summary>
        /// Multiplier of the 45-degree start rotation applied to each drawn frame.
        /// </summary>
        private readonly int rotateValue = 1;

        /// <summary>
        /// Pixel size of each animation frame and of the picture box that shows it.
        /// </summary>
        private readonly int aniWidth = 120;

        private readonly int aniHeight = 110;

        /// <summary>
        /// Divisor in the dot size formula of DrawCircle: a larger value gives larger dots.
        /// </summary>
        private readonly float dotSize = 1.2f;

        /// <summary>
        /// Frames shown by the picture box; animationBitmaps holds the same frames as drawn, stored
        /// in reverse order.
        /// </summary>
        private readonly Image[] animationImages = new Image[8];

        private readonly Bitmap[] animationBitmaps = new Bitmap[8];

        /// <summary>
        /// Colour of the dots; each dot gets its own alpha value when drawn.
        /// </summary>
        private readonly Color dotColor = Color.FromArgb(92, 92, 129);
        private const int STATION_NAME_TOTAL_MAX_LEN = 240;
        private const int STATION_NAME_LABEL_MAX_LEN = 63;
        /// <summary>
        /// Only scanned nodes with this station type are added to the grid, and only devices with
        /// it enable the flash button.
        /// </summary>
        private const string DISPLAY_DEVICE_TYPE = "Smart HMI";
        /// <summary>
        /// Defusult constructer of DeviceGridControl
        /// </summary>
        public DeviceGridControl()
        {
            // The filter must exist before InitializeComponent so that later calls can store type
            // data in it.
            resources = new ResourceManager(typeof(DeviceGridControl));
            this.deviceTypeFilter = new DeviceTypeFilter();
            this.InitializeComponent();
        }

        public IDeviceOnlineAccess CurrentOnlineAccess
        {
            get
            {
                return this.currentOnlineAccess;
            }
            set
            {
                this.currentOnlineAccess = value;
            }
        }

        public DeviceOnlineAccessViewData DeviceOnlineAccessViewData
        {
            get
            {
                // Null when the first body's data is not a DeviceOnlineAccessViewData;
                // InitializeGrid and ShowScannedDeviceGrid assign it.
                return this.deviceDataGridView.Bodies[0]?.GridData as DeviceOnlineAccessViewData;
            }
        }

        public string SelectedNic
        {
            get
            {
                // Empty string when no interface is selected, which the connection methods treat
                // as "no interface".
                return this.interfaceComboBox.SelectedItem?.ToString() ?? string.Empty;
            }
        }

        public bool AutoSaveScanResult
        {
            get
            {
                // False when the checkbox does not exist; this value decides whether cached
                // devices and the cached interface are loaded and saved.
                return this.cacheCheckBox?.Checked ?? false;
            }
        }

        /// <summary>
        /// Started is raised only after the connection opened, but Finished is raised in the
        /// finally block of every refresh, so Finished can arrive without a Started.
        /// </summary>
        public event DeviceScanStartedEventHandler DeviceScanStartedEvent;
        public delegate void DeviceScanStartedEventHandler(object sender, EventArgs e);

        public event DeviceScanFinishedEventHandler DeviceScanFinishedEvent;
        public delegate void DeviceScanFinishedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// This parameterless pair brackets every DoDeviceOnlineSettings call, early exits
        /// included, because Finished is raised in its finally block.
        /// </summary>
        public event DeviceUpdateStartedEventHandler DeviceUpdateStartedEvent;
        public delegate void DeviceUpdateStartedEventHandler();

        public event DeviceUpdateFinishedEventHandler DeviceUpdateFinishedEvent;
        public delegate void DeviceUpdateFinishedEventHandler();

        /// <summary>
        /// Raised when a grid row is selected and after every successful write to a device.
        /// </summary>
        public event DeviceOnlineAccessSelectedEventHandler DeviceOnlineAccessSelected;
        public delegate void DeviceOnlineAccessSelectedEventHandler(object sender, DeviceOnlineAccessSelectedEventArgs eventArgs);

        protected override void Dispose(bool disposing)
        {
            // Events are unhooked before the timers close so no handler runs during teardown; the
            // settings are saved last, while the combo box and grid still exist and before
            // base.Dispose disposes the children.
            if (disposing)
            {
                this.UnRegisterHelp();
                this.UnHookEvents();
                this.UnHookCellEvents();
                this.animationTimer?.Close();
                this.flashingTimer?.Close();
                // SNMP communication is stopped before the service reference is dropped, since
                // nothing could reach the service afterwards.
                this.transferOnlineAccessService?.StopSNMPCommunication();
                this.transferOnlineAccessService = null;

                this.SaveAutoSaveCheckedStatus();
                this.SaveSelectedNic();
                this.SaveScannedDevices();
            }

            base.Dispose(disposing);
        }

        public void InitializeDeviceGridControl(IContext context, IHmiDevice selectedDevice = null, bool onlyProjectUploadDevices = false)
        {
            // One-shot guard: any later call, even with another context, does nothing.
            if (this.context == null)
            {
                this.context = context;
                // The list must exist before LoadCachedDevices fills it and before InitializeGrid
                // binds the grid data to it.
                this.deviceOnlineAccesses = new List<IDeviceOnlineAccess>();
                if (selectedDevice != null)
                {
                    // The filter is given type data only when a device is passed; otherwise it
                    // stays empty.
                    deviceTypeFilter.SetDeviceTypeFilter(selectedDevice.GetDeviceTypeInfo());
                }

                if (this.transferOnlineAccessService == null)
                {
                    this.transferOnlineAccessService = this.context.GetService(typeof(ITransferOnlineAccessService)) as ITransferOnlineAccessService;
                }

                this.onlyShowProjectUploadDevices = onlyProjectUploadDevices;
                // LoadCachedDevices first restores the checkbox setting and then the cached
                // devices, so the grid built next already shows them.
                this.LoadCachedDevices();

                // InitializeGrid must run before InitializeEvents, because the handlers hook
                // Bodies[0] and the column editors that InitializeGrid creates;
                // GetNetworkInterface follows LoadCachedDevices because the restored checkbox
                // state decides whether a cached interface is looked up.
                this.InitializeGrid();
                this.GetNetworkInterface();
                this.InitializeEvents();
                this.RegisterHelp();
            }
        }

        public void ClearDeviceGrid()
        {
            // Clears the selection, the device list and the current device; the grid is not
            // rebuilt here, only by the next ShowScannedDeviceGrid.
            this.deviceDataGridView.Bodies[0]?.ClearSelection();
            deviceOnlineAccesses?.Clear();
            this.currentOnlineAccess = null;
        }

        public bool StopScreenFlashing()
        {
            // Returns false when no flashing was active.
            if (this.isFlashing)
            {
                this.StopFlashing();
            }
            return this.isFlashing;
        }

        public void SetDeviceTypeFilter(IDeviceTypeInfo deviceTypeInfo)
        {
            // A null info is ignored; a non-null one replaces the stored type data with filtering
            // disabled, as the overload's default gives.
            if (deviceTypeInfo != null)
            {
                deviceTypeFilter.SetDeviceTypeFilter(deviceTypeInfo);
            }
        }

        private void InitializeGrid()
        {
            // Each sample string stands for the widest value expected in its column, so the
            // measured sizes become column widths in the bold grid font.
            var font = FontMetrics.DefaultBlodFont;
            this.ipTextSize = TextRenderer.MeasureText("000.000.000.000", font);
            this.macTextSize = TextRenderer.MeasureText("000-000-000-000-000", font);
            this.serialNumberTextSize = TextRenderer.MeasureText("00-00000000000", font);
            this.mlfbTextSize = TextRenderer.MeasureText("00000000000000000000", font);

            // Subtracts the three fixed widths, three IP-sized widths, the MAC and serial-number
            // widths and a 10-pixel margin from the grid width; for example, grid width 1000, IP
            // 90, MAC 120 and serial 95 give 1000 - 300 - 270 - 120 - 95 - 10 = 205.
            this.lastColWidth = this.deviceDataGridView.Width - stationNameTextSize - deviceTypeTextSize - fwTextSize - 3 * ipTextSize.Width - macTextSize.Width - serialNumberTextSize.Width - 10;

            // The view data receives both the full list and the filtered list from
            // GetFilteredDeviceList.
            this.deviceDataGridView.Bodies[0].GridData = new DeviceOnlineAccessViewData(this.deviceOnlineAccesses, this.GetFilteredDeviceList());

            // The ten column names must match the keys used with Columns[...] below, and their
            // order fixes index 9 as MLFB, which DeviceDataGridView_SizeChanged relies on.
            ColumnDescription[] columnDescriptions = new ColumnDescription[10];
            int index = 0;
            columnDescriptions[index++] = new ColumnDescription("StationName", stationNameTextSize);
            columnDescriptions[index++] = new ColumnDescription("DeviceType", deviceTypeTextSize);
            columnDescriptions[index++] = new ColumnDescription("FWVersion", fwTextSize);
            columnDescriptions[index++] = new ColumnDescription("IPAddress", ipTextSize.Width);
            columnDescriptions[index++] = new ColumnDescription("MACAddress", macTextSize.Width);
            columnDescriptions[index++] = new ColumnDescription("SubnetMask", ipTextSize.Width);
            columnDescriptions[index++] = new ColumnDescription("Gateway", ipTextSize.Width);
            columnDescriptions[index++] = new ColumnDescription("DNSAddress", ipTextSize.Width);
            columnDescriptions[index++] = new ColumnDescription("SerialNumber", serialNumberTextSize.Width);
            // The MLFB column never becomes narrower than its measured sample text, even when the
            // remaining grid width is smaller.
            columnDescriptions[index++] = new ColumnDescription("MLFB", Math.Max(lastColWidth, mlfbTextSize.Width));

            // The adapter is set up with a fixed identifier string and Persistency turned on; its
            // three context menus are hidden just after Setup.
            this.gridAdapter = new UtahGridAdapter(context, columnDescriptions, "557A831A-9F05-43B5-905C-4E2419A3163C")
            {
                Persistency = true
            };

            this.gridAdapter.Setup(deviceDataGridView, null, resources, HmiObjectHandle.Empty, null);
            if (this.gridAdapter != null)
            {
                this.gridAdapter.ColumnHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.Hidden;
                this.gridAdapter.RowHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.Hidden;
                this.gridAdapter.BodyContextMenuMode = UtahGridAdapter.ContextMenuModes.Hidden;
            }

            this.resources.GetString("deviceGridGroupPanel.Title");
            // Every column gets a painter, but only five get an editor; the property name passed
            // to each editor names the device property it edits, which differs from the column
            // name for SubnetMask, Gateway and DNSAddress.
            deviceDataGridView.Bodies[0].Columns["StationName"].Painter = new DeviceOnlineAccessCellPainter();
            deviceDataGridView.Bodies[0].Columns["StationName"].Editor = new DeviceOnlineAccessCellEditor(this.context, typeof(IDeviceOnlineAccess), "StationName");

            deviceDataGridView.Bodies[0].Columns["DeviceType"].Painter = new DeviceOnlineAccessCellPainter();

            deviceDataGridView.Bodies[0].Columns["FWVersion"].Painter = new DeviceOnlineAccessCellPainter();

            deviceDataGridView.Bodies[0].Columns["IPAddress"].Painter = new DeviceOnlineAccessCellPainter();
            deviceDataGridView.Bodies[0].Columns["IPAddress"].Editor = new DeviceOnlineAccessCellEditor(this.context, typeof(IDeviceOnlineAccess), "IPAddress");

            deviceDataGridView.Bodies[0].Columns["MACAddress"].Painter = new DeviceOnlineAccessCellPainter();

            deviceDataGridView.Bodies[0].Columns["SubnetMask"].Painter = new DeviceOnlineAccessCellPainter();
            deviceDataGridView.Bodies[0].Columns["SubnetMask"].Editor = new DeviceOnlineAccessCellEditor(this.context, typeof(IDeviceOnlineAccess), "LocalSubnetMask");

            deviceDataGridView.Bodies[0].Columns["Gateway"].Painter = new DeviceOnlineAccessCellPainter();
            deviceDataGridView.Bodies[0].Columns["Gateway"].Editor = new DeviceOnlineAccessCellEditor(this.context, typeof(IDeviceOnlineAccess), "LocalGateway");

            deviceDataGridView.Bodies[0].Columns["DNSAddress"].Painter = new DeviceOnlineAccessCellPainter();
            deviceDataGridView.Bodies[0].Columns["DNSAddress"].Editor = new DeviceOnlineAccessCellEditor(this.context, typeof(IDeviceOnlineAccess), "LocalDNSAddress");

            deviceDataGridView.Bodies[0].Columns["SerialNumber"].Painter = new DeviceOnlineAccessCellPainter();

            deviceDataGridView.Bodies[0].Columns["MLFB"].Painter = new DeviceOnlineAccessCellPainter();

            // Column reorder and header drag are disabled, and the body copies the margin,
            // selection and tab-key settings from the grid itself.
            deviceDataGridView.ColumnHeaders[0].AllowColumnReorder = false;
            deviceDataGridView.ColumnHeaders[0].AllowDrag = false;
            deviceDataGridView.ColumnHeaders[0].BackColor = Colors.GridColumnHeaderCellBackColor;
            deviceDataGridView.Bodies[0].MarginGrid = deviceDataGridView.MarginGrid;
            deviceDataGridView.Bodies[0].SelectionMode = deviceDataGridView.SelectionMode;
            deviceDataGridView.Bodies[0].LeaveGridOnLastCellTabKey = deviceDataGridView.LeaveGridOnLastCellTabKey;
            deviceDataGridView.Bodies[0].HandleTabKey = deviceDataGridView.HandleTabKey;

            // Drag and drop is switched off and the cell events are hooked only after the editors
            // exist; DoOperation runs last, once the grid is fully configured.
            this.DisableDragAndDrop();
            this.InitializeCellEvents();

            this.deviceDataGridView.DoOperation();
        }

        /// <summary>
        /// Attach event handlers for the grid and the control.
        /// </summary>
        private void InitializeEvents()
        {
            // The Load handler clears any default selection, so no row starts selected and the
            // flash button starts disabled.
            this.deviceDataGridView.Bodies[0].SelectEvent += this.DeviceDataGridView_SelectedChangedAsync;
            this.deviceDataGridView.SizeChanged += this.DeviceDataGridView_SizeChanged;
            this.Leave += this.DeviceDataGridView_Leave;
            this.Load += this.ClearDefaultSelection;
        }

        private void UnHookEvents()
        {
            // Must remove exactly the handlers InitializeEvents added; Dispose calls it.
            this.deviceDataGridView.Bodies[0].SelectEvent -= this.DeviceDataGridView_SelectedChangedAsync;
            this.deviceDataGridView.SizeChanged -= this.DeviceDataGridView_SizeChanged;
            this.Leave -= this.DeviceDataGridView_Leave;
            this.Load -= this.ClearDefaultSelection;
        }

        /// <summary>
        /// Casts each column editor and subscribes: IPAddress, SubnetMask and Gateway share one
        /// network handler, and the DNSAddress editor raises the DHCP client ID event; an editor of
        /// another type would throw InvalidCastException here.
        /// </summary>
        private void InitializeCellEvents()
        {
            ((DeviceOnlineAccessCellEditor)(this.deviceDataGridView.Bodies[0].Columns["StationName"].Editor)).DeviceStationNameChangedEvent += this.DeviceOnlineAccess_StationNameChanged;
            ((DeviceOnlineAccessCellEditor)(this.deviceDataGridView.Bodies[0].Columns["IPAddress"].Editor)).DeviceNetworkParamsChangedEvent += this.DeviceOnlineAccess_NetworkParamsChanged;
            ((DeviceOnlineAccessCellEditor)(this.deviceDataGridView.Bodies[0].Columns["SubnetMask"].Editor)).DeviceNetworkParamsChangedEvent += this.DeviceOnlineAccess_NetworkParamsChanged;
            ((DeviceOnlineAccessCellEditor)(this.deviceDataGridView.Bodies[0].Columns["Gateway"].Editor)).DeviceNetworkParamsChangedEvent += this.DeviceOnlineAccess_NetworkParamsChanged;
            ((DeviceOnlineAccessCellEditor)(this.deviceDataGridView.Bodies[0].Columns["DNSAddress"].Editor)).DeviceDHCPClientIDChangedEvent += this.DeviceOnlineAccess_ClientIDChanged;
        }

        /// <summary>
        /// Mirrors InitializeCellEvents; Dispose calls it, so the editors must still be attached to
        /// their columns at that point.
        /// </summary>
        private void UnHookCellEvents()
        {
            ((DeviceOnlineAccessCellEditor)(this.deviceDataGridView.Bodies[0].Columns["StationName"].Editor)).DeviceStationNameChangedEvent -= this.DeviceOnlineAccess_StationNameChanged;
            ((DeviceOnlineAccessCellEditor)(this.deviceDataGridView.Bodies[0].Columns["IPAddress"].Editor)).DeviceNetworkParamsChangedEvent -= this.DeviceOnlineAccess_NetworkParamsChanged;
            ((DeviceOnlineAccessCellEditor)(this.deviceDataGridView.Bodies[0].Columns["SubnetMask"].Editor)).DeviceNetworkParamsChangedEvent -= this.DeviceOnlineAccess_NetworkParamsChanged;
            ((DeviceOnlineAccessCellEditor)(this.deviceDataGridView.Bodies[0].Columns["Gateway"].Editor)).DeviceNetworkParamsChangedEvent -= this.DeviceOnlineAccess_NetworkParamsChanged;
            ((DeviceOnlineAccessCellEditor)(this.deviceDataGridView.Bodies[0].Columns["DNSAddress"].Editor)).DeviceDHCPClientIDChangedEvent -= this.DeviceOnlineAccess_ClientIDChanged;
        }

        private void RegisterHelp()
        {
            // Skipped quietly when the context or the help service is missing; each of the four
            // controls gets a help key and a tooltip read from this control's resources.
            if (this.context != null)
            {
                IHmiHelp service = this.context.GetService(typeof(IHmiHelp)) as IHmiHelp;
                if (service != null)
                {
                    service.RegisterHelp(interfaceComboBox, "TRANSFER_DEVICEGRIDCONTROL_INTERFACECOMBOBOX", new MultiLanguageString("interfaceComboBox.ToolTipText", typeof(DeviceGridControl)));
                    service.RegisterHelp(refreshButton, "TRANSFER_DEVICEGRIDCONTROL_REFRESHBUTTON", new MultiLanguageString("refreshButton.ToolTipText", typeof(DeviceGridControl)));
                    service.RegisterHelp(flashButton, "TRANSFER_DEVICEGRIDCONTROL_FLASHBUTTON", new MultiLanguageString("flashButton.ToolTipText", typeof(DeviceGridControl)));
                    service.RegisterHelp(cacheCheckBox, "TRANSFER_DEVICEGRIDCONTROL_CACHECHECKBOX", new MultiLanguageString("cacheCheckBox.ToolTipText", typeof(DeviceGridControl)));
                }
            }
        }

        private void UnRegisterHelp()
        {
            // Unregisters the same four controls that RegisterHelp registered.
            if (this.context != null)
            {
                IHmiHelp service = this.context.GetService(typeof(IHmiHelp)) as IHmiHelp;
                if (service != null)
                {
                    service.UnregisterHelp(interfaceComboBox);
                    service.UnregisterHelp(refreshButton);
                    service.UnregisterHelp(flashButton);
                    service.UnregisterHelp(cacheCheckBox);
                }
            }
        }

        private void GetNetworkInterface()
        {
            try
            {
                // Starting at index 0, asks the service for one interface label per index until
                // the call stops returning the OK code; empty labels are skipped, but the index
                // still advances.
                S7DosError error = S7DosWrapper.S7DosError.CES7DOS_OK;
                int nicIndex = 0;

                if (this.transferOnlineAccessService != null)
                {
                    int maxWidth = 0;
                    // Each label is measured in the combo box font with 10 pixels of padding, and
                    // the drop-down is widened only when the widest label needs more room than it
                    // has.
                    Graphics graphics = interfaceComboBox.CreateGraphics();
                    Font font = interfaceComboBox.Font;
                    while (error.Equals(S7DosError.CES7DOS_OK))
                    {
                        string nicLabelName;
                        error = this.transferOnlineAccessService.GetNIC(nicIndex, out nicLabelName);

                        if (!string.IsNullOrEmpty(nicLabelName))
                        {
                            int width = (int)graphics.MeasureString(nicLabelName, font).Width + 10;
                            if (width > maxWidth)
                            {
                                maxWidth = width;
                            }

                            this.interfaceComboBox.Items.Add(nicLabelName);
                        }

                        nicIndex++;
                    }

                    if (maxWidth > this.interfaceComboBox.DropDownWidth)
                    {
                        this.interfaceComboBox.DropDownWidth = maxWidth;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors go to the status bar and the log file; the items added before the error
                // stay in the list.
                ErrorService.AddMessage(this, OutputChannels.StatusBarAndFile, TagList.MessageServiceTag, MessageLevels.Error, string.Empty, string.Empty, ex, string.Empty);
            }

            // After enumeration, the first item whose text contains the cached interface name is
            // selected; when nothing matches, index 0 is selected.
            if (this.interfaceComboBox.Items.Count > 0)
            {
                int cmbIndex = 0;
                string lastNic = this.LoadCachedNic();
                for (int i = 0; i < this.interfaceComboBox.Items.Count; i++)
                {
                    if (this.interfaceComboBox.Items[i].ToString().Contains(lastNic))
                    {
                        cmbIndex = i;
                        break;
                    }
                }

                this.interfaceComboBox.SelectedIndex = cmbIndex;
            }
        }

        private void LoadCachedSetting()
        {
            // Without a customization service the checkbox keeps its designer default, which is
            // checked.
            if (this.context.GetService(typeof(ICustomizationService)) is ICustomizationService customizationService)
            {
                // A missing setting counts as true; a stored value must be a bool or null, because
                // any other type makes the unboxing cast throw.
                bool lastSettingValue = (bool?)customizationService.GetSetting(CustomizationTypes.User, "LAST_SCAN_CACHE_SRTTING") ?? true;
                this.cacheCheckBox.Checked = lastSettingValue;
            }
        }

        /// <summary>
        /// Load previous scanned devices;
        /// </summary>
        private bool LoadCachedDevices()
        {
            // The setting is restored first so that AutoSaveScanResult reflects the saved choice
            // before it decides whether devices are loaded.
            this.LoadCachedSetting();

            if (this.AutoSaveScanResult)
            {
                if (this.context.GetService(typeof(ICustomizationService)) is ICustomizationService customizationService)
                {
                    // The stored setting must be a list of strings; each string becomes a
                    // hashtable and then a device, null results are skipped, and a non-string
                    // entry makes the cast throw.
                    if (customizationService.GetSetting(CustomizationTypes.User, "LAST_SCANNED_DEVICES") is IList cachedDevices)
                    {
                        foreach (object cachedDevice in cachedDevices)
                        { 
                            var cNode = DeviceOnlineAccess.CreateOnlineAccess(DeviceOnlineAccess.ConvertToHashTable((string)cachedDevice));
                            if (cNode != null)
                            {
                                this.deviceOnlineAccesses.Add(cNode);
                            }
                        }
                    }
                }
            }

            // True when the list holds at least one device after loading.
            return this.deviceOnlineAccesses != null && this.deviceOnlineAccesses.Count > 0;
        }

        private string LoadCachedNic()
        {
            // Stays empty when auto-save is off, the service is missing or nothing was stored, and
            // then GetNetworkInterface keeps its default selection.
            string lastNic = string.Empty;
            if (this.AutoSaveScanResult)
            {
                if (this.context.GetService(typeof(ICustomizationService)) is ICustomizationService customizationService)
                {
                    string lastSelectedNic = customizationService.GetSettingString(CustomizationTypes.User, "LAST_SELECTED_NIC");
                    if (!string.IsNullOrEmpty(lastSelectedNic))
                    {
                        lastNic = lastSelectedNic;
                    }
                }
            }

            return lastNic;
        }

        private void SaveAutoSaveCheckedStatus()
        {
            // Saved whatever the checkbox value is, so unchecking it also persists and turns off
            // loading on the next start.
            if (this.context.GetService(typeof(ICustomizationService)) is ICustomizationService customizationService)
            {
                customizationService.SaveSetting(CustomizationTypes.User, "LAST_SCAN_CACHE_SRTTING", this.cacheCheckBox.Checked);
            }
        }

        private void SaveScannedDevices()
        {
            // Runs only while auto-save is on; each cached entry is converted to the same string
            // format that LoadCachedDevices parses back.
            if (this.AutoSaveScanResult)
            {
                if (this.context.GetService(typeof(ICustomizationService)) is ICustomizationService customizationService)
                {
                    List<string> devices = new List<string>(this.DeviceOnlineAccessViewData.CachedData.Count);
                    if (this.DeviceOnlineAccessViewData != null)
                    {
                        this.DeviceOnlineAccessViewData.CachedData.ForEach(x => { devices.Add(DeviceOnlineAccess.ConvertToString(x)); });
                        customizationService.SaveSetting(CustomizationTypes.User, "LAST_SCANNED_DEVICES", devices);
                    }
                }
            }
        }

        private void SaveSelectedNic()
        {
            // Saves an empty string when no interface is selected.
            if (this.AutoSaveScanResult)
            {
                if (this.context.GetService(typeof(ICustomizationService)) is ICustomizationService customizationService)
                {
                    customizationService.SaveSetting(
                        CustomizationTypes.User,
                        "LAST_SELECTED_NIC",
                        this.interfaceComboBox.SelectedItem == null ? string.Empty : this.interfaceComboBox.SelectedItem.ToString());
                }
            }
        }

        /// <summary>
        /// Convert Life list hash table to DeviceOnlineAccess and show them on Grid.
        /// </summary>
        /// <param name="lifeList"></param>
        private void ShowScannedDeviceGrid(List<Hashtable> lifeList)
        {
            // New scan nodes are appended to the list, then a fresh view data built from the full
            // and filtered lists replaces the old one, and Rebuild redraws the body.
            if (this.deviceDataGridView != null)
            {
                this.DoCreateDeviceAccessList(lifeList);
                this.deviceDataGridView.Bodies[0].GridData = new DeviceOnlineAccessViewData(this.deviceOnlineAccesses, this.GetFilteredDeviceList());
                this.deviceDataGridView.Bodies[0].Rebuild();
            }
        }

        private List<IDeviceOnlineAccess> GetFilteredDeviceList()
        {
            // Without the upload filter the master list itself is returned.
            if (!this.onlyShowProjectUploadDevices)
            {
                return this.deviceOnlineAccesses;
            }

            // Built only once: each device type whose proxy reads
            // Transfer_SupportsDownloadProjectFile as true becomes one type and firmware key.
            if (this.supportedProjectUploadDeviceList == null)
            {
                this.supportedProjectUploadDeviceList = new List<IDeviceOnlineAccess>();

                if (this.context.GetService(typeof(IDeviceTypeService)) is IDeviceTypeService service)
                {
                    foreach (IDeviceTypeInfo item in service.DeviceTypeInfoList)
                    {
                        IPropertyAccess propertyAccess = service.GetDeviceTypeProxy(item.DeviceType);
                        if (propertyAccess != null)
                        {
                            // A failed property read skips the type, and a value that does not
                            // convert to true also leaves it out.
                            object property = propertyAccess.GetProperty("Transfer_SupportsDownloadProjectFile", out PropertyResults result);
                            if (result == PropertyResults.PropertyRead && Convert.ToBoolean(property))
                            {
                                this.supportedProjectUploadDeviceList.Add(new DeviceOnlineAccess { DeviceType = item.OfficialDeviceName, FWVersion = item.OfficialVersion });
                            }
                        }
                    }
                }
            }

            // Type and firmware must both be equal: a key (TypeA, V1.0) keeps a device TypeA with
            // V1.0 but drops TypeA with V1.1.
            return this.deviceOnlineAccesses.Where(d => this.supportedProjectUploadDeviceList.Any(s => s.DeviceType == d.DeviceType && s.FWVersion == d.FWVersion)).ToList();
        }

        private void UpdateSingleDevice(IDeviceOnlineAccess targetDevice, Hashtable deviceHashTable)
        {
            // A temporary device built from the table supplies only firmware, type, serial number
            // and MLFB; IP, station name and MAC of the target stay unchanged.
            IDeviceOnlineAccess newNode = DeviceOnlineAccess.CreateOnlineAccess(deviceHashTable);
            targetDevice.FWVersion = newNode.FWVersion;
            targetDevice.DeviceType = newNode.DeviceType;
            targetDevice.SerialNumber = newNode.SerialNumber;
            targetDevice.MLFB = newNode.MLFB;
        }

        private void DoCreateDeviceAccessList(List<Hashtable> lifeList)
        {
            // Keeps only nodes whose Station_Type equals DISPLAY_DEVICE_TYPE and appends them
            // without a duplicate check, so the refresh clears the list first; a node without
            // Station_Type throws, and RefreshButton_ClickAsync catches that.
            foreach (var node in lifeList)
            {
                if (node["Station_Type"].ToString().Equals(DISPLAY_DEVICE_TYPE))
                {
                    var cNode = DeviceOnlineAccess.CreateOnlineAccess(node);
                    this.deviceOnlineAccesses.Add(cNode);
                }
            }
        }

        /// <summary>
        /// Checks by the station type whether the online device is a display device.
        /// </summary>
        /// <param name="device">Device online node </param>
        /// <returns>True if the device is a display device </returns>
        private bool DoCheckDeviceCompatibility(IDeviceOnlineAccess device)
        {
            // Any station type other than DISPLAY_DEVICE_TYPE keeps the flash button disabled for
            // that device.
            if (!device.StationType.Equals(DISPLAY_DEVICE_TYPE)) 
            {
                return false;
            }

            if (string.IsNullOrEmpty(device.DeviceType))
            {
                return true; // display device
            }

            return true;
        }

        private void EnableFlashScreen()
        {
            // When the body or its selection is null, the lifted comparison yields false and the
            // button is disabled.
            this.flashButton.Enabled = this.deviceDataGridView.Bodies[0]?.Selection?.Count > 0;
        }

        private void DisableDragAndDrop()
        {
            // Each block is skipped when the grid, its first body or its first row header is
            // missing.
            if (this.deviceDataGridView != null && this.deviceDataGridView.Bodies.Count > 0 && this.deviceDataGridView.Bodies[0] != null)
            {
                this.deviceDataGridView.Bodies[0].AllowDrag = false;
                this.deviceDataGridView.Bodies[0].BaseControl.AllowDrop = false;
                this.deviceDataGridView.Bodies[0].AllowAutoFillout = false;
            }

            if (this.deviceDataGridView != null && this.deviceDataGridView.RowHeaders.Count > 0 && this.deviceDataGridView.RowHeaders[0] != null)
            {
                this.deviceDataGridView.RowHeaders[0].AllowDrag = false;
                this.deviceDataGridView.RowHeaders[0].BaseControl.AllowDrop = false;
            }
        }

        private void DeviceOnlineAccess_StationNameChanged(object sender, DeviceOnlineAccessCellEditor.DeviceStationNameChangedEventArgs args)
        {
            // Handles only edits whose referring object is a DeviceOnlineAccess; OriginData on the
            // sending editor holds the values from before the edit and is used for every rollback.
            if (args.ReferringObject is DeviceOnlineAccess item)
            {
                // An invalid name is rolled back at once, without asking the user or contacting
                // the device.
                if (!item.DoIsValid("StationName", args.StationName, true, out MultiLanguageStringData _))
                {
                    item.StationName = ((DeviceOnlineAccessCellEditor)sender).OriginData.StationName;
                    return;
                }

                // Without the UI error service neither a dialog nor a write happens, and the
                // edited value stays in the row.
                if (this.context.GetService(typeof(IUIErrorService)) is IUIErrorService errorService)
                {
                    if (errorService.DisplayErrorMessage(
                            this,
                            MessageBoxButtons.OKCancel,
                            UIErrorServiceLevel.Information,
                            new MultiLanguageString("confirmDialog.Title", typeof(DeviceGridControl)).ToString(),
                            new MultiLanguageString("confirmDialog.Text", typeof(DeviceGridControl)).ToString()) == DialogResult.OK)
                    {
                        // The station name mode expects the parameters as name then DNS address;
                        // on failure the name is rolled back and OriginData is kept.
                        if (!this.DoDeviceOnlineSettings(item, DeviceSettingMode.StationName, new string[] { args.StationName, args.LocalDNSAddress }))
                        {
                            item.StationName = ((DeviceOnlineAccessCellEditor)sender).OriginData.StationName;
                            return;
                        }

                        ((DeviceOnlineAccessCellEditor)sender).OriginData = null;
                    }
                    else
                    {
                        // On cancel both the name and the DNS address are restored, since the
                        // editor may have changed both.
                        item.StationName = ((DeviceOnlineAccessCellEditor)sender).OriginData.StationName;
                        item.LocalDNSAddress = ((DeviceOnlineAccessCellEditor)sender).OriginData.LocalDNSAddress;
                    }
                }
            }
        }

        private void DeviceOnlineAccess_NetworkParamsChanged(object sender, DeviceOnlineAccessCellEditor.DeviceNetworkParamsChangedEventArgs args)
        {
            // The same validate, confirm, write and rollback sequence as for the station name,
            // applied to IP address, subnet mask and gateway together.
            if (args.ReferringObject is DeviceOnlineAccess item)
            {
                // Only the IP address is validated; an invalid one rolls back all three values.
                if (!item.DoIsValid("IPAddress", args.IPAddress, true, out MultiLanguageStringData _))
                {
                    item.IPAddress = ((DeviceOnlineAccessCellEditor)sender).OriginData.IPAddress;
                    item.LocalSubnetMask = ((DeviceOnlineAccessCellEditor)sender).OriginData.LocalSubnetMask;
                    item.LocalGateway = ((DeviceOnlineAccessCellEditor)sender).OriginData.LocalGateway;
                    return;
                }

                if (this.context.GetService(typeof(IUIErrorService)) is IUIErrorService errorService)
                {
                    if (errorService.DisplayErrorMessage(
                            this,
                            MessageBoxButtons.OKCancel,
                            UIErrorServiceLevel.Information,
                            new MultiLanguageString("confirmDialog.Title", typeof(DeviceGridControl)).ToString(),
                            new MultiLanguageString("confirmDialog.Text", typeof(DeviceGridControl)).ToString()) == DialogResult.OK)
                    {
                        // send the unformatted ip address to device
                        if (!this.DoDeviceOnlineSettings(item, DeviceSettingMode.NetworkParams, new string[] { this.FormatIPAddress(args.IPAddress), this.FormatIPAddress(args.SubnetMask), this.FormatIPAddress(args.Gateway) }))
                        {
                            // A failed write restores all three network values from OriginData.
                            item.IPAddress = ((DeviceOnlineAccessCellEditor)sender).OriginData.IPAddress;
                            item.LocalSubnetMask = ((DeviceOnlineAccessCellEditor)sender).OriginData.LocalSubnetMask;
                            item.LocalGateway = ((DeviceOnlineAccessCellEditor)sender).OriginData.LocalGateway;
                            return;
                        }

                        ((DeviceOnlineAccessCellEditor)sender).OriginData = null;
                    }
                    else
                    {
                        // On cancel the three network values are restored together.
                        item.IPAddress = ((DeviceOnlineAccessCellEditor)sender).OriginData.IPAddress;
                        item.LocalSubnetMask = ((DeviceOnlineAccessCellEditor)sender).OriginData.LocalSubnetMask;
                        item.LocalGateway = ((DeviceOnlineAccessCellEditor)sender).OriginData.LocalGateway;
                    }
                }
            }
        }

        private void DeviceOnlineAccess_ClientIDChanged(object sender, DeviceOnlineAccessCellEditor.DeviceStationNameChangedEventArgs args)
        {
            if (args.ReferringObject is DeviceOnlineAccess item)
            {
                // The service's version check picks the path: for such devices the station name is
                // validated too and written together with the DNS address in station name mode,
                // otherwise only the client ID is sent in DHCP mode.
                bool checkNameFlag = this.transferOnlineAccessService.IsDeviceUnderV5(item.DeviceType);

                if (checkNameFlag)
                {
                    if (!item.DoIsValid("StationName", args.StationName, true, out MultiLanguageStringData _))
                    {
                        item.StationName = ((DeviceOnlineAccessCellEditor)sender).OriginData.StationName;
                        return;
                    }
                }

                // The DNS address field is always validated, whichever path was chosen.
                if (!item.DoIsValid("LocalDNSAddress", args.LocalDNSAddress, true, out MultiLanguageStringData _))
                {
                    item.LocalDNSAddress = ((DeviceOnlineAccessCellEditor)sender).OriginData.LocalDNSAddress;
                    return;
                }

                if (this.context.GetService(typeof(IUIErrorService)) is IUIErrorService errorService)
                {
                    if (errorService.DisplayErrorMessage(
                            this,
                            MessageBoxButtons.OKCancel,
                            UIErrorServiceLevel.Information,
                            new MultiLanguageString("confirmDialog.Title", typeof(DeviceGridControl)).ToString(),
                            new MultiLanguageString("confirmDialog.Text", typeof(DeviceGridControl)).ToString()) == DialogResult.OK)
                    {
                        bool displayDeviceSucceeded = false;
                        if (checkNameFlag)
                        {
                            displayDeviceSucceeded = this.DoDeviceOnlineSettings(item, DeviceSettingMode.StationName, new string[] { args.StationName, args.LocalDNSAddress });
                        }
                        else
                        {
                            displayDeviceSucceeded = this.DoDeviceOnlineSettings(item, DeviceSettingMode.DCHClientID, new string[] { args.LocalDNSAddress });
                        }

                        // A failed write restores both the station name and the DNS address,
                        // whichever mode was used.
                        if (!displayDeviceSucceeded)
                        {
                            item.StationName = ((DeviceOnlineAccessCellEditor)sender).OriginData.StationName;
                            item.LocalDNSAddress = ((DeviceOnlineAccessCellEditor)sender).OriginData.LocalDNSAddress;
                            return;
                        }

                        ((DeviceOnlineAccessCellEditor)sender).OriginData = null;
                    }
                    else
                    {
                        item.StationName = ((DeviceOnlineAccessCellEditor)sender).OriginData.StationName;
                        item.LocalDNSAddress = ((DeviceOnlineAccessCellEditor)sender).OriginData.LocalDNSAddress;
                    }
                }
            }
        }

        private bool DoDeviceOnlineSettings(IDeviceOnlineAccess targetDevice, DeviceSettingMode mode, string[] parameters)
        {
            // Opens a connection on the selected interface, sends one setting and reports success;
            // parameters hold name and DNS for StationName, IP, mask and gateway for
            // NetworkParams, and DNS alone for DCHClientID.
            bool result = false;
            try
            {
                // Raised first so subscribers can block the UI; the finally block always raises
                // the matching finished event.
                this.DeviceUpdateStartedEvent?.Invoke();
                string nic = this.interfaceComboBox.SelectedItem?.ToString() ?? string.Empty;
                // Without an interface a status-bar error is shown and false is returned, but the
                // finally block still closes the connection and raises the finished event.
                if (string.IsNullOrEmpty(nic))
                {
                    ErrorService.AddMessage(this, OutputChannels.StatusBar, TagList.MessageServiceTag, MessageLevels.Error, new MultiLanguageString("networkInterfaceNotFound.Text", typeof(DeviceGridControl)).ToString());
                    return result;
                }

                // Opened synchronously, unlike the async open used for scanning and flashing.
                S7DosError s7DosError = this.transferOnlineAccessService.SetS7DosConnection(nic);

                if (S7DosError.CES7DOS_OK.Equals(s7DosError))
                {
                    // The busy code is the starting value, so a mode without a case counts as a
                    // failed write.
                    S7DosError setResult = S7DosError.CEBUSY;
                    switch (mode)
                    {
                        case DeviceSettingMode.StationName:
                            setResult = this.transferOnlineAccessService.SetStationName(parameters[0], parameters[1], targetDevice);
                            break;
                        case DeviceSettingMode.NetworkParams:
                            setResult = this.transferOnlineAccessService.SetIeParams(parameters[0], parameters[1], parameters[2], targetDevice);
                            break;
                        case DeviceSettingMode.DCHClientID:
                            setResult = this.transferOnlineAccessService.SetIeParamsDHCP(parameters[0], targetDevice);
                            break;
                    }

                    // On success the device's advanced data is re-read and the view data caches
                    // are updated under the mode's int value.
                    if (setResult == S7DosError.CES7DOS_OK)
                    {
                        this.DoAskForAdvancedInfo(targetDevice);
                        this.DeviceOnlineAccessViewData.UpdateCaches((int)mode, targetDevice);
                        result = true;
                    }
                    else
                    {
                        ErrorService.AddMessage(this, OutputChannels.StatusBar, TagList.MessageServiceTag, MessageLevels.Error, new MultiLanguageString("deviceSettingFailed.Text", typeof(DeviceGridControl)).ToString());
                        result = false;
                    }
                }

                // A connection that did not open returns false without any message.
                return result;
            }
            catch (Exception) 
            {
                // Any exception counts as a failed write, so the caller rolls back the cell
                // values.
                return false;
            }
            finally 
            {
                // Closes the connection on every path, success, failure and exception alike.
                this.transferOnlineAccessService.CloseS7DosDB();
                this.DeviceUpdateFinishedEvent?.Invoke();
            }
        }

        private void DoAskForAdvancedInfo(IDeviceOnlineAccess targetDevice)
        {
            // The local IP and router fields are copied from the current IP and gateway before
            // anything is read back.
            targetDevice.LocalIPAddress = targetDevice.IPAddress;
            targetDevice.LocalDefaultRouter = targetDevice.LocalGateway;
            if (!string.IsNullOrEmpty(targetDevice.IPAddress))
            {
                Hashtable rtTable = DeviceOnlineAccess.ConvertAccessToHashTable(targetDevice);
                if (this.deviceOnlineAccesses.Where(x => x.IPAddress.ToString() == targetDevice.IPAddress.ToString() && x.MACAddress != targetDevice.MACAddress).Count() == 0)
                {
                    // no other device uses the same ip address
                    this.transferOnlineAccessService.GetSingleAdvancedInformation(ref rtTable);
                }

                // When the fetch was skipped, the table built from the device itself is applied,
                // so its fields keep their values.
                this.UpdateSingleDevice(targetDevice, rtTable);
            }

            // The clone becomes the current device, and subscribers receive its type, IP and
            // subnet mask as after a selection.
            this.currentOnlineAccess = DeviceOnlineAccess.Clone(targetDevice);
            this.DeviceOnlineAccessSelected?.Invoke(this, new DeviceOnlineAccessSelectedEventArgs(targetDevice.DeviceType, targetDevice.IPAddress.ToString(), targetDevice.LocalSubnetMask));
        }

        private string FormatIPAddress(string oriStr)
        {
            string[] strArray = oriStr.Split('.');
            for (int index = 0; index < strArray.Length; ++index)
            {
                strArray[index] = Convert.ToInt32(strArray[index]).ToString(CultureInfo.CurrentCulture);
            }

            return string.Join(".", strArray);
        }

        #region EVENT HANDLERS
        private async void DeviceDataGridView_SelectedChangedAsync(object sender, SelectEventArgs args)
        {
            // Any running flash is stopped before the new selection is handled.
            if (this.isFlashing)
            {
                await this.StopFlashing();
            }

            // The control may have been disposed while the stop was awaited, so this is checked
            // again.
            if (!this.Disposing && !this.IsDisposed)
            {
                // Uses the first row identifier of the first selected area; a row that is not a
                // device does nothing.
                if (this.deviceDataGridView.Bodies[0]?.Selection?.FirstSelectedAreaConsideringDefaultSelection?.RowIdentifiers[0] is IDeviceOnlineAccess device)
                {
                    this.flashButton.Enabled = this.DoCheckDeviceCompatibility(device);
                    this.currentOnlineAccess = DeviceOnlineAccess.Clone(device);
                    try
                    {
                        // Exceptions thrown by subscribers are swallowed so the selection still
                        // completes.
                        this.DeviceOnlineAccessSelected?.Invoke(sender, new DeviceOnlineAccessSelectedEventArgs(device.DeviceType, device.IPAddress.ToString(), device.LocalSubnetMask));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void DeviceDataGridView_SizeChanged(object sender, EventArgs e)
        {
            // Recomputes the last column width with the same formula as InitializeGrid and keeps
            // the MLFB column at least as wide as its sample text.
            if (!this.Disposing && !this.IsDisposed)
            {
                lastColWidth = this.deviceDataGridView.Width - stationNameTextSize
                    - deviceTypeTextSize
                    - fwTextSize - 3 * ipTextSize.Width
                    - macTextSize.Width - serialNumberTextSize.Width - 10;
                // Index 9 is the MLFB column given the order in which InitializeGrid creates the
                // columns.
                deviceDataGridView.Bodies[0].Columns[9].Width = Math.Max(lastColWidth, mlfbTextSize.Width);
                // The mask and spinner follow the grid's new size.
                this.SetAnimationNewLocation();
            }
        }

        private async void RefreshButton_ClickAsync(object sender, EventArgs e)
        {
            // A running flash is stopped first; then the grid is cleared, the controls are
            // disabled, and the animation is sized, placed, recreated and started.
            if (this.isFlashing)
            {
                await this.StopFlashing();
            }

            this.ClearDeviceGrid();
            this.SetControlsEnable(false);
            this.SetAnimationNewSize();
            this.SetAnimationNewLocation();
            this.InitAnimationTimer();
            this.StartWaitingAnimation();
            try
            {
                string nic = this.interfaceComboBox.SelectedItem?.ToString() ?? string.Empty;
                // An empty interface returns here, but the finally block still re-enables the
                // controls, stops the animation and raises the finished event.
                if (string.IsNullOrEmpty(nic))
                {
                    ErrorService.AddMessage(this, OutputChannels.StatusBar, TagList.MessageServiceTag, MessageLevels.Error, new MultiLanguageString("networkInterfaceNotFound.Text", typeof(DeviceGridControl)).ToString());
                    return;
                }

                // After each await the control may have been disposed, so it returns early instead
                // of touching disposed controls.
                S7DosError s7DosError = await this.transferOnlineAccessService.AsyncSetS7DosConnection(nic);

                if (this.IsDisposed)
                {
                    return;
                }

                if (S7DosError.CES7DOS_OK.Equals(s7DosError))
                {
                    // Subscribers learn about the scan only once the connection has opened.
                    this.DeviceScanStartedEvent?.Invoke(sender, e);
                    List<Hashtable> lifeList = await this.transferOnlineAccessService.AsyncGetLifeLists();

                    if (this.IsDisposed)
                    {
                        return;
                    }

                    this.ShowScannedDeviceGrid(lifeList);
                }

                // Closed only on the normal path; when an exception is thrown, this line is
                // skipped.
                this.transferOnlineAccessService.CloseS7DosDB();
            }
            catch (Exception ex)
            {
                // Errors are reported to both the status bar and the log file.
                ErrorService.AddMessage(this, OutputChannels.StatusBarAndFile, TagList.MessageServiceTag, MessageLevels.Error, string.Empty, string.Empty, ex, string.Empty);
            }
            finally
            {
                // The controls are restored only while the control is still alive.
                if (!this.Disposing && !this.IsDisposed)
                {
                    this.SetControlsEnable(true);
                    this.StopWaitingAnimation();
                    this.DeviceScanFinishedEvent?.Invoke(sender, e);
                }
            }
        }

        private async void FlashButton_ClickAsync(object sender, EventArgs e)
        {
            // The same button toggles flashing on and off, according to the flag.
            if (this.isFlashing)
            {
                await this.StopFlashing();
            }
            else
            {
                await this.StartFlashing();
            }
        }

        private void DeviceDataGridView_Leave(object sender, EventArgs e) 
        {
            // Leaving the control clears the selection and therefore disables the flash button.
            this.ClearDefaultSelection(sender, e);
        }

        private void SetControlsEnable(bool enable)
        {
            // The flash button ignores the enable argument and follows the current selection
            // instead.
            if (!this.Disposing && !this.IsDisposed)
            {
                this.refreshButton.Enabled = enable;
                this.interfaceComboBox.Enabled = enable;
                this.cacheCheckBox.Enabled = enable;

                this.EnableFlashScreen();
            }
        }

        /// <summary>
        /// Clear selection;
        /// </summary>
        private void ClearDefaultSelection(object sender, EventArgs e)
        {
            // Null-conditional access lets this run from Load and Leave even when the grid or its
            // body is missing.
            this.deviceDataGridView?.Bodies[0]?.ClearSelection();
            this.EnableFlashScreen();
        }

        private async Task StartFlashing()
        {
            // The selected interface is passed on without an empty check.
            string nic = this.interfaceComboBox.SelectedItem?.ToString() ?? string.Empty;
            S7DosError s7DosError = await this.transferOnlineAccessService.AsyncSetS7DosConnection(nic);

            if (S7DosError.CES7DOS_OK.Equals(s7DosError))
            {
                IDeviceOnlineAccess access = this.currentOnlineAccess;
                // Flashing needs a current device with a MAC address; otherwise nothing starts and
                // the flag stays false.
                if (access != null && access.MACAddress != null)
                {
                    this.isFlashing = true;
                    // The first tick fires after 1 second.
                    this.flashingTimer = new Timer
                    {
                        Interval = 1000
                    };
                    this.flashingTimer.Elapsed += (a, c) =>
                    {
                        // The first tick changes the interval to 3 seconds, so ticks come at about
                        // 1, 4, 7 seconds and so on.
                        if (this.flashingTimer.Interval == 1000.0)
                        {
                            this.flashingTimer.Interval = 3000.0;
                        }

                        // A missing service or a false result while flashing is active shows a
                        // warning and stops flashing.
                        if (!(this.transferOnlineAccessService?.ShowDeviceLocation(access) ?? false))
                        {
                            if (this.isFlashing)
                            {
                                ErrorService.AddMessage(this, OutputChannels.StatusBar, TagList.MessageServiceTag, MessageLevels.Warning, new MultiLanguageString("flashNoResponse.Text", typeof(DeviceGridControl)).ToString());
                                this.StopFlashing();
                            }
                        }
                    };

                    this.flashingTimer?.Start();
                    // The button caption switches to its stop text to show the toggle state.
                    this.flashButton.Text = new MultiLanguageString("stopFlashButton.Text", typeof(DeviceGridControl)).ToString();
                }
            }
        }

        private Task<bool> StopFlashing()
        {
            // The flag is cleared before the timer closes, so a tick still in progress does not
            // report a lost device; the task result is the connection close result, or false when
            // the service is gone.
            return Task.Run<bool>(() =>
            {
                this.isFlashing = false;
                this.flashButton.Text = (
                        new MultiLanguageString(
                            "flashButton.Text",
                            typeof(DeviceGridControl)).ToString()) ?? string.Empty;

                this.flashingTimer?.Close();

                return this.transferOnlineAccessService?.CloseS7DosDB() ?? false;
            });
        }

        /// <summary>
        /// Attach animation events
        /// </summary>
        private void InitAnimationTimer()
        {
            // A new timer is created on every refresh, because StopWaitingAnimation closes the
            // previous one.
            this.animationTimer = new Timer();
            this.SetFrames();
            this.animationTimer.Interval = 250.0;
            this.animationTimer.Elapsed += (a, c) =>
            {
                // Frames cycle 0 to 7 and wrap to 0, so at 250 ms a full cycle of eight frames
                // takes 2 seconds.
                this.frameIndex = this.frameIndex >= 7 ? 0 : this.frameIndex + 1;
                this.scanningPictureBox.Image = this.animationImages[this.frameIndex];
            };
        }

        private Bitmap DrawCircle(int frameIndex)
        {
            // With origin at the centre (60, 55) and dotSize 1.2, spotSize is 120 / (8 * 3.5 /
            // 1.2) = about 5.14 px, spacer 12 - 5.14 = 6.86, and each dot sits at about (8.36,
            // 8.24) from the centre before its rotation.
            Bitmap bitmap = new Bitmap(this.aniWidth, this.aniHeight);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // move rotation reference to center
                g.TranslateTransform(this.aniWidth / 2f, this.aniHeight / 2f);

                // rotate matrix (so that the castle faces outwards)
                g.RotateTransform(45f * this.rotateValue);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                // define the transparencies of the dots, from highest to lowest
                int[] transparencies = new int[] { 25, 50, 75, 100, 125, 150, 175, 200 };

                // draw Points
                for (int i = 1; i <= 8; i++)
                {
                    // The alpha index shifts by one dot per frame: frame 0 gives the first dot
                    // alpha 25, frame 3 gives it 100, and in frame 3 the eighth dot gets index (8
                    // + 3 - 1) % 8 = 2, which is 75.
                    using (SolidBrush brush = new SolidBrush(Color.FromArgb(transparencies[(i + frameIndex - 1) % 8], this.dotColor)))
                    {
                        // the size of the dots
                        float avalibalSize = 3.5f / this.dotSize;
                        float spotSize = this.aniWidth / (8 * avalibalSize);

                        // calculate the eclipse's dimensions
                        // we assume that there's a spacer between the borders of the box and the dots.
                        // this.aniWidth / 10 is the spacer
                        float spacer = this.aniWidth / 10f - spotSize;
                        float pointX = (this.aniWidth / 80f) + spacer;
                        float pointY = (this.aniHeight / 80f) + spacer;

                        // draw the eclipse
                        g.FillEllipse(brush, pointX, pointY, spotSize, spotSize);

                        // rotate the matrix by 45 degrees clockwise
                        g.RotateTransform(45);
                    }
                }
            }

            return bitmap;
        }

        private void DrawCircle()
        {
            // draw the animationBitmaps
            for (int i = 0; i < 8; i++)
            {
                // Frame i is stored at index 7 - i, so playback runs through the frames in reverse
                // drawing order.
                this.animationBitmaps[7 - i] = this.DrawCircle(i);
            }
        }

        private void SetAnimationNewSize()
        {
            // The picture box takes the frame size so that the centring math in
            // SetAnimationNewLocation matches.
            this.scanningPictureBox.Size = new Size(this.aniWidth, this.aniHeight);
        }

        private void SetAnimationNewLocation()
        {
            // The mask covers the grid body below the header row and leaves the headers visible
            // during a scan.
            this.panelHideMask.Width = this.deviceDataGridView.Width;
            this.panelHideMask.Height = this.deviceDataGridView.Height - this.deviceDataGridView.ColumnHeaders[0].RowHeight;
            this.panelHideMask.Location = new Point(this.deviceDataGridView.Location.X, this.deviceDataGridView.Location.Y + this.deviceDataGridView.ColumnHeaders[0].RowHeight);
            // The picture box is a child of the mask, so it is centred in mask coordinates: an 800
            // x 300 mask and a 120 x 110 image give (340, 95).
            int spinWaitX = (this.panelHideMask.Width - this.scanningPictureBox.Width) / 2;
            int spinWaitY = (this.panelHideMask.Height - this.scanningPictureBox.Height) / 2;
            this.scanningPictureBox.Location = new Point(spinWaitX, spinWaitY);
        }

        /// <summary>
        /// To draw 8 frames for animation.
        /// </summary>
        private void SetFrames()
        {
            // draw the animationImages and add them to the image list
            for (int i = 0; i < 8; i++)
            {
                this.DrawCircle();
                // Each frame is copied into a new bitmap of the frame size, and that copy is what
                // the picture box shows.
                Bitmap bitmap = new Bitmap(this.animationBitmaps[i], new Size(this.aniWidth, this.aniHeight));
                this.animationImages[i] = bitmap;
            }

            // pictureBox
            this.scanningPictureBox.Image = this.animationImages[0];
            // The picture box takes the size of the first frame.
            this.scanningPictureBox.Size = this.scanningPictureBox.Image.Size;
        }

        private void StartWaitingAnimation()
        {
            // Does nothing when InitAnimationTimer has not yet run.
            if (this.animationTimer == null)
            {
                return;
            }

            this.animationTimer.Start();
            this.panelHideMask.Visible = true;
            this.scanningPictureBox.Visible = true;
        }

        private void StopWaitingAnimation()
        {
            if (this.animationTimer == null)
            {
                return;
            }

            // Close disposes the timer, which is why each refresh builds a new one; the frame
            // index is reset so the next run starts at frame 0.
            this.animationTimer.Close();
            this.frameIndex = -1;
            this.panelHideMask.Visible = false;
            this.scanningPictureBox.Visible = false;
        }

        #endregion

        #region WINDOWS DESIGNER PART
        /// <summary>
        /// Initial Grid Components
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DeviceGridControl));
            CellPainter cellPainter1 = new CellPainter();
            BorderAttribute borderAttribute1 = new BorderAttribute();
            BorderAttribute borderAttribute2 = new BorderAttribute();
            BorderAttribute borderAttribute3 = new BorderAttribute();
            StringFormat stringFormat1 = new StringFormat();
            BorderAttribute borderAttribute4 = new BorderAttribute();
            this.deviceGridGroupPanel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel();
            this.cacheCheckBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox();
            this.flashButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.panelDeviceGrid = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel();
            this.panelHideMask = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel();
            this.scanningPictureBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.PictureBox();
            this.deviceDataGridView = new Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Grid();
            this.interfaceLabel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.interfaceComboBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ComboBox();
            this.refreshButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.deviceGridGroupPanel.SuspendLayout();
            this.panelDeviceGrid.SuspendLayout();
            this.panelHideMask.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scanningPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // deviceGridGroupPanel
            // 
            resources.ApplyResources(this.deviceGridGroupPanel, "deviceGridGroupPanel");
            this.deviceGridGroupPanel.AutoHeight = false;
            this.deviceGridGroupPanel.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.deviceGridGroupPanel.Controls.Add(this.cacheCheckBox);
            this.deviceGridGroupPanel.Controls.Add(this.flashButton);
            this.deviceGridGroupPanel.Controls.Add(this.panelDeviceGrid);
            this.deviceGridGroupPanel.Controls.Add(this.interfaceLabel);
            this.deviceGridGroupPanel.Controls.Add(this.interfaceComboBox);
            this.deviceGridGroupPanel.Controls.Add(this.refreshButton);
            this.deviceGridGroupPanel.DrawStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Style.Utah;
            this.deviceGridGroupPanel.Name = "deviceGridGroupPanel";
            this.deviceGridGroupPanel.TitleAlignment = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Alignment.BottomLeft;
            this.deviceGridGroupPanel.TitleVisible = true;
            // 
            // cacheCheckBox
            // 
            this.cacheCheckBox.Checked = true;
            this.cacheCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cacheCheckBox, "cacheCheckBox");
            this.cacheCheckBox.Name = "cacheCheckBox";
            // 
            // flashButton
            // 
            resources.ApplyResources(this.flashButton, "flashButton");
            this.flashButton.IsSelectable = true;
            this.flashButton.Name = "flashButton";
            this.flashButton.UseVisualStyleBackColor = true;
            this.flashButton.Click += this.FlashButton_ClickAsync;
            // 
            // panelDeviceGrid
            // 
            resources.ApplyResources(this.panelDeviceGrid, "panelDeviceGrid");
            this.panelDeviceGrid.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.panelDeviceGrid.Controls.Add(this.panelHideMask);
            this.panelDeviceGrid.Controls.Add(this.deviceDataGridView);
            this.panelDeviceGrid.Name = "panelDeviceGrid";
            // 
            // panelHideMask
            // 
            resources.ApplyResources(this.panelHideMask, "panelHideMask");
            this.panelHideMask.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.panelHideMask.Controls.Add(this.scanningPictureBox);
            this.panelHideMask.Name = "panelHideMask";
            // 
            // scanningPictureBox
            // 
            this.scanningPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.scanningPictureBox.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.scanningPictureBox, "scanningPictureBox");
            this.scanningPictureBox.Name = "scanningPictureBox";
            this.scanningPictureBox.TabStop = false;
            // 
            // deviceDataGridView
            // 
            this.deviceDataGridView.Active = true;
            this.deviceDataGridView.AllowAutoFillout = false;
            this.deviceDataGridView.AllowDrag = false;
            this.deviceDataGridView.AllowSelection = false;
            resources.ApplyResources(this.deviceDataGridView, "deviceDataGridView");
            this.deviceDataGridView.BackColor = Colors.ApplicationBackground;
            this.deviceDataGridView.BorderColor = Colors.GridBorder;
            this.deviceDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.deviceDataGridView.BorderWidth = 1;
            this.deviceDataGridView.CategoryEditor = null;
            this.deviceDataGridView.MinimumSize = new System.Drawing.Size(700, 164);
            cellPainter1.AutoFilloutAreaColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            cellPainter1.BackColor = System.Drawing.SystemColors.Control;
            cellPainter1.DragDropFrameColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            cellPainter1.DragDropFrameWidth = 3;
            cellPainter1.ExpandCollapseDrawMethod = null;
            cellPainter1.ExpandCollapseImageColor = System.Drawing.SystemColors.ControlText;
            cellPainter1.FinishedSelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            cellPainter1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            cellPainter1.ForeColor = System.Drawing.SystemColors.ControlText;
            cellPainter1.IndentationCount = 0;
            cellPainter1.IndentLineColor = System.Drawing.SystemColors.ControlText;
            cellPainter1.IndentRectColor = System.Drawing.SystemColors.Control;
            cellPainter1.InvalidBackColor = System.Drawing.Color.Red;
            borderAttribute1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            borderAttribute1.LineStyle = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.LineStyles.None;
            borderAttribute1.Width = 0;
            cellPainter1.LeftBorder = borderAttribute1;
            cellPainter1.LeftLightBar = false;
            cellPainter1.LeftSideImage = null;
            cellPainter1.LightColor = System.Drawing.Color.White;
            borderAttribute2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            borderAttribute2.LineStyle = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.LineStyles.None;
            borderAttribute2.Width = 0;
            cellPainter1.LowerBorder = borderAttribute2;
            cellPainter1.ReadOnlyForeColor = System.Drawing.Color.Gray;
            borderAttribute3.Color = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            borderAttribute3.LineStyle = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.LineStyles.None;
            borderAttribute3.Width = 0;
            cellPainter1.RightBorder = borderAttribute3;
            cellPainter1.RightSideImage = null;
            cellPainter1.ShowCenterArea = true;
            cellPainter1.ShowExpandCollapseSymbol = false;
            cellPainter1.ShowLeftArea = false;
            cellPainter1.ShowRightArea = false;
            stringFormat1.Alignment = System.Drawing.StringAlignment.Center;
            stringFormat1.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;
            stringFormat1.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            stringFormat1.LineAlignment = System.Drawing.StringAlignment.Near;
            stringFormat1.Trimming = System.Drawing.StringTrimming.None;
            cellPainter1.StringFormat = stringFormat1;
            cellPainter1.TopLightBar = false;
            borderAttribute4.Color = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            borderAttribute4.LineStyle = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.LineStyles.None;
            borderAttribute4.Width = 0;
            cellPainter1.UpperBorder = borderAttribute4;
            this.deviceDataGridView.CategoryPainter = cellPainter1;
            this.deviceDataGridView.CollapsableHierarchy = true;
            this.deviceDataGridView.ColumnWidth = 50;
            this.deviceDataGridView.DefaultInputRow = false;
            this.deviceDataGridView.DisplayCategoryExpansionSymbol = false;
            this.deviceDataGridView.DragStyle = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DragStyles.MoveRows;
            this.deviceDataGridView.EditButtonMode = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.EditButtonModes.ComplexCellTypes;
            this.deviceDataGridView.GridData = null;
            this.deviceDataGridView.HandleTabKey = false;
            this.deviceDataGridView.HeaderBlockGrid = false;
            this.deviceDataGridView.LeaveGridOnLastCellTabKey = false;
            this.deviceDataGridView.LockedColumnsBorderColor = System.Drawing.Color.Empty;
            this.deviceDataGridView.MarginColor = System.Drawing.SystemColors.Window;
            this.deviceDataGridView.MarginColorFollowsNeighbor = false;
            this.deviceDataGridView.MarginGrid = false;
            this.deviceDataGridView.MarginImage = null;
            this.deviceDataGridView.MaxNumberOfAutoFillOutInsertedRows = 0;
            this.deviceDataGridView.Name = "deviceDataGridView";
            this.deviceDataGridView.RightMouseButtonSelect = false;
            this.deviceDataGridView.RowHeight = 20;
            this.deviceDataGridView.ScrollerThickness = 0;
            this.deviceDataGridView.ScrollMode = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.ScrollMode.RowByRow;
            this.deviceDataGridView.SelectionAfterEditMode = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.SelectionAfterEditMode.FirstCell;
            this.deviceDataGridView.SelectionInProgressColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            this.deviceDataGridView.SelectionMode = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.SelectionMode.FullRow;
            this.deviceDataGridView.SeparateRowSelection = false;
            this.deviceDataGridView.StockLayout = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.StockLayout.TrackBar;
            // 
            // interfaceLabel
            // 
            resources.ApplyResources(this.interfaceLabel, "interfaceLabel");
            this.interfaceLabel.Image = null;
            this.interfaceLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.interfaceLabel.ImageIndex = 0;
            this.interfaceLabel.Name = "interfaceLabel";
            this.interfaceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // interfaceComboBox
            // 
            this.interfaceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.interfaceComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.interfaceComboBox, "interfaceComboBox");
            this.interfaceComboBox.Name = "interfaceComboBox";
            // 
            // refreshButton
            // 
            resources.ApplyResources(this.refreshButton, "refreshButton");
            this.refreshButton.IsSelectable = true;
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += this.RefreshButton_ClickAsync;
            // 
            // DeviceGridControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.deviceGridGroupPanel);
            this.DoubleBuffered = true;
            resources.ApplyResources(this, "$this");
            this.Name = "DeviceGridControl";
            this.deviceGridGroupPanel.ResumeLayout(false);
            this.deviceGridGroupPanel.PerformLayout();
            this.panelDeviceGrid.ResumeLayout(false);
            this.panelHideMask.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.scanningPictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
