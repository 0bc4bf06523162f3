/*
 * Declares two read-only state flags for a local ident notification manager: whether it is
 * subscribed and whether it is disabled.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
    internal interface IIdentLocalNotificationManagerPrivate
    {
        bool IsSubscribed { get; }

        bool IsDisabled { get; }
    }
}
