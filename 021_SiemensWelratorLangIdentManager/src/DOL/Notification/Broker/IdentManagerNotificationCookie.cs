/*
 * Pairs an integer cookie value with the global subscription that created it; disposing the cookie
 * asks that subscription's global service to unsubscribe it.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker
{
  using System;
  using DOLExternal.Notification;

  internal class IdentManagerNotificationCookie : IIdentManagerNotificationCookie, IDisposable
  {
    private readonly IdentSubscriptionGlobal m_IdentSubscription;
    private readonly int m_CookieValue;

    public IdentManagerNotificationCookie(IdentSubscriptionGlobal subscription, int cookieValue)
    {
      m_IdentSubscription = subscription;
      m_CookieValue = cookieValue;
    }

    public int CookieValue => m_CookieValue;

    public void Dispose()
    {
      // Unsubscription goes through the service held by the owning subscription, with this cookie
      // passed as the key.
      m_IdentSubscription.GlobalService.Unsubscribe(this);
    }

    internal IdentSubscriptionGlobal Subscription => m_IdentSubscription;

  }
}
