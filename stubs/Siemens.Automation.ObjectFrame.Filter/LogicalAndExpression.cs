// Stands in for the host framework's object frame queries: whether both expressions hold.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public class LogicalAndExpression : FilterExpression
    {
        readonly FilterExpression m_Left;
        readonly FilterExpression m_Right;

        public LogicalAndExpression(FilterExpression left, FilterExpression right)
        {
            m_Left = left;
            m_Right = right;
        }

        internal override object Evaluate(ICoreObject coreObject, IDictionary<string, object> parameters)
        {
            return Equals(m_Left.Evaluate(coreObject, parameters), true) && Equals(m_Right.Evaluate(coreObject, parameters), true);
        }
    }
}
