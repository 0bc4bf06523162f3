// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter.FilterCondition.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class FilterCondition
    {
    }
}
