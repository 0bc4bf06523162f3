using System.Threading.Tasks;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// Common interface for communication setting.
    /// </summary>
    public interface ITransferComSetttings
    {
        /// <summary>
        /// Gets or sets the current device online access.
        /// </summary>
        IDeviceOnlineAccess CurrentDeviceOnlineAccess { get; set; }

        /// <summary>
        /// Gets or sets communication setting stoied by general page.
        /// </summary>
        string CommunicationSettings { get; set; }

        /// <summary>
        /// Gets or sets current selected device.
        /// </summary>
        IHmiDevice SelectedDevice { get; set; }

        /// <summary>
        /// Gets or sets the device type info.
        /// </summary>
        IDeviceTypeInfo DeviceTypeInfo { get; set; }

        /// <summary>
        /// Gets the current transfer action.
        /// </summary>
        int TransferAction { get; }

        /// <summary>
        /// Verify the communication settings.
        /// </summary>
        /// <param name="comSettings">The communication settings.</param>
        /// <returns>True if the communication setting is valid.</returns>
        bool DoVerifySettings(string comSettings);

        /// <summary>
        /// Show action control instance
        /// </summary>
        /// <param name="selectedDevice">Selected device</param>
        /// <param name="context">Context of the common engineering</param>
        /// <param name="deviceTypeInfo">Device Type info</param>
        void ShowActionControl(IHmiDevice selectedDevice, IContext context, IDeviceTypeInfo deviceTypeInfo);

        /// <summary>
        /// Notify action changed.
        /// </summary>
        /// <param name="previousAction">The previous action.</param>
        /// <param name="currentAction">The current action.</param>
        /// <returns>The async task instance.</returns>
        Task NotifyActionChanged(int previousAction, int currentAction);
    }
}
