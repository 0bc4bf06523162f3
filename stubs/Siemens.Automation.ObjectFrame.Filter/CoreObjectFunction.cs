// Stands in for the host framework's object frame queries: the functions a filter can call by name (FunctionExpression).
namespace Siemens.Automation.ObjectFrame.Filter
{
    public enum CoreObjectFunction
    {
        /// <summary>Whether the object's link through a relation leads to a given object.</summary>
        IsLinked,
    }
}
