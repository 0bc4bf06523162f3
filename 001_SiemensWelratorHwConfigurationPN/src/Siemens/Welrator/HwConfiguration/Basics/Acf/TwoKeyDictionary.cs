using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>Values by a pair of keys (e.g. slot and subslot); a missing pair gives the default value.</summary>
    public class TwoKeyDictionary<TKey1, TKey2, TValue>
    {
        private readonly Dictionary<Tuple<TKey1, TKey2>, TValue> m_Values = new Dictionary<Tuple<TKey1, TKey2>, TValue>();

        public bool ContainsKey(TKey1 key1, TKey2 key2)
        {
            return m_Values.ContainsKey(Tuple.Create(key1, key2));
        }

        /// <summary>The value of the pair, or the default value when the pair has none.</summary>
        public TValue GetValue(TKey1 key1, TKey2 key2)
        {
            return m_Values.TryGetValue(Tuple.Create(key1, key2), out TValue value) ? value : default(TValue);
        }

        /// <summary>Sets the value of the pair, replacing the one it had.</summary>
        public void SetValue(TKey1 key1, TKey2 key2, TValue value)
        {
            m_Values[Tuple.Create(key1, key2)] = value;
        }
    }
}
