using System.ComponentModel;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for PbiPrivate. For its use of IIecplObjectNotificationService please see there.
    /// </summary>
    [ImmutableObject(true)]
    // CR-InterfaceExtention: This is private interface, so we can extend it at will
    internal interface IIecplObjectNotificationServicePrivate :
        IIecplObjectNotificationService,
        INotificationServiceIecplObjects
    {
        /// <summary>
        /// Subscribe an object change notification callback of type <see cref="IecplObjectNotificationHandler"/> for
        /// all instances of a certain core object type holding this attribute in the specified core context target container.
        /// The notification will be sent to the given notification handler immediately. So to get notifications
        /// directly when they are sent, subscribe them inside a wrapped transaction.
        /// </summary>
        /// <param name="notificationType">The notification type of interest for this subscription. Object changes will be passed for
        /// objects with this notification type. Use <see cref="NotificationType.Undefined"/>
        /// as notification type when no filtering is requested.</param>
        /// <param name="changesOfInterest">The change types of the subscription.
        /// It is used to specify on which IECPLObject change type a notification is done.</param>
        /// <param name="controllerTarget">the controller target for the notifications.</param>
        /// <param name="notificationHandler">the notification handler.</param>
        /// <returns>the Subscription id.</returns>
        int SubscribeDataProviderForObjectsInTarget( NotificationType notificationType,
                                                     IecplObjectChangeTypes changesOfInterest,
                                                     ICoreObject controllerTarget,
                                                     Notifications.IecplObjectNotificationHandler notificationHandler );
    }
}
