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

        internal override object Evaluate(ICoreObject coreObject, IDictionary<string, object> parameters)
        {
            Type setType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(m_Attribute.AttributeSetName)).FirstOrDefault(t => t != null);
            var set = setType == null ? null : coreObject.GetAttributeSet(setType);
            return set is IGenericAttributeSet generic ? generic.GetAttribute(m_Attribute.Name) : set?.GetType().GetProperty(m_Attribute.Name)?.GetValue(set);
        }
    }
}
