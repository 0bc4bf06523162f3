// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter.TypeIterator.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class TypeIterator : Iterator
    {
    }
}
