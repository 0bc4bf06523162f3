/*
 * Memoizes a value getter with least-recently-used eviction. The dictionary holds the results, and
 * m_Keys orders the keys from least to most recently requested. Get keeps the two collections in
 * step.
 */
using Siemens.Automation.Basics.Collections.Generic;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    public class ValueCache<TIn, TOut>
    {
        private readonly PEDictionary<TIn, TOut> m_Cache;

        private readonly List<TIn> m_Keys;

        private readonly Func<TIn, TOut> m_ValueGetter;

        private readonly int m_Capacity;

        public ValueCache(Func<TIn, TOut> valueGetter, int capacity)
        {
            if (valueGetter == null) { throw new ArgumentNullException(nameof(valueGetter)); }

            m_Cache = new PEDictionary<TIn, TOut>();
            m_Keys = new List<TIn>();
            m_Capacity = capacity;

            m_ValueGetter = valueGetter;
        }

        public ValueCache(Func<TIn, TOut> valueGetter)
            : this(valueGetter, int.MaxValue)
        {
        }

        public TOut Get(TIn input)
        {
            TOut output;
            // On a hit, the key is removed here and re-added at the end below, which marks it as
            // most recent.
            if (m_Cache.TryGetValue(input, out output))
            {
                m_Keys.Remove(input);
            }
            else
            {
                // With capacity 2, Get(a), Get(b), Get(a) leaves the keys as [b, a]; Get(c) then
                // evicts b, the front key.
                if (m_Cache.Count == m_Capacity)
                {
                    m_Cache.Remove(m_Keys[0]);
                    m_Keys.RemoveAt(0);
                }

                output = m_ValueGetter(input);
                m_Cache[input] = output;
            }

            m_Keys.Add(input);
            return output;
        }

        public IEnumerable<TOut> GetAllCached()
        {
            // Values come out in dictionary order, not in recency order.
            return m_Cache.Values;
        }

        public void Clear()
        {
            m_Cache.Clear();
            m_Keys.Clear();
        }
    }
}
