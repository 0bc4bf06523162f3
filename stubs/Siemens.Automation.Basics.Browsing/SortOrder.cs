// Stands in for the host framework's Siemens.Automation.Basics.Browsing.SortOrder.
namespace Siemens.Automation.Basics.Browsing
{
    public class SortOrder
    {
    }
}
