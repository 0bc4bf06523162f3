// Stands in for the host framework's object frame queries: a query, run over a context with start objects.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public interface IQueryExpression : System.IDisposable
    {
        /// <summary>The query's parameters, whose values it runs with.</summary>
        QueryParameterCollection Parameters { get; }

        /// <summary>The objects the query starts from where it is run without others given (null: the whole context).</summary>
        ICoreObject[] StartObjects { get; set; }
    }
}
