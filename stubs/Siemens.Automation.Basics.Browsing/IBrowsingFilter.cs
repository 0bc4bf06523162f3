// Stands in for the host framework's Siemens.Automation.Basics.Browsing.IBrowsingFilter.
namespace Siemens.Automation.Basics.Browsing
{
    public interface IBrowsingFilter
    {
        bool MatchesFilter(IBrowsable browsable);
        IBrowsingFilter Clone();
    }
}
