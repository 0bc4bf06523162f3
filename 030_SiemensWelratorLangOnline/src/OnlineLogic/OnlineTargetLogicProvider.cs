using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.OnlineLogic
{
    /// <summary>
    /// Implements the cache facility for online logic objects.
    /// </summary>
    /// <typeparam name="TService">
    /// Type of Online-Service to construct.
    /// </typeparam>
    internal class OnlineTargetLogicProvider<TService> : IOnlineTargetLogicProvider<TService>, IDisposable
    {
        #region Constructors and Destructors
        /// <summary>
        ///  Constructor.
        /// </summary>
        /// <param name="serviceFactory">
        ///  Is used to create the service <paramref name="serviceFactory"/>.
        /// </param>
        public OnlineTargetLogicProvider(IOnlineTargetLogicFactory<TService> serviceFactory)
        {
            if (serviceFactory == null)
            {
                throw new ArgumentNullException("serviceFactory");
            }
            m_serviceFactory = serviceFactory;
            // The cache is a plain Dictionary keyed by target, so calls must not run concurrently.
            m_cache = new Dictionary<ISwControllerTarget, TService>();
        }
        #endregion


        #region Interface IOnlineTargetLogicProvider
        /// <inheritdoc cref="IOnlineTargetLogicProvider{TService}.GetOrCreate"/>
        /// 
        public TService GetOrCreate(ISwControllerTarget onlineTarget)
        {
            if (onlineTarget == null)
            {
                throw new ArgumentNullException("onlineTarget");
            }

            TService service = default(TService);
            // A target gets one service and one TargetDeleted subscription, both created only on
            // its first request.
            if (!m_cache.TryGetValue(onlineTarget, out service))
            {
                // Create the service
                service = m_serviceFactory.Create(onlineTarget);

                // Add the service to our cache
                m_cache.Add(onlineTarget, service);

                // Listen for the online target to be deleted so we can release the service
                onlineTarget.TargetDeleted += OnTargetDeleted;
            }

            return service;
        }

        /// <inheritdoc cref="IOnlineTargetLogicProvider{TService}.TryGet"/>
        /// 
        public bool TryGet(ISwControllerTarget onlineTarget, out TService service)
        {
            // A null target throws ArgumentNullException from the dictionary.
            return m_cache.TryGetValue(onlineTarget, out service);
        }

        /// <inheritdoc cref="IDisposable.Dispose()"/>
        /// 
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion


        /// <summary>
        /// Local callback when an online target is deleted. Used to release the result provider.
        /// </summary>
        /// <param name="onlineTarget">
        /// Source of the deletion.
        /// </param>
        private void OnTargetDeleted(ISwControllerTarget onlineTarget)
        {
            // Unsubscribe first, so a repeated deletion event no longer reaches this provider.
            onlineTarget.TargetDeleted -= OnTargetDeleted;

            TService service = default(TService);
            // The entry is removed before the service is disposed, so this path disposes each
            // service at most once.
            if (m_cache.TryGetValue(onlineTarget, out service))
            {
                m_cache.Remove(onlineTarget);
                m_serviceFactory.Dispose(service);
            }
        }


        /// <summary>
        /// To detect redundant calls.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Dispose method called.
        /// </summary>
        /// <param name="disposing">
        /// True if managed objects should be disposed, otherwise finalizers are called.
        /// All references can also be set to null then.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Each cached target is unsubscribed and its service handed back to the
                    // factory. disposedValue makes a second Dispose do nothing.
                    foreach(KeyValuePair<ISwControllerTarget, TService> target in m_cache)
                    {
                        target.Key.TargetDeleted -= OnTargetDeleted;
                        m_serviceFactory.Dispose(target.Value);
                    }
                    m_cache.Clear();
                }

                disposedValue = true;
            }
        }

        private readonly IOnlineTargetLogicFactory<TService> m_serviceFactory;
        private readonly Dictionary<ISwControllerTarget, TService> m_cache;
    }
}
