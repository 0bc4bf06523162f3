// Stands in for the host framework's Siemens.Automation.Basics.Browsing class NotFilter, as the PLC languages name it.
namespace Siemens.Automation.Basics.Browsing
{
    public class NotFilter : IBrowsingFilter
    {
        private readonly IBrowsingFilter m_Filter;

        public NotFilter(IBrowsingFilter filter)
        {
            m_Filter = filter;
        }

        public bool MatchesFilter(IBrowsable browsable)
        {
            return !m_Filter.MatchesFilter(browsable);
        }

        public IBrowsingFilter Clone()
        {
            return new NotFilter(m_Filter.Clone());
        }
    }
}
