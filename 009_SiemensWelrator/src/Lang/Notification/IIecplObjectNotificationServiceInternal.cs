/*
 * Combines the public object notification service with the generic observation service, typed on
 * notification type, subscription, changes, change, object and notification. It adds direct
 * registering and removing of a subscriber object.
 */
using System.ComponentModel;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Notification
{
    /// <summary>
    /// The attribute marks the type as immutable for component model consumers such as property
    /// grids.
    /// </summary>
    [ImmutableObject(true)]
    internal interface IIecplObjectNotificationServiceInternal : IIecplObjectNotificationService, IObservationService<
        NotificationType,
        IIecplObjectSubscription,
        IIecplObjectChanges,
        IIecplObjectChange,
        IIECPLObject,
        IIecplNotification>
    {
        void Subscribe(IIecplObjectNotificationSubscriber iecplObjectNotificationSubscriber);
        void Unsubscribe(IIecplObjectNotificationSubscriber iecplObjectNotificationSubscriber);
    }
}
