// Stand-in for the host framework's object frame queries: the bits two numbers have in common.
using System;
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public class BitwiseAndExpression : FilterExpression
    {
        readonly FilterExpression m_Left;
        readonly FilterExpression m_Right;

        public BitwiseAndExpression(FilterExpression left, FilterExpression right)
        {
            m_Left = left;
            m_Right = right;
        }

        /// <summary>The bitwise and of both values as a long; null where either is no number.</summary>
        internal override object Evaluate(ICoreObject coreObject, IDictionary<string, object> parameters)
        {
            object left = m_Left.Evaluate(coreObject, parameters);
            object right = m_Right.Evaluate(coreObject, parameters);
            if (!(left is IConvertible) || !(right is IConvertible) || left is string || right is string)
            {
                return null;
            }
            return Convert.ToInt64(left) & Convert.ToInt64(right);
        }
    }
}
