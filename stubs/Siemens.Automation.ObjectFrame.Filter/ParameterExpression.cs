// Stands in for the host framework's object frame queries: the value of a query parameter.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public class ParameterExpression : FilterExpression
    {
        readonly QueryParameter m_Parameter;

        public ParameterExpression(QueryParameter parameter)
        {
            m_Parameter = parameter;
        }

        internal override object Evaluate(ICoreObject coreObject, IDictionary<string, object> parameters)
        {
            return parameters != null && parameters.TryGetValue(m_Parameter.Name, out object value) ? value : m_Parameter.Value;
        }
    }
}
