namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    partial class WanModuleSettingControl
    {
        private System.Windows.Forms.GroupBox gpDeviceInfo;
        private Common.UI.Controls.Label lblMac;
        private Common.UI.Controls.Label lblPinCode;
        private Common.UI.Controls.Label lblSerialNumber;
        private Common.UI.Controls.TextBox txtMac;
        private Common.UI.Controls.TextBox txtPinCode;
        private Common.UI.Controls.TextBox txtSerialNumber;
        private System.Windows.Forms.GroupBox gpNetwork;
        private Common.UI.Controls.TextBox txtSubNetMask;
        private Common.UI.Controls.Label lblMask;
        private Common.UI.Controls.TextBox txtIpAddress;
        private Common.UI.Controls.Label lblIP;
        private Common.UI.Controls.CheckBox ckDHCP;
        private Common.UI.Controls.TextBox txtGateway;
        private Common.UI.Controls.Label lblGateway;
        private Common.UI.Controls.TextBox txtDnsServer;
        private Common.UI.Controls.Label lblServerAddress;
        private Common.UI.Controls.CheckBox ckDNS;
        private System.Windows.Forms.GroupBox gpLocalEth;
        private Common.UI.Controls.CheckBox ckLocalEth;
        private Common.UI.Controls.Label lblLocalEthTrans;
        private Common.UI.Controls.Button btnApply;
        private Common.UI.Controls.Button btnSync;
        private System.ComponentModel.ComponentResourceManager resources;

        private void InitializeComponent()
        {
            this.resources = new System.ComponentModel.ComponentResourceManager(typeof(WanModuleSettingControl));
            this.gpDeviceInfo = new System.Windows.Forms.GroupBox();
            this.txtMac = new Common.UI.Controls.TextBox();
            this.txtPinCode = new Common.UI.Controls.TextBox();
            this.txtSerialNumber = new Common.UI.Controls.TextBox();
            this.lblMac = new Common.UI.Controls.Label();
            this.lblPinCode = new Common.UI.Controls.Label();
            this.lblSerialNumber = new Common.UI.Controls.Label();
            this.gpNetwork = new System.Windows.Forms.GroupBox();
            this.btnSync = new Common.UI.Controls.Button();
            this.txtDnsServer = new Common.UI.Controls.TextBox();
            this.lblServerAddress = new Common.UI.Controls.Label();
            this.ckDNS = new Common.UI.Controls.CheckBox();
            this.txtGateway = new Common.UI.Controls.TextBox();
            this.lblGateway = new Common.UI.Controls.Label();
            this.txtSubNetMask = new Common.UI.Controls.TextBox();
            this.lblMask = new Common.UI.Controls.Label();
            this.txtIpAddress = new Common.UI.Controls.TextBox();
            this.lblIP = new Common.UI.Controls.Label();
            this.ckDHCP = new Common.UI.Controls.CheckBox();
            this.gpLocalEth = new System.Windows.Forms.GroupBox();
            this.lblLocalEthTrans = new Common.UI.Controls.Label();
            this.ckLocalEth = new Common.UI.Controls.CheckBox();
            this.btnApply = new Common.UI.Controls.Button();
            this.gpDeviceInfo.SuspendLayout();
            this.gpNetwork.SuspendLayout();
            this.gpLocalEth.SuspendLayout();
            this.SuspendLayout();
            // 
            // gpDeviceInfo
            // 
            resources.ApplyResources(this.gpDeviceInfo, "gpDeviceInfo");
            this.gpDeviceInfo.Controls.Add(this.txtMac);
            this.gpDeviceInfo.Controls.Add(this.txtPinCode);
            this.gpDeviceInfo.Controls.Add(this.txtSerialNumber);
            this.gpDeviceInfo.Controls.Add(this.lblMac);
            this.gpDeviceInfo.Controls.Add(this.lblPinCode);
            this.gpDeviceInfo.Controls.Add(this.lblSerialNumber);
            this.gpDeviceInfo.Name = "gpDeviceInfo";
            this.gpDeviceInfo.TabStop = false;
            // 
            // txtMac
            // 
            resources.ApplyResources(this.txtMac, "txtMac");
            this.txtMac.Name = "txtMac";
            this.txtMac.Enabled = false;
            // 
            // txtPinCode
            // 
            resources.ApplyResources(this.txtPinCode, "txtPinCode");
            this.txtPinCode.Name = "txtPinCode";
            this.txtPinCode.Enabled = false;
            // 
            // txtSerialNumber
            // 
            resources.ApplyResources(this.txtSerialNumber, "txtSerialNumber");
            this.txtSerialNumber.Name = "txtSerialNumber";
            this.txtSerialNumber.Enabled = false;
            // 
            // lblMac
            // 
            resources.ApplyResources(this.lblMac, "lblMac");
            this.lblMac.Name = "lblMac";
            this.lblMac.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblPinCode
            // 
            resources.ApplyResources(this.lblPinCode, "lblPinCode");
            this.lblPinCode.Name = "lblPinCode";
            this.lblPinCode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblSerialNumber
            // 
            resources.ApplyResources(this.lblSerialNumber, "lblSerialNumber");
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // gpNetwork
            // 
            resources.ApplyResources(this.gpNetwork, "gpNetwork");
            this.gpNetwork.Controls.Add(this.btnSync);
            this.gpNetwork.Controls.Add(this.btnApply);
            this.gpNetwork.Controls.Add(this.txtDnsServer);
            this.gpNetwork.Controls.Add(this.lblServerAddress);
            this.gpNetwork.Controls.Add(this.ckDNS);
            this.gpNetwork.Controls.Add(this.txtGateway);
            this.gpNetwork.Controls.Add(this.lblGateway);
            this.gpNetwork.Controls.Add(this.txtSubNetMask);
            this.gpNetwork.Controls.Add(this.lblMask);
            this.gpNetwork.Controls.Add(this.txtIpAddress);
            this.gpNetwork.Controls.Add(this.lblIP);
            this.gpNetwork.Controls.Add(this.ckDHCP);
            this.gpNetwork.Name = "gpNetwork";
            this.gpNetwork.TabStop = false;
            // 
            // btnSync
            // 
            resources.ApplyResources(this.btnSync, "btnSync");
            this.btnSync.Name = "btnSync";
            this.btnSync.UseVisualStyleBackColor = true;
            this.btnSync.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnSync.Click += new System.EventHandler(this.btnSync_Click);
            // 
            // txtDnsServer
            // 
            resources.ApplyResources(this.txtDnsServer, "txtDNSServer");
            this.txtDnsServer.Name = "txtDNSServer";
            this.txtDnsServer.Validating += new System.ComponentModel.CancelEventHandler(this.TxtDnsServer_Validating);
            // 
            // lblServerAddress
            // 
            resources.ApplyResources(this.lblServerAddress, "lblServerAddress");
            this.lblServerAddress.Name = "lblServerAddress";
            this.lblServerAddress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ckDNS
            // 
            resources.ApplyResources(this.ckDNS, "ckDNS");
            this.ckDNS.Name = "ckDNS";
            this.ckDNS.UseVisualStyleBackColor = true;
            this.ckDNS.CheckedChanged += new System.EventHandler(this.ckDNS_CheckedChanged);
            // 
            // txtGateway
            // 
            resources.ApplyResources(this.txtGateway, "txtGateway");
            this.txtGateway.Name = "txtGateway";
            this.txtGateway.Validating += new System.ComponentModel.CancelEventHandler(this.TxtGateway_Validating);
            // 
            // lblGateway
            // 
            resources.ApplyResources(this.lblGateway, "lblGateway");
            this.lblGateway.Name = "lblGateway";
            this.lblGateway.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtSubNetMask
            // 
            resources.ApplyResources(this.txtSubNetMask, "txtSubNetMask");
            this.txtSubNetMask.Name = "txtSubNetMask";
            this.txtSubNetMask.Validating += new System.ComponentModel.CancelEventHandler(this.TxtSubNetMask_Validating);
            // 
            // lblMask
            // 
            resources.ApplyResources(this.lblMask, "lblMask");
            this.lblMask.Name = "lblMask";
            this.lblMask.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtIpAddress
            // 
            resources.ApplyResources(this.txtIpAddress, "txtIpAddress");
            this.txtIpAddress.Name = "txtIpAddress";
            this.txtIpAddress.Validating += new System.ComponentModel.CancelEventHandler(this.TxtIpAddress_Validating);
            // 
            // lblIP
            // 
            resources.ApplyResources(this.lblIP, "lblIP");
            this.lblIP.Name = "lblIP";
            this.lblIP.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ckDHCP
            // 
            resources.ApplyResources(this.ckDHCP, "ckDHCP");
            this.ckDHCP.Checked = true;
            this.ckDHCP.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckDHCP.Name = "ckDHCP";
            this.ckDHCP.UseVisualStyleBackColor = true;
            this.ckDHCP.CheckedChanged += new System.EventHandler(this.ckDHCP_CheckedChanged);
            // 
            // gpLocalEth
            // 
            resources.ApplyResources(this.gpLocalEth, "gpLocalEth");
            this.gpLocalEth.Controls.Add(this.lblLocalEthTrans);
            this.gpLocalEth.Controls.Add(this.ckLocalEth);
            this.gpLocalEth.Name = "gpLocalEth";
            this.gpLocalEth.TabStop = false;
            // 
            // lblLocalEthTrans
            // 
            resources.ApplyResources(this.lblLocalEthTrans, "lblLocalEthTrans");
            this.lblLocalEthTrans.Name = "lblLocalEthTrans";
            this.lblLocalEthTrans.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ckLocalEth
            // 
            resources.ApplyResources(this.ckLocalEth, "ckLocalEth");
            this.ckLocalEth.Name = "ckLocalEth";
            this.ckLocalEth.UseVisualStyleBackColor = true;
            this.ckLocalEth.CheckedChanged += new System.EventHandler(this.CkLocalEthernetTransmission_CheckedChanged);
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // WanModuleSettingControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.gpDeviceInfo);
            this.Controls.Add(this.gpLocalEth);
            this.Controls.Add(this.gpNetwork);
            this.Name = "WanModuleSettingControl";
            this.gpDeviceInfo.ResumeLayout(false);
            this.gpDeviceInfo.PerformLayout();
            this.gpNetwork.ResumeLayout(false);
            this.gpNetwork.PerformLayout();
            this.gpLocalEth.ResumeLayout(false);
            this.gpLocalEth.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
