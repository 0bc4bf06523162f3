// Stands in for the host framework's object frame queries: the objects of the selected iterator that meet the filter.
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public sealed class QueryExpression : IQueryExpression
    {
        readonly ObjectReferenceExpression m_Select;
        readonly FilterCondition m_Filter;

        readonly SortCondition m_Sort;
        readonly HashSet<string> m_Options = new HashSet<string>();

        internal QueryExpression(ObjectReferenceExpression select, FilterCondition filter, SortCondition sort = null)
        {
            m_Select = select;
            m_Filter = filter;
            m_Sort = sort;
        }

        /// <summary>Adds an option of the query (e.g. NATURALSORT); the stand-in orders by the values' own comparison either way.</summary>
        public void AddOption(string option)
        {
            m_Options.Add(option);
        }

        public QueryParameterCollection Parameters { get; } = new QueryParameterCollection();

        public ICoreObject[] StartObjects { get; set; }

        /// <summary>A query in memory holds nothing to release.</summary>
        public void Dispose()
        {
        }

        /// <summary>The values a value query selects of each object (its SELECT list), e.g. "block.ID".</summary>
        internal string[] Columns { get; set; } = new string[0];

        /// <summary>The names the result gives the values of the SELECT list, in its order.</summary>
        internal string[] ColumnNames { get; set; } = new string[0];

        internal List<ICoreObject> Evaluate(CoreContext context, ICoreObject[] startObjects, IDictionary<string, object> parameters = null)
        {
            parameters = parameters ?? Parameters.Values();
            IEnumerable<ICoreObject> selected = m_Select.Iterator.Evaluate(context, startObjects).Distinct()
                .Where(o => !o.IsDeleted && (m_Filter == null || Equals(m_Filter.Expression.Evaluate(o, parameters), true)));
            IOrderedEnumerable<ICoreObject> ordered = null;
            foreach (var criterion in m_Sort?.Criteria ?? Enumerable.Empty<KeyValuePair<FilterExpression, Siemens.Automation.Basics.Browsing.SortDirection>>())
            {
                FilterExpression expression = criterion.Key;
                bool descending = criterion.Value == Siemens.Automation.Basics.Browsing.SortDirection.Descending;
                System.Func<ICoreObject, object> key = o => expression.Evaluate(o, parameters);
                ordered = ordered == null
                    ? (descending ? selected.OrderByDescending(key, Comparer<object>.Default) : selected.OrderBy(key, Comparer<object>.Default))
                    : (descending ? ordered.ThenByDescending(key, Comparer<object>.Default) : ordered.ThenBy(key, Comparer<object>.Default));
            }
            return (ordered ?? selected).ToList();
        }
    }
}
