using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;

namespace Siemens.Welrator.Safety.Interface.Common.Implementation
{
    /// <summary>
    /// Provides caching stuff for block languages.
    /// </summary>
    internal class BlockCultureInfoCache : IBlockCultureInfoCache, IDisposable
    {
        private bool m_Disposed;
        /// <summary>
        /// Keyed by block; each cached block has a handler on its ObjectDisposed, which ResetCache
        /// and BlockBaseObjectDisposed remove again.
        /// </summary>
        private Dictionary<IOfflineBlockBase, IEnumerable<CultureInfo>> m_CultureInfoBlockCache;
        private ICultureManagerReadEvents m_CultureManagerEvents;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockCultureInfoCache"/> class.
        /// </summary>
        public BlockCultureInfoCache()
        {
            m_CultureInfoBlockCache = new Dictionary<IOfflineBlockBase, IEnumerable<CultureInfo>>();
        }

        /// <summary>
        /// Gets the culture infos for.
        /// </summary>
        /// <param name="blockBase">The block base.</param>
        /// <returns></returns>
        public IEnumerable<CultureInfo> GetCultureInfosFor(IOfflineBlockBase blockBase)
        {
            // After Dispose the dictionary is null, so a call must fail here rather than with a
            // null reference.
            CheckForDisposed();

            if (m_CultureInfoBlockCache.TryGetValue(blockBase, out IEnumerable<CultureInfo> cultures))
            {
                return cultures;
            }

            return CacheBlock(blockBase);
        }

        /// <summary>
        /// Disposable pattern, just disposes the cache.
        /// </summary>
        public void Dispose()
        {
            if (!m_Disposed)
            {
                // The flag is set first so a second Dispose does nothing.
                m_Disposed = true;
                ResetCache();
                m_CultureInfoBlockCache = null;
            }
        }

        /// <summary>
        /// Resets the cache.
        /// </summary>
        private void ResetCache()
        {
            // Unsubscribing from culture events means the next CacheBlock subscribes again.
            if (m_CultureManagerEvents != null)
            {
                m_CultureManagerEvents.CultureAddedEvent -= CultureChangedEvent;
                m_CultureManagerEvents.CultureRemovedEvent -= CultureChangedEvent;
                m_CultureManagerEvents = null;
            }

            // Each cached block's disposed handler is removed before the cache is cleared, so
            // cleared blocks do not keep calling back.
            foreach (var offlineBlockBase in m_CultureInfoBlockCache.Keys)
            {
                offlineBlockBase.ObjectDisposed -= BlockBaseObjectDisposed;
            }
            m_CultureInfoBlockCache.Clear();
        }

        /// <summary>
        /// caches the block and retrieves the cultures.
        /// </summary>
        /// <param name="blockBase">The block base.</param>
        /// <returns></returns>
        private IEnumerable<CultureInfo> CacheBlock(IOfflineBlockBase blockBase)
        {
            // Both culture services come from the block's environment, which must be an
            // IServiceProvider or the cast throws.
            var context = blockBase.ExtractEncapsulatedCoreObject().GetCoreAttributes(true).Environment;
            var cultureManager = (ICultureManager)((IServiceProvider)context).GetService(typeof(ICultureManager));

            //We want to know if the project cultures has changed, thatfore we have to subscribe to some events
            if (m_CultureManagerEvents == null)
            {
                // Subscribed only once for all blocks, using the context of the first block cached
                // after a reset.
                m_CultureManagerEvents = (ICultureManagerReadEvents)((IServiceProvider)context).GetService(typeof(ICultureManagerReadEvents));
                m_CultureManagerEvents.CultureAddedEvent += CultureChangedEvent;
                m_CultureManagerEvents.CultureRemovedEvent += CultureChangedEvent;
            }

            var usedCultures = cultureManager.GetUsedCultures();

            // Subscribing before Add ties each cache entry to exactly one handler; Add throws if
            // the block is already cached.
            blockBase.ObjectDisposed += BlockBaseObjectDisposed;
            m_CultureInfoBlockCache.Add(blockBase, usedCultures);
            return usedCultures;
        }

        /// <summary>
        /// Cultures the changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CultureEventArgs"/> instance containing the event data.</param>
        private void CultureChangedEvent(object sender, CultureEventArgs e)
        {
            // Any added or removed project language drops every cached entry, so the next lookup
            // reads the languages again.
            ResetCache();
        }


        /// <summary>
        /// Throws if the cache has already been disposed.
        /// </summary>
        private void CheckForDisposed()
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }


        /// <summary>
        /// Blocks the base object disposed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void BlockBaseObjectDisposed(object sender, EventArgs e)
        {
            // Only blocks still in the cache are unsubscribed and removed; other senders are
            // ignored.
            if (sender is IOfflineBlockBase offlineBlockBase && m_CultureInfoBlockCache.ContainsKey(offlineBlockBase))
            {
                offlineBlockBase.ObjectDisposed -= BlockBaseObjectDisposed;
                m_CultureInfoBlockCache.Remove(offlineBlockBase);
            }
        }
    }
}
