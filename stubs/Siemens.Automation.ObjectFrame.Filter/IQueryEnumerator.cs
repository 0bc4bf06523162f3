// Stands in for the host framework's object frame queries: the objects a query found, one after another.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public interface IQueryEnumerator : System.IDisposable
    {
        ICoreObject Current { get; }

        bool MoveNext();
    }
}
