namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    using System;
    using System.Threading.Tasks;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Device;

    /// <summary>
    /// The page of the device maintenance for the wireless settings of a panel: it keeps the panel,
    /// its device type and online access, and the communication settings the general page checked.
    /// </summary>
    public class WirelessSettingControl : TransferServiceControl, ITransferComSetttings
    {
        public IDeviceOnlineAccess CurrentDeviceOnlineAccess { get; set; }

        public string CommunicationSettings { get; set; }

        public IHmiDevice SelectedDevice { get; set; }

        public IDeviceTypeInfo DeviceTypeInfo { get; set; }

        public int TransferAction { get; }

        /// <summary>Takes the settings where the panel has an address.</summary>
        public bool DoVerifySettings(string comSettings)
        {
            bool isValid = !string.IsNullOrEmpty(this.CurrentDeviceOnlineAccess?.IPAddress?.ToString());
            if (isValid)
            {
                this.CommunicationSettings = comSettings;
            }
            return isValid;
        }

        public void ShowActionControl(IHmiDevice selectedDevice, IContext context, IDeviceTypeInfo deviceTypeInfo)
        {
            this.Context = context;
            this.SelectedDevice = selectedDevice;
            this.DeviceTypeInfo = selectedDevice == null ? deviceTypeInfo : selectedDevice.GetDeviceTypeInfo();
            this.Show();
        }

        public Task NotifyActionChanged(int previousAction, int currentAction)
        {
            this.Visible = currentAction == this.TransferAction;
            return Task.FromResult(0);
        }

        protected override ITransferComSetttings GetChildSettings()
        {
            return this;
        }
    }
}
