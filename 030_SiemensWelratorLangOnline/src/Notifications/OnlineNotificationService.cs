/*
 * Keeps the consumers subscribed per online target and notification type, and hands out brokers
 * that deliver a notification to them. A broker holds only the service and its target, so it reads
 * the subscriptions at each Notify call and also reaches consumers that subscribed after it was
 * made. NotifyingStarted fires at a target's first subscription of any type; NotifyingStopped
 * fires at its last removal and for every target left at dispose or detach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Online.Notifications
{
    /// <summary>
    /// The online notification service (DLC Notifications.INotificationService): hands out, per online target and
    /// notification type, the broker that notifies the consumers subscribed for that target and type. Notifying for a
    /// target starts with its first subscription and stops with its last.
    /// </summary>
    internal class OnlineNotificationService : DlcBase, IOnlineNotificationService
    {
        /// <summary>
        /// Consumers are stored as object so that all types share one map, and Broker casts them
        /// back. A target stays a key only while some type under it has a consumer.
        /// </summary>
        private readonly Dictionary<ISwControllerTarget, Dictionary<Type, List<object>>> m_consumers = new Dictionary<ISwControllerTarget, Dictionary<Type, List<object>>>();

        public event Action<ISwControllerTarget> NotifyingStarted;

        public event Action<ISwControllerTarget> NotifyingStopped;

        public INotificationBroker<TNotification> GetNotificationBroker<TNotification>(ISwControllerTarget onlineTarget)
        {
            return new Broker<TNotification>(this, onlineTarget);
        }

        public void Subscribe<TNotification>(ISwControllerTarget onlineTarget, INotificationConsumer<TNotification> consumer)
        {
            // Decided before any entry is added, so NotifyingStarted fires once per target until
            // it is removed again. The same consumer subscribed twice is listed twice: it gets
            // each notification twice and needs two Unsubscribe calls.
            bool first = !m_consumers.ContainsKey(onlineTarget);
            if (first)
            {
                m_consumers[onlineTarget] = new Dictionary<Type, List<object>>();
            }
            if (!m_consumers[onlineTarget].TryGetValue(typeof(TNotification), out List<object> consumers))
            {
                m_consumers[onlineTarget][typeof(TNotification)] = consumers = new List<object>();
            }
            consumers.Add(consumer);
            if (first)
            {
                NotifyingStarted?.Invoke(onlineTarget);
            }
        }

        public void Unsubscribe<TNotification>(ISwControllerTarget onlineTarget, INotificationConsumer<TNotification> consumer)
        {
            // An unknown target, type or consumer is ignored; Remove drops one entry only.
            if (!m_consumers.TryGetValue(onlineTarget, out Dictionary<Type, List<object>> byType) || !byType.TryGetValue(typeof(TNotification), out List<object> consumers) || !consumers.Remove(consumer))
            {
                return;
            }
            if (consumers.Count == 0)
            {
                byType.Remove(typeof(TNotification));
            }
            // E.g. one target with a single consumer of one type: removing it empties the list,
            // drops the type, then the target, and NotifyingStopped fires.
            if (byType.Count == 0)
            {
                m_consumers.Remove(onlineTarget);
                NotifyingStopped?.Invoke(onlineTarget);
            }
        }

        public void Dispose()
        {
            // The keys are copied because entries are removed inside the loop.
            foreach (ISwControllerTarget target in m_consumers.Keys.ToArray())
            {
                m_consumers.Remove(target);
                NotifyingStopped?.Invoke(target);
            }
        }

        protected override void Detach()
        {
            Dispose();
            base.Detach();
        }

        /// <summary>Notifies the consumers subscribed for its target and type at the time of the notification.</summary>
        private sealed class Broker<TNotification> : INotificationBroker<TNotification>
        {
            private readonly OnlineNotificationService m_service;
            private readonly ISwControllerTarget m_target;

            public Broker(OnlineNotificationService service, ISwControllerTarget target)
            {
                m_service = service;
                m_target = target;
            }

            public void Notify(TNotification notification)
            {
                if (m_service.m_consumers.TryGetValue(m_target, out Dictionary<Type, List<object>> byType) && byType.TryGetValue(typeof(TNotification), out List<object> consumers))
                {
                    // The copy lets a consumer subscribe or unsubscribe in OnNotify without
                    // breaking the loop; the cast holds because Subscribe files each consumer
                    // under its own type.
                    foreach (INotificationConsumer<TNotification> consumer in consumers.ToArray())
                    {
                        consumer.OnNotify(notification);
                    }
                }
            }
        }
    }
}
