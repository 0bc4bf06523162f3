// Stands in for the host framework's Siemens.Automation.Basics.Browsing class OrFilter, as the PLC languages name it.
namespace Siemens.Automation.Basics.Browsing
{
    public class OrFilter : IBrowsingFilter
    {
        private readonly IBrowsingFilter[] m_Filters;

        public OrFilter(params IBrowsingFilter[] filters)
        {
            m_Filters = filters ?? new IBrowsingFilter[0];
        }

        public bool MatchesFilter(IBrowsable browsable)
        {
            return System.Linq.Enumerable.Any(m_Filters, filter => filter.MatchesFilter(browsable));
        }

        public IBrowsingFilter Clone()
        {
            return new OrFilter(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(m_Filters, filter => filter.Clone())));
        }
    }
}
