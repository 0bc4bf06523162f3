// Stands in for the host framework's object frame queries: the order of the selected objects (none: as created).
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class SortCondition
    {
    }
}
