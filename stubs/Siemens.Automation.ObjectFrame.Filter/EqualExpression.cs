// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter.EqualExpression.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class EqualExpression : FilterExpression
    {
    }
}
