/*
 * Keeps one process-wide cache for each type argument T that maps keys to weak references, so
 * cached resources can still be garbage-collected. TryGet returns a resource only while its target
 * is alive, and drops the entry once the target has been collected. Add stores a new weak
 * reference under the key. Null keys and null resources are rejected.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Utilities.Resource
{
    [ScriptSupport(Availability = ScriptSupportUsage.Disabled)]
    public static class GlobalResourceCache<T> where T : class
    {
        private readonly static IDictionary<object, WeakReference<T>> s_Cache =
            new PEDictionary<object, WeakReference<T>>();

        public static bool TryGet(object key, out T resource)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (s_Cache.TryGetValue(key, out var resourceReference))
            {
                if (resourceReference.TryGetTarget(out resource))
                {
                    return true;
                }

                // The dead entry is removed so the key no longer maps to a collected resource.
                _ = s_Cache.Remove(key);
            }

            resource = default;
            return false;
        }

        public static void Add(object key, T resource)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (resource == null)
            {
                throw new ArgumentNullException(nameof(resource));
            }

            var resourceReference = new WeakReference<T>(resource);
            s_Cache.Add(key, resourceReference);
        }
    }
}
