// Stands in for the host framework's object frame queries: the named parameters of a query and the values set for
// them before it runs (a parameter is made when it is first named).
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public class QueryParameterCollection
    {
        readonly Dictionary<string, QueryParameter> m_Parameters = new Dictionary<string, QueryParameter>();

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

        internal IDictionary<string, object> Values => m_Parameters.Values.ToDictionary(p => p.Name, p => p.Value);
    }
}
