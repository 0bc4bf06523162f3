/*
 * Describes a subscription to extended ident changes delivered as IGlobalIdentChanges. The
 * constructor creates its own notification cookie that points back at this subscription, and
 * disposing the subscription disposes that cookie, which asks GlobalService to unsubscribe it.
 * Callers test ShouldBeNotified before InvokeHandler, since only ShouldBeNotified checks for a
 * null handler.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker
{
  using System;
  using Automation.ObjectFrame.Notification;
  using DOLExternal.Notification;

  internal class IdentSubscriptionGlobal : OverallChangeType, IDisposable
  {
    private readonly IIdentManagerNotificationCookie m_Cookie;
    private readonly GlobalIdentManagerEvents m_GlobalService;
    private readonly Action<NotificationType, ExtendedIdentChangeTypes, IGlobalIdentChanges> m_NotificationHandler;

    /// <summary>
    /// The plain change mask is fixed to None, so only extended flags take part in filtering.
    /// </summary>
    public IdentSubscriptionGlobal(NotificationType notificationType, ExtendedIdentChangeTypes changesOfInterest,
                                   Action<NotificationType, ExtendedIdentChangeTypes, IGlobalIdentChanges> notificationHandler,
                                   int cookieValue, GlobalIdentManagerEvents globalService)
      : base(notificationType, IdentChangeTypes.None, changesOfInterest)
    {
      m_Cookie = new IdentManagerNotificationCookie(this, cookieValue);
      m_GlobalService = globalService;
      m_NotificationHandler = notificationHandler;
    }

    public bool ShouldBeNotified(GlobalIdentChanges identChanges)
    {
      if (NotificationType != identChanges.NotificationType)
      {
        return false;
      }

      if (m_NotificationHandler is null)
      {
        return false;
      }

      // Rejects when none of the requested extended flags appears in the reported changes; a
      // single shared flag is enough to pass.
      if ((ExtendedChangesOfInterest & identChanges.ExtendedChangeTypes) == ExtendedIdentChangeTypes.IdentChangeType_None)
      {
        return false;
      }

      return true;
    }

    public void InvokeHandler(GlobalIdentChanges identChanges)
    {
      // Passes the full reported flags, not just their overlap with this subscription's mask.
      m_NotificationHandler(NotificationType, identChanges.ExtendedChangeTypes, identChanges);
    }

    public void Dispose()
    {
      ((IDisposable)m_Cookie).Dispose();
    }

    internal GlobalIdentManagerEvents GlobalService => m_GlobalService;

    internal IIdentManagerNotificationCookie Cookie => m_Cookie;
  }
}
