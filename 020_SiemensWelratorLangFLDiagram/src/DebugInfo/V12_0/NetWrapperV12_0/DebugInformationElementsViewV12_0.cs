using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0
{
    /// <summary>
    /// A read-only view of one element collection of the recalculation net, typed to the wrapper
    /// class the V12_0 net creates. It reads the net's current collection on every call, so it
    /// follows the net through each rebuild.
    /// </summary>
    internal sealed class DebugInformationElementsViewV12_0<TKey, TBase, TElement> : IReadOnlyDictionary<TKey, TElement>
        where TElement : TBase
    {
        private readonly Func<IDictionary<TKey, TBase>> m_Elements;

        public DebugInformationElementsViewV12_0(Func<IDictionary<TKey, TBase>> elements)
        {
            m_Elements = elements;
        }

        public int Count
        {
            get { return m_Elements().Count; }
        }

        public TElement this[TKey key]
        {
            get { return (TElement)m_Elements()[key]; }
        }

        public IEnumerable<TKey> Keys
        {
            get { return m_Elements().Keys; }
        }

        public IEnumerable<TElement> Values
        {
            get { return m_Elements().Values.Cast<TElement>(); }
        }

        public bool ContainsKey(TKey key)
        {
            return m_Elements().ContainsKey(key);
        }

        public bool TryGetValue(TKey key, out TElement value)
        {
            TBase element;
            bool found = m_Elements().TryGetValue(key, out element) && element is TElement;
            value = found ? (TElement)element : default(TElement);
            return found;
        }

        public IEnumerator<KeyValuePair<TKey, TElement>> GetEnumerator()
        {
            return m_Elements().Select(pair => new KeyValuePair<TKey, TElement>(pair.Key, (TElement)pair.Value)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
