namespace Siemens.Welrator.HwConfiguration.BusinessLogic.XddBusinessLogic
{
    /// <summary>
    /// An ACF that is notified of changes to the objects it works on.
    /// </summary>
    public interface INotificationAcf
    {
        /// <summary>Hears of the changes of an object the ACF registered for (see IConfigObjectEvents.RegisterAcfNotification).</summary>
        void OnNotification(Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType,
            Siemens.Welrator.HwConfiguration.Basics.Basics.Notification.IObjectChangesHwcn objectChanges);
    }
}
