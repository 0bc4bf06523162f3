// Stands in for the host framework's Siemens.Automation.Basics.Collections.Generic.PEDictionary: a dictionary.
using System.Collections.Generic;

namespace Siemens.Automation.Basics.Collections.Generic
{
    public class PEDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public PEDictionary() { }
        public PEDictionary(int initCap) : base(initCap) { }
        public PEDictionary(IDictionary<TKey, TValue> items) : base(items) { }
        public PEDictionary(IEqualityComparer<TKey> comparer) : base(comparer) { }
        public PEDictionary(int initCap, IEqualityComparer<TKey> comparer) : base(initCap, comparer) { }
        public PEDictionary(IDictionary<TKey, TValue> items, IEqualityComparer<TKey> comparer) : base(items, comparer) { }
    }
}
