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
    }
}
