// Stands in for the host framework's object frame queries: the condition the selected objects must meet.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class FilterCondition
    {
        public FilterCondition(ICoreContext context, FilterExpression expression)
        {
            Expression = expression;
        }

        /// <summary>A condition on the objects of the persistence's project context.</summary>
        public FilterCondition(ICorePersistence persistence, FilterExpression expression)
        {
            Expression = expression;
        }

        internal FilterExpression Expression { get; }
    }
}
