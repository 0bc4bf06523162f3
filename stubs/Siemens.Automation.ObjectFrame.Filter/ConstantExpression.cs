// Stands in for the host framework's object frame queries: a constant.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public class ConstantExpression : FilterExpression
    {
        readonly object m_Value;

        public ConstantExpression(object value)
        {
            m_Value = value;
        }

        internal override object Evaluate(ICoreObject coreObject, IDictionary<string, object> parameters) => m_Value;
    }
}
