// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter.AttributeReferenceExpression.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class AttributeReferenceExpression : FilterExpression
    {
    }
}
