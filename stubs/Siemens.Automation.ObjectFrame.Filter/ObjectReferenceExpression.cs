// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter.ObjectReferenceExpression.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class ObjectReferenceExpression : FilterExpression
    {
    }
}
