using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.Online.Adapters
{
    /// <summary>
    /// Forwards online notifications to the online service, wrapping each registered notification
    /// so that the offline and online controller targets are mapped.
    /// </summary>
    internal class InternalOnlineNotificationBroker : IInternalOnlineNotificationBroker
    {
        private readonly IOnlineService m_OnlineService;
        private readonly ISplOfflineOnlineControllerTargetMapper m_TargetMapper;
        /// <summary>
        /// Each registration keeps the caller's notification beside its wrapper, because the online
        /// service only ever sees the wrapper and unregistering must hand back the same wrapper
        /// instance.
        /// </summary>
        private readonly IList<Tuple<IOnlineNotification, SplOnlineNotification>> m_OnlineNotificationCacheTuple =
            new List<Tuple<IOnlineNotification, SplOnlineNotification>>();

        /// <summary>
        /// Creates a new instance of the <see cref="T:Siemens.Simatic.Lang.Online.Adapters.InternalOnlineNotificationBroker"></see> class.
        /// </summary>
        /// <param name="onlineService">The online service to register the notifications at.</param>
        /// <param name="targetMapper">The mapper between offline and online controller targets.</param>
        public InternalOnlineNotificationBroker(IOnlineService onlineService, ISplOfflineOnlineControllerTargetMapper targetMapper)
        {
            if (onlineService == null)
            {
                throw new ArgumentNullException("onlineService");
            }

            if (targetMapper == null)
            {
                throw new ArgumentNullException("targetMapper");
            }

            m_OnlineService = onlineService;
            m_TargetMapper = targetMapper;
        }

        /// <summary>
        /// Registers the given notification for online state changes.
        /// </summary>
        /// <param name="onlineNotification">The notification to register.</param>
        public void RegisterForOnline(IOnlineNotification onlineNotification)
        {
            // A new wrapper is made on every call, so registering the same notification twice
            // leaves two cache entries and two registrations at the online service.
            SplOnlineNotification wrappedNotification = new SplOnlineNotification(onlineNotification, m_TargetMapper);
            // The cache entry is added before registering, so if the service call throws, the
            // cache holds an entry the service never accepted.
            m_OnlineNotificationCacheTuple.Add(new Tuple<IOnlineNotification, SplOnlineNotification>(onlineNotification, wrappedNotification));
            m_OnlineService.RegisterForOnline(wrappedNotification);
        }

        /// <summary>
        /// Registers the given notification for online state changes with the given priority.
        /// </summary>
        /// <param name="onlineNotification">The notification to register.</param>
        /// <param name="priority">The priority of the registration.</param>
        public void RegisterForOnline(IOnlineNotification onlineNotification, int priority)
        {
            SplOnlineNotification wrappedNotification = new SplOnlineNotification(onlineNotification, m_TargetMapper);
            // Same bookkeeping as the overload without priority; the priority is only passed on to
            // the online service and is not kept in the cache.
            m_OnlineNotificationCacheTuple.Add(new Tuple<IOnlineNotification, SplOnlineNotification>(onlineNotification, wrappedNotification));
            m_OnlineService.RegisterForOnline(wrappedNotification, priority);
        }

        /// <summary>
        /// Unregisters the given notification from online state changes.
        /// </summary>
        /// <param name="onlineNotification">The notification to unregister.</param>
        /// <exception cref="ArgumentException"/> Thrown if <paramref name="onlineNotification"/> is not registered.
        public void UnRegisterForOnline(IOnlineNotification onlineNotification)
        {
            // The lookup compares references and takes the first match, so after a double
            // registration each unregister removes one wrapper, oldest first.
            Tuple<IOnlineNotification, SplOnlineNotification> registration =
                m_OnlineNotificationCacheTuple.FirstOrDefault(entry => entry.Item1 == onlineNotification);
            if (registration == null)
            {
                // A null or unknown notification ends here; the null-conditional keeps the message
                // from throwing while it is built.
                throw new ArgumentException("Argument is not a registered component. Type: " + onlineNotification?.ToString());
            }

            // The service is unregistered first and the cache entry removed after, so if
            // unregistering throws, the entry stays and a retry can still find the wrapper.
            m_OnlineService.UnregisterForOnline(registration.Item2);
            m_OnlineNotificationCacheTuple.Remove(registration);
        }
    }
}
