// Stands in for the host framework's Siemens.Automation.Basics.Collections.Generic class PELeastRecentlyUsedCache<TKey,
// TValue>, as the PLC languages name it: a dictionary of at most maxSize entries; adding to a full cache drops the
// entry used least recently (read by TryGetValue or added).
using System.Collections.Generic;

namespace Siemens.Automation.Basics.Collections.Generic
{
    public class PELeastRecentlyUsedCache<TKey, TValue>
    {
        private readonly int m_MaxSize;
        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> m_Entries =
            new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();
        private readonly LinkedList<KeyValuePair<TKey, TValue>> m_UseOrder = new LinkedList<KeyValuePair<TKey, TValue>>();

        public PELeastRecentlyUsedCache(int maxSize)
        {
            m_MaxSize = maxSize;
        }

        public void Add(TKey key, TValue value)
        {
            Remove(key);
            if (m_Entries.Count >= m_MaxSize && m_UseOrder.Last != null)
            {
                m_Entries.Remove(m_UseOrder.Last.Value.Key);
                m_UseOrder.RemoveLast();
            }

            m_Entries.Add(key, m_UseOrder.AddFirst(new KeyValuePair<TKey, TValue>(key, value)));
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            if (m_Entries.TryGetValue(key, out LinkedListNode<KeyValuePair<TKey, TValue>> node))
            {
                m_UseOrder.Remove(node);
                m_UseOrder.AddFirst(node);
                value = node.Value.Value;
                return true;
            }

            value = default(TValue);
            return false;
        }

        public bool Remove(TKey key)
        {
            if (!m_Entries.TryGetValue(key, out LinkedListNode<KeyValuePair<TKey, TValue>> node))
            {
                return false;
            }

            m_UseOrder.Remove(node);
            return m_Entries.Remove(key);
        }

        public void Clear()
        {
            m_Entries.Clear();
            m_UseOrder.Clear();
        }
    }
}
