/*
 * Provides a panel that reads, edits, tests and writes a connected device's NTP server and client
 * configuration through ITransferService2. ShowActionControl must run first: it sets Context,
 * DeviceTypeInfo and the transfer services that the later steps use. NotifyActionChanged then
 * resets the form and, for this control's own action, loads device values into the fields via
 * GetNTPSettingsAsync and FillFormData. The Apply and Sync buttons check the server names (and,
 * for Apply with the client enabled, the interval), then send property dictionaries to the device.
 * Each of the three device requests runs inside PerformNTPRequestAsync, which verifies the device
 * address, shows progress, disables the container form and keeps transfer events subscribed only
 * while the request runs. Results are reported through OutputMessage, which posts to the error
 * service and appends a timestamped line to the info text box.
 */
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.ControlDialogs;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Resources;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    public class NTPSettingControl : TransferServiceControl, ITransferComSetttings
    {
        /// <summary>
        /// Connection whose IPAddress is the target of every request; it is set from outside
        /// through CurrentDeviceOnlineAccess and marked offline when a request fails.
        /// </summary>
        private IDeviceOnlineAccess? currentDeviceOnlineAccess;
        /// <summary>
        /// Fetched from Context in ShowActionControl, only while it is still null.
        /// </summary>
        private ITransferOnlineAccessService transferOnlineAccessService;
        /// <summary>
        /// Reassigned in ShowActionControl and again at the start of each PerformNTPRequestAsync,
        /// so events attach to the service that the request actually calls.
        /// </summary>
        private ITransferService2 transferService2;
        private readonly ResourceManager transferResources = new ResourceManager(typeof(TransferResources));
        /// <summary>
        /// Guards ConnectEvents and DisconnectEvents so handlers are added at most once and removed
        /// only after they were added.
        /// </summary>
        private bool bEventsConnected = false;
        /// <summary>
        /// Shown in a server name box when the device returns no name; it parses as IPv4, so
        /// NTPServerNameCheck accepts it.
        /// </summary>
        private readonly string DefaultNTPServerName = "0.0.0.0";
        /// <summary>
        /// Base for turning second counts from the device into dates; its Kind is Unspecified,
        /// which ConvertTimeFromUtc treats as UTC.
        /// </summary>
        private readonly DateTime standardTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        /// <summary>
        /// Inclusive bounds checked by Apply while the client is enabled: 0 and 1441 are rejected,
        /// 1 and 1440 pass.
        /// </summary>
        private readonly int MinInterval = 1;
        private readonly int MaxInterval = 1440;
        /// <summary>
        /// Shown at startup and whenever the device reports an update rate of 0.
        /// </summary>
        private readonly int DefaultInterval = 30;
        /// <summary>
        /// Host name pattern: one or more labels of letters, digits or hyphens each followed by a
        /// dot, ending in at least two letters; "ntp-1.example.org" matches, "localhost" and
        /// "host.local1" do not.
        /// </summary>
        private readonly String regexPattern = "^(?:[a-zA-Z0-9-]+\\.)+[a-zA-Z]{2,}$";
        private Regex serverNameRegex;
        private IContainer components;
        private Common.UI.Controls.GroupPanel ntpSettingGroupPanel;
        private OnlineSettingInfoBlock onlineSettingInfoBlock;
        private GroupBox ntpSettingGroupBox;
        private Common.UI.Controls.CheckBox chkNTPServerState;
        private Common.UI.Controls.CheckBox chkNTPClientState;
        private Common.UI.Controls.Label labelNTPServerName1;
        private Common.UI.Controls.TextBox txtNTPServerName1;
        private Common.UI.Controls.Label labelNTPServerName2;
        private Common.UI.Controls.TextBox txtNTPServerName2;
        private Common.UI.Controls.Label labelNTPServerName3;
        private Common.UI.Controls.TextBox txtNTPServerName3;
        private Common.UI.Controls.Label labelNTPServerName4;
        private Common.UI.Controls.TextBox txtNTPServerName4;
        private Common.UI.Controls.Label labelNTPInterval;
        private Common.UI.Controls.TextBox txtNTPInterval;
        private Common.UI.Controls.Label labelNTPUnit;
        private Common.UI.Controls.Label labelSyncText;
        private Common.UI.Controls.Label labelSyncTime;
        private Common.UI.Controls.Button btnSyncNow;
        private Common.UI.Controls.Button btnNTPApplySetting;
        public IDeviceOnlineAccess? CurrentDeviceOnlineAccess
            {
                get
                {
                    return currentDeviceOnlineAccess;
                }
                set
                {
                    currentDeviceOnlineAccess = value;
                }
            }
        /// <summary>
        /// Set by DoVerifySettings when the address check passes, then passed unchanged to each
        /// transfer service call.
        /// </summary>
        public String CommunicationSettings { get; set; }
        public IHmiDevice? SelectedDevice { get; set; }

        public IDeviceTypeInfo? DeviceTypeInfo { get; set; }

        /// <summary>
        /// Set in the constructor; NotifyActionChanged loads device data only when the current
        /// action equals this value.
        /// </summary>
        public int TransferAction { get; }

        /// <summary>
        /// Category passed to ErrorService.AddMessage for every message this control posts.
        /// </summary>
        public override int CurrentCategory => 9;

        public bool DoVerifySettings(String comSettings)
        {
            bool isValid = true;
            try
            {
                if (string.IsNullOrEmpty(CurrentDeviceOnlineAccess.IPAddress?.ToString()))
                {
                    isValid = false;
                }
                else
                {
                    isValid = Dns.GetHostAddresses(CurrentDeviceOnlineAccess.IPAddress?.ToString()).Length > 0;
                }
            }
            catch (Exception)
            {
                isValid = false;
            }
            // On success the argument replaces CommunicationSettings; on failure the previous
            // value stays and a warning is posted.
            if (isValid)
            {
                CommunicationSettings = comSettings;
            }
            else
            {
                OutputMessage(new Common.Services.MultiLanguageString("incorrectIPAddress.Text", typeof(DeviceDateTimeSetting)), MessageLevels.Warning);

            }
            return isValid;
        }

        /// <summary>
        /// Runs on every action change: the form is reset and events dropped first, so switching
        /// away from this action leaves no stale checkbox state or subscriptions.
        /// </summary>
        public async Task NotifyActionChanged(int previousAction, int currentAction)
        {
            InitControls();
            DisconnectEvents();
            if (currentAction == TransferAction)
            {
                // Hands the containing form to the transfer service when it also implements
                // ITransferStatus.
                if (transferService2 is ITransferStatus transferStatus)
                {
                    transferStatus.CurrentParentWindow = this.FindForm();
                }
                //Check whether the device supports `NtpSetting`
                if (await CheckDeviceCompatibilityAsync())
                {
                    // Device values are loaded only when the compatibility check passes; otherwise
                    // the fields keep the state InitControls left.
                    await GetNTPSettingsAsync();
                }
                // Runs in both cases so the inputs match the client checkbox after the reset or
                // after FillFormData.
                RefreshTNPControlsState();
            }
        }

        /// <summary>
        /// The first type entry whose official name and firmware version both match the device
        /// decides the result; no match, no proxy or an unreadable property gives false.
        /// </summary>
        protected override bool SupportsFeature(IDeviceOnlineAccess deviceOnlineAccess)
        {
            if (Context.GetService(typeof(IDeviceTypeService)) is IDeviceTypeService service)
            {
                foreach (IDeviceTypeInfo info in service.DeviceTypeInfoList)
                {
                    if (info.OfficialDeviceName == deviceOnlineAccess.DeviceType
                        && info.OfficialVersion == deviceOnlineAccess.FWVersion)
                    {
                        IPropertyAccess? properties = service.GetDeviceTypeProxy(info.DeviceType);
                        if (properties != null)
                        {
                            string? capsString = properties.GetProperty("Transfer_ProSaveCaps",
                                  out PropertyResults result) as string;
                            // Case-insensitive substring test, so a capability string such as
                            // "Backup;NtpSetting" yields true.
                            return (capsString != null && result == PropertyResults.Ok
                                ? capsString.IndexOf("NTPSETTING", StringComparison.InvariantCultureIgnoreCase) >= 0
                                : false);
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Must be called before any request, because PerformNTPRequestAsync and help registration
        /// depend on the Context, DeviceTypeInfo and services set here.
        /// </summary>
        public void ShowActionControl(IHmiDevice? selectedDevice, IContext? context, IDeviceTypeInfo? deviceTypeInfo)
        {
            this.Context = context;
            this.SelectedDevice = selectedDevice;
            // The selected device's own type info wins; the parameter is used only when no device
            // is selected.
            this.DeviceTypeInfo = SelectedDevice == null ? deviceTypeInfo : SelectedDevice.GetDeviceTypeInfo();
            // Registered after Context is assigned, since RegisterHelp reads the help service from
            // it.
            RegisterHelp();
            if (this.transferOnlineAccessService == null)
            {
                transferOnlineAccessService = Context.GetService(typeof(ITransferOnlineAccessService)) as ITransferOnlineAccessService;
            }
            // Both services are refreshed on each call; transferService supplies
            // GetLastErrorMessage when a request fails.
            transferService = Context.GetTransferService(DeviceTypeInfo.DeviceType);
            transferService2 = Context.GetTransferService(DeviceTypeInfo.DeviceType) as ITransferService2;
            onlineSettingInfoBlock.InformationAction.Text = transferResources.GetString("infomationAction.Text");
            onlineSettingInfoBlock.InformationPanel.Title = transferResources.GetString("infomationPanel.Title");
        }

        public NTPSettingControl()
        {
            TransferAction = (int)AppTransferAction.NTPSetting;
            InitializeComponent();
            // Compiled once and reused by NTPServerNameCheck for every box.
            serverNameRegex = new Regex(regexPattern);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Help registrations are removed while Context is still set, before base disposal.
                UnRegisterHelp();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        //<summary>
        //Required method for Designer support - do not modify
        //the contents of this method with the code editor.
        //</summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NTPSettingControl));
            ntpSettingGroupPanel = new Common.UI.Controls.GroupPanel();
            ntpSettingGroupBox = new GroupBox();
            chkNTPServerState = new Common.UI.Controls.CheckBox();
            chkNTPClientState = new Common.UI.Controls.CheckBox();
            labelNTPServerName1 = new Common.UI.Controls.Label();
            txtNTPServerName1 = new Common.UI.Controls.TextBox();
            labelNTPServerName2 = new Common.UI.Controls.Label();
            txtNTPServerName2 = new Common.UI.Controls.TextBox();
            labelNTPServerName3 = new Common.UI.Controls.Label();
            txtNTPServerName3 = new Common.UI.Controls.TextBox();
            labelNTPServerName4 = new Common.UI.Controls.Label();
            txtNTPServerName4 = new Common.UI.Controls.TextBox();
            labelNTPInterval = new Common.UI.Controls.Label();
            txtNTPInterval = new Common.UI.Controls.TextBox();
            labelNTPUnit = new Common.UI.Controls.Label();
            labelSyncText = new Common.UI.Controls.Label();
            labelSyncTime = new Common.UI.Controls.Label();
            btnSyncNow = new Common.UI.Controls.Button();
            btnNTPApplySetting = new Common.UI.Controls.Button();
            onlineSettingInfoBlock = new OnlineSettingInfoBlock();
            ntpSettingGroupPanel.SuspendLayout();
            SuspendLayout();
            // 
            // ntpSettingGroupPanel
            // 
            resources.ApplyResources(ntpSettingGroupPanel, "ntpSettingGroupPanel");
            ntpSettingGroupPanel.AutoHeight = false;
            ntpSettingGroupPanel.BorderStyleFlat = BorderStyle.None;
            ntpSettingGroupPanel.Controls.Add(ntpSettingGroupBox);
            ntpSettingGroupPanel.Controls.Add(onlineSettingInfoBlock);
            ntpSettingGroupPanel.DrawStyle = Common.UI.Controls.GroupPanel.Style.Middle;
            ntpSettingGroupPanel.Name = "ntpSettingGroupPanel";
            ntpSettingGroupPanel.TitleAlignment = Common.UI.Controls.GroupPanel.Alignment.Far;
            ntpSettingGroupPanel.TitleVisible = true;
            // 
            // onlineSettingInfoBlock
            // 
            resources.ApplyResources(onlineSettingInfoBlock, "onlineSettingInfoBlock");
            onlineSettingInfoBlock.Name = "onlineSettingInfoBlock";
            //hide information action panel
            onlineSettingInfoBlock.InformationAction.Hide();

            // 
            // ntpSettingGroupBox
            // 
            resources.ApplyResources(ntpSettingGroupBox, "ntpSettingGroupBox");
            ntpSettingGroupBox.Controls.Add(chkNTPServerState);
            ntpSettingGroupBox.Controls.Add(chkNTPClientState);
            ntpSettingGroupBox.Controls.Add(labelNTPServerName1);
            ntpSettingGroupBox.Controls.Add(txtNTPServerName1);
            ntpSettingGroupBox.Controls.Add(labelNTPServerName2);
            ntpSettingGroupBox.Controls.Add(txtNTPServerName2);
            ntpSettingGroupBox.Controls.Add(labelNTPServerName3);
            ntpSettingGroupBox.Controls.Add(txtNTPServerName3);
            ntpSettingGroupBox.Controls.Add(labelNTPServerName4);
            ntpSettingGroupBox.Controls.Add(txtNTPServerName4);
            ntpSettingGroupBox.Controls.Add(labelNTPInterval);
            ntpSettingGroupBox.Controls.Add(txtNTPInterval);
            ntpSettingGroupBox.Controls.Add(labelNTPUnit);
            ntpSettingGroupBox.Controls.Add(labelSyncText);
            ntpSettingGroupBox.Controls.Add(labelSyncTime);
            ntpSettingGroupBox.Controls.Add(btnSyncNow);
            ntpSettingGroupBox.Controls.Add(btnNTPApplySetting);
            ntpSettingGroupBox.Name = "ntpSettingGroupBox";
            ntpSettingGroupBox.TabStop = false;
            // 
            // chkNTPServerState
            // 
            resources.ApplyResources(chkNTPServerState, "chkNTPServerState");
            chkNTPServerState.Name = "chkNTPServerState";
            chkNTPServerState.UseVisualStyleBackColor = true;
            // 
            // chkNTPClientState
            // 
            resources.ApplyResources(chkNTPClientState, "chkNTPClientState");
            chkNTPClientState.Name = "chkNTPClientState";
            chkNTPClientState.UseVisualStyleBackColor = true;
            chkNTPClientState.CheckedChanged += new EventHandler(chkNTPClientState_CheckedChanged);
            // 
            // labelNTPServerName1
            // 
            resources.ApplyResources(labelNTPServerName1, "labelNTPServerName1");
            labelNTPServerName1.Name = "labelNTPServerName1";
            // 
            // txtNTPServerName1
            // 
            resources.ApplyResources(txtNTPServerName1, "txtNTPServerName1");
            txtNTPServerName1.Name = "txtNTPServerName1";
            txtNTPServerName1.FinishProvider = null;
            txtNTPServerName1.SolutionProvider = null;
            txtNTPServerName1.UserInputConstraints = null;
            txtNTPServerName1.Text = DefaultNTPServerName;
            txtNTPServerName1.Enabled = false;
            // 
            // labelNTPServerName2
            // 
            resources.ApplyResources(labelNTPServerName2, "labelNTPServerName2");
            labelNTPServerName2.Name = "labelNTPServerName2";
            // 
            // txtNTPServerName2
            // 
            resources.ApplyResources(txtNTPServerName2, "txtNTPServerName2");
            txtNTPServerName2.Name = "txtNTPServerName2";
            txtNTPServerName2.FinishProvider = null;
            txtNTPServerName2.SolutionProvider = null;
            txtNTPServerName2.UserInputConstraints = null;
            txtNTPServerName2.Text = DefaultNTPServerName;
            txtNTPServerName2.Enabled = false;
            // 
            // labelNTPServerName3
            // 
            resources.ApplyResources(labelNTPServerName3, "labelNTPServerName3");
            labelNTPServerName3.Name = "labelNTPServerName3";
            // 
            // txtNTPServerName3
            // 
            resources.ApplyResources(txtNTPServerName3, "txtNTPServerName3");
            txtNTPServerName3.Name = "txtNTPServerName3";
            txtNTPServerName3.FinishProvider = null;
            txtNTPServerName3.SolutionProvider = null;
            txtNTPServerName3.UserInputConstraints = null;
            txtNTPServerName3.Text = DefaultNTPServerName;
            txtNTPServerName3.Enabled = false;
            // 
            // labelNTPServerName4
            // 
            resources.ApplyResources(labelNTPServerName4, "labelNTPServerName4");
            labelNTPServerName4.Name = "labelNTPServerName4";
            // 
            // txtNTPServerName4
            // 
            resources.ApplyResources(txtNTPServerName4, "txtNTPServerName4");
            txtNTPServerName4.Name = "txtNTPServerName4";
            txtNTPServerName4.FinishProvider = null;
            txtNTPServerName4.SolutionProvider = null;
            txtNTPServerName4.UserInputConstraints = null;
            txtNTPServerName4.Text = DefaultNTPServerName;
            txtNTPServerName4.Enabled = false;
            // 
            // labelNTPInterval
            // 
            resources.ApplyResources(labelNTPInterval, "labelNTPInterval");
            labelNTPInterval.Name = "labelNTPInterval";
            // 
            // txtNTPInterval
            // 
            resources.ApplyResources(txtNTPInterval, "txtNTPInterval");
            txtNTPInterval.FinishProvider = null;
            txtNTPInterval.SolutionProvider = null;
            txtNTPInterval.UserInputConstraints = null;
            txtNTPInterval.Enabled = false;
            txtNTPInterval.Text = DefaultInterval.ToString();
            // 
            // labelNTPUnit
            // 
            resources.ApplyResources(labelNTPUnit, "labelNTPUnit");
            labelNTPUnit.Name = "labelNTPUnit";
            // 
            // labelSyncText
            // 
            resources.ApplyResources(labelSyncText, "labelSyncText");
            labelSyncText.Name = "labelSyncText";
            // 
            // labelSyncTime
            // 
            resources.ApplyResources(labelSyncTime, "labelSyncTime");
            labelSyncTime.Name = "labelSyncTime";
            labelSyncTime.TextAlign = ContentAlignment.MiddleRight;
            // 
            // btnSyncNow
            // 
            resources.ApplyResources(btnSyncNow, "btnSyncNow");
            btnSyncNow.IsSelectable = true;
            btnSyncNow.Name = "btnSyncNow";
            btnSyncNow.UseVisualStyleBackColor = true;
            btnSyncNow.Enabled = false;
            btnSyncNow.Click += new EventHandler(btnSyncNow_Click);
            // 
            // btnNTPApplySetting
            // 
            resources.ApplyResources(btnNTPApplySetting, "btnNTPApplySetting");
            btnNTPApplySetting.IsSelectable = true;
            btnNTPApplySetting.Name = "btnNTPApplySetting";
            btnNTPApplySetting.UseVisualStyleBackColor = true;
            btnNTPApplySetting.Click += new EventHandler(btnNTPApplySetting_Click);

            // 
            // NTPSettingControl
            // 
            resources.ApplyResources(this, "$this");
            Controls.Add(ntpSettingGroupPanel);
            Name = "NTPSettingControl";
            Load += new EventHandler(NTPServerForm_Load);
            ntpSettingGroupPanel.ResumeLayout(false);
            ResumeLayout(false);

        }

        /// <summary>
        /// Ties the info text box and nine inputs to a help key and a tooltip from
        /// ProTransResources; without Context or an IHmiHelp service nothing is registered.
        /// </summary>
        private void RegisterHelp()
        {
            if (Context != null)
            {
                if (Context.GetService(typeof(IHmiHelp)) is IHmiHelp hmiHelp)
                {
                    //Enable context help
                    hmiHelp.RegisterHelp(onlineSettingInfoBlock.InformationText, "TRANSFER_PROSAVE_NTPSETTINGCONTROL_INFO", new Common.Services.MultiLanguageString("txtNTPInfo.ToolTipText", typeof(ProTransResources)));
                    hmiHelp.RegisterHelp(chkNTPServerState, "TRANSFER_TRANSFERSNAPIN_NTPSETTINGCONTROL_NTPSERVER", new Common.Services.MultiLanguageString("chkNTPServerState.ToolTipText", typeof(ProTransResources)));
                    hmiHelp.RegisterHelp(chkNTPClientState, "TRANSFER_TRANSFERSNAPIN_NTPSETTINGCONTROL_NTPCLIENT", new Common.Services.MultiLanguageString("chkNTPClientState.ToolTipText", typeof(ProTransResources)));
                    hmiHelp.RegisterHelp(txtNTPServerName1, "TRANSFER_TRANSFERSNAPIN_NTPSETTINGCONTROL_NTPSERVERNAME1", new Common.Services.MultiLanguageString("txtNTPServerName1.ToolTipText", typeof(ProTransResources)));
                    hmiHelp.RegisterHelp(txtNTPServerName2, "TRANSFER_TRANSFERSNAPIN_NTPSETTINGCONTROL_NTPSERVERNAME2", new Common.Services.MultiLanguageString("txtNTPServerName2.ToolTipText", typeof(ProTransResources)));
                    hmiHelp.RegisterHelp(txtNTPServerName3, "TRANSFER_TRANSFERSNAPIN_NTPSETTINGCONTROL_NTPSERVERNAME3", new Common.Services.MultiLanguageString("txtNTPServerName3.ToolTipText", typeof(ProTransResources)));
                    hmiHelp.RegisterHelp(txtNTPServerName4, "TRANSFER_TRANSFERSNAPIN_NTPSETTINGCONTROL_NTPSERVERNAME4", new Common.Services.MultiLanguageString("txtNTPServerName4.ToolTipText", typeof(ProTransResources)));
                    hmiHelp.RegisterHelp(btnSyncNow, "TRANSFER_TRANSFERSNAPIN_NTPSETTINGCONTROL_TIMESYNC", new Common.Services.MultiLanguageString("btnSyncNow.ToolTipText", typeof(ProTransResources)));
                    hmiHelp.RegisterHelp(btnNTPApplySetting, "TRANSFER_TRANSFERSNAPIN_NTPSETTINGCONTROL_NTPSETTINGAPPLY", new Common.Services.MultiLanguageString("btnNTPApplySetting.ToolTipText", typeof(ProTransResources)));
                    hmiHelp.RegisterHelp(txtNTPInterval, "TRANSFER_TRANSFERSNAPIN_NTPSETTINGCONTROL_NTPINTERVAL", new Common.Services.MultiLanguageString("txtNTPInterval.ToolTipText", typeof(ProTransResources)));
                }
            }
        }

        /// <summary>
        /// Removes the same controls RegisterHelp added; both lists must change together.
        /// </summary>
        private void UnRegisterHelp()
        {
            if (Context != null)
            {
                if (Context.GetService(typeof(IHmiHelp)) is IHmiHelp hmiHelp)
                {
                    //Disable context help
                    hmiHelp.UnregisterHelp(onlineSettingInfoBlock.InformationText);
                    hmiHelp.UnregisterHelp(chkNTPServerState);
                    hmiHelp.UnregisterHelp(chkNTPClientState);
                    hmiHelp.UnregisterHelp(txtNTPServerName1);
                    hmiHelp.UnregisterHelp(txtNTPServerName2);
                    hmiHelp.UnregisterHelp(txtNTPServerName3);
                    hmiHelp.UnregisterHelp(txtNTPServerName4);
                    hmiHelp.UnregisterHelp(btnSyncNow);
                    hmiHelp.UnregisterHelp(btnNTPApplySetting);
                    hmiHelp.UnregisterHelp(txtNTPInterval);
                }
            }
        }

        #endregion

        /// <summary>
        /// Syncs the inputs with the client checkbox once the control loads, since the designer
        /// creates them disabled.
        /// </summary>
        void NTPServerForm_Load(object sender, EventArgs e)
        {
            RefreshTNPControlsState();
        }


        /// <summary>
        /// Clears the message log and unchecks both boxes; unchecking a checked client box raises
        /// CheckedChanged, which disables the inputs.
        /// </summary>
        void InitControls()
        {
            onlineSettingInfoBlock.InformationText.ResetText();
            chkNTPServerState.Checked = false;
            chkNTPClientState.Checked = false;
        }

        /// <summary>
        /// Server names, interval and the Sync button are editable only while the NTP client is
        /// enabled; the server checkbox and Apply button are not touched here.
        /// </summary>
        private void RefreshTNPControlsState()
        {
            txtNTPServerName1.Enabled = chkNTPClientState.Checked;
            txtNTPServerName2.Enabled = chkNTPClientState.Checked;
            txtNTPServerName3.Enabled = chkNTPClientState.Checked;
            txtNTPServerName4.Enabled = chkNTPClientState.Checked;
            txtNTPInterval.Enabled = chkNTPClientState.Checked;
            btnSyncNow.Enabled = chkNTPClientState.Checked;
        }

        private async Task GetNTPSettingsAsync()
        {
            await PerformNTPRequestAsync(async () =>
            {
                NTPSetting ntpSetting = new NTPSetting();
                bool isSuccess = true;
                (var result, var settingData) = await transferService2.GetNTPSettingAsync(CommunicationSettings, CurrentDeviceOnlineAccess.IPAddress.ToString());

                isSuccess = result == TransferResults.Ok;
                MultiLanguageString tipsMessage = new MultiLanguageString(isSuccess ? "GetNTPSettingSuccessText" : "GetNTPSettingFailText", typeof(NTPSettingControl));
                if (isSuccess)
                {
                    ntpSetting = settingData;
                }
                else
                {
                    // A failure marks the connection offline, and the service's own last error
                    // replaces the generic failure text when it is not blank.
                    if (CurrentDeviceOnlineAccess != null)
                    {
                        CurrentDeviceOnlineAccess.Online = false;
                    }
                    if (!string.IsNullOrWhiteSpace(transferService.GetLastErrorMessage().ToString()))
                    {
                        tipsMessage = transferService.GetLastErrorMessage();
                    }
                }
                FillFormData(ntpSetting);
                OutputMessage(tipsMessage, isSuccess ? MessageLevels.Information : MessageLevels.Warning);
            }, "RetrieveInformation");
        }

        /// <summary>
        /// FillFormData
        /// </summary>
        /// <param name="ntpSetting"></param>
        private void FillFormData(NTPSetting ntpSetting)
        {
            // Setting the client checkbox raises CheckedChanged, which enables or disables the
            // inputs to match.
            chkNTPServerState.Checked = ntpSetting.NTPServerEnable;
            chkNTPClientState.Checked = ntpSetting.NTPClientEnable;
            // Device names 0 to 3 map to boxes 1 to 4.
            txtNTPServerName1.Text = ntpSetting.NTPServerName0 ?? DefaultNTPServerName;
            txtNTPServerName2.Text = ntpSetting.NTPServerName1 ?? DefaultNTPServerName;
            txtNTPServerName3.Text = ntpSetting.NTPServerName2 ?? DefaultNTPServerName;
            txtNTPServerName4.Text = ntpSetting.NTPServerName3 ?? DefaultNTPServerName;
            // A rate of 0 is taken as unset and shown as the default 30.
            txtNTPInterval.Text = ntpSetting.NTPUpdateRate != 0 ? ntpSetting.NTPUpdateRate.ToString() : DefaultInterval.ToString();
            // The sync time is read as seconds since 1970; zero or a negative value leaves the
            // label blank.
            double ntpClientSyncTime = Convert.ToDouble(ntpSetting.NTPClientSyncTime);
            if (ntpClientSyncTime > 0)
            {
                // Example: 3600 gives 1970-01-01 01:00 treated as UTC; in a UTC+2 zone the
                // conversion yields 03:00, the span is 3 hours, and the label shows "1970-01-01
                // 03:00:00 AM" in the invariant 12-hour format.
                DateTime serDateTime = standardTime.AddSeconds(ntpClientSyncTime);
                TimeZoneInfo local = TimeZoneInfo.Local;
                TimeSpan verDateSpan = TimeZoneInfo.ConvertTimeFromUtc(serDateTime, local) - standardTime;
                DateTime verDateTime = standardTime.AddSeconds(verDateSpan.TotalSeconds);
                labelSyncTime.Text = verDateTime.ToString("yyyy-MM-dd hh:mm:ss tt", CultureInfo.InvariantCulture);
            }
            else
            {
                labelSyncTime.Text = string.Empty;
            }
        }

        private void chkNTPClientState_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the inputs' enabled state tied to the client checkbox whenever it changes,
            // including changes made in code.
            RefreshTNPControlsState();
        }

        /// <summary>
        /// NTP Apply Setting
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnNTPApplySetting_Click(object sender, EventArgs e)
        {
            // Input is checked only while the client is enabled; with the client off the current
            // box contents are sent as they are.
            if (chkNTPClientState.Checked)
            {
                if (NTPServerNameIsEmpty())
                {
                    OutputMessage("NTPServerNameIsNull", MessageLevels.Warning);
                    return;
                }
                // NTPServerNameCheck posts its own message for each invalid box, so nothing more
                // is posted here.
                if (!NTPServerNameCheck())
                {
                    return;
                }
                if (string.IsNullOrEmpty(txtNTPInterval.Text))
                {
                    OutputMessage("NTPIntervalIsNull", MessageLevels.Warning);
                    return;
                }
                int interval;
                // Non-numeric text such as "abc" or "30m" parses to 0, which falls below
                // MinInterval and is reported as invalid.
                interval = int.TryParse(txtNTPInterval.Text, out interval) ? interval : 0;
                if (interval < MinInterval || interval > MaxInterval)
                {
                    OutputMessage("NTPIntervalIsInvalid", MessageLevels.Warning);
                    return;
                }
            }
            await ApplyNTPSettingAsync();

        }

        /// <summary>
        /// NTP Synchronise Time
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnSyncNow_Click(object sender, EventArgs e)
        {
            // Sync checks the names regardless of the client checkbox; the button itself is
            // enabled only while the client is enabled.
            if (NTPServerNameIsEmpty())
            {
                OutputMessage("NTPServerNameIsNull", MessageLevels.Warning);
                return;
            }
            if (!NTPServerNameCheck())
            {
                return;
            }

            await PerformNTPRequestAsync(async () =>
            {
                Dictionary<string, object> propdic = new Dictionary<string, object>();
                // The request carries the NTPClientTest flag and the four current box texts, even
                // if they were never applied; boxes 1 to 4 go out as NTPServerName0 to
                // NTPServerName3.
                propdic["NTPClientTest"] = true;
                propdic["NTPServerName0"] = txtNTPServerName1.Text;
                propdic["NTPServerName1"] = txtNTPServerName2.Text;
                propdic["NTPServerName2"] = txtNTPServerName3.Text;
                propdic["NTPServerName3"] = txtNTPServerName4.Text;
                bool isSuccess = true;
                (var result, var data) = await transferService2.TestNTPServerNameAsync(CommunicationSettings, CurrentDeviceOnlineAccess.IPAddress.ToString(), propdic);
                isSuccess = result == TransferResults.Ok;
                MultiLanguageString tipsMessage = new MultiLanguageString(isSuccess ? "SyncNTPTimeSuccessText" : "SyncNTPTimeFailText", typeof(NTPSettingControl));
                if (!isSuccess)
                {
                    if (CurrentDeviceOnlineAccess != null)
                    {
                        CurrentDeviceOnlineAccess.Online = false;
                    }
                    if (!string.IsNullOrWhiteSpace(transferService.GetLastErrorMessage().ToString()))
                    {
                        tipsMessage = transferService.GetLastErrorMessage();
                    }
                    labelSyncTime.Text = string.Empty;
                }
                else
                {
                    // The returned data is read as seconds since 1970, converted like the sync
                    // time in FillFormData; a value of 0 or less clears the label.
                    double serDataNow = Convert.ToDouble(data);
                    if (serDataNow > 0)
                    {
                        DateTime serDateNow = standardTime.AddSeconds(serDataNow);
                        TimeZoneInfo local = TimeZoneInfo.Local;
                        TimeSpan verDateSpan = TimeZoneInfo.ConvertTimeFromUtc(serDateNow, local) - standardTime;
                        DateTime verDateNow = standardTime.AddSeconds(verDateSpan.TotalSeconds);
                        labelSyncTime.Text = verDateNow.ToString("yyyy-MM-dd hh:mm:ss tt", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        labelSyncTime.Text = string.Empty;
                    }
                }
                OutputMessage(tipsMessage, isSuccess ? MessageLevels.Information : MessageLevels.Warning);
            }, "SyncTime");

        }

        /// <summary>
        /// ApplyNTPSettingAsync
        /// </summary>
        /// <returns></returns>
        private async Task ApplyNTPSettingAsync()
        {
            await PerformNTPRequestAsync(async () =>
            {
                Dictionary<string, object> propdic = new Dictionary<string, object>();
                // Both checkbox states, the interval and the four names are sent together in one
                // dictionary.
                propdic["NTPServerEnable"] = chkNTPServerState.Checked;
                propdic["NTPClientEnable"] = chkNTPClientState.Checked;
                propdic["NTPUpdateRate"] = Convert.ToInt32(txtNTPInterval.Text);
                propdic["NTPServerName0"] = txtNTPServerName1.Text;
                propdic["NTPServerName1"] = txtNTPServerName2.Text;
                propdic["NTPServerName2"] = txtNTPServerName3.Text;
                propdic["NTPServerName3"] = txtNTPServerName4.Text;
                bool isSuccess = true;
                isSuccess = await transferService2.SetNTPSettingAsync(CommunicationSettings, CurrentDeviceOnlineAccess.IPAddress.ToString(), propdic) == TransferResults.Ok;
                MultiLanguageString tipsMessage = new MultiLanguageString(isSuccess ? "SetNTPSettingSuccessText" : "SetNTPSettingFailText", typeof(NTPSettingControl));
                // Failure handling matches GetNTPSettingsAsync: connection marked offline and the
                // service's last error preferred when not blank.
                if (!isSuccess)
                {
                    if (CurrentDeviceOnlineAccess != null)
                    {
                        CurrentDeviceOnlineAccess.Online = false;
                    }
                    if (!string.IsNullOrWhiteSpace(transferService.GetLastErrorMessage().ToString()))
                    {
                        tipsMessage = transferService.GetLastErrorMessage();
                    }
                }
                OutputMessage(tipsMessage, isSuccess ? MessageLevels.Information : MessageLevels.Warning);
            }, "ApplySettings");

        }

        #region Common functions
        /// <summary>
        /// PerformNTPRequestAsync
        /// </summary>
        /// <param name="taskFactory"></param>
        /// <param name="activityName"></param>
        /// <returns></returns>
        private async Task PerformNTPRequestAsync(Func<Task> taskFactory, string activityName)
        {
            // No progress and no request happen unless an IUIErrorService is registered and
            // DoVerifySettings accepts the address; a failed address check has already posted its
            // warning.
            if (Context.GetService(typeof(IUIErrorService)) is IUIErrorService && DoVerifySettings(CommunicationSettings))
            {
                ResourceManager resourceManager = new ResourceManager(typeof(ProTransResources));
                // The progress title always comes from "NTPSetting", and the text from
                // activityName, which is "RetrieveInformation", "SyncTime" or "ApplySettings".
                string progressTitle = resourceManager.GetString("NTPSetting");
                string infoText = resourceManager.GetString(activityName);
                InitializeProgress(progressTitle, -1, false);
                UpdateProgress(infoText, 1);
                // The container form stays disabled while the request runs, so a second request
                // cannot start; the finally block re-enables it.
                EnableContainerForm(false);
                // Fetched again right before subscribing, so ConnectEvents attaches to the same
                // instance the request will call.
                this.transferService2 = Context.GetTransferService(DeviceTypeInfo.DeviceType) as ITransferService2;
                try
                {
                    ConnectEvents();
                    // An exception from the request ends here without a message; the finally block
                    // still disconnects events, re-enables the form and closes progress.
                    await taskFactory();
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Disconnect events
                    DisconnectEvents();
                    EnableContainerForm(true);
                    CloseProgress();
                }
            }
        }

        /// <summary>
        /// NTPServerNameIsEmpty
        /// </summary>
        /// <returns></returns>
        private bool NTPServerNameIsEmpty()
        {
            return string.IsNullOrEmpty(txtNTPServerName1.Text) && string.IsNullOrEmpty(txtNTPServerName2.Text)
                && string.IsNullOrEmpty(txtNTPServerName3.Text) && string.IsNullOrEmpty(txtNTPServerName4.Text);
        }

        /// <summary>
        /// NTPServerNameCheck
        /// </summary>
        /// <returns></returns>
        private bool NTPServerNameCheck()
        {
            // Never reset to true, so one invalid box makes the whole result false while the later
            // boxes are still checked and each invalid one gets its own message.
            bool isCheck = true;
            for (int i = 1; i < 5; i++)
            {
                // Boxes are found by name, "txtNTPServerName1" to "txtNTPServerName4"; a box whose
                // Name changes is skipped.
                var foundControl = ntpSettingGroupBox.Controls.Find("txtNTPServerName" + i, true);
                if (foundControl != null && foundControl.Length > 0)
                {
                    var value = foundControl[0] as Common.UI.Controls.TextBox;
                    if (value != null && !string.IsNullOrEmpty(value.Text))
                    {
                        // Names longer than 100 characters are rejected before any parsing.
                        if (value.Text.Length > 100)//Beyond the specified length
                        {
                            isCheck = false;
                        }
                        else
                        {
                            if (IPAddress.TryParse(value.Text, out IPAddress? ipAddress))
                            {
                                if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    value.Text = ipAddress.ToString();
                                    continue;
                                }
                                else
                                {
                                    // IPv6 addresses are rejected.
                                    isCheck = false;
                                }
                            }
                            else
                            {

                                // Text that is not an IP address must match the host name pattern.
                                if (serverNameRegex.IsMatch(value.Text))
                                {
                                    continue;
                                }
                                isCheck = false;
                            }
                        }
                        if (!isCheck)
                        {
                            // The box number i is passed to the message, so the warning names the
                            // box (1 to 4) that failed.
                            OutputMessage(new MultiLanguageString("NTPServerNameIsInvaild", typeof(NTPSettingControl), i), MessageLevels.Warning);
                        }
                    }
                }
            }
            return isCheck;
        }

        /// <summary>
        /// Subscribes seven handlers to the transfer service's events; the flag prevents double
        /// subscription across repeated requests.
        /// </summary>
        protected void ConnectEvents()
        {
            if (!bEventsConnected)
            {
                transferService2.TransferServiceStatus += new TransferStatusEventHandler(TransferStatus);
                transferService2.TransferServiceMessage += new TransferMessageEventHandler(TransferMessage);
                transferService2.TransferServiceFinished += new TransferFinishedEventHandler(TransferFinished);
                transferService2.TransferServiceMessageBox += new TransferMessageBoxEventHandler(TransferMessageBox);
                transferService2.TransferServiceInput += new TransferInputEventHandler(TransferInput);
                transferService2.TransferServiceEnableCancel += new EnableCancelEventHandler(TransferEnableCancel);
                transferService2.TransferServiceSetText += new TransferSetTextEventHandler(TransferSetText);
                bEventsConnected = true;
            }
        }

        /// <summary>
        /// Removal works with new delegate instances because delegate removal matches on target and
        /// method.
        /// </summary>
        protected void DisconnectEvents()
        {
            if (bEventsConnected)
            {
                transferService2.TransferServiceStatus -= new TransferStatusEventHandler(TransferStatus);
                transferService2.TransferServiceMessage -= new TransferMessageEventHandler(TransferMessage);
                transferService2.TransferServiceFinished -= new TransferFinishedEventHandler(TransferFinished);
                transferService2.TransferServiceMessageBox -= new TransferMessageBoxEventHandler(TransferMessageBox);
                transferService2.TransferServiceInput -= new TransferInputEventHandler(TransferInput);
                transferService2.TransferServiceEnableCancel -= new EnableCancelEventHandler(TransferEnableCancel);
                transferService2.TransferServiceSetText -= new TransferSetTextEventHandler(TransferSetText);
                bEventsConnected = false;
            }
        }

        protected override ITransferComSetttings GetChildSettings()
        {
            // The control acts as its own ITransferComSetttings for the base class.
            return this;
        }

        protected override void TransferMessage(MessageSeverity sev, string message)
        {
            // Null or empty messages are dropped; Error and Warning map directly, any other
            // severity is shown as Information.
            if (message == null || message.Length == 0)
            {
                return;
            }
            var level = MessageLevels.Information;
            switch (sev)
            {
                case MessageSeverity.Error: level = MessageLevels.Error; break;
                case MessageSeverity.Warning: level = MessageLevels.Warning; break;
            }
            // This calls the string overload, so the incoming text is used as a resource ID looked
            // up in this control's resources.
            OutputMessage(message, level);
        }

        protected override void OutputMessage(string resID, MessageLevels messageLevel)
        {
            // Wraps a resource ID in a MultiLanguageString resolved against this control's
            // resources.
            OutputMessage(new MultiLanguageString(resID, typeof(NTPSettingControl)), messageLevel);
        }


        protected override void OutputMessage(MultiLanguageString message, MessageLevels level)
        {
            // Each message goes to the error service's information area and is also appended to
            // the info box as "<local time>    <text>"; the log grows until InitControls clears
            // it.
            ErrorService.AddMessage(this, OutputChannels.InformationArea,
                CurrentCategory, level, message);
            String msg = String.Format("{0}    {1}{2}",
                DateTime.Now, message.ToString(), Environment.NewLine);
            onlineSettingInfoBlock.InformationText.Text = onlineSettingInfoBlock.InformationText.Text + msg;
            // Moves the caret to the end and scrolls, so the newest line is visible.
            onlineSettingInfoBlock.InformationText.SelectionStart = onlineSettingInfoBlock.InformationText.Text.Length;
            onlineSettingInfoBlock.InformationText.ScrollToCaret();
        }

        protected override String GetProgressTitle(string resID)
        {
            // Progress titles and texts for the base class are both looked up in
            // TransferResources.
            return transferResources.GetString(resID);
        }

        protected override String GetProgressText(string resID)
        {
            return transferResources.GetString(resID);
        }

        #endregion
    }
}
