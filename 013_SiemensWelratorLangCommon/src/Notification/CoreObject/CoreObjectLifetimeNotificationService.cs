/*
 * Hands out core object lifetime subscriptions by passing each CreateSubscription call to a
 * factory function supplied at construction, so that function alone decides what kind of
 * subscription is returned.
 */
using Siemens.Automation.DomainServices.Interfaces.Reference;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using System;

namespace Siemens.Welrator.Lang.Common.Notification.CoreObject
{
    internal sealed class CoreObjectLifetimeNotificationService : ICoreObjectLifetimeNotificationService
    {
        private readonly Func<NotificationType, ICoreObjectLifetimeSubscription> m_SubscriptionFactoryFunc;

        /// <summary>
        /// The factory is stored without a check, so a null function fails only when
        /// CreateSubscription invokes it.
        /// </summary>
        internal CoreObjectLifetimeNotificationService(Func<NotificationType, ICoreObjectLifetimeSubscription> subscriptionFactoryFunc)
        {
            m_SubscriptionFactoryFunc = subscriptionFactoryFunc;
        }

        public ICoreObjectLifetimeSubscription CreateSubscription(NotificationType notificationType)
        {
            return this.m_SubscriptionFactoryFunc.Invoke(notificationType);
        }
    }
}
