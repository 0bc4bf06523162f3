// Stands in for the host framework's object frame queries: a named parameter, given when the query runs.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class QueryParameter
    {
        public QueryParameter(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>The value the query runs with.</summary>
        public object Value { get; set; }
    }
}
