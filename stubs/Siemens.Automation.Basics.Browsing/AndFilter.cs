// Stands in for the host framework's Siemens.Automation.Basics.Browsing class AndFilter, as the PLC languages name it.
namespace Siemens.Automation.Basics.Browsing
{
    public class AndFilter : IBrowsingFilter
    {
        private readonly IBrowsingFilter[] m_Filters;

        public AndFilter(params IBrowsingFilter[] filters)
        {
            m_Filters = filters ?? new IBrowsingFilter[0];
        }

        public bool MatchesFilter(IBrowsable browsable)
        {
            return System.Linq.Enumerable.All(m_Filters, filter => filter.MatchesFilter(browsable));
        }

        public IBrowsingFilter Clone()
        {
            return new AndFilter(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(m_Filters, filter => filter.Clone())));
        }
    }
}
