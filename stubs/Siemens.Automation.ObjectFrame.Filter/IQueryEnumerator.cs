// Stands in for the host framework's object frame queries: the objects a query found, one after another
// (also enumerable by foreach, from where the enumerator stands).
namespace Siemens.Automation.ObjectFrame.Filter
{
    public interface IQueryEnumerator : System.IDisposable, System.Collections.IEnumerable
    {
        ICoreObject Current { get; }

        bool MoveNext();
    }
}
