// Stands in for the host framework's object frame queries: the objects a query found, one after another
// (also enumerable by foreach, from where the enumerator stands).
namespace Siemens.Automation.ObjectFrame.Filter
{
    public interface IQueryEnumerator : System.IDisposable, System.Collections.Generic.IEnumerable<ICoreObject>
    {
        ICoreObject Current { get; }

        /// <summary>How many objects the query found.</summary>
        int Count { get; }

        bool MoveNext();
    }
}
