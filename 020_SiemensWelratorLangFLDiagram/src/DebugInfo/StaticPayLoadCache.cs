/*
 * Keeps one static object-to-object dictionary, created in the static constructor, which
 * DebugInformationWrapperForLanguageConvert uses to share a debug information creator for each
 * code block. Keys are matched by their own Equals and GetHashCode.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    using System;
    using System.Collections.Generic;
    internal class StaticPayLoadCache
    {
        private static Dictionary<Object, Object> m_PayLoadKeyValue;

        static StaticPayLoadCache()
        {
            m_PayLoadKeyValue = new Dictionary<object, object>();
        }

        /// <summary>
        /// An existing key has its value replaced instead of throwing as Dictionary.Add would, and
        /// a null key or null value is rejected.
        /// </summary>
        public static void AddKeyValue(Object key, Object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (m_PayLoadKeyValue.ContainsKey(key))
            {
                m_PayLoadKeyValue.Remove(key);
            }
            m_PayLoadKeyValue.Add(key, value);
        }

        /// <summary>
        /// A null key and an absent key both return null; because AddKeyValue rejects null values,
        /// a null result always means there is no entry.
        /// </summary>
        public static Object GetValue(Object key)
        {
            if (key == null)
            {
                return null;
            }
            Object Value;
            if (m_PayLoadKeyValue.TryGetValue(key, out Value))
            {
                return Value;
            }
            return null;
        }

        /// <summary>
        /// Null or absent keys are ignored without an error.
        /// </summary>
        public static void DeleteKey(Object key)
        {
            if (key != null)
            {
                if (m_PayLoadKeyValue.ContainsKey(key))
                {
                    m_PayLoadKeyValue.Remove(key);
                }
            }
        }
    }
}
