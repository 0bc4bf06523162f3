// Stands in for the host framework's Siemens.Automation.Basics.Browsing.BrowsingSorter.
namespace Siemens.Automation.Basics.Browsing
{
    public class BrowsingSorter
    {
    }
}
