// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter.IQueryEnumerator.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public interface IQueryEnumerator
    {
    }
}
