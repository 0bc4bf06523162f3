// Stands in for the host framework's Siemens.Automation.Basics.Browsing.BrowsingSorter: sorts
// browsables (as property containers) by the property values its orders name (the last part of a dotted name), as text;
// Undefinded sorts ascending.
using System;
using System.Linq;

namespace Siemens.Automation.Basics.Browsing
{
    public class BrowsingSorter : IBrowsingSorter
    {
        readonly SortOrder[] m_Orders;

        public BrowsingSorter(SortOrder[] orders)
        {
            m_Orders = orders;
        }

        /// <summary>Sorts by one property.</summary>
        public BrowsingSorter(SortOrder order)
            : this(new[] { order })
        {
        }

        public int Compare(IBrowsable x, IBrowsable y)
        {
            foreach (var order in m_Orders)
            {
                string name = order.AttributeName.Split('.').Last();
                int result = string.Compare((x as DataBinding.IPropertyContainer)?[name]?.PropertyValue?.ToString(), (y as DataBinding.IPropertyContainer)?[name]?.PropertyValue?.ToString(), StringComparison.CurrentCultureIgnoreCase);
                if (result != 0)
                    return order.Direction == SortDirection.Descending ? -result : result;
            }
            return 0;
        }

        public IBrowsingSorter Clone() => new BrowsingSorter(m_Orders.ToArray());
    }
}
