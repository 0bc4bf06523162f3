/*
 * Returns one FailsafeBSignatureCache per descriptor determiner, creating it on first request with
 * a fresh generator from the signature factory. Creating an entry also subscribes to the
 * determiner's ObjectDisposed event. When the event fires, the handler unsubscribes and drops the
 * entry, so the next request builds a new cache. CleanCache detaches every handler and empties the
 * map at once.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache.Factory
{
    internal class FailsafeBSignatureCacheFactory : IFailsafeBSignatureCacheFactory
    {
        /// <summary>
        /// Built without a custom comparer, so keys match through the determiner type's own Equals
        /// and GetHashCode.
        /// </summary>
        private readonly IDictionary<IPersistedSignatureDescriptorDeterminer, IFailsafeBSignatureCache> m_BSignatureCacheMap;

        public FailsafeBSignatureCacheFactory(IFailsafeBSignatureFactory failsafeBSignatureFactory)
        {
            FailsafeBSignatureFactory = failsafeBSignatureFactory;
            m_BSignatureCacheMap = new Dictionary<IPersistedSignatureDescriptorDeterminer, IFailsafeBSignatureCache>();
        }

        private IFailsafeBSignatureFactory FailsafeBSignatureFactory { get; set; }

        public IFailsafeBSignatureCache GetFailsafeBSignatureCache(IPersistedSignatureDescriptorDeterminer descriptorDeterminer)
        {
            // The handler is registered only when a new entry is inserted, so each determiner in
            // the map has exactly one subscription.
            if (!m_BSignatureCacheMap.ContainsKey(descriptorDeterminer))
            {
                IFailsafeBSignatureCache newBSignatureCache = new FailsafeBSignatureCache(descriptorDeterminer, FailsafeBSignatureFactory,
                                                                                          FailsafeBSignatureFactory.CreateBSignatureGenerator());
                m_BSignatureCacheMap.Add(descriptorDeterminer, newBSignatureCache);
                RegisterDisposeEvent(descriptorDeterminer);
            }
            return m_BSignatureCacheMap[descriptorDeterminer];
        }

        public void CleanCache()
        {
            // Detaches the dispose handlers and clears the caches, so a later request registers
            // the handler again exactly once.
            foreach (IPersistedSignatureDescriptorDeterminer determiner in m_BSignatureCacheMap.Keys)
            {
                // Enumerating Keys while unsubscribing is allowed because the dictionary itself is
                // not modified until Clear runs after the loop.
                UnregisterDisposeEvent(determiner);
            }
            m_BSignatureCacheMap.Clear();
        }

        private void RegisterDisposeEvent(IFObject parent)
        {
            parent.ObjectDisposed += OnParentDisposed;
        }

        private void UnregisterDisposeEvent(IFObject parent)
        {
            parent.ObjectDisposed -= OnParentDisposed;
        }

        /// <summary>
        /// The sender is cast to the determiner type, because only determiners are registered.
        /// Remove on a key that is already gone just returns false.
        /// </summary>
        private void OnParentDisposed(object sender, System.EventArgs e)
        {
            IPersistedSignatureDescriptorDeterminer descriptorDeterminer = (IPersistedSignatureDescriptorDeterminer)sender;
            UnregisterDisposeEvent(descriptorDeterminer);
            m_BSignatureCacheMap.Remove(descriptorDeterminer);
        }
    }
}
