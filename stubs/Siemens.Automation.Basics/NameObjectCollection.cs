// Stands in for the host framework's Siemens.Automation.Basics.NameObjectCollection: values by name, in
// the order added (a command's arguments).
using System.Collections;
using System.Collections.Specialized;
using System.Linq;

namespace Siemens.Automation.Basics
{
    public class NameObjectCollection : IEnumerable
    {
        readonly OrderedDictionary m_Values;

        public NameObjectCollection() { m_Values = new OrderedDictionary(); }
        public NameObjectCollection(int capacity) { m_Values = new OrderedDictionary(capacity); }

        public object this[string name] { get => m_Values[name]; set => m_Values[name] = value; }

        /// <summary>The name and value at the position (in the order added).</summary>
        public DictionaryEntry this[int index] => m_Values.Cast<DictionaryEntry>().ElementAt(index);
        public string[] AllKeys => m_Values.Keys.Cast<string>().ToArray();

        public void Add(string name, object value) => m_Values.Add(name, value);

        public int Count => m_Values.Count;

        /// <summary>Whether the collection holds any named value.</summary>
        public bool HasKeys => m_Values.Count > 0;

        public KeysCollection Keys => new KeysCollection(m_Values.Keys);

        public void Remove(string name) => m_Values.Remove(name);

        public void Clear() => m_Values.Clear();

        public IEnumerator GetEnumerator() => m_Values.GetEnumerator();

        /// <summary>The names of the collection, in the order added.</summary>
        public class KeysCollection : ICollection
        {
            readonly ICollection m_Keys;

            internal KeysCollection(ICollection keys) { m_Keys = keys; }

            public bool Contains(string name) => m_Keys.Cast<string>().Contains(name);

            public int Count => m_Keys.Count;
            public object SyncRoot => m_Keys.SyncRoot;
            public bool IsSynchronized => m_Keys.IsSynchronized;
            public void CopyTo(System.Array array, int index) => m_Keys.CopyTo(array, index);
            public IEnumerator GetEnumerator() => m_Keys.GetEnumerator();
        }
    }
}
