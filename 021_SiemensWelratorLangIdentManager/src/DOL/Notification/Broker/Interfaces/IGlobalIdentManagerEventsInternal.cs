/*
 * Forwards an ident change notification, with its notification type, extended change types and
 * collected changes, together with the ident manager those changes are associated with.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces
{
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;


    internal interface IGlobalIdentManagerEventsInternal
    {
        void PropagateNotification(NotificationType notificationType, ExtendedIdentChangeTypes extendedChangeTypes, IIdentChangesInternal identChanges, IIdentManagerExternal accordingIdentManager);
    }
}
