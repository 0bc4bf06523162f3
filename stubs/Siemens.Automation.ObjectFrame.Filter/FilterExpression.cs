// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter.FilterExpression.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public abstract class FilterExpression
    {
    }
}
