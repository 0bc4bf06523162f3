using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;

namespace Siemens.Welrator.PlcLanguages.SharedServices
{
    /// <summary>
    /// Here the notification for subscriptions is implemented.
    /// </summary>
    internal class CheckConsequenceNotificationService : ICheckConsequenceNotificationService, IDisposable, INotificationCookieOwner
    {
        /// <summary>
        /// Cookies of the one block subscription shared by all subscribers, one per notification
        /// type. HandleNotifications selects one by type.
        /// </summary>
        public struct SubscriptionCookies
        {
            public IIdentManagerCookie ReadCookie;
            public IIdentManagerCookie WriteCookie;
            public IIdentManagerCookie UpdateBLCookie;

            public SubscriptionCookies(IIdentManagerCookie readCookie, IIdentManagerCookie writeCookie, IIdentManagerCookie updateBlCookie)
            {
                ReadCookie = readCookie;
                WriteCookie = writeCookie;
                UpdateBLCookie = updateBlCookie;
            }
        }

        #region Fields
        private IIdentManager m_IdentManager;
        private CheckConsequenceService m_CheckConsequenceService;
        /// <summary>
        /// Keyed by the cookie value from m_cookieProvider. Add throws on a repeated value.
        /// </summary>
        private IDictionary<uint, CheckConsequenceSubscription> m_SubscriptionsForBlock;
        private NotificationCookieProvider m_cookieProvider;
        /// <summary>
        /// True from the first SubscribeForConsequences until the last subscription is removed.
        /// </summary>
        private bool m_NotificationServiceEnabled;

        private SubscriptionCookies m_CookiesForBlockSubscription;
        private IIdentManagerCookie m_IdentManagerCookie;
        private bool m_AlreadyDisposed = false;
        #endregion Fields

        public IIdentManager SubscriptionParent => m_IdentManager;

        protected INotificationServiceIdent NotificationServiceIdent
        {
            get
            {
                if (m_IdentManager == null || m_IdentManager == null) { return null; }
                return (INotificationServiceIdent)((IServiceProvider)m_IdentManager).GetService(typeof (INotificationServiceIdent));
            }
        }

        public CheckConsequenceNotificationService(IIdentManager identManager, CheckConsequenceService checkConsequenceService)
        {
            m_IdentManager = identManager;
            m_CheckConsequenceService = checkConsequenceService;
            m_SubscriptionsForBlock = new Dictionary<uint, CheckConsequenceSubscription>();
            m_cookieProvider = new NotificationCookieProvider(this);

            m_NotificationServiceEnabled = false;
        }

        #region ICheckConsequenceService members
        public INotificationCookie SubscribeForConsequences(NotificationType notificationType, CheckConsequenceResult consequencesOfInterest,
                                                            Action<NotificationType, CheckConsequenceResult, IIdentChanges> notificationHandler)
        {

            INotificationCookie cookie = m_cookieProvider.CreateCookie();

            // create a new subscription
            CheckConsequenceSubscription subscription = new CheckConsequenceSubscription(notificationType, consequencesOfInterest, notificationHandler, cookie);
            // If Add throws on a duplicate cookie value, no block subscription is made for this
            // call.
            m_SubscriptionsForBlock.Add(cookie.CookieValue, subscription);

            // Only the first subscriber creates the block subscription. Later ones share it, so
            // each ident change is checked once, however many subscribers there are.
            if (m_NotificationServiceEnabled == false)
            {
                // Do a block subscription if notification service is not already turned on
                // because of a other block subscription
                m_CookiesForBlockSubscription = SubscribeForBlock();
                m_NotificationServiceEnabled = true;
            }

            return cookie;
        }

        public void UnsubscribeNotification(INotificationCookie cookie)
        {
            if (cookie == null) { throw new ArgumentNullException("cookie"); }
            // Cookies of another instance are rejected, because their values could collide with
            // the keys held here.
            if (!(cookie.CookieOwner.Equals(this))) { throw new InvalidOperationException("INotifivationCookie was unsubscribed at wrong owner"); }

            // An unknown or already removed cookie is ignored, so unsubscribing twice does
            // nothing.
            if (m_SubscriptionsForBlock.ContainsKey(cookie.CookieValue))
            {
                m_SubscriptionsForBlock.Remove(cookie.CookieValue);

                // unsubscribe a blocksubscription if there is no other block subscription
                if (m_SubscriptionsForBlock.Count == 0)
                {
                    UnSubscribeForBlock();
                    m_NotificationServiceEnabled = false;
                }
            }
        }
        #endregion

        private SubscriptionCookies SubscribeForBlock()
        {
            // create a cookie which is used for the ident subscriptions only and is removed at unsubscribtion
            m_IdentManagerCookie = m_IdentManager.Register(IdentManagerRegisterMode.OnlyForNotification);

            // create the three different subscriptions to the NotificationServiceIdent

            // subscribes for read notifications for all idents of the parent
            IIdentManagerCookie readCookie = NotificationServiceIdent.SubscribeForIdentsOfParent(NotificationType.ReadOnly, ExtendedIdentChangeTypes.All, HandleNotifications);

            // subscribes for write notifications for all idents of the parent
            IIdentManagerCookie writeCookie = NotificationServiceIdent.SubscribeForIdentsOfParent(NotificationType.Update, ExtendedIdentChangeTypes.All, HandleNotifications);

            // subscribes for updateBL notifications for all idents of the parent
            IIdentManagerCookie updateBLCookie = NotificationServiceIdent.SubscribeForIdentsOfParent(NotificationType.UpdateBL, ExtendedIdentChangeTypes.All, HandleNotifications);

            SubscriptionCookies cookies = new SubscriptionCookies(readCookie, writeCookie, updateBLCookie);
            return cookies;
        }

        private void UnSubscribeForBlock()
        {
            // The three subscriptions are released before the registration cookie they were
            // created under.
            m_CookiesForBlockSubscription.ReadCookie.Dispose();
            m_CookiesForBlockSubscription.WriteCookie.Dispose();
            m_CookiesForBlockSubscription.UpdateBLCookie.Dispose();

            m_IdentManagerCookie.Dispose();
        }

        // In this method all registered subscriptions are heared
        public void HandleNotifications(NotificationType notificationType, ExtendedIdentChangeTypes identChangeTypes, IIdentChanges identChanges)
        {
            // get the subscription cookie which created the method before
            IIdentManagerCookie cookieOfNotification = null;
         
            // The cookie must match the notification type, because CheckConsequence reads the
            // changed idents reported for that cookie.
            if (notificationType == NotificationType.ReadOnly)
                cookieOfNotification = m_CookiesForBlockSubscription.ReadCookie;
            else if (notificationType == NotificationType.Update)
                cookieOfNotification = m_CookiesForBlockSubscription.WriteCookie;
            else if (notificationType == NotificationType.UpdateBL)
                cookieOfNotification = m_CookiesForBlockSubscription.UpdateBLCookie;

            // Reached for any notification type other than the three subscribed ones.
            if (cookieOfNotification == null)
            {
                throw new InvalidOperationException("Cannot get cookie for BlockSubscription");
            }

            // Computed once per notification and shared. Each subscription then filters by its own
            // type and flags of interest.
            var consequence = m_CheckConsequenceService.CheckConsequence(identChanges, cookieOfNotification);

            // A copy of the subscriptions is enumerated, so a handler may subscribe or unsubscribe
            // during this loop.
            foreach (CheckConsequenceSubscription subscription in new List<CheckConsequenceSubscription>(m_SubscriptionsForBlock.Values))
            {
                subscription.InvokeHandler(identChanges, notificationType, consequence);
            }
        }
        #region IDisposable members

        /// <summary>
        /// ITs Disposable dammit Release takes an arugment meaning its for specifics, this is the standard way of releasing
        /// all actual cookie objects of a service impl like this.
        /// </summary>
        public void Dispose()
        {
            // A second Dispose does nothing.
            if (m_AlreadyDisposed) { return; }

            foreach (CheckConsequenceSubscription subscription in m_SubscriptionsForBlock.Values)
            {
                subscription.Cookie.Dispose();
            }

            // DO NOT DISPOSE the identmanager
            m_CheckConsequenceService.RemoveNotificationService(m_IdentManager);

            // After this, SubscribeForConsequences and UnsubscribeNotification fail, because the
            // dictionary is null.
            m_CheckConsequenceService = null;
            m_IdentManager = null;
            m_SubscriptionsForBlock = null;
            m_AlreadyDisposed = true;
        }
        #endregion
    }
}
