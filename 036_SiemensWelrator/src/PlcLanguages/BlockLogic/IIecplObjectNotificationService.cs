namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic.NotificationDispatching;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;

    /// <summary>
    /// Interface of a notification service that provides observation of
    /// IECPLObjects and its derived books e.g. <see cref="IDataBlock"/>, <see cref="IUnit"/>
    /// In addition this notification service makes it possible to suspend with the
    /// <see cref="SuspendNotificationsForTarget"/> method and to resume with the method
    /// <see cref="ResumeNotificationsFor"/> sending notifications. At the end of this process
    /// the notification service can sends all changes for a specific target or opened IECPLObject by pressing a flag.
    /// It is upto the enduser e.g. <seealso cref="Siemens.Welrator.PlcLanguages.BlockLogic.BlockHandling.ControllerTargetController"/>
    /// to resume or suspend the notification service as it is neccessary.
    /// </summary>
    public interface IIecplObjectNotificationService :
        INotificationServiceIecplObjects,
        IInstanceObservationService<IIECPLObject, NotificationType, INotificationDescriptor,
            IObjectChanges<IIECPLObject>, ISubscription>,
        IFactory<NotificationType, INotificationDescriptor>,
        ITargetObservationService<ICoreObject, NotificationType, INotificationDescriptor,
            IObjectChanges<IIECPLObject>, ISubscription>,
        IObservationService<NotificationType, INotificationDescriptor, IObjectChanges<IIECPLObject>, ISubscription>,
        ITypeObservationService<NotificationType, INotificationDescriptor, IObjectTypeInfo,
            IObjectChanges<IIECPLObject>, ISubscription>

    {

        /// <summary>
        /// Stops notifications for the controller target until ResumeNotificationsFor;
        /// excludeDeclarationDataProvider leaves that provider running.
        /// </summary>
        void SuspendNotificationsForTarget(ICoreObject controllerTarget, bool excludeDeclarationDataProvider);

        /// <summary>
        /// Resume sending notifications for the given core objects.
        /// It is not allowed to call <see cref="NotificationsSuspended"/> from
        /// a suspend object and <see cref="NotificationsSuspended"/> from default notification
        /// dispatcher.
        /// </summary>
        /// <param name="coreObject">This core object is resumed through two steps:
        /// First it resumes notifications for a possible suspend proxy object,
        /// that is responsible to send all updates for a targets blocks (sources etc.).
        /// Second it resumes notifications by default notification dispatcher</param>
        /// <param name="sendNotifications">Cumulate all notifcations for the suspended time
        /// and send only a collection of changes by calling <see cref="IDispatcher.NotifyAll"/></param>
        void ResumeNotificationsFor(ICoreObject coreObject, bool sendNotifications);
    }
}
