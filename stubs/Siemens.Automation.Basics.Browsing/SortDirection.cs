// Stands in for the host framework's Siemens.Automation.Basics.Browsing.SortDirection.
namespace Siemens.Automation.Basics.Browsing
{
    public enum SortDirection
    {
        Undefinded, Ascending, Descending
    }
}
