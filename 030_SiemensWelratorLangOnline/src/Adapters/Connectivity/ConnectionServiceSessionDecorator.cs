/*
 * Shares one real connection per controller target across a session. The first TryConnect for a
 * target opens it through the inner service and caches it, and every call, first or later, returns
 * a fresh clone of the cached surrogate. A cached connection stays open until the target reports
 * going offline, the target is deleted or the decorator is disposed. Each of these removes it from
 * the cache, drops its event subscriptions and closes it through the inner service. Close from
 * callers is ignored, so a caller's Close never reaches the shared connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.Notifications;
using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
    internal class ConnectionServiceSessionDecorator : IConnectionServiceInternal, INotificationConsumer<OnlineTargetOnlineStateNotification>
    {
        private readonly IConnectionServiceInternal m_connectionService;
        private readonly IOnlineNotificationRegistryService m_notificationRegistryService;
        /// <summary>
        /// Cache of the one real surrogate per target; callers only ever get clones of these
        /// values, never the cached instances themselves.
        /// </summary>
        private readonly Dictionary<ISwControllerTarget, IConnectionSurrogate> m_connections;
        private readonly IConnectionSurrogateCloner m_surrogateCloner;

        #region IDisposable Support
        /// <summary>
        /// Set on the first Dispose call so that later calls do nothing.
        /// </summary>
        private bool disposedValue;
        #endregion

        public ConnectionServiceSessionDecorator(IConnectionServiceInternal connectionService, IOnlineNotificationRegistryService notificationRegistryService, IConnectionSurrogateCloner surrogateCloner)
        {
            if (connectionService == null)
            {
                throw new ArgumentNullException(nameof(connectionService));
            }
            if (notificationRegistryService == null)
            {
                throw new ArgumentNullException(nameof(notificationRegistryService));
            }
            if (surrogateCloner == null)
            {
                throw new ArgumentNullException(nameof(surrogateCloner));
            }
            m_connectionService = connectionService;
            m_notificationRegistryService = notificationRegistryService;
            m_surrogateCloner = surrogateCloner;
            m_connections = new Dictionary<ISwControllerTarget, IConnectionSurrogate>();
        }

        public ConnectResult TryConnect(ISwControllerTarget target, bool useImplicitlyTrustedConnection, out IConnectionSurrogate connectionSurrogate)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            // A cache hit returns Success without touching the inner service, so the
            // implicit-trust flag of later calls has no effect for a target that is already
            // connected.
            if (m_connections.TryGetValue(target, out connectionSurrogate))
            {
                connectionSurrogate = m_surrogateCloner.Clone(connectionSurrogate);
                return ConnectResult.Success;
            }
            var connectResult = m_connectionService.TryConnect(target, useImplicitlyTrustedConnection, out connectionSurrogate);
            if (connectResult.IsSuccess)
            {
                // The surrogate is cached and events are subscribed only after success, so a
                // failed attempt leaves nothing to clean up and the next call retries the inner
                // service.
                m_connections.Add(target, connectionSurrogate);
                RegisterToEvents(target);
                connectionSurrogate = m_surrogateCloner.Clone(connectionSurrogate);
                return connectResult;
            }
            // Failures hand back null even if the inner service set a surrogate.
            connectionSurrogate = null;
            return connectResult;
        }

        public void Close(IConnectionSurrogate connectionSurrogate)
        {
            /* Ignore this:
             * This is the decorator for the session wide connection service - it only shares and decorates the real connection surrogates -
             * it should not close the one and only connection surrogate( bad design because having two different types of connection surrogates).
             */
        }

        public void OnNotify(OnlineTargetOnlineStateNotification notification)
        {
            // Only the Offline transition closes the connection; other transitions leave the
            // cached connection in place.
            if (notification.Transition == OnlineStateTransition.Offline)
            {
                CloseConnection(notification.OnlineTarget);
            }
        }

        private void OnTargetDeleted(ISwControllerTarget target)
        {
            CloseConnection(target);
        }

        private void CloseConnection(ISwControllerTarget onlineTarget)
        {
            // Unsubscribing happens before the cache lookup, so it runs even for a target with no
            // cached connection.
            UnregisterFromEvents(onlineTarget);
            if (m_connections.TryGetValue(onlineTarget, out IConnectionSurrogate connectionSurrogate))
            {
                m_connections.Remove(onlineTarget);
                m_connectionService.Close(connectionSurrogate);
            }
        }

        private void RegisterToEvents(ISwControllerTarget target)
        {
            m_notificationRegistryService.Subscribe<OnlineTargetOnlineStateNotification>(target, this);
            // Both subscriptions are made once per successful connect and are removed together in
            // UnregisterFromEvents.
            target.TargetDeleted += OnTargetDeleted;
        }

        private void UnregisterFromEvents(ISwControllerTarget target)
        {
            target.TargetDeleted -= OnTargetDeleted;
            m_notificationRegistryService.Unsubscribe<OnlineTargetOnlineStateNotification>(target, this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // The flag is set before cleanup, so a Dispose call made while connections are
                // being closed does nothing.
                disposedValue = true;
                if (disposing)
                {
                    // Keys are copied first because CloseConnection removes entries, and changing
                    // a Dictionary while enumerating it throws InvalidOperationException.
                    foreach (var controllerTarget in m_connections.Keys.ToList())
                    {
                        CloseConnection(controllerTarget);
                    }
                    m_connections.Clear();
                    // The inner service is disposed last, after every cached connection has been
                    // closed through it.
                    m_connectionService.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
