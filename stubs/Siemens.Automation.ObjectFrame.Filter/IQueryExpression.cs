// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter.IQueryExpression.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public interface IQueryExpression
    {
    }
}
