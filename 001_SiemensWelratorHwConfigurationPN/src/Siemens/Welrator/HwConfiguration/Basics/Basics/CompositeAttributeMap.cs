using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// Attributes kept together under one attribute of an object (e.g. its "AdditionalInfos"): each a name, a value (as
    /// text) and meta data that tells how it is kept (e.g. read only and its type).
    /// </summary>
    public class CompositeAttributeMap : ICompositeAttributeMap
    {
        private readonly Dictionary<string, Entry> m_Entries = new Dictionary<string, Entry>();
        private readonly List<string> m_Names = new List<string>();

        public CompositeAttributeMap()
        {
        }

        /// <summary>The map of the attributes as the object keeps them (<see cref="ToCoreData"/>); empty for none.</summary>
        public CompositeAttributeMap(string[] coreData)
        {
            for (int index = 0; coreData != null && index + 2 < coreData.Length; index += 3)
            {
                Add(coreData[index], coreData[index + 1], coreData[index + 2]);
            }
        }

        /// <summary>The attribute of the name; an entry without value and meta data where the map holds none.</summary>
        public Entry this[string name] => name != null && m_Entries.TryGetValue(name, out Entry entry) ? entry : new Entry(name, null, null);

        /// <summary>Adds the attribute, or gives the one of the name the new value and meta data.</summary>
        public void Add(string name, string value, string metaData)
        {
            if (!m_Entries.ContainsKey(name))
            {
                m_Names.Add(name);
            }
            m_Entries[name] = new Entry(name, value, metaData);
        }

        public string[] ToCoreData()
        {
            List<string> coreData = new List<string>();
            foreach (string name in m_Names)
            {
                Entry entry = m_Entries[name];
                coreData.Add(entry.Name);
                coreData.Add(entry.Value);
                coreData.Add(entry.MetaData);
            }
            return coreData.ToArray();
        }

        /// <summary>An attribute of the map.</summary>
        public sealed class Entry
        {
            internal Entry(string name, string value, string metaData)
            {
                Name = name;
                Value = value;
                MetaData = metaData;
            }

            public string Name { get; }

            public string Value { get; }

            public string MetaData { get; }
        }
    }
}
