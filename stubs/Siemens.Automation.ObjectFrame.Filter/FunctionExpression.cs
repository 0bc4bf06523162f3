// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter.FunctionExpression.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class FunctionExpression : FilterExpression
    {
    }
}
