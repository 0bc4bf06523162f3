// Stands in for the host framework's object frame queries: a named parameter, given when the query runs.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class QueryParameter
    {
        public QueryParameter(string name)
        {
            Name = name;
        }

        /// <summary>A parameter with the value it runs with unless the run gives another.</summary>
        public QueryParameter(string name, object value)
            : this(name)
        {
            Value = value;
        }

        public string Name { get; }

        /// <summary>The value the query runs with.</summary>
        public object Value { get; set; }
    }
}
