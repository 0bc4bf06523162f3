/*
 * A user control that shows a wireless module's device identity as read-only text and lets the
 * user edit its IP, DNS and local Ethernet transmission options. The Settings property moves data
 * both ways: reading builds a WirelessModuleSetting from the current control values, and writing
 * fills the controls and recomputes which fields are enabled. Apply runs ValidateForm and only
 * then calls the host's SetSettingAction, while Sync calls GetSettingAction. The setsettings flag
 * is shared by SetSettings and the CheckedChanged handlers, so loading values does not reset the
 * text that is being loaded.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using System;
using System.ComponentModel;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{

    public partial class WanModuleSettingControl : Common.UI.Controls.UserControl
    {
        /// <summary>
        /// Called from btnSync_Click when set; if it is null, Sync does nothing.
        /// </summary>
        public Func<Task> GetSettingAction { get; set; }
        /// <summary>
        /// Called from btnApply_Click, and only after ValidateForm returns true.
        /// </summary>
        public Func<Task> SetSettingAction { get; set; }
        /// <summary>
        /// Each read builds a new object from the controls. When local Ethernet transmission is on,
        /// the IP fields hold defaultAddress rather than the values last loaded.
        /// </summary>
        public WirelessModuleSetting Settings { get => GetSettings(); set => SetSettings(value); }

        /// <summary>
        /// Copied from the loaded settings and never sent back by GetSettings. When it is true,
        /// Apply with local Ethernet checked fails validation.
        /// </summary>
        bool vpnState;

        /// <summary>
        /// Created on the first VPN validation failure and disposed together with this control.
        /// </summary>
        ToolTip vpnToolTip;

        /// <summary>
        /// Text written into the address boxes whenever they are reset.
        /// </summary>
        string defaultAddress = "";
        public WanModuleSettingControl()
        {
            // InitializeComponent has to run first because InitializeControls assigns to the text
            // boxes it creates.
            this.InitializeComponent();
            this.InitializeControls();
        }

        /// <summary>
        /// Does nothing if the context is null or provides no IHmiHelp. Otherwise it registers
        /// twelve controls, each with its own help key and a tooltip string from ProTransResources.
        /// </summary>
        public void RegisterHelp(IContext context)
        {
            if (context != null)
            {
                var helpService = context.GetService(typeof(IHmiHelp)) as IHmiHelp;
                if (helpService != null)
                {
                    helpService.RegisterHelp(this.btnApply, "TRANSFER_PROSAVE_WANMODULESETTINGCONTROL_APPLY", new MultiLanguageString("btnApply.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(this.btnSync, "TRANSFER_PROSAVE_WANMODULESETTINGCONTROL_SYNC", new MultiLanguageString("btnSync.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(this.txtSerialNumber, "TRANSFER_PROSAVE_WANMODULESETTINGCONTROL_SERIALNUMBER", new MultiLanguageString("txtSerialNumber.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(this.txtPinCode, "TRANSFER_PROSAVE_WANMODULESETTINGCONTROL_PINCODE", new MultiLanguageString("txtPinCode.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(this.txtMac, "TRANSFER_PROSAVE_WANMODULESETTINGCONTROL_MAC", new MultiLanguageString("txtMac.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(this.txtIpAddress, "TRANSFER_PROSAVE_WANMODULESETTINGCONTROL_IPADDRESS", new MultiLanguageString("txtIpAddress.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(this.txtSubNetMask, "TRANSFER_PROSAVE_WANMODULESETTINGCONTROL_SUBMASK", new MultiLanguageString("txtSubNetMask.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(this.txtGateway, "TRANSFER_PROSAVE_WANMODULESETTINGCONTROL_GATEWAY", new MultiLanguageString("txtGateway.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(this.ckDNS, "TRANSFER_PROSAVE_WANMODULESETTINGCONTROL_DNSENABLE", new MultiLanguageString("ckDNS.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(this.txtDnsServer, "TRANSFER_PROSAVE_WANMODULESETTINGCONTROL_DNSSERVER", new MultiLanguageString("txtDnsServer.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(this.ckLocalEth, "TRANSFER_PROSAVE_WANMODULESETTINGCONTROL_LOCALETH", new MultiLanguageString("ckLocalEth.ToolTipText", typeof(ProTransResources)));
                    helpService.RegisterHelp(this.ckDHCP, "TRANSFER_PROSAVE_WANMODULESETTINGCONTROL_DHCPSTATE", new MultiLanguageString("ckDHCP.ToolTipText", typeof(ProTransResources)));
                }
            }
        }

        /// <summary>
        /// Unregisters the same twelve controls as RegisterHelp, so the two lists must be changed
        /// together.
        /// </summary>
        public void UnRegisterHelp(IContext context)
        {
            if (context == null)
                return;
            var helpService = context.GetService(typeof(IHmiHelp)) as IHmiHelp;
            if (helpService != null)
            {
                helpService.UnregisterHelp(this.btnApply);
                helpService.UnregisterHelp(this.btnSync);
                helpService.UnregisterHelp(this.txtSerialNumber);
                helpService.UnregisterHelp(this.txtPinCode);
                helpService.UnregisterHelp(this.txtMac);
                helpService.UnregisterHelp(this.txtIpAddress);
                helpService.UnregisterHelp(this.txtSubNetMask);
                helpService.UnregisterHelp(this.txtGateway);
                helpService.UnregisterHelp(this.ckDNS);
                helpService.UnregisterHelp(this.txtDnsServer);
                helpService.UnregisterHelp(this.ckLocalEth);
                helpService.UnregisterHelp(this.ckDHCP);
            }
        }


        private void InitializeControls()
        {
            // One constraints array is shared by all four address boxes.
            var constraints = GetInputConstraints();

            txtIpAddress.UserInputConstraints = constraints;
            txtGateway.UserInputConstraints = constraints;
            txtSubNetMask.UserInputConstraints = constraints;
            txtDnsServer.UserInputConstraints = constraints;
        }

        /// <summary>
        /// The module name is fixed, and VpnState is not part of the result.
        /// </summary>
        private WirelessModuleSetting GetSettings() {
            return new WirelessModuleSetting() {
                WirelessModuleName = "WAN",
                WanSerial = this.txtSerialNumber.Text,
                WanPincode = this.txtPinCode.Text,
                WanMacAddr = this.txtMac.Text,
                WanDHCPEnable = this.ckDHCP.Checked,
                WanIPAddress = this.txtIpAddress.Text,
                WanIPMask = this.txtSubNetMask.Text,
                WanIPGateway = this.txtGateway.Text,
                WanDnsEnable = this.ckDNS.Checked,
                WanDns = this.txtDnsServer.Text,
                WanTransmission = this.ckLocalEth.Checked
            };
        }

        /// <summary>
        /// True only while SetSettings runs. The CheckedChanged handlers check it so that
        /// programmatic Checked changes do not reset text that was just loaded.
        /// </summary>
        bool setsettings = false;

        private void SetSettings(WirelessModuleSetting settings)
        {
            // Set before any Checked assignment, because each one can fire a CheckedChanged
            // handler at once.
            setsettings = true;
            vpnState = settings.VpnState; 
            this.ckLocalEth.Checked = settings.WanTransmission;
            this.txtSerialNumber.Text = settings.WanSerial;
            this.txtPinCode.Text = settings.WanPincode;
            this.txtMac.Text = settings.WanMacAddr;
            this.ckDNS.Checked = settings.WanDnsEnable;
            this.txtDnsServer.Text = settings.WanDns;

            // With local Ethernet transmission on, DHCP is forced off and locked, and the incoming
            // IP, mask and gateway values are replaced by defaultAddress.
            if (settings.WanTransmission)
            {
                this.ckDHCP.Checked = false;
                this.ckDHCP.Enabled = false;

                this.txtIpAddress.Text = defaultAddress;
                this.txtSubNetMask.Text = defaultAddress;
                this.txtGateway.Text = defaultAddress;
                this.txtIpAddress.Enabled = false;
                this.txtSubNetMask.Enabled = false;
                this.txtGateway.Enabled = false;
            }
            else
            {
                this.ckDHCP.Checked = settings.WanDHCPEnable;
                this.ckDHCP.Enabled = true;

                this.txtIpAddress.Text = settings.WanIPAddress;
                this.txtSubNetMask.Text = settings.WanIPMask;
                this.txtGateway.Text = settings.WanIPGateway;
                this.txtIpAddress.Enabled = true;
                this.txtSubNetMask.Enabled = true;
                this.txtGateway.Enabled = true;
            }

            // Recomputes the enable states from the final checkbox values. For example, with
            // WanTransmission false and WanDHCPEnable true, the boxes enabled just above are
            // disabled again here because DHCP is checked.
            ChangeControlsState();
            setsettings = false;
        }



        private async void btnApply_Click(object sender, EventArgs e)
        {
            if (ValidateForm())
            {                
                SetSettingAction?.Invoke();
            }
            await Task.CompletedTask;
        }


        /// <summary>
        /// Each group is checked only when it applies. The IP, mask and gateway chain uses
        /// &amp;&amp; and stops at the first bad field, so only one balloon appears there. The bool
        /// &amp;= operator does not short-circuit, so the DNS and VPN checks still run after an
        /// earlier failure.
        /// </summary>
        private bool ValidateForm()
        {
            var validated = true;

           // Checking Enabled skips the static fields when local Ethernet has locked DHCP in the
           // unchecked state.
           if(!this.ckDHCP.Checked && this.ckDHCP.Enabled)
            {
                validated &= ValidateIpAddress() && ValidateSubnetMask() && ValidateGateway();
            }
            if (this.ckDNS.Checked && this.ckDNS.Enabled)
            {
                validated &= ValidateDnsServerAddress();
            }
            if (this.ckLocalEth.Checked)
            {
                validated &= ValidateVpnState();
            }

            return validated;
        }

        /// <summary>
        /// On failure it shows the message beside the local Ethernet checkbox for 5000 ms and moves
        /// focus to that checkbox.
        /// </summary>
        private bool ValidateVpnState() {
            if (vpnState) {

                if (vpnToolTip == null)
                {
                    vpnToolTip = new ToolTip();
                    this.Disposed += (s, a) => vpnToolTip.Dispose();
                }
                vpnToolTip.Show(resources.GetString("CannotEnableLocalEthernetTransmission"), this.ckLocalEth, 5000);
                this.ckLocalEth.Focus();

                return false;
            }
            return true;
        }

        /// <summary>
        /// Rejects empty text first, then rejects text that fails either format check. Each failure
        /// shows its own resource message.
        /// </summary>
        private bool ValidateIpAddressField(
            Common.UI.Controls.TextBox textBox,
            string emptyMessageKey,
            string invalidMessageKey)
        {
            var value = textBox.Text;

            if (string.IsNullOrEmpty(value))
            {
                ShowBalloon(textBox, resources.GetString(emptyMessageKey));
                return false;
            }

            if (!NetworkConfigurationValidator.IsValidIPv4Address(value) || !IPAddress.TryParse(value, out _))
            {
                ShowBalloon(textBox, resources.GetString(invalidMessageKey));
                return false;
            }

            return true;
        }

        private bool ValidateDnsServerAddress()
        {
            return ValidateIpAddressField(txtDnsServer, "DNSNoEmpty", "DNSInvalidFormat");
        }

        private bool ValidateGateway()
        {
            return ValidateIpAddressField(txtGateway, "GatewayNoEmpty", "GatewayInvalidFormat");
        }

        private bool ValidateSubnetMask()
        {
            return ValidateIpAddressField(txtSubNetMask, "SubnetMaskNoEmpty", "SubnetMaskInvalidFormat");
        }

        private bool ValidateIpAddress()
        {
            return ValidateIpAddressField(txtIpAddress, "IPAddressNoEmpty", "IPAddressInvalidFormat");
        }

        /// <summary>
        /// A disabled box gets neither focus nor a balloon, but the calling validator still returns
        /// false.
        /// </summary>
        private void ShowBalloon(Common.UI.Controls.TextBox control, string error)
        {
            if (control.Enabled)
            {
                control.Focus();
                control.ShowBalloon(error);
            }
        }

        private async void btnSync_Click(object sender, EventArgs e)
        {
            GetSettingAction?.Invoke();
            await Task.CompletedTask;
        }

        private void ckDHCP_CheckedChanged(object sender, EventArgs e)
        {
            ChangeIpConfigureControls();
        }

        private void ckDNS_CheckedChanged(object sender, EventArgs e)
        {
            this.txtDnsServer.Enabled = this.ckDNS.Checked;
            // While settings are loading, the loaded DNS text is kept even when DNS is unchecked.
            if (!setsettings && !this.ckDNS.Checked)
                this.txtDnsServer.Text = defaultAddress;
        }
        private void CkLocalEthernetTransmission_CheckedChanged(object sender, EventArgs e)
        {
            ChangeIpConfigureControls();
            // Replaces the checkbox's resource text with an on/off label.
            this.ckLocalEth.Text = this.ckLocalEth.Checked ? "ON" : "OFF";
 
        }

        /// <summary>
        /// Applies the same enable rules as ChangeIpConfigureControls, but never resets any text,
        /// and it also updates the DNS box and the local Ethernet label.
        /// </summary>
        private void ChangeControlsState()
        {      
            var enabled = !this.ckDHCP.Checked && !this.ckLocalEth.Checked;
                this.txtIpAddress.Enabled = enabled;
                this.txtSubNetMask.Enabled = enabled;
                this.txtGateway.Enabled = enabled;

                this.ckDHCP.Enabled = !this.ckLocalEth.Checked;
  
           
            this.txtDnsServer.Enabled = this.ckDNS.Checked;
            this.ckLocalEth.Text = this.ckLocalEth.Checked ? "ON" : "OFF";
        }

        private void ChangeIpConfigureControls()
        {
            // The static fields are editable only when both DHCP and local Ethernet are off. For
            // example, checking DHCP makes enabled false.
            var enabled = !this.ckDHCP.Checked && !this.ckLocalEth.Checked;
            this.txtIpAddress.Enabled = enabled;
            this.txtSubNetMask.Enabled = enabled;
            this.txtGateway.Enabled = enabled;

            this.ckDHCP.Enabled = !this.ckLocalEth.Checked;

            // When a user change disables the fields, their text is reset, so a later GetSettings
            // returns defaultAddress for them.
            if (!setsettings && !this.txtIpAddress.Enabled) { 
            this.txtIpAddress.Text = defaultAddress;
            this.txtSubNetMask.Text = defaultAddress;
            this.txtGateway.Text = defaultAddress;
            }
        }

        /// <summary>
        /// The result only drives the balloon. e.Cancel is left unset, so focus can still leave the
        /// field.
        /// </summary>
        private void TxtIpAddress_Validating(object sender, CancelEventArgs e)
        {
            ValidateIpAddress();
        }

        private void TxtSubNetMask_Validating(object sender, CancelEventArgs e)
        {
            ValidateSubnetMask();
        }

        private void TxtGateway_Validating(object sender, CancelEventArgs e)
        {
            ValidateGateway();
        }

        private void TxtDnsServer_Validating(object sender, CancelEventArgs e)
        {
            ValidateDnsServerAddress();
        }
    
        /// <summary>
        /// The pattern allows only digits and dots in any number, including empty text, so the
        /// format checks in ValidateIpAddressField are still needed.
        /// </summary>
        private static IUserInputConstraints[] GetInputConstraints()
        {
            return new IUserInputConstraints[]
            {
                new RegularExpressionBasedInputConstraints("^[\\d\\.]*$", null, 15)
            };
        }
    }
}
