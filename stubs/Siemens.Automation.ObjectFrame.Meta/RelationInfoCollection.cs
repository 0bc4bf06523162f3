// Stand-in for the host framework: the relations of an object type, as the objects in memory know them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.ObjectFrame.Meta
{
    internal sealed class RelationInfoCollection : IRelationInfoCollection
    {
        private readonly List<IRelationInfo> m_Relations;

        internal RelationInfoCollection(IEnumerable<IRelationInfo> relations)
        {
            m_Relations = relations.ToList();
        }

        public int Count => m_Relations.Count;

        public IRelationInfo this[string name] => m_Relations.FirstOrDefault(r => r.Name == name || r.FullName == name);

        public IEnumerator<IRelationInfo> GetEnumerator() => m_Relations.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
