namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Automation.Basics.Collections.Generic;
  using Automation.ObjectFrame.Notification;
  using DOL.Notification.Broker.Interfaces;
  using DOL.Workflow;
  using DOL.Workflow.Interfaces;
  using DOLExternal.Ident;
  using DOLExternal.Notification;
  using DOLExternal.Workflow;
  using Siemens.Welrator.PlcLanguages.IdentManager;

  /// <summary>
  /// Holds every local subscription in one of three maps keyed by the cookie value, so a cookie
  /// identifies exactly one subscription across all three maps as long as the cookie provider hands
  /// out distinct values.
  /// </summary>
  internal class IdentManagerEvents : INotificationServiceIdent, ISubscriptionHandler
  {
    private readonly IIdentManagerExternal m_IdentManager;
    private readonly CookieProvider m_RegisterCookies;

    // there are some different possibilities to register a callback. So we need multiple Dictionaries to store a subscription description i.e. for all notification
    // (<see cref="IdentSubscription"/>), for local net (<see cref="IdentSubscriptionNet"/>) and the same for a set of reference ids (<see cref="IdentSubscriptionRefIDs"/>).
    private readonly IDictionary<int, IdentSubscription> m_IdentSubscriptions;
    private readonly IDictionary<int, IdentSubscriptionNet> m_IdentSubscriptionsNet;
    private readonly IDictionary<int, IdentSubscriptionRefIDs> m_IdentSubscriptionsRefIDs;

    /// <summary>
    /// These properties hand out the live maps, not copies, so changes made through them affect
    /// which subscriptions are found and removed here.
    /// </summary>
    internal IDictionary<int, IdentSubscription> IdentSubscriptions => m_IdentSubscriptions;

    internal IDictionary<int, IdentSubscriptionNet> IdentSubscriptionsNet => m_IdentSubscriptionsNet;

    internal IDictionary<int, IdentSubscriptionRefIDs> IdentSubscriptionsRefIDs => m_IdentSubscriptionsRefIDs;

    public IdentManagerEvents(IIdentManagerExternal identManager)
    {
      m_IdentManager = identManager;
      // The cookie provider is built from the same ident manager cast to its private interface;
      // the cast throws InvalidCastException if the given manager does not implement it.
      m_RegisterCookies = new CookieProvider((IBaseIdentManagerPrivate)identManager);
      m_IdentSubscriptions = new PEDictionary<int, IdentSubscription>();
      m_IdentSubscriptionsNet = new PEDictionary<int, IdentSubscriptionNet>();
      m_IdentSubscriptionsRefIDs = new PEDictionary<int, IdentSubscriptionRefIDs>();
    }

    /// <summary>
    /// Subscribes for Notification of Ident changes using a list of reference Ids to subscribe for.
    /// </summary>
    /// <param name="notificationType">Type <see cref="NotificationType"/> of notification.</param>
    /// <param name="changesOfInterest">Notified changes will be restricted to the specified ones.
    /// As this method uses a list of reference Ids those can be subscribed with reference Ids only. Other ident identifiers lead to a silent pass.</param>
    /// <param name="refIds">List of ref Ids of <i>Idents</i> that are subscribed for notification.</param>
    /// <param name="notificationHandler">Callback procedure that will be called on subscribed events.</param>
    /// <returns>Cookie object for usage on unsubscription.</returns>
    public IIdentManagerCookie SubscribeForIdents(
      NotificationType notificationType,
      IdentChangeTypes changesOfInterest,
      IList<int> refIds,
      Action<NotificationType, IdentChangeTypes, IIdentChanges> notificationHandler)
    {
      // The cookie is drawn before the subscription is built because its value becomes the
      // dictionary key; a value already present makes Add throw and leaves the drawn cookie
      // unused.
      var cookie = m_RegisterCookies.GetNewCookieForNotSrv();
      var identSubscription = new IdentSubscriptionRefIDs(notificationType, changesOfInterest, refIds, notificationHandler, cookie);
      // The refIds list is stored as given, so later changes the caller makes to it change which
      // idents this subscription matches.
      m_IdentSubscriptionsRefIDs.Add(cookie.CookieValue, identSubscription);
      return cookie;
    }

    /// <summary>
    /// Subscribes for Notification of Ident changes using a list of reference Ids to subscribe for.
    /// </summary>
    /// <param name="notificationType">Type <see cref="NotificationType"/> of notification.</param>
    /// <param name="changesOfInterest">Notified changes will be restricted to the specified ones.
    /// As this method uses a list of reference Ids those can be subscribed with reference Ids only. Other ident identifiers lead to a silent pass.</param>
    /// <param name="refIds">List of ref Ids of <i>Idents</i> that are subscribed for notification.</param>
    /// <param name="notificationHandler">Callback procedure that will be called on subscribed events.</param>
    /// <returns>Cookie object for usage on unsubscription.</returns>
    public IIdentManagerCookie SubscribeForIdents(
      NotificationType notificationType,
      ExtendedIdentChangeTypes changesOfInterest,
      IList<int> refIds,
      Action<NotificationType, ExtendedIdentChangeTypes, IIdentChanges> notificationHandler)
    {
      var cookie = m_RegisterCookies.GetNewCookieForNotSrv();
      var identSubscription = new IdentSubscriptionRefIDs(notificationType, changesOfInterest, refIds, notificationHandler, cookie);
      m_IdentSubscriptionsRefIDs.Add(cookie.CookieValue, identSubscription);
      return cookie;
    }

    /// <summary>
    /// Subscribes for Notification of Ident changes of the local net.
    /// </summary>
    /// <param name="notificationType">Type <see cref="NotificationType"/> of notification.</param>
    /// <param name="changesOfInterest">Notified changes will be restricted to the specified ones.</param>
    /// <param name="netId">Net Id of the net that contains the idents that are subscribed for notification.</param>
    /// <param name="notificationHandler">Callback procedure that will be called on subscribed events.</param>
    /// <returns>Cookie object for usage on unsubscription.</returns>
    public IIdentManagerCookie SubscribeForIdentsOfNet(
      NotificationType notificationType,
      IdentChangeTypes changesOfInterest,
      int netId,
      Action<NotificationType, IdentChangeTypes, IIdentChanges> notificationHandler)
    {
      var cookie = m_RegisterCookies.GetNewCookieForNotSrv();
      var identSubscriptionNet = new IdentSubscriptionNet(notificationType, changesOfInterest, netId, notificationHandler, cookie);
      // Net subscriptions live in their own map so that unsubscription and lookup can find them by
      // cookie value alone.
      m_IdentSubscriptionsNet.Add(cookie.CookieValue, identSubscriptionNet);
      return cookie;
    }

    /// <summary>
    /// Subscribes for Notification of Ident changes of the local net.
    /// </summary>
    /// <param name="notificationType">Type <see cref="NotificationType"/> of notification.</param>
    /// <param name="changesOfInterest">Notified changes will be restricted to the specified ones.</param>
    /// <param name="netId">Net Id of the net that contains the idents that are subscribed for notification.</param>
    /// <param name="notificationHandler">Callback procedure that will be called on subscribed events.</param>
    /// <returns>Cookie object for usage on unsubscription.</returns>
    public IIdentManagerCookie SubscribeForIdentsOfNet(
      NotificationType notificationType,
      ExtendedIdentChangeTypes changesOfInterest,
      int netId,
      Action<NotificationType, ExtendedIdentChangeTypes, IIdentChanges> notificationHandler)
    {
      var cookie = m_RegisterCookies.GetNewCookieForNotSrv();
      var identSubscriptionNet = new IdentSubscriptionNet(notificationType, changesOfInterest, netId, notificationHandler, cookie);
      m_IdentSubscriptionsNet.Add(cookie.CookieValue, identSubscriptionNet);
      return cookie;
    }

    /// <summary>
    /// Subscribes for Notification of Ident changes of the entire project.
    /// </summary>
    /// <param name="notificationType">Type <see cref="NotificationType"/> of notification.</param>
    /// <param name="changesOfInterest">Notified changes will be restricted to the specified ones.</param>
    /// <param name="notificationHandler">Callback procedure that will be called on subscribed events.</param>
    /// <returns>Cookie object for usage on unsubscription.</returns>
    public IIdentManagerCookie SubscribeForIdentsOfParent(
      NotificationType notificationType,
      IdentChangeTypes changesOfInterest,
      Action<NotificationType, IdentChangeTypes, IIdentChanges> notificationHandler)
    {
      var cookie = m_RegisterCookies.GetNewCookieForNotSrv();
      var identSubscription = new IdentSubscription(notificationType, changesOfInterest, notificationHandler, cookie);
      // Whole-project subscriptions use the base class, whose matching methods always return true.
      m_IdentSubscriptions.Add(cookie.CookieValue, identSubscription);
      return cookie;
    }

    /// <summary>
    /// Subscribes for Notification of Ident changes of the entire project.
    /// </summary>
    /// <param name="notificationType">Type <see cref="NotificationType"/> of notification.</param>
    /// <param name="changesOfInterest">Notified changes will be restricted to the specified ones.</param>
    /// <param name="notificationHandler">Callback procedure that will be called on subscribed events.</param>
    /// <returns>Cookie object for usage on unsubscription.</returns>
    public IIdentManagerCookie SubscribeForIdentsOfParent(
      NotificationType notificationType,
      ExtendedIdentChangeTypes changesOfInterest,
      Action<NotificationType, ExtendedIdentChangeTypes, IIdentChanges> notificationHandler)
    {
      var cookie = m_RegisterCookies.GetNewCookieForNotSrv();
      var identSubscription = new IdentSubscription(notificationType, changesOfInterest, notificationHandler, cookie);
      m_IdentSubscriptions.Add(cookie.CookieValue, identSubscription);
      return cookie;
    }

    /// <summary>
    /// Unsubscribes the object from the Notification.
    /// </summary>
    /// <param name="notificationCookie">Cookie object for identification of subscribed instance.</param>
    public void UnsubscribeNotification(IIdentManagerCookie notificationCookie)
    {
      // A null cookie is rejected before anything else because its value is needed for every
      // lookup below.
      if (notificationCookie is null)
      {
        throw new ArgumentNullException(nameof(notificationCookie));
      }

      var theCookieID = notificationCookie.CookieValue;
      // The cookie is handed back to the provider first; a cookie it does not accept throws here
      // and no map is touched.
      if (m_RegisterCookies is null || !m_RegisterCookies.ReturnCookie(notificationCookie))
      {
        throw new IdentManagerException("The returned cookie is not used any more");
      }

      // The maps are searched in a fixed order and the first hit wins; only one can hold the value
      // while cookie values are unique.
      if (m_IdentSubscriptionsRefIDs.ContainsKey(theCookieID))
      {
        m_IdentSubscriptionsRefIDs.Remove(theCookieID);
        return;
      }

      if (m_IdentSubscriptionsNet.ContainsKey(theCookieID))
      {
        m_IdentSubscriptionsNet.Remove(theCookieID);
        return;
      }

      if (m_IdentSubscriptions.ContainsKey(theCookieID))
      {
        m_IdentSubscriptions.Remove(theCookieID);
        return;
      }

      // this should never happen, see check before
      throw new IdentManagerException("Unknown cookie for event unsubscription!");
    }

    /// <summary>
    /// Provides an enumerable containing all subscriptions even the subscriptions of other clients.
    /// </summary>
    /// <returns>An IEnumerable of type <see cref="IdentSubscription"/>.</returns>
    public IEnumerable<IdentSubscription> GetIdentSubscriptions()
    {
      var identSubscriptions = new List<IdentSubscription>(m_IdentSubscriptions.Values);

      foreach (var identSubscription in identSubscriptions)
      {
        yield return identSubscription;
      }

      var identSubscriptionsNet = new List<IdentSubscriptionNet>(m_IdentSubscriptionsNet.Values);

      foreach (var identSubscription in identSubscriptionsNet)
      {
        yield return identSubscription;
      }

      var identSubscriptionsRefIDs = new List<IdentSubscriptionRefIDs>(m_IdentSubscriptionsRefIDs.Values);

      foreach (var identSubscription in identSubscriptionsRefIDs)
      {
        yield return identSubscription;
      }
    }

    /// <summary>
    /// Provides subscription for a specified cookie.
    /// </summary>
    /// <param name="notificationCookie">Cookie that belongs to the subscription.</param>
    /// <returns>Subscription that belongs to the cookie.</returns>
    /// <exception cref="IdentManagerException">Thrown if the specified cookie is not available.</exception>
    public IdentSubscription GetIdentSubscription(IIdentManagerCookie notificationCookie)
    {
      // Validation runs before the value is read; its failure behaviour is that of the cookie
      // provider.
      m_RegisterCookies.ValidateCookie(notificationCookie);
      var theCookieID = notificationCookie.CookieValue;

      // Lookup order here differs from UnsubscribeNotification; it only matters if a value were in
      // more than one map.
      if (m_IdentSubscriptions.ContainsKey(theCookieID))
      {
        return m_IdentSubscriptions[theCookieID];
      }

      if (m_IdentSubscriptionsRefIDs.ContainsKey(theCookieID))
      {
        return m_IdentSubscriptionsRefIDs[theCookieID];
      }

      if (m_IdentSubscriptionsNet.ContainsKey(theCookieID))
      {
        return m_IdentSubscriptionsNet[theCookieID];
      }

      // this should never happen, see check before
      throw new IdentManagerException("Unknown cookie for event unsubscription!");
    }

    public IIdentManagerExternal GetIdentManager()
    {
      return m_IdentManager;
    }
  }
}
