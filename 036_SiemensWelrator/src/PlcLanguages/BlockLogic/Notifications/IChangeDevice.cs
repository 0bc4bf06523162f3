using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Notifications
{
    /// <summary>
    /// Used to notify device changes e.g. for the pnc update on device changes.
    /// </summary>
    public interface IChangeDevice
    {
        /// <summary>
        /// Notifies the device changes to the observers.
        /// </summary>
        /// <param name="device">Changed core object</param>
        /// <param name="securityChanged">Sets the security changed information</param>
        /// <param name="notificationType">NotificationType for how the changed device has been affected</param>
        void NotifyDeviceChange(ICoreObject device, bool securityChanged, NotificationType notificationType);
    }
}
