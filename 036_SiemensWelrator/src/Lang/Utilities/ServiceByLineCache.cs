using System;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.Lang.Utilities
{
    /// <summary>
    /// Caches one instance per calling source line. Two calls on the same line share one entry,
    /// even with different type arguments, so the cast on read can fail if types differ.
    /// </summary>
    public class ServiceByLineCache
    {
        /// <summary>
        /// Provide a service instance that is lazy created by line of the calling code.
        /// </summary>
        public T GetLazyForLine<T>(NotNullFunc<T> getInstance, [CallerLineNumber] int serviceKey = 0) where T : class
        {
            if (getInstance == null)
            {
                throw new ArgumentNullException(nameof(getInstance));
            }
            // Unlike the OrNull variant, a null result from the factory is cached first and then
            // rejected here on every later call.
            return Guard.ThrowIfNull(GetLazyOrNull(new Func<T>(getInstance.Invoke), serviceKey));
        }

        /// <summary>
        /// Provide a service instance that is lazy created by line of the calling code.
        /// </summary>
        public T GetLazyOrNullForLine<T>(Func<T> getInstance, [CallerLineNumber] int serviceKey = 0) where T : class
        {
            if (getInstance == null)
            {
                throw new ArgumentNullException(nameof(getInstance));
            }
            return GetLazyOrNull(getInstance, serviceKey);
        }

        private T GetLazyOrNull<T>(Func<T> getInstance, int serviceKey) where T : class
        {
            // A null result is stored too, so a factory that returned null is not called again for
            // that line.
            if (!m_Instances.TryGetValue(serviceKey, out var instance))
            {
                instance = getInstance();
                // Not synchronized; concurrent first calls for the same line can race on Add.
                m_Instances.Add(serviceKey, instance);
            }
            return (T)instance;
        }

        private readonly PEDictionary<int, object> m_Instances = new PEDictionary<int, object>();
    }
}
