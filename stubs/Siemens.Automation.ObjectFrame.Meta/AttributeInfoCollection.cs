// Stand-in for the host framework: the attributes of an attribute set of the meta model, by name and by their slot.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.ObjectFrame.Meta
{
    public sealed class AttributeInfoCollection : IReadOnlyDictionary<string, IAttributeInfo>
    {
        private readonly List<IAttributeInfo> m_Attributes;
        private readonly Dictionary<string, IAttributeInfo> m_ByName;

        internal AttributeInfoCollection(IEnumerable<IAttributeInfo> attributes)
        {
            m_Attributes = attributes.OrderBy(a => a.Index).ToList();
            m_ByName = m_Attributes.ToDictionary(a => a.Name);
        }

        /// <summary>The attribute in the slot.</summary>
        public IAttributeInfo this[int index] => m_Attributes[index];

        public IAttributeInfo this[string key] => m_ByName[key];

        public IEnumerable<string> Keys => m_ByName.Keys;

        public IEnumerable<IAttributeInfo> Values => m_Attributes;

        public int Count => m_Attributes.Count;

        public bool ContainsKey(string key) => m_ByName.ContainsKey(key);

        /// <summary>The slot of the attribute of that name; -1 for a name the set doesn't have.</summary>
        public int GetIndex(string name) => name != null && m_ByName.TryGetValue(name, out IAttributeInfo info) ? info.Index : -1;

        public bool TryGetValue(string key, out IAttributeInfo value) => m_ByName.TryGetValue(key, out value);

        /// <summary>The attributes in the order of their slots (as a foreach over the collection gives them).</summary>
        public IEnumerator<IAttributeInfo> GetEnumerator() => m_Attributes.GetEnumerator();

        IEnumerator<KeyValuePair<string, IAttributeInfo>> IEnumerable<KeyValuePair<string, IAttributeInfo>>.GetEnumerator() => m_Attributes.Select(a => new KeyValuePair<string, IAttributeInfo>(a.Name, a)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
