// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter.ParameterExpression.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class ParameterExpression : FilterExpression
    {
    }
}
