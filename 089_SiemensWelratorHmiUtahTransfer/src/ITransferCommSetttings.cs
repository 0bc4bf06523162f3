/*
 * Declares what a transfer settings component exposes: its device, type and settings state, a
 * check of a settings string, showing an action control, and an awaitable notice of action
 * changes.
 */
using System.Threading.Tasks;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Device;


namespace Siemens.Welrator.Hmi.Utah.Transfer;
public interface ITransferCommSetttings
{
    IDeviceOnlineAccess CurrentDeviceOnlineAccess { get; set; }

    string CommunicationSettings { get; set; }
    IHmiDevice SelectedDevice { get; set; }
    IDeviceTypeInfo DeviceTypeInfo { get; set; }
    /// <summary>
    /// Read-only here, so callers cannot set the action through this interface.
    /// </summary>
    int TransferAction { get;}

    bool DoVerifySettings(string commSettings);

    void ShowActionControl(IHmiDevice selectedDevice, IContext context, IDeviceTypeInfo deviceTypeInfo);

    Task NotifyActionChanged(int previousAction, int currentAction);
}
