// Stands in for the host framework's object frame queries: the parameters of a query by name, whose values
// are set before it runs.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public class QueryParameterCollection
    {
        readonly Dictionary<string, QueryParameter> m_Parameters = new Dictionary<string, QueryParameter>();

        /// <summary>The parameter of that name; a new one with no value on first use.</summary>
        public QueryParameter this[string name]
        {
            get
            {
                if (!m_Parameters.TryGetValue(name, out QueryParameter parameter))
                {
                    m_Parameters[name] = parameter = new QueryParameter(name);
                }
                return parameter;
            }
        }

        internal IDictionary<string, object> Values()
        {
            var values = new Dictionary<string, object>();
            foreach (QueryParameter parameter in m_Parameters.Values)
            {
                values[parameter.Name] = parameter.Value;
            }
            return values;
        }
    }
}
