/*
 * Keeps values per scope, object and key in three nested dictionaries, read and written only under
 * one lock. The overloads without a scope use CacheScope.PerConfig. SaveData builds the inner
 * dictionaries as needed, while Contains and LoadData only read, so a look-up adds no empty entry.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.SystemData
{
    /// <summary>
    /// Data the hardware configuration keeps for an object under a key, per scope (the configuration, the session,
    /// the working context), for as long as the cache lives.
    /// </summary>
    public sealed class CacheService : ICacheService
    {
        /// <summary>
        /// Scope, then object, then key; the values are kept as object and cast back on load.
        /// </summary>
        private readonly Dictionary<CacheScope, Dictionary<ObjectId, Dictionary<string, object>>> m_Data = new Dictionary<CacheScope, Dictionary<ObjectId, Dictionary<string, object>>>();
        private readonly object m_Lock = new object();

        public bool Contains(ObjectId objectId, string key)
        {
            return Contains(objectId, CacheScope.PerConfig, key);
        }

        public bool Contains(ObjectId objectId, CacheScope scope, string key)
        {
            lock (m_Lock)
            {
                // Entries gives null where the scope or object has nothing yet, which counts as
                // not contained.
                return Entries(scope, objectId, false)?.ContainsKey(key) == true;
            }
        }

        public CacheAccessCode LoadData<T>(ObjectId objectId, string key, out T value)
        {
            return LoadData(objectId, CacheScope.PerConfig, key, out value);
        }

        /// <summary>The data kept under the key; <see cref="CacheAccessCode.NotAvailable"/> where none (or none of the type) is.</summary>
        public CacheAccessCode LoadData<T>(ObjectId objectId, CacheScope scope, string key, out T value)
        {
            lock (m_Lock)
            {
                Dictionary<string, object> entries = Entries(scope, objectId, false);
                // E.g. after SaveData(id, "a", 5), a load for another object gives CacheIsEmpty,
                // while LoadData<string>(id, "a") or a load of key "b" for id gives NotAvailable.
                if (entries == null || entries.Count == 0)
                {
                    value = default(T);
                    return CacheAccessCode.CacheIsEmpty;
                }
                // The type test keeps a value saved as one type from being cast to another.
                if (entries.TryGetValue(key, out object stored) && (stored is T || stored == null))
                {
                    value = (T)stored;
                    return CacheAccessCode.Okay;
                }
                value = default(T);
                return CacheAccessCode.NotAvailable;
            }
        }

        public void SaveData<T>(ObjectId objectId, string key, T value)
        {
            SaveData(objectId, CacheScope.PerConfig, key, value);
        }

        public void SaveData<T>(ObjectId objectId, CacheScope scope, string key, T value)
        {
            lock (m_Lock)
            {
                Entries(scope, objectId, true)[key] = value;
            }
        }

        /// <summary>
        /// With create false, null where the scope or object is missing; with create true, the
        /// missing dictionaries are added and the object's dictionary is returned.
        /// </summary>
        private Dictionary<string, object> Entries(CacheScope scope, ObjectId objectId, bool create)
        {
            if (!m_Data.TryGetValue(scope, out Dictionary<ObjectId, Dictionary<string, object>> objects))
            {
                if (!create)
                {
                    return null;
                }
                m_Data[scope] = objects = new Dictionary<ObjectId, Dictionary<string, object>>();
            }
            if (!objects.TryGetValue(objectId, out Dictionary<string, object> entries) && create)
            {
                objects[objectId] = entries = new Dictionary<string, object>();
            }
            return entries;
        }
    }
}
