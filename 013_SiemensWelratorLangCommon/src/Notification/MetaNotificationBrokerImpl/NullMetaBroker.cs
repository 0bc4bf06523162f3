/*
 * Stands in for the broker when its dependencies are missing: subscriptions are created but never
 * attached to any notification source.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.Common.Notification.MetaNotificationBrokerImpl
{
    internal class NullMetaBroker : IMetaNotificationBroker
    {
        public ISuspendedNotification SuspendWriteNotificationWorkaround(IEnumerable<TypeId> typeIds)
        {
            // Unlike the real broker, this returns null rather than an inert suspension, so a
            // caller that disposes the result must allow for null.
            return null;
        }

        public IMetaSubscription Subscribe(IMetaDescription description)
        {
            return new MetaSubscription(description);
        }

        /// <summary>
        /// Nothing was registered, so there is nothing to remove.
        /// </summary>
        public void Unsubscribe(IMetaSubscription metaSubscription)
        {
        }
    }
}
