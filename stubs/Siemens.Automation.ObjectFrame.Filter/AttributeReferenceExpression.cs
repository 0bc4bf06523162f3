// Stands in for the host framework's object frame queries: the value of an attribute of the object.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public class AttributeReferenceExpression : FilterExpression
    {
        readonly IAttributeInfo m_Attribute;

        public AttributeReferenceExpression(IAttributeInfo attribute, Iterator from)
        {
            m_Attribute = attribute;
        }

        readonly Type m_AttributeSetType;
        readonly string m_AttributeName;

        /// <summary>The attribute of the name in the attribute set of the type.</summary>
        public AttributeReferenceExpression(ICoreContext context, Type attributeSetType, string attributeName, Iterator from)
        {
            m_AttributeSetType = attributeSetType;
            m_AttributeName = attributeName;
        }

        internal override object Evaluate(ICoreObject coreObject, IDictionary<string, object> parameters)
        {
            Type setType = m_AttributeSetType ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(m_Attribute.AttributeSetName)).FirstOrDefault(t => t != null);
            string name = m_Attribute?.Name ?? m_AttributeName;
            var set = setType == null ? null : coreObject.GetAttributeSet(setType);
            return set is IGenericAttributeSet generic ? generic.GetAttribute(name) : set?.GetType().GetProperty(name)?.GetValue(set);
        }
    }
}
