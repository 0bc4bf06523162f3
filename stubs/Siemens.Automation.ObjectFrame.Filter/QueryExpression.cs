// Stands in for the host framework's object frame queries: the objects of the selected iterator that meet the filter.
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.ObjectFrame.Filter
{
    internal sealed class QueryExpression : IQueryExpression
    {
        readonly ObjectReferenceExpression m_Select;
        readonly FilterCondition m_Filter;

        internal QueryExpression(ObjectReferenceExpression select, FilterCondition filter)
        {
            m_Select = select;
            m_Filter = filter;
        }

        public QueryParameterCollection Parameters { get; } = new QueryParameterCollection();

        public ICoreObject[] StartObjects { get; set; }

        /// <summary>A query in memory holds nothing to release.</summary>
        public void Dispose()
        {
        }

        /// <summary>The values a value query selects of each object (its SELECT list), e.g. "block.ID".</summary>
        internal string[] Columns { get; set; } = new string[0];

        internal List<ICoreObject> Evaluate(CoreContext context, ICoreObject[] startObjects, IDictionary<string, object> parameters = null)
        {
            parameters = parameters ?? Parameters.Values();
            return m_Select.Iterator.Evaluate(context, startObjects).Distinct()
                .Where(o => !o.IsDeleted && (m_Filter == null || Equals(m_Filter.Expression.Evaluate(o, parameters), true))).ToList();
        }
    }
}
