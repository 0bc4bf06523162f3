/*
 * Raises two structure events: one for a created block, and one for a changed device firmware
 * version that also carries a NotificationType.
 */
namespace Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications
{
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Notification;

  public interface IStructureNotificationProvider
  {
    void RaiseBlockCreatedEvent(ICoreObject block);

    void RaiseDeviceFirmwareVersionChangedEvent(ICoreObject device, NotificationType notificationType);
  }
}
