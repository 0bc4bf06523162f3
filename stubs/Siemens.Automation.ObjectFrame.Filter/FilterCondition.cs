// Stands in for the host framework's object frame queries: the condition the selected objects must meet.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class FilterCondition
    {
        public FilterCondition(ICoreContext context, FilterExpression expression)
        {
            Expression = expression;
        }

        internal FilterExpression Expression { get; }
    }
}
