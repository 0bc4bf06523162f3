/*
 * Reads a device's VNC server settings through the transfer service, lets the user edit them, and
 * writes them back. ShowActionControl must run first to set the context, device type and transfer
 * services. NotifyActionChanged then clears the fields and, when this control's action becomes
 * current and the compatibility check passes, fetches the settings and fills the checkboxes and
 * port. Both the fetch and the Apply path go through PerformIoTRequestAsync, which verifies the
 * device address, shows progress, disables the form and subscribes to the service's events only
 * while the request runs. Apply validates port, roles and passwords in turn, asks for
 * confirmation, then sends only the values that belong to enabled options. Each password box
 * drives a four-segment strength bar drawn in a label's Paint handler from a score based on length
 * and character classes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Resources;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Transfer.Interfaces;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{ 
    /// <summary>
    /// Control for online setting VNC Server
    /// </summary>
    public class VNCServerSettingControl : TransferServiceControl, ITransferComSetttings
    {
        #region private members
        /// <summary>
        /// Device whose address is resolved in DoVerifySettings and used as the target of every get
        /// and set request; its Online flag is cleared when a request fails.
        /// </summary>
        private IDeviceOnlineAccess currentDeviceOnlineAccess = null;
        private ITransferOnlineAccessService transferOnlineAccessService;
        /// <summary>
        /// Set by DoVerifySettings only after the device address resolves, and passed unchanged to
        /// the service calls.
        /// </summary>
        private string communicationSettings = null;
        /// <summary>
        /// The same transfer service as the base transferService, seen through ITransferService2;
        /// it is fetched again before each request so that event subscription and the calls use the
        /// current instance.
        /// </summary>
        private ITransferService2 transferService2;
        private IHmiDevice selectedDevice;
        private IDeviceTypeInfo deviceTypeInfo;

        private readonly ResourceManager transferResources = null;
        /// <summary>
        /// Brushes shared by both strength bar Paint handlers and released in Dispose; a segment's
        /// colour shows how far the score reached.
        /// </summary>
        private readonly SolidBrush grayBrush = new SolidBrush(Color.Gray);
        private readonly SolidBrush redBrush = new SolidBrush(Color.Red);
        private readonly SolidBrush orangeBrush = new SolidBrush(Color.Orange);
        private readonly SolidBrush greenBrush = new SolidBrush(Color.Green);
        private readonly SolidBrush superGreenBrush = new SolidBrush(Color.LimeGreen);
        /// <summary>
        /// Source of the strings for the confirmation box, balloons and prompts; it is separate
        /// from the local manager in InitializeComponent, which only applies layout.
        /// </summary>
        private ComponentResourceManager resources = null;

        /// <summary>
        /// Records whether the handlers are subscribed to transferService2, so ConnectEvents and
        /// DisconnectEvents can be called repeatedly without doubling or missing a subscription.
        /// </summary>
        private bool bEventsConnected = false;

        /// <summary>
        /// Character whitelist for VNC passwords: ASCII letters, digits and the listed punctuation,
        /// with no space. The * quantifier lets an empty string match, so emptiness is caught by
        /// the strength check instead. It feeds both the input constraint and the Apply-time
        /// validation, which keeps the two in step.
        /// </summary>
        private const string PASSWORD_REGEX_PATTERN = @"^[-+^`{}~.,/*:\\""?_()=!%'\[\]<>#$;&|@a-zA-Z0-9]*$";

        private System.ComponentModel.IContainer components = null;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel vncServerSettingGroupBox;
        private OnlineSettingInfoBlock onlineSettingInfoBlock;
        private System.Windows.Forms.GroupBox vncSettingGroupBox;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox chkVNCServerState;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox chkVNCMonitorState;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox chkTLSAuthState;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label tlsAuthWarninglabel;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox chkVNCOperatorState;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label lblOperatorError;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label lblOperatorPasswordStrength;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label lblOperatorPasswordStrengthText;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label lblOperatorNewPassword;
        private Siemens.Welrator.Hmi.Utah.Common.UI.YCSBox.YCSBox txtOperatorNewPassword;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label lblMonitorError;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label lblMonitorPasswordStrength;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label lblMonitorPasswordStrengthText;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label lblMonitorNewPassword;
        private Siemens.Welrator.Hmi.Utah.Common.UI.YCSBox.YCSBox txtMonitorNewPassword;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label lblServerPort;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox txtServerPort;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button btnVNCApplySetting;
        #endregion

        #region ITransferComSetttings

        /// <summary>
        /// Get or set member currentDeviceOnlineAccess
        /// </summary>
        public IDeviceOnlineAccess CurrentDeviceOnlineAccess
        {
            get { return currentDeviceOnlineAccess; }
            set { currentDeviceOnlineAccess = value; }
        }

        /// <summary>
        /// Get or set member communicationSettings
        /// </summary>
        public string CommunicationSettings
        {
            get { return communicationSettings; }
            set { communicationSettings = value; }
        }

        /// <summary>
        /// Get or set member selectedDevice
        /// </summary>
        public IHmiDevice SelectedDevice
        {
            get { return selectedDevice; }
            set { selectedDevice = value; }
        }

        /// <summary>
        /// Get or set member deviceTypeInfo
        /// </summary>
        public IDeviceTypeInfo DeviceTypeInfo
        {
            get { return deviceTypeInfo; }
            set { deviceTypeInfo = value; }
        }

        /// <summary>
        /// Get VNC server setting transfer action
        /// </summary>
        public int TransferAction
        {
            // Action identifier of this control; NotifyActionChanged loads settings only when the
            // new action equals this value.
            get { return 13; }
        }

        /// <summary>
        /// Verify the IP address and connection settings
        /// </summary>
        /// <param name="comSettings">connection settings</param>
        public bool DoVerifySettings(string comSettings)
        {
            bool bResult = true;
            try
            {
                // A null CurrentDeviceOnlineAccess throws here, and the catch turns that into a
                // failed check.
                if (string.IsNullOrEmpty(this.CurrentDeviceOnlineAccess.IPAddress?.ToString()))
                {
                    bResult = false;
                }
                else
                {
                    // Dns.GetHostAddresses returns the address itself for an IP literal and looks
                    // up names; an empty result or any exception counts as failure.
                    IPAddress[] h = Dns.GetHostAddresses(this.CurrentDeviceOnlineAccess.IPAddress?.ToString());
                    bResult = h.Length > 0;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }

            // Only a verified address stores the settings string; on failure the previous
            // CommunicationSettings stays and an error is logged from the date-time resource set.
            if (bResult)
            {
                CommunicationSettings = comSettings;
            }
            else
            {
                OutputMessage(new MultiLanguageString("incorrectIPAddress.Text", typeof(DeviceDateTimeSetting)), MessageLevels.Error);
            }

            return bResult;
        }

        /// <summary>
        /// called when the associated transfer action has been changed.
        /// </summary>
        /// <param name="previousAction">previous action</param>
        /// <param name="currentAction">current action</param>
        public async Task NotifyActionChanged(int previousAction, int currentAction)
        {
            // The fields are cleared and the events dropped on every action change, including a
            // switch away, so values from an earlier device do not stay visible.
            InitControls();
            DisconnectEvents();

            if (currentAction == TransferAction)
            {
                if (transferService2 != null)
                {
                    if (transferService2 is ITransferStatus transferStatus)
                    {
                        // Progress and message boxes raised by the service get this control's form
                        // as their parent.
                        transferStatus.CurrentParentWindow = FindForm();
                    }
                }

                // CheckDeviceCompatibilityAsync comes from the base class; settings are requested
                // only when it returns true, otherwise the cleared fields remain.
                if (await CheckDeviceCompatibilityAsync())
                {
                    await GetVNCServerSettingsAsync();
                }

                // Runs after the fetch because FillFormData sets the checkboxes one at a time. The
                // individual CheckedChanged handlers enable each password box from its own
                // checkbox only, so this call re-derives every enabled state from the server
                // checkbox as well.
                RefreshVNCControlsState();
            }            
        }

        /// <summary>
        /// Check the function is supported for the current site
        /// </summary>
        /// <param name="deviceOnlineAccess">the current selected site</param>
        /// <returns>true:if the function is supported for the specified current scenario;false :not</returns>
        protected override bool SupportsFeature(IDeviceOnlineAccess deviceOnlineAccess)
        {
            IDeviceTypeService deviceTypeService = Context.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;

            if (deviceTypeService != null)
            {
                // The first entry whose official name and version both match the device decides
                // the result; later entries are not consulted.
                foreach (IDeviceTypeInfo info in deviceTypeService.DeviceTypeInfoList)
                {
                    if ((info.OfficialDeviceName == deviceOnlineAccess.DeviceType) && (info.OfficialVersion == deviceOnlineAccess.FWVersion))
                    {
                        IPropertyAccess deviceProxy = deviceTypeService.GetDeviceTypeProxy(info.DeviceType);

                        if (deviceProxy != null)
                        {
                            PropertyResults result;
                            // Capability list read from the device type proxy; the feature counts
                            // as supported when the list contains the VNCServerSetting token,
                            // compared without regard to case.
                            string transferCaps = deviceProxy.GetProperty("Transfer_ProSaveCaps", out result) as string;

                            if ((transferCaps != null) && (result == PropertyResults.Available))
                            {
                                return transferCaps.IndexOf("VNCServerSetting", StringComparison.InvariantCultureIgnoreCase) >= 0;
                            }
                        }

                        // A matched device with no proxy or no available capability property is
                        // treated as unsupported.
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// show the control and get the services for the selected device
        /// </summary>
        /// <param name="selectedDevice">selected hmi device</param>
        /// <param name="context">context</param>
        /// <param name="deviceTypeInfo">device type info</param>
        public void ShowActionControl(IHmiDevice selectedDevice, IContext context, IDeviceTypeInfo deviceTypeInfo)
        {
            Context = context;
            SelectedDevice = selectedDevice;
            // The selected device's own type info takes precedence; the deviceTypeInfo argument is
            // used only when no device is selected.
            DeviceTypeInfo = (SelectedDevice != null) ? SelectedDevice.GetDeviceTypeInfo() : deviceTypeInfo;
            // Help registration needs Context, so this call follows the Context assignment.
            RegisterHelp();

            if (transferOnlineAccessService == null)
            {
                // Fetched only once; later calls keep the first instance.
                transferOnlineAccessService = Context.GetService(typeof(ITransferOnlineAccessService)) as ITransferOnlineAccessService;
            }

            transferService = Context.GetTransferService(DeviceTypeInfo.DeviceType);
            // Both fields come from the same lookup; transferService2 stays null if the service
            // does not implement ITransferService2.
            transferService2 = Context.GetTransferService(DeviceTypeInfo.DeviceType) as ITransferService2;

            this.onlineSettingInfoBlock.InformationAction.Text = transferResources.GetString("infomationAction.Text");
            this.onlineSettingInfoBlock.InformationPanel.Title = transferResources.GetString("infomationPanel.Title");
        }

        /// <summary>
        /// Category ID which specify what type of tasks (e.g. Device operation) are provided in the task panel.
        /// </summary>
        public override int CurrentCategory { get; } = 9;
        #endregion

        /// <summary>
        /// Instance constructor
        /// </summary>
        public VNCServerSettingControl()
        {
            // InitializeControls attaches input constraints to controls that InitializeComponent
            // creates, so the order matters.
            this.InitializeComponent();
            this.InitializeControls();

            this.transferResources = new ResourceManager(typeof(TransferResources));
            this.resources = new ComponentResourceManager(typeof(VNCServerSettingControl));
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            // Help is unregistered only on an explicit dispose.
            if (disposing)
            {
                // UnRegisterHelp reads Context and the inner controls of the password boxes, so it
                // runs before the components are released.
                UnRegisterHelp();
                components?.Dispose();
                grayBrush.Dispose();
                redBrush.Dispose();
                orangeBrush.Dispose();
                greenBrush.Dispose();
                superGreenBrush.Dispose();
            }

            base.Dispose(disposing);
        }

        #region private Consts And Privates

        /// <summary>
        /// Designer-style construction. It creates every child, applies the localized layout from
        /// the resource file, and nests the checkboxes, labels, password boxes and Apply button in
        /// vncSettingGroupBox beside the info block. It also wires the CheckedChanged, TextChanged,
        /// Paint, Click and Load handlers, with layout suspended while the children are added.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VNCServerSettingControl));
            vncServerSettingGroupBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel();
            vncSettingGroupBox = new System.Windows.Forms.GroupBox();
            chkVNCServerState = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox();
            chkTLSAuthState = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox();
            tlsAuthWarninglabel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            chkVNCMonitorState = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox();
            chkVNCOperatorState = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox();
            onlineSettingInfoBlock = new OnlineSettingInfoBlock();
            lblOperatorError = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            lblOperatorPasswordStrengthText = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            lblOperatorPasswordStrength = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            lblOperatorNewPassword = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            txtOperatorNewPassword = new Siemens.Welrator.Hmi.Utah.Common.UI.YCSBox.YCSBox();
            lblMonitorError = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            lblMonitorPasswordStrengthText = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            lblMonitorPasswordStrength = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            lblMonitorNewPassword = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            txtMonitorNewPassword = new Siemens.Welrator.Hmi.Utah.Common.UI.YCSBox.YCSBox();
            lblServerPort = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            txtServerPort = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox();
            btnVNCApplySetting = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            vncServerSettingGroupBox.SuspendLayout();
            SuspendLayout();
            // 
            // vncServerSettingGroupBox
            // 
            resources.ApplyResources(vncServerSettingGroupBox, "vncServerSettingGroupBox");
            vncServerSettingGroupBox.AutoHeight = false;
            vncServerSettingGroupBox.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            vncServerSettingGroupBox.Controls.Add(vncSettingGroupBox);
            vncServerSettingGroupBox.Controls.Add(onlineSettingInfoBlock);
            vncServerSettingGroupBox.DrawStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Style.Glass;
            vncServerSettingGroupBox.Name = "vncServerSettingGroupBox";
            vncServerSettingGroupBox.TitleAlignment = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Alignment.Near;
            vncServerSettingGroupBox.TitleVisible = true;
            // 
            // onlineSettingInfoBlock
            // 
            resources.ApplyResources(onlineSettingInfoBlock, "onlineSettingInfoBlock");
            onlineSettingInfoBlock.Name = "onlineSettingInfoBlock";
            onlineSettingInfoBlock.InformationAction.Hide();
            // 
            // vncSettingGroupBox
            // 
            resources.ApplyResources(vncSettingGroupBox, "vncSettingGroupBox");
            vncSettingGroupBox.Controls.Add(chkVNCServerState);
            vncSettingGroupBox.Controls.Add(chkTLSAuthState);
            vncSettingGroupBox.Controls.Add(tlsAuthWarninglabel);
            vncSettingGroupBox.Controls.Add(chkVNCOperatorState);
            vncSettingGroupBox.Controls.Add(chkVNCMonitorState);
            vncSettingGroupBox.Controls.Add(btnVNCApplySetting);
            vncSettingGroupBox.Controls.Add(lblOperatorError);
            vncSettingGroupBox.Controls.Add(lblOperatorPasswordStrength);
            vncSettingGroupBox.Controls.Add(lblOperatorPasswordStrengthText);
            vncSettingGroupBox.Controls.Add(lblOperatorNewPassword);
            vncSettingGroupBox.Controls.Add(txtOperatorNewPassword);
            vncSettingGroupBox.Controls.Add(lblMonitorError);
            vncSettingGroupBox.Controls.Add(lblMonitorPasswordStrength);
            vncSettingGroupBox.Controls.Add(lblMonitorPasswordStrengthText);
            vncSettingGroupBox.Controls.Add(lblMonitorNewPassword);
            vncSettingGroupBox.Controls.Add(txtMonitorNewPassword);
            vncSettingGroupBox.Controls.Add(lblServerPort);
            vncSettingGroupBox.Controls.Add(txtServerPort);
            vncSettingGroupBox.Name = "vncSettingGroupBox";
            vncSettingGroupBox.TabStop = false;
            // 
            // chkVNCServerState
            // 
            resources.ApplyResources(chkVNCServerState, "chkVNCServerState");
            chkVNCServerState.Name = "chkVNCServerState";
            chkVNCServerState.UseVisualStyleBackColor = true;
            chkVNCServerState.CheckedChanged += chkVNCServerState_CheckedChanged;
            // 
            // lblServerPort
            // 
            resources.ApplyResources(this.lblServerPort, "lblServerPort");
            this.lblServerPort.Image = null;
            this.lblServerPort.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblServerPort.ImageIndex = 0;
            this.lblServerPort.Name = "lblServerPort";
            this.lblServerPort.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            // 
            // txtServerPort
            // 
            resources.ApplyResources(txtServerPort, "txtServerPort");
            txtServerPort.Name = "txtServerPort";
            txtServerPort.FinishProvider = null;
            txtServerPort.SolutionProvider = null;
            txtServerPort.UserInputConstraints = null;
            // 
            // chkTLSAuthState
            // 
            resources.ApplyResources(chkTLSAuthState, "chkTLSAuthState");
            chkTLSAuthState.Name = "chkTLSAuthState";
            chkTLSAuthState.UseVisualStyleBackColor = true;
            chkTLSAuthState.CheckedChanged += chkTLSAuthState_CheckedChanged;
            // 
            // tlsAuthWarninglabel
            // 
            resources.ApplyResources(this.tlsAuthWarninglabel, "tlsAuthWarninglabel");
            this.tlsAuthWarninglabel.Image = null;
            this.tlsAuthWarninglabel.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.tlsAuthWarninglabel.ImageIndex = 0;
            this.tlsAuthWarninglabel.Name = "tlsAuthWarninglabel";
            this.tlsAuthWarninglabel.Visible = false;
            this.tlsAuthWarninglabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkVNCOperatorState
            // 
            resources.ApplyResources(chkVNCOperatorState, "chkVNCOperatorState");
            chkVNCOperatorState.Name = "chkVNCOperatorState";
            chkVNCOperatorState.UseVisualStyleBackColor = true;
            chkVNCOperatorState.CheckedChanged += chkVNCOperatorState_CheckedChanged;
            // 
            // lblOperatorError
            // 
            resources.ApplyResources(lblOperatorError, "lblOperatorError");
            lblOperatorError.ForeColor = Color.Red;
            lblOperatorError.Image = null;
            lblOperatorError.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblOperatorError.ImageIndex = 0;
            lblOperatorError.Name = "lblOperatorError";
            lblOperatorError.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblOperatorPasswordStrengthText
            // 
            resources.ApplyResources(this.lblOperatorPasswordStrengthText, "lblOperatorPasswordStrengthText");
            this.lblOperatorPasswordStrengthText.Image = null;
            this.lblOperatorPasswordStrengthText.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblOperatorPasswordStrengthText.ImageIndex = 0;
            this.lblOperatorPasswordStrengthText.Name = "lblOperatorPasswordStrengthText";
            this.lblOperatorPasswordStrengthText.TabStop = false;
            this.lblOperatorPasswordStrengthText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblOperatorPasswordStrength
            // 
            resources.ApplyResources(this.lblOperatorPasswordStrength, "lblOperatorPasswordStrength");
            this.lblOperatorPasswordStrength.Image = null;
            this.lblOperatorPasswordStrength.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblOperatorPasswordStrength.ImageIndex = 0;
            this.lblOperatorPasswordStrength.Name = "lblOperatorPasswordStrength";
            this.lblOperatorPasswordStrength.TabStop = false;
            this.lblOperatorPasswordStrength.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblOperatorPasswordStrength.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintOperatorPasswordStength);
            // 
            // lblOperatorNewPassword
            // 
            resources.ApplyResources(this.lblOperatorNewPassword, "lblOperatorNewPassword");
            this.lblOperatorNewPassword.Image = null;
            this.lblOperatorNewPassword.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblOperatorNewPassword.ImageIndex = 0;
            this.lblOperatorNewPassword.Name = "lblOperatorNewPassword";
            this.lblOperatorNewPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtOperatorNewPassword
            // 
            resources.ApplyResources(txtOperatorNewPassword, "txtOperatorNewPassword");
            txtOperatorNewPassword.Name = "txtWifiAPPassword";
            txtOperatorNewPassword.PasswordChar = '*';
            txtOperatorNewPassword.TextChanged += txtOperatorNewPassword_TextChanged;
            // 
            // chkVNCMonitorState
            // 
            resources.ApplyResources(chkVNCMonitorState, "chkVNCMonitorState");
            chkVNCMonitorState.Name = "chkVNCMonitorState";
            chkVNCMonitorState.UseVisualStyleBackColor = true;
            chkVNCMonitorState.CheckedChanged += chkVNCMonitorState_CheckedChanged;
            // 
            // lblMonitorError
            // 
            resources.ApplyResources(lblMonitorError, "lblMonitorError");
            lblMonitorError.ForeColor = Color.Red;
            lblMonitorError.Image = null;
            lblMonitorError.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblMonitorError.ImageIndex = 0;
            lblMonitorError.Name = "lblMonitorError";
            lblMonitorError.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMonitorPasswordStrengthText
            // 
            resources.ApplyResources(this.lblMonitorPasswordStrengthText, "lblMonitorPasswordStrengthText");
            this.lblMonitorPasswordStrengthText.Image = null;
            this.lblMonitorPasswordStrengthText.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblMonitorPasswordStrengthText.ImageIndex = 0;
            this.lblMonitorPasswordStrengthText.Name = "lblMonitorPasswordStrengthText";
            this.lblMonitorPasswordStrengthText.TabStop = false;
            this.lblMonitorPasswordStrengthText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMonitorPasswordStrength
            // 
            resources.ApplyResources(this.lblMonitorPasswordStrength, "lblMonitorPasswordStrength");
            this.lblMonitorPasswordStrength.Image = null;
            this.lblMonitorPasswordStrength.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblMonitorPasswordStrength.ImageIndex = 0;
            this.lblMonitorPasswordStrength.Name = "lblMonitorPasswordStrength";
            this.lblMonitorPasswordStrength.TabStop = false;
            this.lblMonitorPasswordStrength.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblMonitorPasswordStrength.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintMonitorPasswordStength);
            // 
            // lblMonitorNewPassword
            // 
            resources.ApplyResources(this.lblMonitorNewPassword, "lblMonitorNewPassword");
            this.lblMonitorNewPassword.Image = null;
            this.lblMonitorNewPassword.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblMonitorNewPassword.ImageIndex = 0;
            this.lblMonitorNewPassword.Name = "lblMonitorNewPassword";
            this.lblMonitorNewPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtMonitorNewPassword
            // 
            resources.ApplyResources(txtMonitorNewPassword, "txtMonitorNewPassword");
            txtMonitorNewPassword.Name = "txtMonitorNewPassword";
            txtMonitorNewPassword.PasswordChar = '*';
            txtMonitorNewPassword.TextChanged += txtMonitorNewPassword_TextChanged;
            // 
            // btnVNCApplySetting
            // 
            resources.ApplyResources(btnVNCApplySetting, "btnVNCApplySetting");
            btnVNCApplySetting.IsSelectable = true;
            btnVNCApplySetting.Name = "btnVNCApplySetting";
            btnVNCApplySetting.UseVisualStyleBackColor = true;
            btnVNCApplySetting.Click += this.btnVNCApplySetting_Click;
            // 
            // VNCServerSettingControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.vncServerSettingGroupBox);
            this.Name = "VNCServerSettingControl";
            this.Load += new System.EventHandler(this.VNCServerForm_Load);
            this.vncServerSettingGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// register controls help
        /// </summary>
        private void RegisterHelp()
        {
            // With no Context nothing is registered, and the matching unregister in Dispose
            // likewise does nothing.
            if (Context != null)
            {
                if (Context.GetService(typeof(IHmiHelp)) is IHmiHelp helpService)
                {
                    helpService.RegisterHelp(onlineSettingInfoBlock.InformationText, "TRANSFER_PROSAVE_VNCSERVERSETTINGCONTROL_INFO", new MultiLanguageString("txtVNCInfo.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(chkVNCServerState, "TRANSFER_PROSAVE_VNCSERVERSETTINGCONTROL_VNCSERVERSTATE", new MultiLanguageString("chkVNCServerState.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(txtServerPort, "TRANSFER_PROSAVE_VNCSERVERSETTINGCONTROL_SERVERPORT", new MultiLanguageString("txtServerPort.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(chkTLSAuthState, "TRANSFER_PROSAVE_VNCSERVERSETTINGCONTROL_TLSAUTHSTATE", new MultiLanguageString("chkTLSAuthState.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(chkVNCOperatorState, "TRANSFER_PROSAVE_VNCSERVERSETTINGCONTROL_VNCOPERATORSTATE", new MultiLanguageString("chkVNCOperatorState.ToolTipText", typeof(ProTransResources)));
                    // The inner control at index 1 of each password box and the box itself are
                    // registered under the same key, so help appears wherever focus lands;
                    // UnRegisterHelp must release exactly the same set.
                    helpService.RegisterHelp(txtOperatorNewPassword.Controls[1], "TRANSFER_PROSAVE_VNCSERVERSETTINGCONTROL_OPERATORNEWPASSWORD", new MultiLanguageString("txtOperatorNewPassword.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(txtOperatorNewPassword, "TRANSFER_PROSAVE_VNCSERVERSETTINGCONTROL_OPERATORNEWPASSWORD", new MultiLanguageString("txtOperatorNewPassword.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(chkVNCMonitorState, "TRANSFER_PROSAVE_VNCSERVERSETTINGCONTROL_VNCMONITORSTATE", new MultiLanguageString("chkVNCMonitorState.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(txtMonitorNewPassword.Controls[1], "TRANSFER_PROSAVE_VNCSERVERSETTINGCONTROL_MONITORNEWPASSWORD", new MultiLanguageString("txtMonitorNewPassword.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(txtMonitorNewPassword, "TRANSFER_PROSAVE_VNCSERVERSETTINGCONTROL_MONITORNEWPASSWORD", new MultiLanguageString("txtMonitorNewPassword.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(btnVNCApplySetting, "TRANSFER_PROSAVE_VNCSERVERSETTINGCONTROL_VNCAPPLYSETTING", new MultiLanguageString("btnVNCApplySetting.ToolTipText", typeof(ProTransResources)));
                }
            }
        }

        /// <summary>
        /// unregister controls help
        /// </summary>
        private void UnRegisterHelp()
        {
            if (Context != null)
            {
                if (Context.GetService(typeof(IHmiHelp)) is IHmiHelp helpService)
                {
                    // Mirrors RegisterHelp entry for entry; a control added there needs a matching
                    // line here.
                    helpService.UnregisterHelp(onlineSettingInfoBlock.InformationText);
                    helpService.UnregisterHelp(chkVNCServerState);
                    helpService.UnregisterHelp(txtServerPort);
                    helpService.UnregisterHelp(chkTLSAuthState);
                    helpService.UnregisterHelp(chkVNCOperatorState);
                    helpService.UnregisterHelp(txtOperatorNewPassword.Controls[1]);
                    helpService.UnregisterHelp(txtOperatorNewPassword);
                    helpService.UnregisterHelp(chkVNCMonitorState);
                    helpService.UnregisterHelp(txtMonitorNewPassword.Controls[1]);
                    helpService.UnregisterHelp(txtMonitorNewPassword);
                    helpService.UnregisterHelp(btnVNCApplySetting);
                }
            }
        }

        /// <summary>
        /// initialize controls status
        /// </summary>
        private void InitializeControls()
        {
            // The chained assignment gives both password boxes one shared constraint array.
            this.txtOperatorNewPassword.TextBoxUserInputConstraints = this.txtMonitorNewPassword.TextBoxUserInputConstraints = GetPasswordConstraints();
            // Port input accepts digits only, with no leading zero; the range is checked on Apply
            // by ServerPortValidating, which also rejects more than five characters.
            this.txtServerPort.UserInputConstraints = new IUserInputConstraints[]
            {
                new RegularExpressionBasedInputConstraints(@"^[1-9][0-9]*$",
                    new MultiLanguageString("ServerPortInvalidCharacters", typeof(VNCServerSettingControl)), 5)
            };
        }
        
        /// <summary>
        /// Builds the password input constraint from PASSWORD_REGEX_PATTERN; on Apply, passwords
        /// longer than 8 characters are also rejected.
        /// </summary>
        private IUserInputConstraints[] GetPasswordConstraints()
        {
            return new IUserInputConstraints[]
            {
                new RegularExpressionBasedInputConstraints(PASSWORD_REGEX_PATTERN,
                    new MultiLanguageString("PasswordInvalidCharacters", typeof(VNCServerSettingControl)), 8)
            };
        }

        /// <summary>
        /// Load event of the control
        /// </summary>
        private void VNCServerForm_Load(object sender, EventArgs e)
        {
            // Before any settings are loaded the server checkbox is clear, so this disables every
            // dependent control.
            RefreshVNCControlsState();
        }

        /// <summary>
        /// "Monitor" checkBox checkedChanged event
        /// </summary>
        private void chkVNCMonitorState_CheckedChanged(object sender, EventArgs e)
        {
            // Uses only this checkbox. While the server checkbox is clear this checkbox is itself
            // disabled, and RefreshVNCControlsState applies the combined rule.
            this.txtMonitorNewPassword.Enabled = chkVNCMonitorState.Checked;
        }

        /// <summary>
        /// "Operator" checkBox checkedChanged event
        /// </summary>
        private void chkVNCOperatorState_CheckedChanged(object sender, EventArgs e)
        {
            this.txtOperatorNewPassword.Enabled = chkVNCOperatorState.Checked;
        }

        /// <summary>
        /// Show the warning when TLS is unchecked
        /// </summary>
        private void chkTLSAuthState_CheckedChanged(object sender, EventArgs e)
        {
            // The warning shows whenever TLS is off, including when loaded settings turn it off.
            this.tlsAuthWarninglabel.Visible = !chkTLSAuthState.Checked;           
        }

        /// <summary>
        /// Controls of init
        /// </summary>
        private void InitControls()
        {
            // Setting the checkboxes below fires their CheckedChanged handlers, and clearing the
            // password boxes repaints the strength bars as empty.
            this.onlineSettingInfoBlock.InformationText.ResetText();

            this.chkVNCServerState.Checked = false;
            this.chkTLSAuthState.Checked = false;
            this.chkVNCOperatorState.Checked = false;
            this.chkVNCMonitorState.Checked = false;
            this.txtServerPort.Text = "";
            this.lblMonitorError.Visible = false;
            this.lblOperatorError.Visible = false;
            this.txtOperatorNewPassword.Text = "";
            this.txtMonitorNewPassword.Text = "";
        }

        /// <summary>
        /// Refresh VNC Server setting controls enable state
        /// </summary>
        private void RefreshVNCControlsState()
        {
            // The server checkbox gates every control here, and each password box also needs its
            // role checkbox. For example, server on, operator off and monitor on enables only the
            // monitor password.
            chkTLSAuthState.Enabled = chkVNCServerState.Checked;
            chkVNCOperatorState.Enabled = chkVNCServerState.Checked;
            chkVNCMonitorState.Enabled = chkVNCServerState.Checked;

            txtMonitorNewPassword.Enabled = chkVNCServerState.Checked && chkVNCMonitorState.Checked;
            txtOperatorNewPassword.Enabled = chkVNCServerState.Checked && chkVNCOperatorState.Checked;
            txtServerPort.Enabled = chkVNCServerState.Checked;
        }

        /// <summary>
        /// Get VNC Sever Setting from device
        /// </summary>
        private async Task GetVNCServerSettingsAsync()
        {
            await PerformIoTRequestAsync(async () =>
            {
                // This default instance is shown if the request fails, so the form then displays
                // its values instead of the previous device's.
                VNCServerSetting vncServerSetting = new VNCServerSetting();
                bool isSucceed = true;

                try
                {
                    var result = await transferService2.GetVNCServerSettingAsync(CommunicationSettings, CurrentDeviceOnlineAccess.IPAddress.ToString());
                    // Item1 is the transfer result and Item2 the settings; Item2 is used only when
                    // the result is Ok.
                    isSucceed = result.Item1 == TransferResults.Ok;

                    if (isSucceed)
                    {
                        vncServerSetting = result.Item2;
                    }
                }
                catch (Exception)
                {
                    isSucceed = false;
                }

                MultiLanguageString message = new MultiLanguageString(isSucceed ? "GetVNCServerSuccessText" : "GetVNCServerFailText",
                    typeof(VNCServerSettingControl));

                if (!isSucceed)
                {
                    // A failed read marks the device offline.
                    if (CurrentDeviceOnlineAccess != null)
                    {
                        CurrentDeviceOnlineAccess.Online = false;
                    }

                    // When the service's last error text is not blank, it replaces the generic
                    // failure message.
                    if (!string.IsNullOrWhiteSpace(transferService.GetLastErrorMessage()?.ToString()))
                    {
                        message = transferService.GetLastErrorMessage();
                    }
                }

                // The form is filled on success and failure alike.
                this.FillFormData(vncServerSetting);
                this.OutputMessage(message, isSucceed ? MessageLevels.Info : MessageLevels.Error);
            });
        }

        /// <summary>
        /// Show the data of vncServerSetting in control items
        /// </summary>
        /// <param name="vncServerSetting"></param>
        private void FillFormData(VNCServerSetting vncServerSetting)
        {
            // Order matters: checking the server box first runs RefreshVNCControlsState while the
            // role boxes still hold their old values.
            this.chkVNCServerState.Checked = vncServerSetting.IsEnabledServer;
            this.chkTLSAuthState.Checked = vncServerSetting.IsEnabledTLS;
            this.chkVNCOperatorState.Checked = vncServerSetting.IsEnabledOperator;
            this.chkVNCMonitorState.Checked = vncServerSetting.IsEnabledMonitor;
            this.txtServerPort.Text = vncServerSetting.ServerPort.ToString();
            // Set explicitly because CheckedChanged fires only when the value changes, so an
            // unchanged TLS box would not update the warning.
            this.tlsAuthWarninglabel.Visible = !chkTLSAuthState.Checked;
        }

        private void txtOperatorNewPassword_TextChanged(object sender, EventArgs e)
        {
            // Invalidating the bar label makes its Paint handler recompute the strength from the
            // current text.
            this.lblOperatorPasswordStrength.Invalidate();
        }

        /// <summary>
        /// label's Paint event for Operator New Password
        /// </summary>
        private void PaintOperatorPasswordStength(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // The strength is recomputed on every paint from the password box text.
            ProjectPasswordStrength passwordStrength = CalculatePasswordStrength(txtOperatorNewPassword.Text);

            int offset = 5;
            // Each segment is a quarter of the width less 15 pixels, and the segments are placed 5
            // pixels apart. For example, a width of 130 gives segments 28 pixels wide starting at
            // 0, 33, 66 and 99.
            int width = (e.ClipRectangle.Width - offset * 3) / 4;
            Rectangle firstPartRect = new Rectangle(e.ClipRectangle.X, e.ClipRectangle.Y, width,
                e.ClipRectangle.Height);
            Rectangle secondPartRect = new Rectangle(e.ClipRectangle.X + offset + width, e.ClipRectangle.Y, width,
                e.ClipRectangle.Height);
            Rectangle thirdPartRect = new Rectangle(e.ClipRectangle.X + 2 * offset + 2 * width, e.ClipRectangle.Y, width,
                e.ClipRectangle.Height);
            Rectangle forthPartRect = new Rectangle(e.ClipRectangle.X + 3 * offset + 3 * width, e.ClipRectangle.Y, width,
                e.ClipRectangle.Height);


            // The filled segments follow the score: None leaves all four gray, Weak colours one
            // red, Middle two orange, Strong three green and Excellent all four lime green.
            if (passwordStrength == ProjectPasswordStrength.None)
            {
                g.FillRectangle(grayBrush, firstPartRect);
                g.FillRectangle(grayBrush, secondPartRect);
                g.FillRectangle(grayBrush, thirdPartRect);
                g.FillRectangle(grayBrush, forthPartRect);
            }
            else if (passwordStrength == ProjectPasswordStrength.Weak)
            {
                g.FillRectangle(redBrush, firstPartRect);
                g.FillRectangle(grayBrush, secondPartRect);
                g.FillRectangle(grayBrush, thirdPartRect);
                g.FillRectangle(grayBrush, forthPartRect);
            }
            else if (passwordStrength == ProjectPasswordStrength.Middle)
            {
                g.FillRectangle(orangeBrush, firstPartRect);
                g.FillRectangle(orangeBrush, secondPartRect);
                g.FillRectangle(grayBrush, thirdPartRect);
                g.FillRectangle(grayBrush, forthPartRect);
            }
            else if (passwordStrength == ProjectPasswordStrength.Strong)
            {
                g.FillRectangle(greenBrush, firstPartRect);
                g.FillRectangle(greenBrush, secondPartRect);
                g.FillRectangle(greenBrush, thirdPartRect);
                g.FillRectangle(grayBrush, forthPartRect);
            }
            else if (passwordStrength == ProjectPasswordStrength.Excellent)
            {
                g.FillRectangle(superGreenBrush, firstPartRect);
                g.FillRectangle(superGreenBrush, secondPartRect);
                g.FillRectangle(superGreenBrush, thirdPartRect);
                g.FillRectangle(superGreenBrush, forthPartRect);
            }

            // The caption is looked up by the enum member's name, so the resource keys must match
            // the ProjectPasswordStrength names.
            this.lblOperatorPasswordStrengthText.Text =
                UtahApplication.CachedResourceManager(typeof(ProjectPasswordStrength))
                    .GetString(passwordStrength.ToString());
        }

        private void txtMonitorNewPassword_TextChanged(object sender, EventArgs e)
        {
            this.lblMonitorPasswordStrength.Invalidate();
        }

        /// <summary>
        /// label's Paint event for Monitor New Password
        /// </summary>
        private void PaintMonitorPasswordStength(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // Same scheme as the operator bar, fed by the monitor password.
            ProjectPasswordStrength passwordStrength = CalculatePasswordStrength(txtMonitorNewPassword.Text);

            int offset = 5;
            // The segment layout is the same as for the Operator bar: a quarter of the width less
            // 15 pixels, with 5 pixel gaps.
            int width = (e.ClipRectangle.Width - offset * 3) / 4;
            Rectangle firstPartRect = new Rectangle(e.ClipRectangle.X, e.ClipRectangle.Y, width,
                e.ClipRectangle.Height);
            Rectangle secondPartRect = new Rectangle(e.ClipRectangle.X + offset + width, e.ClipRectangle.Y, width,
                e.ClipRectangle.Height);
            Rectangle thirdPartRect = new Rectangle(e.ClipRectangle.X + 2 * offset + 2 * width, e.ClipRectangle.Y, width,
                e.ClipRectangle.Height);
            Rectangle forthPartRect = new Rectangle(e.ClipRectangle.X + 3 * offset + 3 * width, e.ClipRectangle.Y, width,
                e.ClipRectangle.Height);


            // Uses the same fill table as the operator bar.
            if (passwordStrength == ProjectPasswordStrength.None)
            {
                g.FillRectangle(grayBrush, firstPartRect);
                g.FillRectangle(grayBrush, secondPartRect);
                g.FillRectangle(grayBrush, thirdPartRect);
                g.FillRectangle(grayBrush, forthPartRect);
            }
            else if (passwordStrength == ProjectPasswordStrength.Weak)
            {
                g.FillRectangle(redBrush, firstPartRect);
                g.FillRectangle(grayBrush, secondPartRect);
                g.FillRectangle(grayBrush, thirdPartRect);
                g.FillRectangle(grayBrush, forthPartRect);
            }
            else if (passwordStrength == ProjectPasswordStrength.Middle)
            {
                g.FillRectangle(orangeBrush, firstPartRect);
                g.FillRectangle(orangeBrush, secondPartRect);
                g.FillRectangle(grayBrush, thirdPartRect);
                g.FillRectangle(grayBrush, forthPartRect);
            }
            else if (passwordStrength == ProjectPasswordStrength.Strong)
            {
                g.FillRectangle(greenBrush, firstPartRect);
                g.FillRectangle(greenBrush, secondPartRect);
                g.FillRectangle(greenBrush, thirdPartRect);
                g.FillRectangle(grayBrush, forthPartRect);
            }
            else if (passwordStrength == ProjectPasswordStrength.Excellent)
            {
                g.FillRectangle(superGreenBrush, firstPartRect);
                g.FillRectangle(superGreenBrush, secondPartRect);
                g.FillRectangle(superGreenBrush, thirdPartRect);
                g.FillRectangle(superGreenBrush, forthPartRect);
            }

            // As for the operator bar, the caption key is the enum member's name.
            this.lblMonitorPasswordStrengthText.Text =
                UtahApplication.CachedResourceManager(typeof(ProjectPasswordStrength))
                    .GetString(passwordStrength.ToString());
        }

        /// <summary>
        /// Password strength of calculation
        /// </summary>
        private ProjectPasswordStrength CalculatePasswordStrength(string password)
        {
            // Null or empty text returns None directly, and the Apply checks treat that as a
            // missing password.
            if (String.IsNullOrEmpty(password))
            {
                return ProjectPasswordStrength.None;
            }
            else
            {
                int totalPoints = 0;
                bool containsUpper = false;
                bool containsLower = false;
                bool containsDigit = false;
                bool containsOther = false;

                // Each character counts in exactly one class, tested in the order upper, lower,
                // digit, other; a space or any other symbol counts as other.
                foreach (char c in password)
                {
                    if (Char.IsUpper(c))
                    {
                        containsUpper = true;
                    }
                    else if (Char.IsLower(c))
                    {
                        containsLower = true;
                    }
                    else if (Char.IsDigit(c))
                    {
                        containsDigit = true;
                    }
                    else
                    {
                        containsOther = true;
                    }
                }

                // Number of character classes present; with non-empty input this is 1 to 4.
                int different = (containsUpper ? 1 : 0)
                                + (containsLower ? 1 : 0)
                                + (containsDigit ? 1 : 0)
                                + (containsOther ? 1 : 0);

                // Length gives 2 points from 8 characters up, otherwise 1, and more than two
                // classes add 2 more. For example "abc" scores 1, "abcdefgh" 2, "Ab1" 3 and
                // "Abcd12!x" 4.
                if (password.Length >= 8)
                {
                    totalPoints += 2;
                }
                else
                {
                    totalPoints += 1;
                }

                if (different > 2)
                {
                    totalPoints += 2;
                }

                // totalPoints is 1 to 4 here, so the modulo leaves it unchanged and the total is
                // cast directly to the enum.
                return (ProjectPasswordStrength)(totalPoints % 5);
            }
        }

        /// <summary>
        /// checkBox checkedChanged event
        /// </summary>
        private void chkVNCServerState_CheckedChanged(object sender, EventArgs e)
        {
            // The enabled state of every dependent control follows the server checkbox.
            RefreshVNCControlsState();
        }

        /// <summary>
        /// "Apply" button click event
        /// </summary>
        private async void btnVNCApplySetting_Click(object sender, EventArgs e)
        {
            // Inline errors from an earlier click are hidden before the new validation pass.
            this.lblOperatorError.Visible = false;
            this.lblMonitorError.Visible = false;

            // The checks run in this order and stop at the first failure, so each click reports
            // only one problem.
            if (!ServerPortValidating() || !VNCRoleStateValidating() || !IsValidOperatorPassword() || !IsValidMonitorPassword())
            {
                return;
            }

            // The settings are sent only after the user confirms with OK.
            var result = this.TransferMessageBox(resources.GetString("VNCConfigEditConfirm"), resources.GetString("vncServerSettingGroupBox.Title"),
                0, 11, 0);

            if (result == (int)DialogResult.OK)
            {
                await this.ApplyVNCSeverSettingAsync();
            }
        }

        /// <summary>
        /// Validate the server port
        /// </summary>
        /// <returns>true if the server port is valid</returns>
        private bool ServerPortValidating()
        {
            #region  验证服务器端口
            // Whitespace-only text counts as empty. The port is checked even when the server
            // checkbox is clear.
            if (string.IsNullOrWhiteSpace(this.txtServerPort.Text))
            {
                this.txtServerPort.Focus();
                this.txtServerPort.ShowBalloon(resources.GetString("ServerPortNoEmpty"));
                return false;
            }

            if (this.txtServerPort.Text.Length > 5)
            {
                this.txtServerPort.Focus();
                this.txtServerPort.ShowBalloon(resources.GetString("ServerPortMaxLengthLimit"));
                return false;
            }

            // Digits only, with a nonzero first digit, so "0", "05900" and "-1" fail here.
            if (!Regex.IsMatch(this.txtServerPort.Text, @"^[1-9][0-9]*$"))
            {
                this.txtServerPort.Focus();
                this.txtServerPort.ShowBalloon(resources.GetString("ServerPortInvalidCharacters"));
                return false;
            }

            // Accepts 5900 or 10000 to 65535. For example "8080" and "65536" both pass the pattern
            // and fail here.
            if (!int.TryParse(this.txtServerPort.Text, out int port) || !(port == 5900 || (port >= 10000 && port <= 65535)))
            {
                this.txtServerPort.Focus();
                this.txtServerPort.ShowBalloon(resources.GetString("ServerPortOutOfRange"));
                return false;
            }

            #endregion
            return true;
        }

        /// <summary>
        /// Validate that at least one role is enabled
        /// </summary>
        /// <returns>true if the role states are valid</returns>
        private bool VNCRoleStateValidating()
        {
            #region  验证VNC状态角色角色
            // Only when the server is enabled must at least one of operator and monitor access be
            // on; the message box result is ignored.
            if (chkVNCServerState.Checked && !chkVNCOperatorState.Checked && !chkVNCMonitorState.Checked)
            {
                this.TransferMessageBox(resources.GetString("VNCRolesEnableCheck"), resources.GetString("vncServerSettingGroupBox.Title"),
                    0, 4, 0);
                return false;
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Validate the operator password
        /// </summary>
        /// <returns>true if the operator password is valid</returns>
        private bool IsValidOperatorPassword()
        {
            #region  验证Operator密码
            // A disabled server or role needs no password, so the check passes.
            if (!chkVNCServerState.Checked || !chkVNCOperatorState.Checked)
            {
                return true;
            }

            var password = this.txtOperatorNewPassword.Text;

            // More than 8 characters is rejected.
            if (password.Length > 8)
            {
                this.txtOperatorNewPassword.Focus();
                this.txtOperatorNewPassword.ShowBalloon(resources.GetString("PasswordMaxLengthLimit"));
                return false;
            }

            // Empty text matches the pattern, so an empty password gets past this check and is
            // caught by the strength check.
            if (!Regex.IsMatch(password, PASSWORD_REGEX_PATTERN))
            {
                this.txtOperatorNewPassword.Focus();
                this.txtOperatorNewPassword.ShowBalloon(resources.GetString("PasswordInvalidCharacters"));
                return false;
            }

            // An empty password is reported through the inline red label rather than a balloon.
            if (this.CalculatePasswordStrength(password) == ProjectPasswordStrength.None)
            {
                this.lblOperatorError.Text = UtahApplication.CachedResourceManager(typeof(TransferResources)).GetString("PasswordIsEmptyError");
                this.lblOperatorError.Visible = true;
                this.txtOperatorNewPassword.Focus();
                return false;
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Validate the monitor password
        /// </summary>
        /// <returns>true if the monitor password is valid</returns>
        private bool IsValidMonitorPassword()
        {
            #region  验证Monitor密码
            // Same three checks as for the operator password, applied to the monitor box.
            if (!chkVNCServerState.Checked || !chkVNCMonitorState.Checked)
            {
                return true;
            }
            var password = this.txtMonitorNewPassword.Text;

            if (password.Length > 8)
            {
                this.txtMonitorNewPassword.Focus();
                this.txtMonitorNewPassword.ShowBalloon(resources.GetString("PasswordMaxLengthLimit"));
                return false;
            }

            if (!Regex.IsMatch(password, PASSWORD_REGEX_PATTERN))
            {
                this.txtMonitorNewPassword.Focus();
                this.txtMonitorNewPassword.ShowBalloon(resources.GetString("PasswordInvalidCharacters"));
                return false;
            }

            if (this.CalculatePasswordStrength(password) == ProjectPasswordStrength.None)
            {
                this.lblMonitorError.Text = UtahApplication.CachedResourceManager(typeof(TransferResources)).GetString("PasswordIsEmptyError");
                this.lblMonitorError.Visible = true;
                this.txtMonitorNewPassword.Focus();
                return false;
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Apply VNC server setting
        /// </summary>
        private async Task ApplyVNCSeverSettingAsync()
        {
            await PerformIoTRequestAsync(async () =>
            {
                // Only vncEnable is sent when the server is disabled; the other keys are added
                // only for enabled options.
                Dictionary<string, dynamic> vncSetting = new Dictionary<string, dynamic>();
                vncSetting["vncEnable"] = chkVNCServerState.Checked;

                if (chkVNCServerState.Checked)
                {
                    // Convert.ToInt32 relies on ServerPortValidating having already accepted the
                    // text.
                    vncSetting["vncPort"] = Convert.ToInt32(txtServerPort.Text);
                    vncSetting["tlsEnable"] = chkTLSAuthState.Checked;
                    vncSetting["operatorEnable"] = chkVNCOperatorState.Checked;

                    if (chkVNCOperatorState.Checked)
                    {
                        // Passwords are included only for enabled roles, so a disabled role's box
                        // content is never sent.
                        vncSetting["operatorPassword"] = txtOperatorNewPassword.Text;
                    }

                    vncSetting["monitorEnable"] = chkVNCMonitorState.Checked;

                    if (chkVNCMonitorState.Checked)
                    {
                        vncSetting["monitorPassword"] = txtMonitorNewPassword.Text;
                    }
                }

                bool isSucceed;
                try
                {
                    // Success means a result of Ok; any exception counts as failure.
                    isSucceed = (await transferService2.SetVNCServerSettingAsync(CommunicationSettings,
                        CurrentDeviceOnlineAccess.IPAddress.ToString(), vncSetting) == TransferResults.Ok);
                }
                catch (Exception)
                {
                    isSucceed = false;
                }

                MultiLanguageString message = new MultiLanguageString(isSucceed ? "SetVNCServerSettingSuccessText" : "SetVNCServerSettingFailText",
                    typeof(VNCServerSettingControl));

                if (!isSucceed)
                {
                    // As for a failed read, the device is marked offline and a non-blank service
                    // error replaces the generic message.
                    if (CurrentDeviceOnlineAccess != null)
                    {
                        CurrentDeviceOnlineAccess.Online = false;
                    }

                    if (!string.IsNullOrWhiteSpace(transferService.GetLastErrorMessage()?.ToString()))
                    {
                        message = transferService.GetLastErrorMessage();
                    }
                }
                else
                {
                    // On success both password boxes are cleared, which also resets their strength
                    // bars through TextChanged.
                    this.txtMonitorNewPassword.Text = this.txtOperatorNewPassword.Text = string.Empty;
                }

                this.OutputMessage(message, isSucceed ? MessageLevels.Info : MessageLevels.Error);
            });
        }

        /// <summary>
        /// Run a request to the device while showing the progress
        /// </summary>
        private async Task PerformIoTRequestAsync(Func<Task> taskFactory)
        {
            // Without an IUIErrorService the request is skipped with no message.
            bool bIsUIErrorServiceAvailable = Context.GetService(typeof(IUIErrorService)) is IUIErrorService;

            if (bIsUIErrorServiceAvailable)
            {
                // DoVerifySettings re-checks the address and stores the current settings string
                // again; on failure it logs an error and the request does not run.
                if (DoVerifySettings(CommunicationSettings))
                {
                    ResourceManager resManager = new ResourceManager(typeof(ProTransResources));
                    string title = resManager.GetString("VNCServer");
                    string message = resManager.GetString("RetrieveInformation");

                    // The progress title and text are the same for reads and writes.
                    this.InitializeProgress(title, -1, false);
                    this.UpdateProgress(message, 1);
                    // The form stays disabled until the finally block re-enables it.
                    this.EnableContainerForm(false);

                    // Fetched again so that the subscription and the request go to the service
                    // currently registered for the device type.
                    transferService2 = Context.GetTransferService(DeviceTypeInfo.DeviceType) as ITransferService2;

                    try
                    {
                        // Events are connected only while the request runs.
                        this.ConnectEvents();
                        await taskFactory();
                    }
                    catch (Exception)
                    {
                        
                    }
                    finally
                    {
                        // Runs even if the task throws. Exceptions from the task stop at the catch
                        // above, so callers see only what the task itself logged.
                        this.DisconnectEvents();
                        this.EnableContainerForm(true);
                        this.CloseProgress();
                    }
                }
            }
        }

        /// <summary>
        /// Connect events
        /// </summary>
        protected void ConnectEvents()
        {
            // Guards against a second subscription, which would deliver each status and message
            // twice.
            if (!bEventsConnected)
            {
                transferService2.TransferServiceStatus += this.TransferStatus;
                transferService2.TransferServiceMessage += this.TransferMessage;
                transferService2.TransferServiceFinished += this.TransferFinished;
                transferService2.TransferServiceMessageBox += this.TransferMessageBox;
                transferService2.TransferServiceInput += this.TransferInput;
                transferService2.TransferServiceEnableCancel += this.TransferEnableCancel;
                transferService2.TransferServiceSetText += this.TransferSetText;
                bEventsConnected = true;
            }
        }

        /// <summary>
        /// Disconnect events
        /// </summary>
        protected void DisconnectEvents()
        {
            // Unsubscribes from the instance currently held in transferService2;
            // PerformIoTRequestAsync reassigns it only before connecting.
            if (bEventsConnected)
            {
                transferService2.TransferServiceStatus -= this.TransferStatus;
                transferService2.TransferServiceMessage -= this.TransferMessage;
                transferService2.TransferServiceFinished -= this.TransferFinished;
                transferService2.TransferServiceMessageBox -= this.TransferMessageBox;
                transferService2.TransferServiceInput -= this.TransferInput;
                transferService2.TransferServiceEnableCancel -= this.TransferEnableCancel;
                transferService2.TransferServiceSetText -= this.TransferSetText;
                bEventsConnected = false;
            }
        }

        /// <summary>
        /// Get transfer setting interface
        /// </summary>
        protected override ITransferComSetttings GetChildSettings()
        {
            // The control itself supplies the ITransferComSetttings values to the base class.
            return this;
        }

        /// <summary>
        /// Transfer message
        /// </summary>
        protected override void TransferMessage(MessageSeverity sev, string message)
        {
            // Null or empty messages are dropped.
            if (message == null || message.Length == 0)
            {
                return;
            }

            // Warning and Error map to their own levels; every other severity is logged as Info.
            MessageLevels level = sev == MessageSeverity.Warning ? MessageLevels.Warning :
                (sev == MessageSeverity.Error ? MessageLevels.Error : MessageLevels.Info);

            // The string goes through the resource-ID overload below, which wraps it as a
            // MultiLanguageString of this control's resources.
            OutputMessage(message, level);
        }

        /// <summary>
        /// OutputMessage
        /// </summary>
        protected override void OutputMessage(string resID, MessageLevels messageLevel)
        {
            OutputMessage(new MultiLanguageString(resID, typeof(VNCServerSettingControl)), messageLevel);
        }

        /// <summary>
        /// OutputMessage
        /// </summary>
        protected override void OutputMessage(MultiLanguageString message, MessageLevels level)
        {
            // Logged on the transfer channel with 9, the same value as CurrentCategory, and also
            // appended to the info block.
            ErrorService.AddMessage(this, OutputChannels.Transfer, 9, level, message, null, null, null, null, null);
            // Each entry is a timestamp, four spaces, the message text and a newline, added to the
            // end of the running log.
            this.onlineSettingInfoBlock.InformationText.Text += $"{DateTime.Now}    {message.ToString()}{Environment.NewLine}";

            // Moving the caret to the end and scrolling keeps the newest entry visible.
            this.onlineSettingInfoBlock.InformationText.SelectionStart = this.onlineSettingInfoBlock.InformationText.Text.Length;
            this.onlineSettingInfoBlock.InformationText.ScrollToCaret();
        }

        /// <summary>
        /// GetProgressTitle
        /// </summary>
        protected override string GetProgressTitle(string resID)
        {
            // Both the title and the text come from TransferResources by resource ID; a missing
            // key gives null.
            return this.transferResources.GetString(resID);
        }

        /// <summary>
        /// GetProgressText
        /// </summary>
        protected override string GetProgressText(string resID)
        {
            return this.transferResources.GetString(resID);
        }
        #endregion
    }
}
