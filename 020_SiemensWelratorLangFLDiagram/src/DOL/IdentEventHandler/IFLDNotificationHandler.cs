/*
 * Receives ident-manager notifications through NotificationHandler, together with their type,
 * extended change kinds and changes. It exposes a NetWasModified flag and is released through
 * OnDispose.
 */
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentEventHandler;

internal interface IFLDNotificationHandler
{
    bool NetWasModified { get; }
    void NotificationHandler(IIdentManagerCookie notificationCookie, NotificationType notificationType, ExtendedIdentChangeTypes extendedIdentChangeTypes, IIdentChanges identChanges);
    void OnDispose();
}
