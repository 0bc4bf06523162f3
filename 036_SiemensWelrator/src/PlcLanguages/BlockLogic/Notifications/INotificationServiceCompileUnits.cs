/*
 * Subscribes handlers to compile unit changes, either for one network or for all compile units of
 * a block, and returns an int id for each subscription.
 */
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Notifications
{
    public interface INotificationServiceCompileUnits
    {
        /// <summary>
        /// changesOfInterest is a flags mask, such as TitelChanged | CommentChanged.
        /// </summary>
        int SubscribeForCompileUnit(NotificationType notificationType, CompileUnitChangeTypes changesOfInterest, int netId, CompileUnitNotificationHandler notificationHandler);
        int SubscribeForCompileUnitsOfBlock(NotificationType notificationType, CompileUnitChangeTypes changesOfInterest, CompileUnitNotificationHandler notificationHandler);
        /// <summary>
        /// Takes an id returned by either subscribe call and ends that subscription.
        /// </summary>
        void UnsubscribeNotification(int notificationId);
    }
}
