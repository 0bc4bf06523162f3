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

        public ICollection Keys => m_Values.Keys;

        public void Remove(string name) => m_Values.Remove(name);

        public void Clear() => m_Values.Clear();

        public IEnumerator GetEnumerator() => m_Values.GetEnumerator();
    }
}
