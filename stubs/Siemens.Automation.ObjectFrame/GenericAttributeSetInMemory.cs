// Stands in for the host framework's object frame: an attribute set that the model declares without
// generated code (an expando set), its attributes kept on the object by name.
using System;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Automation.ObjectFrame
{
    internal sealed class GenericAttributeSetInMemory : IGenericAttributeSet
    {
        readonly CoreObjectInMemory m_CoreObject;
        readonly Type m_AttributeSetType;

        public ICoreObject CoreObject => m_CoreObject;

        internal GenericAttributeSetInMemory(CoreObjectInMemory coreObject, Type attributeSetType)
        {
            m_CoreObject = coreObject;
            m_AttributeSetType = attributeSetType;
        }

        public object GetAttribute(string name)
        {
            return m_CoreObject.GetValue((m_AttributeSetType, name));
        }

        public void SetAttribute(string name, object value)
        {
            m_CoreObject.SetValue((m_AttributeSetType, name), value, new AttributeChange(AttributeSetInfo.Expando(m_AttributeSetType), null, name));
        }

        public int AttributeCount => m_CoreObject.NamesOf(m_AttributeSetType).Count;

        public System.Collections.Generic.ICollection<string> Names => m_CoreObject.NamesOf(m_AttributeSetType).AsReadOnly();

        public System.Collections.Generic.ICollection<object> Values => m_CoreObject.NamesOf(m_AttributeSetType).ConvertAll(GetAttribute).AsReadOnly();

        public IGenericAttributeSetEnumerator GetEnumerator() => new Enumerator(this, m_CoreObject.NamesOf(m_AttributeSetType));

        public void SetAttribute(int index, object value)
        {
            SetAttribute(m_CoreObject.NamesOf(m_AttributeSetType)[index], value);
        }

        /// <summary>Walks the names held when it was made, reading each value as it comes.</summary>
        internal sealed class Enumerator : IGenericAttributeSetEnumerator
        {
            readonly IGenericAttributeSet m_Set;
            readonly System.Collections.Generic.List<string> m_Names;
            int m_Index = -1;

            internal Enumerator(IGenericAttributeSet set, System.Collections.Generic.List<string> names)
            {
                m_Set = set;
                m_Names = names;
            }

            public bool MoveNext() => ++m_Index < m_Names.Count;

            public void Reset() => m_Index = -1;

            public string Name => m_Names[m_Index];

            public int Index => m_Index;

            public object Value => m_Set.GetAttribute(Name);

            public AttributeSetEntry Current => new AttributeSetEntry(Name, Index, Value);
        }
    }
}
