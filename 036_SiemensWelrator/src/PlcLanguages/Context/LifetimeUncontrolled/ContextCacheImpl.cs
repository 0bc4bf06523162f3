/*
 * Lazily creates and caches one instance per type without disposing anything. Add registers a
 * factory under typeof(T), the first Get runs it and replaces the entry with the result, and later
 * Gets return that same instance; there is no Dispose, so nothing here cleans up created
 * instances.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Context.LifetimeUncontrolled
{
    public sealed class ContextCacheImpl : IContextCache
    {
        bool IContextCacheAccessor.Has<T>()
        {
            // No Add yet means no dictionary, which counts as not registered.
            bool? isRegistered = m_ServiceDictionary?.ContainsKey(typeof(T));
            if (isRegistered == null)
            {
                return false;
            }
            return isRegistered.Value;
        }

        T IContextCacheAccessor.Get<T>()
        {
            var cacheEntry = default(CacheEntry);
            if (m_ServiceDictionary != null && m_ServiceDictionary.TryGetValue(typeof(T), out cacheEntry))
            {
                if (cacheEntry.Instance != null)
                {
                    return (T)cacheEntry.Instance;
                }
                else
                {
                    // A factory that returns null makes the CacheEntry constructor throw and
                    // leaves the factory in place, so a later Get tries again.
                    var createdInstance = (T)cacheEntry.CreatorFunc.Invoke();
                    cacheEntry = new CacheEntry(createdInstance);
                    m_ServiceDictionary[typeof(T)] = cacheEntry;
                    return (T)cacheEntry.Instance;
                }
            }
            // Unregistered types yield default(T), for example null for a reference type.
            return default(T);
        }

        void IContextCache.Add<T>(Func<T> creatorFunc)
        {
            if (creatorFunc == null)
            {
                throw new ArgumentNullException(paramName: "creatorFunc", message: "The parameter must not be NULL!");
            }
            if (m_ServiceDictionary == null)
            {
                m_ServiceDictionary = new Dictionary<Type, CacheEntry>();
            }
            // Registering the same type twice throws ArgumentException from Dictionary.Add; there
            // is no replace.
            m_ServiceDictionary.Add(typeof(T), new CacheEntry(creatorFunc));
        }

        private struct CacheEntry
        {
            private readonly object m_Instance;
            private readonly Func<object> m_CreatorFunc;
            public CacheEntry(Func<object> creatorFunc)
            {
                m_CreatorFunc = creatorFunc;
                m_Instance = null;
            }
            public CacheEntry(object instanceToHost)
            {
                if (instanceToHost == null)
                {
                    throw new ArgumentNullException(paramName: "instanceToHost", message: "The parameter must not be NULL!");
                }
                m_CreatorFunc = null;
                m_Instance = instanceToHost;
            }
            public object Instance { get { return m_Instance; } }
            public Func<object> CreatorFunc { get { return m_CreatorFunc; } }
        }

        private IDictionary<Type, CacheEntry> m_ServiceDictionary;
    }
}
