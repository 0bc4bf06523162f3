// Stands in for the host framework's object frame queries: the order of the selected objects (none: as created); each
// criterion orders by the value of an expression, in its direction, after the criteria added before it.
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public class SortCondition
    {
        /// <summary>No order: the objects as created.</summary>
        public static readonly SortCondition Empty = new SortCondition();

        internal List<KeyValuePair<FilterExpression, SortDirection>> Criteria { get; } = new List<KeyValuePair<FilterExpression, SortDirection>>();

        public void AddCriteria(FilterExpression expression, SortDirection direction)
        {
            Criteria.Add(new KeyValuePair<FilterExpression, SortDirection>(expression, direction));
        }
    }
}
