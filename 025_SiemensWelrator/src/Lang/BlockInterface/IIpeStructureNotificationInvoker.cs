/*
 * Declares one callback that reports a change to a root core object, with the notification kind
 * and the block-interface change type.
 */
namespace Siemens.Welrator.Lang.BlockInterface
{
    public interface IIpeStructureNotificationInvoker
    {
        void RootChanged(Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType, Siemens.Welrator.Lang.Common.BlockInterface.BlockInterfaceNotificationChangeTypes changedType, Siemens.Automation.ObjectFrame.ICoreObject rootCoreObject);
    }
}
