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

        /// <summary>A writable collection holding a copy of the values (read-only collections are not kept here).</summary>
        public NameObjectCollection(IDictionary values, bool readOnly) : this()
        {
            if (readOnly)
                throw new System.NotSupportedException("A read-only collection is not kept by this stand-in.");
            foreach (DictionaryEntry entry in values)
                m_Values.Add(entry.Key, entry.Value);
        }

        public object this[string name] { get => m_Values[name]; set => m_Values[name] = value; }

        /// <summary>The name and value at the position (in the order added).</summary>
        public DictionaryEntry this[int index] => m_Values.Cast<DictionaryEntry>().ElementAt(index);
        public string[] AllKeys => m_Values.Keys.Cast<string>().ToArray();

        /// <summary>The values, in the order added.</summary>
        public object[] AllValues => m_Values.Values.Cast<object>().ToArray();

        /// <summary>Whether a value of the name is held.</summary>
        public bool Contains(string name) => m_Values.Contains(name);

        /// <summary>Whether any value is held.</summary>
        public bool HasKeys => m_Values.Count > 0;

        public void Add(string name, object value) => m_Values.Add(name, value);

        public int Count => m_Values.Count;

        public KeyCollection Keys => new KeyCollection(this);

        public void Remove(string name) => m_Values.Remove(name);

        public void Clear() => m_Values.Clear();

        /// <summary>Copies every name and value into the other collection (a value of the same name there is replaced).</summary>
        public void MergeTo(NameObjectCollection target)
        {
            foreach (DictionaryEntry entry in m_Values)
                target[(string)entry.Key] = entry.Value;
        }

        public IEnumerator GetEnumerator() => m_Values.GetEnumerator();

        /// <summary>The names of a collection, in the order added.</summary>
        public sealed class KeyCollection : ICollection, System.Collections.Generic.IEnumerable<string>
        {
            readonly NameObjectCollection m_Owner;

            internal KeyCollection(NameObjectCollection owner) => m_Owner = owner;

            public int Count => m_Owner.Count;

            public bool IsSynchronized => false;

            public object SyncRoot => m_Owner;

            public bool Contains(string name) => m_Owner.Contains(name);

            public void CopyTo(System.Array array, int index) => m_Owner.m_Values.Keys.CopyTo(array, index);

            public System.Collections.Generic.IEnumerator<string> GetEnumerator() => m_Owner.m_Values.Keys.Cast<string>().GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
