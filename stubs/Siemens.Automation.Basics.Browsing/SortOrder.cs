// Stands in for the host framework's Siemens.Automation.Basics.Browsing.SortOrder: an attribute
// (ICoreAttributes-style full name, or a property name) to sort by and its direction.
namespace Siemens.Automation.Basics.Browsing
{
    public class SortOrder
    {
        public SortOrder(string attributeName, SortDirection direction)
        {
            AttributeName = attributeName;
            Direction = direction;
        }

        public string AttributeName { get; }
        public SortDirection Direction { get; }
    }
}
