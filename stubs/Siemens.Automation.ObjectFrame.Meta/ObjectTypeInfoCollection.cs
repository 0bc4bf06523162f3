// Stand-in for the host framework's object frame: the object types a type collection of the in-memory meta model holds.
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Meta
{
    internal sealed class ObjectTypeInfoCollection : IObjectTypeInfoCollection
    {
        readonly List<IObjectTypeInfo> m_Types;

        internal ObjectTypeInfoCollection(IEnumerable<IObjectTypeInfo> types)
        {
            m_Types = new List<IObjectTypeInfo>(types);
        }

        public IEnumerator GetEnumerator() => m_Types.GetEnumerator();
    }
}
