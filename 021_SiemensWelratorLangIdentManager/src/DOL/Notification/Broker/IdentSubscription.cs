/*
 * Describes one client subscription to ident changes, holding either a plain or an extended change
 * callback, never both, together with the client's cookie. The three virtual filter methods accept
 * every ident here, and subclasses narrow them by net or by ref id. InvokeHandler checks the
 * notification type and the cookie's ident manager, then calls whichever handler is set when its
 * change flags overlap the reported ones.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker
{
  using System;
  using System.Collections.Generic;
  using Automation.ObjectFrame.Notification;
  using DOLExternal.Ident;
  using DOLExternal.Notification;
  using DOLExternal.Workflow;

  internal class IdentSubscription : OverallChangeType
  {
    private readonly IIdentManagerCookie m_CookieObject;

    private readonly Action<NotificationType, IdentChangeTypes, IIdentChanges> m_NotificationHandler;

    private readonly Action<NotificationType, ExtendedIdentChangeTypes, IIdentChanges> m_NotificationHandlerForExtended;

    /// <summary>
    /// The extended mask is set to None, so only the plain handler can ever fire for this
    /// subscription.
    /// </summary>
    public IdentSubscription(NotificationType notificationType, IdentChangeTypes changesOfInterest,
      Action<NotificationType, IdentChangeTypes, IIdentChanges> notificationHandler,
      IIdentManagerCookie cookieObject) : base(notificationType, changesOfInterest, ExtendedIdentChangeTypes.IdentChangeType_None)
    {
      m_NotificationHandler = notificationHandler;
      m_NotificationHandlerForExtended = null;
      m_CookieObject = cookieObject;
    }

    /// <summary>
    /// The plain mask is set to None, so only the extended handler can ever fire for this
    /// subscription.
    /// </summary>
    public IdentSubscription(NotificationType notificationType, ExtendedIdentChangeTypes changesOfInterest,
      Action<NotificationType, ExtendedIdentChangeTypes, IIdentChanges> notificationHandler,
      IIdentManagerCookie cookieObject) : base(notificationType, IdentChangeTypes.None, changesOfInterest)
    {
      m_NotificationHandler = null;
      m_NotificationHandlerForExtended = notificationHandler;
      m_CookieObject = cookieObject;
    }

    /// <summary>
    /// This filter accepts all changes; IdentSubscriptionNet and IdentSubscriptionRefIDs override
    /// it with real checks.
    /// </summary>
    public virtual bool ShouldBeNotified(IEnumerable<IIdent> changedIdents, IDictionary<IIdent, MergedIdentsAndOverallChangeType> mergedIdents)
    {
      return true;
    }

    public virtual bool IsSubscribedForThisIdent(IIdent ident)
    {
      return true;
    }

    public virtual bool IsSubscribedForIdentMerge(IIdent ident, MergedIdentsAndOverallChangeType mergeInfo)
    {
      return true;
    }

    /// <summary>
    /// Invokes the callback handler.
    /// </summary>
    /// <param name="identChanges">IdentChanges to be provided by IdentManager.</param>
    /// <param name="notificationType">Type of notification.</param>
    /// <param name="identChangeType">Ident kind of changes.</param>
    public virtual void InvokeHandler(IIdentChanges identChanges, NotificationType notificationType, OverallChangeType identChangeType)
    {
      if (NotificationType != notificationType)
      {
        return;
      }

      // A cookie whose ident manager is null suppresses every callback of this subscription.
      if (m_CookieObject.IdentManager is null)
      {
        return;
      }

      // With interest Created|Deleted and reported Deleted the AND is nonzero, and the handler
      // receives the reported flags rather than the subscription's own mask.
      if (m_NotificationHandler != null && ((ChangesOfInterest & identChangeType.ChangesOfInterest) > 0))
      {
        m_NotificationHandler(NotificationType, identChangeType.ChangesOfInterest, identChanges);
      }

      if (m_NotificationHandlerForExtended != null && ((ExtendedChangesOfInterest & identChangeType.ExtendedChangesOfInterest) > 0))
      {
        m_NotificationHandlerForExtended(NotificationType, identChangeType.ExtendedChangesOfInterest, identChanges);
      }
    }
  }
}
