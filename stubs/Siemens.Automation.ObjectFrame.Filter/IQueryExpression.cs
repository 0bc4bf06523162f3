// Stands in for the host framework's object frame queries: a query, run over a context with start objects.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public interface IQueryExpression
    {
        /// <summary>The query's parameters, whose values it runs with.</summary>
        QueryParameterCollection Parameters { get; }
    }
}
