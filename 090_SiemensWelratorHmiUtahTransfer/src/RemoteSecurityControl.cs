/*
 * Hosts a transfer panel that reads and writes two remote settings on an HMI device: whether
 * network discovery is on and whether a remote password is set. When NotifyActionChanged receives
 * this control's action number, it resets the inputs and checks the device, then reads the
 * discovery state and the password state into the two checkboxes. Each apply button validates its
 * input and checks the device address with DoVerifySettings, then calls the transfer service with
 * a progress dialog open and the container form disabled. Results go through OutputMessage, which
 * drops an immediate repeat of the last message. A painted label shows password strength, and both
 * its scoring and its allowed characters depend on the device generation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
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
using Button = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button;
using CheckBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox;
using GroupBox = System.Windows.Forms.GroupBox;
using Label = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    public class RemoteSecurityControl : TransferServiceControl, ITransferComSetttings
    {
        private IContainer components = null;
        private GroupPanel remoteSecurityGroupBox;
        private GroupBox groupBox2;
        private GroupBox remotePasswordGroupBox;
        private HmiPasswordTextBox txtConfirmPassword;
        private Label label1;
        private CheckBox chkPasswordState;
        private HmiPasswordTextBox txtNewPassword;
        private Label label2;
        private Label label3;
        private Button btnApplyRemotePassword;
        private CheckBox chkDiscoveryState;
        private OnlineSettingInfoBlock onlineSettingInfoBlock;
        private Button btnApplyNetworkSetting;
        private Label lblPasswordStrength;
        private Label lblError;
        private Label lblPasswordStrengthText;
        private Label remoteAccessWarninglabel;

        /// <summary>
        /// Looked up from the context once, on the first ShowActionControl call, and kept for the
        /// life of the control.
        /// </summary>
        private ITransferOnlineAccessService transferOnlineAccessService;
        private readonly ResourceManager resources;

        /// <summary>
        /// Text of the last message written by OutputMessage; an identical next message is dropped.
        /// It is cleared at the start of each apply and each action change so a repeated result is
        /// shown again.
        /// </summary>
        string previousMsg = string.Empty;

        /// <summary>
        /// The meter brushes are created once in the constructor, shared by every paint of the
        /// strength label, and disposed in Dispose.
        /// </summary>
        private readonly SolidBrush grayBrush;
        private readonly SolidBrush redBrush;
        private readonly SolidBrush orangeBrush;
        private readonly SolidBrush greenBrush;
        private readonly SolidBrush superGreenBrush;

        /// <summary>
        /// Builds the control tree and applies localized layout from the resource file. It also
        /// wires the events this class handles: both apply buttons, the password checkbox, KeyUp on
        /// the new-password box, Leave on the confirm box and Paint on the strength label. The
        /// local resources variable hides the field of the same name only inside this method.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteSecurityControl));
            this.remoteSecurityGroupBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnApplyNetworkSetting = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.chkDiscoveryState = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox();
            this.onlineSettingInfoBlock = new Siemens.Welrator.Hmi.Utah.Transfer.OnlineSettingInfoBlock();
            this.remotePasswordGroupBox = new System.Windows.Forms.GroupBox();
            this.lblPasswordStrengthText = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.lblError = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.lblPasswordStrength = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.btnApplyRemotePassword = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.txtNewPassword = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.HmiPasswordTextBox();
            this.txtConfirmPassword = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.HmiPasswordTextBox();
            this.label3 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.label2 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.label1 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.chkPasswordState = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox();
            this.remoteAccessWarninglabel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.remoteSecurityGroupBox.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.remotePasswordGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // remoteSecurityGroupBox
            // 
            resources.ApplyResources(this.remoteSecurityGroupBox, "remoteSecurityGroupBox");
            this.remoteSecurityGroupBox.AutoHeight = false;
            this.remoteSecurityGroupBox.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.remoteSecurityGroupBox.Controls.Add(this.groupBox2);
            this.remoteSecurityGroupBox.Controls.Add(this.onlineSettingInfoBlock);
            this.remoteSecurityGroupBox.Controls.Add(this.remotePasswordGroupBox);
            this.remoteSecurityGroupBox.DrawStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Style.Office2007;
            this.remoteSecurityGroupBox.Name = "remoteSecurityGroupBox";
            this.remoteSecurityGroupBox.TitleAlignment = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Alignment.Left;
            this.remoteSecurityGroupBox.TitleVisible = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.btnApplyNetworkSetting);
            this.groupBox2.Controls.Add(this.chkDiscoveryState);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // btnApplyNetworkSetting
            // 
            resources.ApplyResources(this.btnApplyNetworkSetting, "btnApplyNetworkSetting");
            this.btnApplyNetworkSetting.IsSelectable = true;
            this.btnApplyNetworkSetting.Name = "btnApplyNetworkSetting";
            this.btnApplyNetworkSetting.UseVisualStyleBackColor = true;
            this.btnApplyNetworkSetting.Click += new System.EventHandler(this.btnApplyNetworkSetting_Click);
            // 
            // chkDiscoveryState
            // 
            resources.ApplyResources(this.chkDiscoveryState, "chkDiscoveryState");
            this.chkDiscoveryState.Name = "chkDiscoveryState";
            this.chkDiscoveryState.UseVisualStyleBackColor = true;
            // 
            // onlineSettingInfoBlock
            // 
            resources.ApplyResources(this.onlineSettingInfoBlock, "onlineSettingInfoBlock");
            this.onlineSettingInfoBlock.Name = "onlineSettingInfoBlock";
            // 
            // remotePasswordGroupBox
            // 
            resources.ApplyResources(this.remotePasswordGroupBox, "remotePasswordGroupBox");
            this.remotePasswordGroupBox.Controls.Add(this.remoteAccessWarninglabel);
            this.remotePasswordGroupBox.Controls.Add(this.lblPasswordStrengthText);
            this.remotePasswordGroupBox.Controls.Add(this.lblError);
            this.remotePasswordGroupBox.Controls.Add(this.lblPasswordStrength);
            this.remotePasswordGroupBox.Controls.Add(this.btnApplyRemotePassword);
            this.remotePasswordGroupBox.Controls.Add(this.txtNewPassword);
            this.remotePasswordGroupBox.Controls.Add(this.txtConfirmPassword);
            this.remotePasswordGroupBox.Controls.Add(this.label3);
            this.remotePasswordGroupBox.Controls.Add(this.label2);
            this.remotePasswordGroupBox.Controls.Add(this.label1);
            this.remotePasswordGroupBox.Controls.Add(this.chkPasswordState);
            this.remotePasswordGroupBox.Name = "remotePasswordGroupBox";
            this.remotePasswordGroupBox.TabStop = false;
            // 
            // lblPasswordStrengthText
            // 
            resources.ApplyResources(this.lblPasswordStrengthText, "lblPasswordStrengthText");
            this.lblPasswordStrengthText.Image = null;
            this.lblPasswordStrengthText.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblPasswordStrengthText.ImageIndex = 0;
            this.lblPasswordStrengthText.Name = "lblPasswordStrengthText";
            this.lblPasswordStrengthText.TabStop = false;
            this.lblPasswordStrengthText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblError
            // 
            resources.ApplyResources(this.lblError, "lblError");
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Image = null;
            this.lblError.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblError.ImageIndex = 0;
            this.lblError.Name = "lblError";
            this.lblError.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPasswordStrength
            // 
            resources.ApplyResources(this.lblPasswordStrength, "lblPasswordStrength");
            this.lblPasswordStrength.Image = null;
            this.lblPasswordStrength.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblPasswordStrength.ImageIndex = 0;
            this.lblPasswordStrength.Name = "lblPasswordStrength";
            this.lblPasswordStrength.TabStop = false;
            this.lblPasswordStrength.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblPasswordStrength.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintPasswordStength);
            // 
            // btnApplyRemotePassword
            // 
            resources.ApplyResources(this.btnApplyRemotePassword, "btnApplyRemotePassword");
            this.btnApplyRemotePassword.IsSelectable = true;
            this.btnApplyRemotePassword.Name = "btnApplyRemotePassword";
            this.btnApplyRemotePassword.UseVisualStyleBackColor = true;
            this.btnApplyRemotePassword.Click += new System.EventHandler(this.btnApplyRemotePassword_Click);
            // 
            // txtNewPassword
            // 
            this.txtNewPassword.FinishProvider = null;
            resources.ApplyResources(this.txtNewPassword, "txtNewPassword");
            this.txtNewPassword.Name = "txtNewPassword";
            this.txtNewPassword.SolutionProvider = null;
            this.txtNewPassword.UserInputConstraints = null;
            this.txtNewPassword.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtNewPassword_KeyUp);
            // 
            // txtConfirmPassword
            // 
            this.txtConfirmPassword.FinishProvider = null;
            resources.ApplyResources(this.txtConfirmPassword, "txtConfirmPassword");
            this.txtConfirmPassword.Name = "txtConfirmPassword";
            this.txtConfirmPassword.SolutionProvider = null;
            this.txtConfirmPassword.UserInputConstraints = null;
            this.txtConfirmPassword.Leave += new System.EventHandler(this.txtConfirmPassword_Leave);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Image = null;
            this.label3.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label3.ImageIndex = 0;
            this.label3.Name = "label3";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Image = null;
            this.label2.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label2.ImageIndex = 0;
            this.label2.Name = "label2";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Image = null;
            this.label1.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label1.ImageIndex = 0;
            this.label1.Name = "label1";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // chkPasswordState
            // 
            resources.ApplyResources(this.chkPasswordState, "chkPasswordState");
            this.chkPasswordState.Name = "chkPasswordState";
            this.chkPasswordState.UseVisualStyleBackColor = true;
            this.chkPasswordState.CheckedChanged += new System.EventHandler(this.chkPasswordState_CheckedChanged);
            // 
            // remoteAccessWarninglabel
            // 
            resources.ApplyResources(this.remoteAccessWarninglabel, "remoteAccessWarninglabel");
            this.remoteAccessWarninglabel.Image = null;
            this.remoteAccessWarninglabel.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.remoteAccessWarninglabel.ImageIndex = 0;
            this.remoteAccessWarninglabel.Name = "remoteAccessWarninglabel";
            this.remoteAccessWarninglabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // RemoteSecurityControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.remoteSecurityGroupBox);
            this.Name = "RemoteSecurityControl";
            this.remoteSecurityGroupBox.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.remotePasswordGroupBox.ResumeLayout(false);
            this.remotePasswordGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        public RemoteSecurityControl()
        {
            InitializeComponent();
            resources = new ResourceManager(typeof(TransferResources));
            // NotifyActionChanged compares its currentAction against this number, and only that
            // action triggers the device reads.
            this.TransferAction = 11;

            this.grayBrush = new SolidBrush(Color.Gray);
            this.redBrush = new SolidBrush(Color.Red);
            this.orangeBrush = new SolidBrush(Color.Orange);
            this.greenBrush = new SolidBrush(Color.Green);
            this.superGreenBrush = new SolidBrush(Color.LimeGreen);
        }

        protected override void Dispose(bool disposing)
        {
            // Help is unregistered and the meter brushes are released when disposing.
            if (disposing)
            {
                // Unregistering needs Context; if ShowActionControl never ran, Context is null and
                // UnRegisterHelp does nothing.
                UnRegisterHelp();

                grayBrush.Dispose();
                redBrush.Dispose();
                orangeBrush.Dispose();
                greenBrush.Dispose();
                superGreenBrush.Dispose();

                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets or clears the remote password on the device. Validation runs before any device
        /// access, so a rejected password never opens the progress dialog.
        /// </summary>
        private async void btnApplyRemotePassword_Click(object sender, EventArgs e)
        {
            // When the password checkbox is unchecked, both boxes were emptied by its
            // CheckedChanged handler. An empty pair passes validation, so the call below sends an
            // empty string.
            var isValidPassword = IsValidPassword(out var isWeak);
            if (!isValidPassword)
            {
                return;
            }

            // DoVerifySettings already writes the incorrect-address message when it fails, so
            // nothing more is reported here.
            if (DoVerifySettings(CommunicationSettings))
            {
                previousMsg = string.Empty;

                var transferResourceManager = new ResourceManager(typeof(TransferResources));
                var title = transferResourceManager.GetString("RemoteSecurity");
                var resMessage = new ResourceManager(typeof(ProTransResources)).GetString("ApplySettings");

                // The progress dialog and the disabled form are both restored in the finally
                // block. Exceptions from the set call are caught and reported as a failed
                // setting.
                InitializeProgress(title, -1, false);
                UpdateProgress(resMessage, 1);

                EnableContainerForm(false);

                // Get um transfer service bases on HMI type
                transferService = this.Context.GetTransferService(DeviceTypeInfo.DeviceType);
                // The service is fetched again for each click, since DeviceTypeInfo may have
                // changed since ShowActionControl.
                try
                {
                    // Transfer messages are hooked only while the call runs; DisconnectEvents in
                    // finally pairs with this on success, failure and exception alike.
                    ConnectEvents();

                    // Set remote password
                    var result = await transferService.SetRemotePassword(CommunicationSettings, CurrentDeviceOnlineAccess.IPAddress.ToString(), txtConfirmPassword.Text);
                    // The confirm box text is what gets sent, which equals the new-password text
                    // because IsValidPassword compared them.
                    var succeeded = result == TransferResults.Success;
                    if (!succeeded)
                    {
                        // mark the device to be offline in case of any error code, we can avoid the error loop caused by SM.
                        if (CurrentDeviceOnlineAccess is not null)
                        {
                            CurrentDeviceOnlineAccess.Online = false;
                        }
                    }

                    // When remote password is actually set, display the information that the password is weak.
                    if (isWeak)
                    {
                        // isWeak was computed before the call and is true only for a Poor rating,
                        // never for an empty password.
                        ErrorService.AddMessage(this, OutputChannels.WelratorShell, 9, MessageLevels.Warning, new MultiLanguageString("PasswordTooWeakError", typeof(TransferResources)), null, null);
                    }

                    // These are resource keys; OutputMessage(string, ...) resolves them against
                    // TransferResources.
                    var msg = succeeded ? "SettingSuccess.Text" : "SettingFail.Text";
                    var msgLevel = succeeded ? MessageLevels.Information : MessageLevels.Error;

                    OutputMessage(msg, msgLevel);
                }
                catch (Exception)
                {
                    // A thrown exception is reported with the same key as a failed result. Because
                    // previousMsg was cleared above, the message is not suppressed as a repeat.
                    OutputMessage("SettingFail.Text", MessageLevels.Error);
                }
                finally
                {
                    DisconnectEvents();

                    // Events are detached before the form is re-enabled and the progress dialog
                    // closed, so no transfer message arrives after the user regains control.
                    EnableContainerForm(true);
                    CloseProgress();
                }
            }
        }

        /// <summary>
        /// Sends the discovery checkbox state to the device. It follows the same verify, progress,
        /// call and restore sequence as the password apply, but checks no input first.
        /// </summary>
        private async void btnApplyNetworkSetting_Click(object sender, EventArgs e)
        {
            if (DoVerifySettings(CommunicationSettings))
            {
                previousMsg = string.Empty;

                var transferResourceManager = new ResourceManager(typeof(TransferResources));
                var title = transferResourceManager.GetString("RemoteSecurity");
                var resMessage = new ResourceManager(typeof(ProTransResources)).GetString("ApplySettings");

                InitializeProgress(title, -1, false);
                UpdateProgress(resMessage, 1);

                EnableContainerForm(false);

                // Get um transfer service bases on HMI type
                transferService = this.Context.GetTransferService(DeviceTypeInfo.DeviceType);
                try
                {
                    ConnectEvents();

                    // Set network discovery state
                    var result = await transferService.SetNetworkDiscoveryState(CommunicationSettings, CurrentDeviceOnlineAccess.IPAddress.ToString(), chkDiscoveryState.Checked);
                    var succeeded = result == TransferResults.Success;
                    if (!succeeded)
                    {
                        // mark the device to be offline in case of any error code, we can avoid the error loop caused by SM.
                        if (CurrentDeviceOnlineAccess is not null)
                        {
                            CurrentDeviceOnlineAccess.Online = false;
                        }
                    }
                    var msg = succeeded ? "SettingSuccess.Text" : "SettingFail.Text";
                    var msgLevel = succeeded ? MessageLevels.Information : MessageLevels.Error;

                    OutputMessage(msg, msgLevel);
                }
                catch (Exception)
                {
                    OutputMessage("SettingFail.Text", MessageLevels.Error);
                }
                finally
                {
                    DisconnectEvents();

                    EnableContainerForm(true);
                    CloseProgress();
                }
            }
        }

        /// <summary>
        /// Shows the mismatch error only when the confirm box is not empty. Example: new "abc" with
        /// confirm "abd" shows it; an empty confirm or an exact match hides lblError, whatever text
        /// it holds.
        /// </summary>
        private void txtConfirmPassword_Leave(object sender, EventArgs e)
        {
            if (txtConfirmPassword.Text != "" && txtNewPassword.Text != txtConfirmPassword.Text)
            {
                lblError.Text = UtahApplication.CachedResourceManager(typeof(TransferResources)).GetString("PasswordsNotMatchingError");
                ShowMatchTips();
            }
            else
            {
                ShowMatchTips(false);
            }
        }

        /// <summary>
        /// Invalidate forces a repaint, and PaintPasswordStength recomputes the strength from the
        /// current text, so the meter follows every key release.
        /// </summary>
        private void txtNewPassword_KeyUp(object sender, KeyEventArgs e)
        {
            lblPasswordStrength.Invalidate();

        }

        /// <summary>
        /// Runs on every change of the checkbox, including changes made in code when the device
        /// state is read. Each time, both boxes are emptied and their enabled state follows the
        /// checkbox.
        /// </summary>
        private void chkPasswordState_CheckedChanged(object sender, EventArgs e)
        {
            this.txtNewPassword.Text = string.Empty;
            this.txtNewPassword.Enabled = chkPasswordState.Checked;
            this.txtConfirmPassword.Text = string.Empty;
            this.txtConfirmPassword.Enabled = chkPasswordState.Checked;
            // The warning is visible exactly when no remote password is to be set.
            this.remoteAccessWarninglabel.Visible =!chkPasswordState.Checked;
        }

        #region ITransferComSettings

        /// <summary>
        /// Set the device online access.
        /// </summary>
        public IDeviceOnlineAccess CurrentDeviceOnlineAccess { get; set; }

        /// <summary>
        /// Set communication settings.
        /// </summary>
        public string CommunicationSettings { get; set; }

        /// <summary>
        /// DeviceTypeInfo.DeviceType selects the transfer service and, through the generation
        /// property, the strength rules and input constraints.
        /// </summary>
        public IHmiDevice SelectedDevice { get; set; }
        public IDeviceTypeInfo DeviceTypeInfo { get; set; }

        /// <summary>
        /// The transfer action.
        /// </summary>
        public int TransferAction { get; }

        /// <summary>
        /// Do verify the communication settings.
        /// </summary>
        /// <param name="comSettings">The communication settings.</param>
        /// <returns>True or false.</returns>
        public bool DoVerifySettings(string comSettings)
        {
            // The check passes only when the current device has a non-empty IP address that
            // Dns.GetHostAddresses resolves to at least one address. An IP literal resolves to
            // itself without a name lookup.
            bool valid = true;

            try
            {
                // A null CurrentDeviceOnlineAccess throws here, is caught below, and counts as
                // invalid, just like a lookup failure.
                valid = string.IsNullOrEmpty(CurrentDeviceOnlineAccess.IPAddress?.ToString()) ?
                    false : Dns.GetHostAddresses(CurrentDeviceOnlineAccess.IPAddress?.ToString()).Any();
            }
            catch (Exception)
            {
                valid = false;
            }

            if (valid)
            {
                // Callers in this class pass CommunicationSettings itself, so a success stores the
                // same value back.
                CommunicationSettings = comSettings;
            }
            else
            {
                // The error text comes from the DeviceDateTimeSetting resources, not from
                // TransferResources.
                OutputMessage(new MultiLanguageString("incorrectIPAddress.Text", typeof(DeviceDateTimeSetting)), MessageLevels.Error);
            }

            return valid;
        }

        /// <summary>
        /// Show the action control.
        /// </summary>
        /// <param name="context">The context.</param>
        public void ShowActionControl(IHmiDevice selectedDevice, IContext context, IDeviceTypeInfo deviceTypeInfo)
        {
            // Context must be set before RegisterHelp and the generation property are used, so it
            // is assigned first.
            this.Context = context;
            this.SelectedDevice = selectedDevice;
            // The selected device's own type info takes precedence; the passed deviceTypeInfo is
            // used only when no device is selected.
            this.DeviceTypeInfo = SelectedDevice != null ? SelectedDevice.GetDeviceTypeInfo() : deviceTypeInfo;

            RegisterHelp();

            if (null == transferOnlineAccessService)
            {
                transferOnlineAccessService = Context.GetService(typeof(ITransferOnlineAccessService)) as ITransferOnlineAccessService;
            }

            // Stored so that NotifyActionChanged can give the service the parent window before any
            // device call is made.
            transferService = this.Context.GetTransferService(DeviceTypeInfo.DeviceType);
            onlineSettingInfoBlock.InformationAction.Text = resources.GetString("infomationAction.Text");
            onlineSettingInfoBlock.InformationPanel.Title = resources.GetString("infomationPanel.Title");
        }

        /// <summary>
        /// Notify current action changed.
        /// </summary>
        /// <param name="previousAction">The previous action.</param>
        /// <param name="currentAction">The current action.</param>
        public async Task NotifyActionChanged(int previousAction, int currentAction)
        {
            // Resets the repeat filter, the inputs and the event hooks on every action change,
            // even when the new action belongs to another control.
            previousMsg = string.Empty;

            InitControls();
            DisconnectEvents();

            // Only this control's own action number triggers the parent window assignment and the
            // device reads.
            if (currentAction == this.TransferAction)
            {
                if (transferService != null)
                {
                    if (transferService is ITransferStatus)
                    {
                        // The service receives the hosting form only when it implements
                        // ITransferStatus.
                        var currentForm = FindForm();
                        ((ITransferStatus)transferService).CurrentParentWindow = currentForm;
                    }
                }
                // The two reads run one after another, each with its own progress dialog, and only
                // when the base compatibility check passes.
                if (await CheckDeviceCompatibilityAsync())
                {
                    await GetDiscoveryStateFromHMIAsync();
                    await GetPasswordStateFromHMIAsync();
                }
                else
                {
                    // Both boxes are unchecked for an incompatible device. If the password box
                    // changes, its CheckedChanged handler clears and disables the password fields
                    // and shows the warning.
                    this.chkDiscoveryState.Checked = false;
                    this.chkPasswordState.Checked = false;
                }
            }
        }

        #endregion

        #region TransferServiceControl

        /// <summary>
        /// Function to override to handle messages currently coming from the transfer module.
        /// </summary>
        /// <param name="sev">Message severity</param>
        /// <param name="message">Message text</param>
        protected override void TransferMessage(MessageSeverity sev, string message)
        {
            // Blank messages are ignored before the severity is mapped.
            if (string.IsNullOrWhiteSpace(message))
            {
                return;
            }

            MessageLevels msgLevel;
            // Warning and Error keep their level; any other severity is logged as Information.
            switch (sev)
            {
                case MessageSeverity.Warning:
                    msgLevel = MessageLevels.Warning;
                    break;
                case MessageSeverity.Error:
                    msgLevel = MessageLevels.Error;
                    break;
                default:
                    msgLevel = MessageLevels.Information;
                    break;
            }

            // The text is passed to OutputMessage(string, ...), which uses it as a resource
            // identifier of TransferResources.
            OutputMessage(message, msgLevel);
        }

        #endregion

        #region method

        /// <summary>
        /// Check if the device supports this transfer.
        /// </summary>
        /// <param name="deviceOnlineAccess">The device online access.</param>
        /// <returns>The supporting flag.</returns>
        private bool SupportsRemoteSecurity(IDeviceOnlineAccess deviceOnlineAccess)
        {
            // Now we need to look up the Device Type service.
            IDeviceTypeService ds = Context.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;

            // Without the device type service, the feature counts as unsupported.
            if (ds != null)
            {
                foreach (IDeviceTypeInfo di in ds.DeviceTypeInfoList)
                {
                    // The first entry whose official name and firmware version both match the
                    // online device decides the result; later entries are not checked.
                    if (di.OfficialDeviceName == deviceOnlineAccess.DeviceType && di.OfficialVersion == deviceOnlineAccess.FWVersion)
                    {
                        IPropertyAccess px = ds.GetDeviceTypeProxy(di.DeviceType);

                        if (px != null)
                        {
                            // Now can we read the Transfer_ProSaveCaps Property?
                            PropertyResults result;
                            // The capability list is a string property of the device type proxy; a
                            // non-string value or a failed read counts as no support.
                            string caps = px.GetProperty("Transfer_ProSaveCaps", out result) as string;

                            if (caps != null && PropertyResults.Success == result)
                            {
                                // Case-insensitive substring test. Example: caps
                                // "Backup;remotesecurity" returns true, and so would any longer
                                // word containing that text.
                                return caps.IndexOf("RemoteSecurity", StringComparison.InvariantCultureIgnoreCase) >= 0;
                            }
                        }

                        // A matching entry without a proxy or without readable capabilities ends
                        // the search with false.
                        return false;
                    }
                }
            }

            return false;
        }

        protected override void OutputMessage(string resID, MessageLevels messageLevel)
        {
            // Any string routed here is treated as a TransferResources key, including the raw text
            // forwarded by TransferMessage.
            OutputMessage(new MultiLanguageString(resID, typeof(TransferResources)), messageLevel);
        }

        protected override void OutputMessage(MultiLanguageString message, MessageLevels level)
        {
            var messageString = message.ToString();
            // Only an immediate repeat is dropped. Example: "A", "A" writes one line, while "A",
            // "B", "A" writes three.
            if (string.IsNullOrWhiteSpace(messageString) || previousMsg == messageString)
            {
                return;
            }
            previousMsg = messageString;

            //Output com log, will output to diagnosis all together.
            ErrorService.AddMessage(this, OutputChannels.WelratorShell, 9, level, message, null, null);

            //Display info
            onlineSettingInfoBlock.InformationText.Text += string.Format("{0}    {1}{2}", DateTime.Now, message, Environment.NewLine);
            // Moving the caret to the end before ScrollToCaret keeps the newest line in view.
            onlineSettingInfoBlock.InformationText.SelectionStart = onlineSettingInfoBlock.InformationText.Text.Length;
            onlineSettingInfoBlock.InformationText.ScrollToCaret();
        }

        protected override ITransferComSetttings GetChildSettings()
        {
            // The control is its own settings object for the base class.
            return this;
        }

        protected override bool SupportsFeature(IDeviceOnlineAccess deviceOnlineAccess)
        {
            // Feature support comes from the device type's capability list, not from the live
            // device.
            return SupportsRemoteSecurity(deviceOnlineAccess);
        }

        protected override string GetProgressTitle(string resID)
        {
            // Progress title and text keys both resolve against the TransferResources manager
            // created in the constructor.
            return resources.GetString(resID);
        }

        protected override string GetProgressText(string resID)
        {
            return resources.GetString(resID);
        }

        /// <summary>
        /// Get the Discovery State from the HMI.
        /// </summary>
        private async Task GetDiscoveryStateFromHMIAsync()
        {
            // Reads the discovery flag from the device into its checkbox. It is skipped without a
            // progress dialog when the address check fails.
            if (DoVerifySettings(CommunicationSettings))
            {
                bool succeeded = false;

                // This local manager hides the field of the same name but points at the same
                // resource type.
                var resources = new ResourceManager(typeof(TransferResources));
                var title = resources.GetString("RemoteSecurity");
                var resMessage = resources.GetString("RetrieveInformation");

                InitializeProgress(title, -1, true);
                UpdateProgress(resMessage, 1);

                EnableContainerForm(false);

                //get um transfer service bases on HMI type
                transferService = this.Context.GetTransferService(DeviceTypeInfo.DeviceType);
                try
                {
                    ConnectEvents();

                    var result = await transferService.GetNetworkDiscoveryState(CommunicationSettings, CurrentDeviceOnlineAccess.IPAddress.ToString());
                    succeeded = result.result == TransferResults.Success;

                    var setting = result.networkDiscoveryState;
                    if (succeeded)
                    {
                        // The checkbox changes only on success; on failure it keeps its earlier
                        // state.
                        this.chkDiscoveryState.Checked = setting;
                    }
                    else
                    {
                        // mark the device to be offline in case of any error code, we can avoid the error loop caused by SM.
                        if (CurrentDeviceOnlineAccess is not null)
                        {
                            CurrentDeviceOnlineAccess.Online = false;
                        }
                    }
                }
                catch (Exception)
                {
                    // Returning from catch still runs finally; succeeded is still false there, so
                    // an exception is reported as a read failure.
                    return;
                }
                finally
                {
                    DisconnectEvents();

                    EnableContainerForm(true);
                    CloseProgress();

                    // The result message is written in finally, so it appears for success, failure
                    // and exception alike.
                    var msg = succeeded ? "discoveryStateGetSuccess.Text" : "discoveryStateGetFail.Text";
                    var msgLevel = succeeded ? MessageLevels.Information : MessageLevels.Error;

                    OutputMessage(msg, msgLevel);
                }
            }
        }

        /// <summary>
        /// Reads whether a remote password is set and shows it in the password checkbox, with the
        /// same structure and reporting as the discovery read.
        /// </summary>
        private async Task GetPasswordStateFromHMIAsync()
        {
            if (DoVerifySettings(CommunicationSettings))
            {
                bool succeeded = false;

                var resources = new ResourceManager(typeof(TransferResources));
                var title = resources.GetString("RemoteSecurity");
                var resMessage = resources.GetString("RetrieveInformation");

                InitializeProgress(title, -1, true);
                UpdateProgress(resMessage, 1);

                EnableContainerForm(false);

                //get um transfer service bases on HMI type
                transferService = this.Context.GetTransferService(DeviceTypeInfo.DeviceType);
                try
                {
                    ConnectEvents();

                    var result = await transferService.GetRemotePasswordState(CommunicationSettings, CurrentDeviceOnlineAccess.IPAddress.ToString());
                    succeeded = result.result == TransferResults.Success;

                    bool setting = result.passwordStatus;
                    if (succeeded)
                    {
                        // A change to Checked runs chkPasswordState_CheckedChanged, which empties
                        // the password boxes and updates their enabled state and the warning
                        // label.
                        this.chkPasswordState.Checked = setting;
                    }
                    else
                    {
                        // mark the device to be offline in case of any error code, we can avoid the error loop caused by SM.
                        if (CurrentDeviceOnlineAccess is not null)
                        {
                            CurrentDeviceOnlineAccess.Online = false;
                        }
                    }
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                    DisconnectEvents();

                    EnableContainerForm(true);
                    CloseProgress();

                    var msg = succeeded ? "remotePasswordStateGetSuccess.Text" : "remotePasswordStateGetFail.Text";
                    var msgLevel = succeeded ? MessageLevels.Information : MessageLevels.Error;

                    OutputMessage(msg, msgLevel);
                }
            }
        }

        /// <summary>
        /// Register help context id. 
        /// </summary>
        private void RegisterHelp()
        {
            // Registers seven controls with help IDs and tooltip keys. UnRegisterHelp must release
            // the same controls, so the two lists have to stay in step.
            if (this.Context != null)
            {
                IHmiHelp service = this.Context.GetService(typeof(IHmiHelp)) as IHmiHelp;
                if (service != null)
                {
                    service.RegisterHelp(this.chkPasswordState, "TRANSFER_REMOTESECURITY_CHKPASSWORDSTATE", new MultiLanguageString("chkPasswordState.ToolTipText", typeof(TransferResources)));
                    service.RegisterHelp(this.txtNewPassword, "TRANSFER_REMOTESECURITY_TXTNEWPASSWORD", new MultiLanguageString("txtNewPassword.ToolTipText", typeof(TransferResources)));
                    service.RegisterHelp(this.txtConfirmPassword, "TRANSFER_REMOTESECURITY_TXTCONFIRMPASSWORD", new MultiLanguageString("txtConfirmPassword.ToolTipText", typeof(TransferResources)));
                    service.RegisterHelp(this.btnApplyRemotePassword, "TRANSFER_REMOTESECURITY_BTNAPPLYREMOTEPASSWORD", new MultiLanguageString("btnApplyRemotePassword.ToolTipText", typeof(TransferResources)));
                    service.RegisterHelp(this.onlineSettingInfoBlock.InformationText, "TRANSFER_REMOTESECURITY_TXTINFO", new MultiLanguageString("infomationPanel.ToolTipText", typeof(TransferResources)));
                    service.RegisterHelp(this.chkDiscoveryState, "TRANSFER_REMOTESECURITY_CHKDISCOVERYSTATE", new MultiLanguageString("chkDiscoveryState.ToolTipText", typeof(TransferResources)));
                    service.RegisterHelp(this.btnApplyNetworkSetting, "TRANSFER_REMOTESECURITY_BTNAPPLYNETWORKSETTING", new MultiLanguageString("btnApplyNetworkSetting.ToolTipText", typeof(TransferResources)));

                }
            }
        }

        /// <summary>
        /// UnRegister help context id. 
        /// </summary>
        private void UnRegisterHelp()
        {
            // Needs the same Context that RegisterHelp used, and releases the same seven controls.
            if (this.Context != null)
            {
                IHmiHelp service = this.Context.GetService(typeof(IHmiHelp)) as IHmiHelp;
                if (service != null)
                {
                    service.UnregisterHelp(this.chkPasswordState);
                    service.UnregisterHelp(this.txtNewPassword);
                    service.UnregisterHelp(this.txtConfirmPassword);
                    service.UnregisterHelp(this.btnApplyRemotePassword);
                    service.UnregisterHelp(this.onlineSettingInfoBlock.InformationText);
                    service.UnregisterHelp(this.chkDiscoveryState);
                    service.UnregisterHelp(this.btnApplyNetworkSetting);

                }
            }
        }

        /// <summary>
        /// Toggles only the visibility of lblError; its text is set by the callers.
        /// </summary>
        private void ShowMatchTips(bool shown = true)
        {
            lblError.Visible = shown;
        }

        /// <summary>
        /// Draws the strength meter as coloured segments across the label and sets the strength
        /// caption. It runs on every repaint, triggered by each key release in the new-password
        /// box.
        /// </summary>
        private void PaintPasswordStength(object sender, PaintEventArgs e)
        {
            var g = e.Graphics;

            // The strength is recalculated from the text on each paint, so no state is kept
            // between repaints.
            var strength = CalculatePasswordStrength(txtNewPassword.Text);
            var gap = 5;
            if (generation == DeviceGeneration.SecondGeneration)
            {

                // Four equal segments separated by three gaps. Example: width 100 gives segments
                // of 21, and the last one ends at X + 99.
                var width = (e.ClipRectangle.Width - gap * 3) / 4;

                var r1 = new System.Drawing.Rectangle(e.ClipRectangle.X, e.ClipRectangle.Y, width, e.ClipRectangle.Height);
                var r2 = new System.Drawing.Rectangle(e.ClipRectangle.X + gap + width, e.ClipRectangle.Y, width, e.ClipRectangle.Height);
                var r3 = new System.Drawing.Rectangle(e.ClipRectangle.X + 2 * gap + 2 * width, e.ClipRectangle.Y, width, e.ClipRectangle.Height);
                var r4 = new System.Drawing.Rectangle(e.ClipRectangle.X + 3 * gap + 3 * width, e.ClipRectangle.Y, width, e.ClipRectangle.Height);

                // Filled segments grow with strength from None to Excellent: Poor fills one red,
                // Fair two orange, Strong three green and Excellent all four lime green. Any other
                // value draws nothing.
                if (strength == ProjectPasswordStrength.None)
                {
                    g.FillRectangle(grayBrush, r1);
                    g.FillRectangle(grayBrush, r2);
                    g.FillRectangle(grayBrush, r3);
                    g.FillRectangle(grayBrush, r4);
                }
                else if (strength == ProjectPasswordStrength.Poor)
                {
                    g.FillRectangle(redBrush, r1);
                    g.FillRectangle(grayBrush, r2);
                    g.FillRectangle(grayBrush, r3);
                    g.FillRectangle(grayBrush, r4);
                }
                else if (strength == ProjectPasswordStrength.Fair)
                {
                    g.FillRectangle(orangeBrush, r1);
                    g.FillRectangle(orangeBrush, r2);
                    g.FillRectangle(grayBrush, r3);
                    g.FillRectangle(grayBrush, r4);

                }
                else if (strength == ProjectPasswordStrength.Strong)
                {
                    g.FillRectangle(greenBrush, r1);
                    g.FillRectangle(greenBrush, r2);
                    g.FillRectangle(greenBrush, r3);
                    g.FillRectangle(grayBrush, r4);

                }
                else if (strength == ProjectPasswordStrength.Excellent)
                {
                    g.FillRectangle(superGreenBrush, r1);
                    g.FillRectangle(superGreenBrush, r2);
                    g.FillRectangle(superGreenBrush, r3);
                    g.FillRectangle(superGreenBrush, r4);

                }
            }
            else
            {
                // Three equal segments separated by two gaps. Example: width 100 gives (100 - 10)
                // / 3 = 30, with the segments starting at X, X + 35 and X + 70.
                var width = (e.ClipRectangle.Width - gap * 2) / 3;

                var r1 = new System.Drawing.Rectangle(e.ClipRectangle.X, e.ClipRectangle.Y, width, e.ClipRectangle.Height);
                var r2 = new System.Drawing.Rectangle(e.ClipRectangle.X + gap + width, e.ClipRectangle.Y, width, e.ClipRectangle.Height);
                var r3 = new System.Drawing.Rectangle(e.ClipRectangle.X + 2 * gap + 2 * width, e.ClipRectangle.Y, width, e.ClipRectangle.Height);

                // The first-generation calculator never returns Fair, so there is no Fair branch
                // here; Strong uses two orange segments and Excellent three green.
                if (strength == ProjectPasswordStrength.None)
                {
                    g.FillRectangle(grayBrush, r1);
                    g.FillRectangle(grayBrush, r2);
                    g.FillRectangle(grayBrush, r3);
                }
                else if (strength == ProjectPasswordStrength.Poor)
                {
                    g.FillRectangle(redBrush, r1);
                    g.FillRectangle(grayBrush, r2);
                    g.FillRectangle(grayBrush, r3);
                }
                else if (strength == ProjectPasswordStrength.Strong)
                {
                    g.FillRectangle(orangeBrush, r1);
                    g.FillRectangle(orangeBrush, r2);
                    g.FillRectangle(grayBrush, r3);
                }
                else if (strength == ProjectPasswordStrength.Excellent)
                {
                    g.FillRectangle(greenBrush, r1);
                    g.FillRectangle(greenBrush, r2);
                    g.FillRectangle(greenBrush, r3);
                }
            }

            // The caption is looked up by the enum member name in the resources of
            // ProjectPasswordStrength.
            lblPasswordStrengthText.Text = UtahApplication.CachedResourceManager(typeof(ProjectPasswordStrength)).GetString(strength.ToString());
        }

        private ProjectPasswordStrength CalculatePasswordStrength(string password)
        {
            // An empty or null password rates None for both generations, before the generation is
            // checked.
            if (string.IsNullOrEmpty(password))
            {
                return ProjectPasswordStrength.None;
            }

            // Second-generation devices use the class-count rules; everything below is the
            // first-generation score, which can total at most 100.
            if (generation == DeviceGeneration.SecondGeneration)
            {
                return CalculatePasswordStrengthSecond(password);
            }

            int score = 0;

            // number of characters
            if (password.Length <= 4)
            {
                score += 5;
            }
            else if (password.Length > 4 && password.Length <= 7)
            {
                score += 10;
            }
            else if (password.Length >= 8)
            {
                score += 25;
            }

            // uppercase letters 
            int uppercaseCount = Regex.Matches(password, "[A-Z]").Count;
            // lowercase letters
            int lowercaseCount = Regex.Matches(password, "[a-z]").Count;
            // Only ASCII letters are counted. Both cases give 20, a single case gives 10.
            if (uppercaseCount > 0 && lowercaseCount > 0)
            {
                score += 20;
            }
            else if (uppercaseCount > 0 || lowercaseCount > 0)
            {
                score += 10;
            }

            // number of digits
            int numberCount = Regex.Matches(password, "\\d").Count;
            // \d also matches non-ASCII Unicode digits. Three or more digits give 20, one or two
            // give 10.
            if (numberCount >= 3)
            {
                score += 20;
            }
            else if (numberCount >= 1)
            {
                score += 10;
            }

            // Counts non-word characters, '|' and '_' that are not followed by whitespace, with a
            // one-second regex timeout. Two or more give 25, exactly one gives 10.
            int specialSymbolCount = Regex.Matches(password, @"[\W|_](?!\s)", RegexOptions.None, TimeSpan.FromMilliseconds(1000)).Count;
            if (specialSymbolCount > 1)
            {
                score += 25;
            }
            else if (specialSymbolCount == 1)
            {
                score += 10;
            }

            // meeting the criteria for 3 point requirements and above
            if (numberCount > 0)
            {
                if ((uppercaseCount > 0 || lowercaseCount > 0))
                {
                    score += 2;
                }
            }
            if (numberCount > 0 && specialSymbolCount > 0)
            {
                if ((uppercaseCount > 0 || lowercaseCount > 0))
                {
                    score += 3;
                }
            }
            if (numberCount > 0 && specialSymbolCount > 0 && uppercaseCount > 0 && lowercaseCount > 0)
            {
                score += 5;
            }

            // Example: "Abcdef12!" scores 25 + 20 + 10 + 10 + 10 = 75, which is Strong; "abc"
            // scores 5 + 10 = 15, which is Poor.
            if (score < 55)
            {
                return ProjectPasswordStrength.Poor;
            }
            else if (score >= 55 && score < 80)
            {
                return ProjectPasswordStrength.Strong;
            }

            return ProjectPasswordStrength.Excellent;
        }

        /// <summary>
        /// Only non-empty passwords reach this method, because CalculatePasswordStrength returns
        /// None for empty input first.
        /// </summary>
        private ProjectPasswordStrength CalculatePasswordStrengthSecond(string password)
        {
            int score = 0;

            bool hasUppercase = false;
            bool hasLowercase = false;
            bool hasDigit = false;
            bool hasSpecialChar = false;

            foreach (char c in password)
            {
                // Each character counts toward the first class it fits: upper, lower, digit, or
                // else special. Whitespace and any other symbol count as special.
                if (char.IsUpper(c)) hasUppercase = true;
                else if (char.IsLower(c)) hasLowercase = true;
                else if (char.IsDigit(c)) hasDigit = true;
                else hasSpecialChar = true;
            }

            int count = Convert.ToInt32(hasUppercase) + Convert.ToInt32(hasLowercase) + Convert.ToInt32(hasDigit) + Convert.ToInt32(hasSpecialChar);

            // Eight or more characters give 2 points, shorter passwords 1.
            if (password.Length >= 8)
            {
                score += 2;
            }
            else
            {
                score++;
            }

            // Three or four character classes add 2, so the score is always 1, 2, 3 or 4.
            if (count > 2)
            {
                score += 2;
            }

            // With scores of 1 to 4 the modulo changes nothing; the result is the enum member with
            // that numeric value. Example: "Abc12345" is 8 characters in 3 classes, which gives 2
            // + 2 = 4.
            return (ProjectPasswordStrength)(score % 5);
        }

        /// <summary>
        /// Returns false and shows the reason in lblError, putting focus on the box to correct.
        /// isWeakPassword is set on every path, before any check can return.
        /// </summary>
        private bool IsValidPassword(out bool isWeakPassword)
        {
            var password = txtNewPassword.Text;
            var confirmPassword = txtConfirmPassword.Text;

            isWeakPassword = false;

            var strength = CalculatePasswordStrength(password);
            isWeakPassword = strength == ProjectPasswordStrength.Poor;

            // An empty password is rejected only when a password is to be set. With the checkbox
            // unchecked, two empty boxes pass and isWeakPassword stays false.
            if (chkPasswordState.Checked && strength == ProjectPasswordStrength.None)
            {
                lblError.Text = UtahApplication.CachedResourceManager(typeof(TransferResources)).GetString("PasswordIsEmptyError");
                lblError.Visible = true;
                txtNewPassword.Focus();
                this.txtNewPassword.SelectAll();
                return false;
            }

            // InvariantCulture compares linguistically rather than ordinally, and the comparison
            // is case-sensitive.
            if (!password.Equals(confirmPassword, StringComparison.InvariantCulture))
            {
                lblError.Text = UtahApplication.CachedResourceManager(typeof(TransferResources)).GetString("PasswordsNotMatchingError");
                lblError.Visible = true;
                txtConfirmPassword.Focus();
                this.txtConfirmPassword.SelectAll();
                return false;
            }

            return true;
        }

        private void InitControls()
        {
            // Clears the information log, the error text and both password boxes.
            onlineSettingInfoBlock.InformationText.ResetText();

            lblError.ResetText();
            this.txtNewPassword.Clear();
            this.txtConfirmPassword.Clear();

            // The enabled state follows the checkbox as it stands before the device read, which
            // may change it again afterwards.
            txtNewPassword.Enabled = chkPasswordState.Checked;
            txtConfirmPassword.Enabled = chkPasswordState.Checked;

            // Both boxes receive the same constraint array, chosen by device generation.
            txtNewPassword.UserInputConstraints = txtConfirmPassword.UserInputConstraints = GetInputConstraints();
        }

        /// <summary>
        /// Both patterns are anchored and accept an empty string. Second-generation devices also
        /// allow ^, `, {, } and ~ but no whitespace, while the other pattern allows whitespace but
        /// not those five characters.
        /// </summary>
        private IUserInputConstraints[] GetInputConstraints()
        {
            if (generation == DeviceGeneration.SecondGeneration)
            {
                return new IUserInputConstraints[] { new RegularExpressionBasedInputConstraints("^[-+^`{}~.,/*:\\\\\"?_()=!%'\\[\\]<>#$;&|@a-zA-Z0-9]*$", (MultiLanguageStringData)null, 16) };
            }

            return new IUserInputConstraints[] { new RegularExpressionBasedInputConstraints("^[-+.,/*:\\\\\"?_()=\\s!%'\\[\\]<>#$;&|@a-zA-Z0-9]*$", (MultiLanguageStringData)null, 16) };
        }

        /// <summary>
        /// Recomputed on every read from Context and DeviceTypeInfo, so both must be set before
        /// painting, validation or InitControls use it.
        /// </summary>
        DeviceGeneration generation
        {
            get
            {
                return Context.GetGeneration(DeviceTypeInfo.DeviceType);
            }
        }

        #endregion
    }
}
