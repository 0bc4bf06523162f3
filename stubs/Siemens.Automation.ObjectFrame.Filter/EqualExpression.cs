// Stands in for the host framework's object frame queries: whether two expressions have equal values.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public class EqualExpression : FilterExpression
    {
        readonly FilterExpression m_Left;
        readonly FilterExpression m_Right;

        public EqualExpression(FilterExpression left, FilterExpression right)
        {
            m_Left = left;
            m_Right = right;
        }

        internal override object Evaluate(ICoreObject coreObject, IDictionary<string, object> parameters)
        {
            return Equals(m_Left.Evaluate(coreObject, parameters), m_Right.Evaluate(coreObject, parameters));
        }
    }
}
