/*
 * Keeps items per working context in nested dictionaries, mapping a cache key to item keys and
 * their values. SetItem works only on a cache that ActivateCache has opened. GetItem returns the
 * type's default for any absent, null or mistyped lookup. Detach clears every cache.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.DPFunctions.Common
{
    /// <summary>
    /// The session cache of a working context: the items of each activated cache, kept until the DLC is
    /// detached. Setting an item of a cache that is not active throws.
    /// </summary>
    [DlcServiceId("Siemens.Welrator.HwConfiguration.DPFunctions.Common.SessionCache")]
    public class SessionCache : DlcBase, ISessionCache
    {
        private readonly Dictionary<string, Dictionary<string, object>> m_Caches = new Dictionary<string, Dictionary<string, object>>();

        public bool IsCacheActive(string cacheKey) => cacheKey != null && m_Caches.ContainsKey(cacheKey);

        public void ActivateCache(string cacheKey)
        {
            if (cacheKey == null)
                throw new ArgumentNullException(nameof(cacheKey));
            // Activating a cache that is already active keeps its items rather than replacing them
            // with an empty map.
            if (!m_Caches.ContainsKey(cacheKey))
                m_Caches[cacheKey] = new Dictionary<string, object>();
        }

        public void SetItem<T>(string cacheKey, string itemKey, T item)
        {
            if (!IsCacheActive(cacheKey))
                throw new InvalidOperationException("The session cache " + cacheKey + " is not active.");
            // Setting the same item key again overwrites the earlier value.
            m_Caches[cacheKey][itemKey] = item;
        }

        public T GetItem<T>(string cacheKey, string itemKey)
        {
            // A value stored as an int but read with GetItem<string> fails the type test and
            // yields null rather than throwing.
            return cacheKey != null && m_Caches.TryGetValue(cacheKey, out Dictionary<string, object> items)
                && itemKey != null && items.TryGetValue(itemKey, out object item) && item is T typed ? typed : default(T);
        }

        public override void Detach()
        {
            m_Caches.Clear();
            base.Detach();
        }

        public override IDlc Clone(IWorkingContext workingContext) => new SessionCache();
    }
}
