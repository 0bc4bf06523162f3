// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter.ConstantExpression.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class ConstantExpression : FilterExpression
    {
    }
}
