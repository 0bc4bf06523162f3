// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter.SortCondition.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class SortCondition
    {
    }
}
