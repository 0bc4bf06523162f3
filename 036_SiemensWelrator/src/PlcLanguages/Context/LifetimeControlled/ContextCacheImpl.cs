/*
 * Lazily creates and caches one instance per type and owns their cleanup. Add registers a factory
 * keyed by typeof(T); the first Get runs it and keeps the returned instance together with its
 * IDisposable, and later Gets return the same instance. Dispose disposes every stored IDisposable
 * from factories that already ran and drops the dictionary, after which Has, Get and Add throw
 * ObjectDisposedException.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Context.LifetimeControlled
{
    public sealed class ContextCacheImpl : IContextCache, IDisposable
    {
        bool IContextCacheAccessor.Has<T>()
        {
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException("ContextCacheImpl", "This instance has been disposed already!");
            }
            // The dictionary is created only by the first Add, so before any registration the
            // null-conditional yields null and the answer is false.
            bool? num = m_ServiceDictionary?.ContainsKey(typeof(T));
            if (num == null)
            {
                return false;
            }
            bool value = num.Value;
            return value;
        }

        T IContextCacheAccessor.Get<T>()
        {
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException("ContextCacheImpl", "This instance has been disposed already!");
            }
            var cacheEntry = default(CacheEntry);
            // An unregistered type gives default(T) instead of throwing.
            if (m_ServiceDictionary != null && m_ServiceDictionary.TryGetValue(typeof(T), out cacheEntry))
            {
                if (cacheEntry.Instance != null)
                {
                    return (T)cacheEntry.Instance;
                }
                else
                {
                    // Add only stores Func<Tuple<T, IDisposable>> factories, which is why this
                    // cast holds. A factory returning a null Item1 makes the CacheEntry
                    // constructor throw and nothing is cached, so the next Get calls the factory
                    // again.
                    var tuple = (Tuple<T, IDisposable>)cacheEntry.CreatorFunc();
                    cacheEntry = new CacheEntry(tuple.Item1, tuple.Item2);
                    // Overwriting the entry replaces the factory with the instance, so the factory
                    // runs at most once per successful creation; Item2 may be null when there is
                    // nothing to dispose.
                    m_ServiceDictionary[typeof(T)] = cacheEntry;
                    return (T)cacheEntry.Instance;
                }
            }
            return default(T);
        }

        void IContextCache.Add<T>(Func<Tuple<T, IDisposable>> creatorFunc)
        {
            if (creatorFunc == null)
            {
                throw new ArgumentNullException(paramName: "creatorFunc", message: "The parameter must not be NULL!");
            }
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException("ContextCacheImpl", "This instance has been disposed already!");
            }
            if (m_ServiceDictionary == null)
            {
                m_ServiceDictionary = new Dictionary<Type, CacheEntry>();
            }
            // Dictionary.Add throws ArgumentException when the same type is registered twice.
            m_ServiceDictionary.Add(typeof(T), new CacheEntry(creatorFunc));
        }

        public void Dispose()
        {
            // Set first so the instance counts as disposed even if a Dispose call below throws; a
            // second Dispose finds the dictionary null and does nothing.
            m_IsDisposed = true;
            if (m_ServiceDictionary != null)
            {
                var valueCollection = m_ServiceDictionary.Values;
                foreach (var cacheEntry in valueCollection)
                {
                    if (cacheEntry.Disposable != null)
                    {
                        var temp = cacheEntry.Disposable;
                        temp.Dispose();
                    }
                }
                m_ServiceDictionary = null;
            }
        }

        private struct CacheEntry
        {
            private readonly object m_Instance;
            private readonly IDisposable m_Disposable;
            private readonly Func<object> m_CreatorFunc;
            public CacheEntry(Func<object> creatorFunc)
            {
                if (creatorFunc == null)
                {
                    throw new ArgumentNullException(paramName: "creatorFunc", message: "The parameter must not be NULL!");
                }
                m_CreatorFunc = creatorFunc;
                m_Instance = null;
                m_Disposable = null;
            }
            public CacheEntry(object instanceToHost, IDisposable disposable)
            {
                if (instanceToHost == null)
                {
                    throw new ArgumentNullException(paramName: "instanceToHost", message: "The parameter must not be NULL!");
                }
                m_CreatorFunc = null;
                m_Instance = instanceToHost;
                m_Disposable = disposable;
            }
            public object Instance { get { return m_Instance; } }
            public IDisposable Disposable { get { return m_Disposable; } }
            public Func<object> CreatorFunc { get { return m_CreatorFunc; } }
        }

        private IDictionary<Type, CacheEntry> m_ServiceDictionary;
        private bool m_IsDisposed;
    }
}
