/*
 * Hosts a device maintenance page: a split container with an action tree on the left and a stack
 * of setting panels on the right, where selecting a node shows only that node's panel.
 * InitDeviceMaintenanceControl must run before ShowDeviceMaintenanceControl, because the latter
 * uses the stored context, device and capability object. When the communication control reports a
 * device type change, capabilities are reloaded, the tree is rebuilt from the panels whose
 * TransferAction matches an allowed action, and the dialog title is refreshed. Selecting a node
 * hides all panels, shows the chosen one, and pushes communication settings, online access and the
 * old and new action to each panel implementing ITransferComSetttings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;


namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// Serves as dialog content; the hosting dialog passes its button presses to DialogAction.
    /// </summary>
    public class DeviceMaintenanceControl : Common.UI.Controls.UserControl, IDialogActionNotification
    {
        /// <summary>
        /// Gets the command for the last performed action. 
        /// </summary>
        /// <value>The last performed action.</value>
        public AppTransferAction CurrentAction { get; private set; }

        public IDeviceTypeInfo CurrentDeviceTypeInfo { get; private set; }

        /// <summary>
        /// Read through to the communication control on each access, so it reflects whatever online
        /// access that control holds at the moment.
        /// </summary>
        public IDeviceOnlineAccess CurrentOnlineAccess
        {
            get { return deviceCommunicationControl.CurrentDeviceOnlineAccess; }
        }

        /// <summary>
        /// Recomputed by DoChangeContainerTitle whenever the device type, IP or mode changes.
        /// </summary>
        public string TitleString { get; private set; }
        private IContext context;
        private IDialog container;
        private IHmiDevice currentSelectedDevice;
        /// <summary>
        /// Resolved from the context only while still null, so later InitDeviceMaintenanceControl
        /// calls keep the first instance.
        /// </summary>
        private IAppTransferManager appTransferManager;
        private readonly ResourceManager resources;
        private Common.UI.Controls.TreeView actionTreeView;
        private DeviceStartScreenSetting deviceStartScreenSetting;
        private DeviceDateTimeSetting deviceDateTimeSetting;
        private ProBackupControl proBackupSetting;
        private ProRestoreControl proRestoreSetting;
        private ProOSUpdateControl proOSUpdateSetting;
        private WirelessSettingControl wirelessSettingControl;
        private VNCServerSettingControl vncServerSettingControl;
        private NTPSettingControl ntpSettingControl;
        private SplitContainer splitContainer;
        private string communicationSettings;
        private RemoteSecurityControl remoteSecurityControl;
        private DeviceCommunicationControl deviceCommunicationControl;
        /// <summary>
        /// Capability table for the current device type; it decides which actions get tree nodes
        /// and is reloaded on every device type change.
        /// </summary>
        private TransferDeviceCaps actionCompatibility;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceMaintenanceControl"/>.
        /// </summary>
        public DeviceMaintenanceControl()
            : base()
        {
            resources = new ResourceManager(typeof(DeviceMaintenanceControl));

            // Must run before InitializeEvents, since the event hookups dereference the tree view
            // and communication control created here.
            InitializeComponent();
            InitializeEvents();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches the handlers, then disposes the image list that InitializeActionTree
                // built for the tree.
                UnhookEvents();
                actionTreeView?.ImageList?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region IDialogActionNotification Members

        /// <summary>
        /// Help sets the hosting SimpleDialog's result to OK; Cancel clears ErrorService and sets
        /// Abort. Other buttons, and parents that are not a SimpleDialog, are ignored.
        /// </summary>
        public void DialogAction(DialogButtons dlgButton)
        {
            SimpleDialog simpleDialog = Parent as SimpleDialog;
            if (simpleDialog != null)
            {
                if (dlgButton == DialogButtons.Help)
                    simpleDialog.DialogResult = DialogResult.OK;
                if (dlgButton == DialogButtons.Cancel)
                {
                    ErrorService.Clear();
                    simpleDialog.DialogResult = DialogResult.Abort;
                }
            }
        }
        #endregion

        /// <summary>
        /// selectedDevice may be null; ShowDeviceMaintenanceControl then takes the type info from
        /// the communication control instead.
        /// </summary>
        public void InitDeviceMaintenanceControl(IContext context, IHmiDevice selectedDevice)
        {
            this.context = context;
            currentSelectedDevice = selectedDevice;
            communicationSettings = string.Empty;

            actionCompatibility = new TransferDeviceCaps();
            if (appTransferManager == null)
            {
                appTransferManager = (IAppTransferManager)this.context.GetService(typeof(IAppTransferManager));
            }
        }

        public void ShowDeviceMaintenanceControl(IDialog parent)
        {
            deviceCommunicationControl.InitDeviceCommunicationControl(context, currentSelectedDevice, true, false, false);
            // Only the first parent passed in is kept; later calls do not replace it.
            if (container == null)
            {
                container = parent;
            }

            // With a device, DeviceTypeChanged builds the tree and title right away. Without one,
            // the tree waits for the communication control's DeviceTypeChanged event.
            if (currentSelectedDevice != null)
            {
                deviceCommunicationControl.ShowDeviceCommunicationControl(currentSelectedDevice);
                DeviceTypeChanged();
            }

            // Reloads capabilities for the type info chosen here; this step does not rebuild the
            // tree.
            CurrentDeviceTypeInfo = currentSelectedDevice != null ? currentSelectedDevice.GetDeviceTypeInfo() : deviceCommunicationControl.DeviceTypeInfo;
            actionCompatibility.LoadDeviceCaps(CurrentDeviceTypeInfo.DeviceType);
        }

        private void InitializeEvents()
        {
            // IP and mode changes only retitle the dialog, while a type change rebuilds the whole
            // tree.
            deviceCommunicationControl.DeviceIPChanged += new DeviceCommunicationControl.DeviceIPChangedEventHandler(DoChangeContainerTitle);
            deviceCommunicationControl.DeviceModeChanged += new DeviceCommunicationControl.DeviceModeChangedEventHandler(DoChangeContainerTitle);
            deviceCommunicationControl.DeviceTypeChanged += new DeviceCommunicationControl.DeviceTypeChangedEventHandler(DeviceTypeChanged);
            actionTreeView.AfterSelect += new TreeViewEventHandler(AfterSelectActionNode);
        }

        /// <summary>
        /// Fresh delegate instances still remove the earlier handlers, because delegate equality
        /// compares target and method.
        /// </summary>
        private void UnhookEvents()
        {
            deviceCommunicationControl.DeviceIPChanged -= new DeviceCommunicationControl.DeviceIPChangedEventHandler(DoChangeContainerTitle);
            deviceCommunicationControl.DeviceModeChanged -= new DeviceCommunicationControl.DeviceModeChangedEventHandler(DoChangeContainerTitle);
            deviceCommunicationControl.DeviceTypeChanged -= new DeviceCommunicationControl.DeviceTypeChangedEventHandler(DeviceTypeChanged);
            actionTreeView.AfterSelect -= new TreeViewEventHandler(AfterSelectActionNode);
        }

        private void InitializeActionTree()
        {
            actionTreeView?.Nodes.Clear();
            TreeNode RootNode = new TreeNode();
            // OnlineAccess goes first so its node becomes the root before any other action is
            // added. For example, [OnlineAccess, Backup, Restore] yields one root with two
            // children.
            var filteredActionList = new System.Collections.Generic.List<AppTransferAction>();
            filteredActionList.Add(AppTransferAction.OnlineAccess);
            filteredActionList.AddRange(actionCompatibility.GetAction());

            // The new list is assigned before the old one is disposed, so the tree never holds a
            // disposed image list.
            ImageList previousImageList = actionTreeView.ImageList;
            actionTreeView.ImageList = new ImageList { ImageSize = new System.Drawing.Size(14, 14) };
            previousImageList?.Dispose();
            foreach (AppTransferAction action in filteredActionList)
            {
                if (action == AppTransferAction.IdentifyDevice)
                {// The Identify Device action is omitted.
                    continue;
                }

                // Actions with no matching panel in the right pane get no node.
                ITransferComSetttings settingControl = GetControl(action);

                if (settingControl != null)
                {
                    // Each panel is primed with the device, context and type info before its node
                    // is created.
                    settingControl.ShowActionControl(currentSelectedDevice, context, CurrentDeviceTypeInfo);
                    // The enum name is the resource key for both text and image, and also the
                    // image key. For example, OnlineAccess looks up "OnlineAccess.Text" and
                    // "OnlineAccess".
                    string strKey = System.Enum.GetName(typeof(AppTransferAction), action);

                    ResourceManager resourceManager = new ResourceManager(typeof(Transfer.DeviceMaintenanceResource));
                    string strAction = resourceManager.GetString(strKey + ".Text");
                    Image img = resourceManager.GetObject(strKey) as Image;

                    actionTreeView.ImageList.Images.Add(strKey, img);

                    TreeNode actionNode = new TreeNode(strAction) { Tag = settingControl };
                    actionNode.ImageKey = strKey;
                    actionNode.SelectedImageKey = strKey;

                    // If no OnlineAccess panel exists, RootNode stays the detached node created
                    // above. Later nodes are added to it and never appear in the tree.
                    if (settingControl.TransferAction == (int)AppTransferAction.OnlineAccess)
                    {
                        actionTreeView.Nodes.Add(actionNode);
                        RootNode = actionNode;
                    }
                    else
                    {
                        RootNode.Nodes.Add(actionNode);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for None or when no panel in Panel2 has a matching TransferAction; the
        /// first match wins.
        /// </summary>
        private ITransferComSetttings GetControl(AppTransferAction action)
        {
            ITransferComSetttings actionSetting = null;

            if (action == AppTransferAction.None)
            {
                return actionSetting;
            }

            foreach (var ctrl in splitContainer.Panel2.Controls)
            {
                if (ctrl is ITransferComSetttings setting && setting.TransferAction == (int)action)
                {
                    actionSetting = setting;
                    break;
                }
            }
            return actionSetting;
        }

        /// <summary>
        /// Capabilities must be reloaded before the tree is rebuilt, because InitializeActionTree
        /// reads actionCompatibility. The title is set last.
        /// </summary>
        private void DeviceTypeChanged()
        {
            CurrentDeviceTypeInfo = deviceCommunicationControl.DeviceTypeInfo;
            actionCompatibility.LoadDeviceCaps(CurrentDeviceTypeInfo.DeviceType);
            InitializeActionTree();
            DoSetDefaultPage();
        }

        /// <summary>
        /// Expands every node and scrolls the first root into view; no node is selected by this
        /// method.
        /// </summary>
        private void DoSetDefaultPage()
        {
            actionTreeView.ExpandAll();

            if (actionTreeView.Nodes.Count > 0)
            {
                actionTreeView.Nodes[0].EnsureVisible();
            }
            DoChangeContainerTitle();
        }

        /// <summary>
        /// With a container title T, device D and IP I, the result is "T  -  D (I)". Without an IP
        /// it is "T  -  D". A null type info gives an empty device name.
        /// </summary>
        private void DoChangeContainerTitle()
        {
            string deviceName = CurrentDeviceTypeInfo?.OfficialDisplayDeviceName ?? string.Empty;
            string deviceIP = CurrentOnlineAccess?.IPAddress?.ToString() ?? string.Empty;
            string containertitle = new System.Resources.ResourceManager(typeof(AppTransferSnapIn)).GetString("DeviceMaintenanceControlDialogTitle");

            if (string.IsNullOrEmpty(deviceIP))
            {
                TitleString = containertitle + "  -  " + deviceName;
            }
            else
            {
                TitleString = $"{containertitle}  -  {deviceName} ({deviceIP})";
            }

            // Applied only when the container implements IDialogBase; otherwise only TitleString
            // changes.
            if (container is IDialogBase dialogControl)
            {
                dialogControl.Title = TitleString;
            }
        }

        /// <summary>
        /// The communication control is hidden too, so only the selected node's panel stays
        /// visible.
        /// </summary>
        private void DoHideAllPanels()
        {
            deviceCommunicationControl?.Hide();
            deviceDateTimeSetting?.Hide();
            deviceStartScreenSetting?.Hide();
            proBackupSetting?.Hide();
            proRestoreSetting?.Hide();
            proOSUpdateSetting?.Hide();
            remoteSecurityControl?.Hide();
            wirelessSettingControl?.Hide();
            vncServerSettingControl?.Hide();
            ntpSettingControl?.Hide();
        }

        private void AfterSelectActionNode(object sender, TreeViewEventArgs e)
        {
            TreeNode selectedNode = e.Node;

            if (selectedNode != null)
            {
                // The previous action is captured before CurrentAction changes, so panels receive
                // both the old and the new value.
                AppTransferAction preAction = CurrentAction;
                DoHideAllPanels();

                Control settingControl = selectedNode?.Tag as Control;

                // A node whose Tag is not a Control leaves CurrentAction unchanged, but panels are
                // still notified.
                if (settingControl != null)
                {
                    CurrentAction = (AppTransferAction)((ITransferComSetttings)selectedNode.Tag).TransferAction;
                    settingControl.Show();
                }

                // Every setting panel, not only the visible one, gets fresh settings and the
                // change notification.
                foreach (var ctrl in splitContainer.Panel2.Controls)
                {
                    if (ctrl is ITransferComSetttings setting)
                    {
                        setting.CommunicationSettings = deviceCommunicationControl.GetCommunicationSettings();
                        setting.CurrentDeviceOnlineAccess = CurrentOnlineAccess;
                        setting.NotifyActionChanged((int)preAction, (int)CurrentAction);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the transfer manager from the application's ManagerContext rather than the
        /// stored field, and returns an empty string when that service is missing.
        /// </summary>
        private string CheckCommunicationSetting()
        {
            string comSetting = deviceCommunicationControl.GetCommunicationSettings();

            IAppTransferManager transferManager = (IAppTransferManager)UtahApplication.ManagerContext.GetService(typeof(IAppTransferManager));

            if (transferManager == null)
            {
                return string.Empty;
            }

            return transferManager.GetCommunicationSettings(currentSelectedDevice, false, true, true);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DeviceMaintenanceControl));
            DeviceOnlineAccess deviceOnlineAccess1 = new DeviceOnlineAccess();
            this.splitContainer = new SplitContainer();
            this.actionTreeView = new Common.UI.Controls.TreeView();
            this.deviceCommunicationControl = new DeviceCommunicationControl();
            this.remoteSecurityControl = new RemoteSecurityControl();
            this.deviceStartScreenSetting = new DeviceStartScreenSetting();
            this.deviceDateTimeSetting = new DeviceDateTimeSetting();
            this.proBackupSetting = new ProBackupControl();
            this.proRestoreSetting = new ProRestoreControl();
            this.proOSUpdateSetting = new ProOSUpdateControl();
            this.wirelessSettingControl = new WirelessSettingControl();
            this.vncServerSettingControl = new VNCServerSettingControl();
            this.ntpSettingControl = new NTPSettingControl();
            ((ISupportInitialize)this.splitContainer).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.BorderStyle = BorderStyle.None;
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.FixedPanel = FixedPanel.Panel1;
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.BackColor = Colors.DefaultPropertyBackColor;
            this.splitContainer.Panel1.Controls.Add(this.actionTreeView);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.BackColor = Colors.DefaultPropertyBackColor;
            this.splitContainer.Panel2.Controls.Add(this.deviceCommunicationControl);
            this.splitContainer.Panel2.Controls.Add(this.remoteSecurityControl);
            this.splitContainer.Panel2.Controls.Add(this.deviceStartScreenSetting);
            this.splitContainer.Panel2.Controls.Add(this.deviceDateTimeSetting);
            this.splitContainer.Panel2.Controls.Add(this.proBackupSetting);
            this.splitContainer.Panel2.Controls.Add(this.proRestoreSetting);
            this.splitContainer.Panel2.Controls.Add(this.proOSUpdateSetting);
            this.splitContainer.Panel2.Controls.Add(this.wirelessSettingControl);
            this.splitContainer.Panel2.Controls.Add(this.vncServerSettingControl);
            this.splitContainer.Panel2.Controls.Add(this.ntpSettingControl);
            // 
            // actionTreeView
            // 
            this.actionTreeView.BorderStyle = BorderStyle.None;
            resources.ApplyResources(this.actionTreeView, "actionTreeView");
            this.actionTreeView.HideSelection = false;
            this.actionTreeView.Name = "actionTreeView";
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
            deviceOnlineAccess1.LTSAP = 0;
            deviceOnlineAccess1.MACAddress = null;
            deviceOnlineAccess1.MLFB = null;
            deviceOnlineAccess1.ModeType = unchecked((Siemens.Welrator.Hmi.Utah.S7DosWrapper.NETWORK_TYPE)(-1));
            deviceOnlineAccess1.Online = false;
            deviceOnlineAccess1.RTSAP = 0;
            deviceOnlineAccess1.SerialNumber = null;
            deviceOnlineAccess1.StationName = null;
            deviceOnlineAccess1.StationType = null;
            deviceOnlineAccess1.LocalDNSAddress = "";
            this.deviceCommunicationControl.CurrentDeviceOnlineAccess = deviceOnlineAccess1;
            this.deviceCommunicationControl.DeviceTypeInfo = null;
            this.deviceCommunicationControl.Name = "deviceCommunicationControl";
            this.deviceCommunicationControl.SelectedDevice = null;
            resources.ApplyResources(this.ntpSettingControl, "ntpSettingControl");
            this.ntpSettingControl.CommunicationSettings = null;
            this.ntpSettingControl.Context = null;
            this.ntpSettingControl.CurrentDeviceOnlineAccess = null;
            this.ntpSettingControl.DeviceTypeInfo = null;
            this.ntpSettingControl.Name = "ntpSettingControl";
            this.ntpSettingControl.SelectedDevice = null;
            ntpSettingControl.Dock = DockStyle.Fill;
            resources.ApplyResources(this.vncServerSettingControl, "vncServerSettingControl");
            this.vncServerSettingControl.CommunicationSettings = null;
            this.vncServerSettingControl.Context = null;
            this.vncServerSettingControl.CurrentDeviceOnlineAccess = null;
            this.vncServerSettingControl.DeviceTypeInfo = null;
            this.vncServerSettingControl.Name = "vncServerSettingControl";
            this.vncServerSettingControl.SelectedDevice = null;
            resources.ApplyResources(this.wirelessSettingControl, "wirelessSettingControl");
            this.wirelessSettingControl.CommunicationSettings = null;
            this.wirelessSettingControl.Context = null;
            this.wirelessSettingControl.CurrentDeviceOnlineAccess = null;
            this.wirelessSettingControl.DeviceTypeInfo = null;
            this.wirelessSettingControl.Name = "wirelessSettingControl";
            this.wirelessSettingControl.SelectedDevice = null;
            resources.ApplyResources(this.remoteSecurityControl, "remoteSecurityControl");
            this.remoteSecurityControl.CommunicationSettings = null;
            this.remoteSecurityControl.Context = null;
            this.remoteSecurityControl.CurrentDeviceOnlineAccess = null;
            this.remoteSecurityControl.DeviceTypeInfo = null;
            this.remoteSecurityControl.Name = "remoteSecurityControl";
            this.remoteSecurityControl.SelectedDevice = null;
            resources.ApplyResources(this.deviceStartScreenSetting, "deviceStartScreenSetting");
            this.deviceStartScreenSetting.CommunicationSettings = null;
            this.deviceStartScreenSetting.Context = null;
            this.deviceStartScreenSetting.CurrentDeviceOnlineAccess = null;
            this.deviceStartScreenSetting.DeviceTypeInfo = null;
            this.deviceStartScreenSetting.Name = "deviceStartScreenSetting";
            this.deviceStartScreenSetting.SelectedDevice = null;
            resources.ApplyResources(this.deviceDateTimeSetting, "deviceDateTimeSetting");
            this.deviceDateTimeSetting.CommunicationSettings = null;
            this.deviceDateTimeSetting.Context = null;
            this.deviceDateTimeSetting.CurrentDeviceOnlineAccess = null;
            this.deviceDateTimeSetting.DeviceOnline = false;
            this.deviceDateTimeSetting.DeviceTypeInfo = null;
            this.deviceDateTimeSetting.Name = "deviceDateTimeSetting";
            this.deviceDateTimeSetting.SelectedDevice = null;
            resources.ApplyResources(this.proBackupSetting, "proBackupSetting");
            this.proBackupSetting.CommunicationSettings = null;
            this.proBackupSetting.Context = null;
            this.proBackupSetting.CurrentDeviceOnlineAccess = null;
            this.proBackupSetting.DeviceTypeInfo = null;
            this.proBackupSetting.Name = "proBackupSetting";
            this.proBackupSetting.SelectedDevice = null;
            resources.ApplyResources(this.proRestoreSetting, "proRestoreSetting");
            this.proRestoreSetting.CommunicationSettings = null;
            this.proRestoreSetting.Context = null;
            this.proRestoreSetting.CurrentDeviceOnlineAccess = null;
            this.proRestoreSetting.DeviceTypeInfo = null;
            this.proRestoreSetting.FileType = RestoreFileType.Smart;
            this.proRestoreSetting.Name = "proRestoreSetting";
            this.proRestoreSetting.SelectedDevice = null;
            resources.ApplyResources(this.proOSUpdateSetting, "proOSUpdateSetting");
            this.proOSUpdateSetting.CommunicationSettings = null;
            this.proOSUpdateSetting.Context = null;
            this.proOSUpdateSetting.CurrentDeviceOnlineAccess = null;
            this.proOSUpdateSetting.DeviceTypeInfo = null;
            this.proOSUpdateSetting.ImagePath = "";
            this.proOSUpdateSetting.Name = "proOSUpdateSetting";
            this.proOSUpdateSetting.SelectedDevice = null;
            // 
            // DeviceMaintenanceControl
            // 
            this.AutoScaleMode = AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.splitContainer);
            this.DoubleBuffered = true;
            this.Name = "DeviceMaintenanceControl";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Holds no members; InitializeActionTree uses only its type to locate the resource set for
    /// action texts and images.
    /// </summary>
    public class DeviceMaintenanceResource
    {
        public DeviceMaintenanceResource()
        {
        }
    }
}
