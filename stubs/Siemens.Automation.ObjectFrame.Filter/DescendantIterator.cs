// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter.DescendantIterator.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class DescendantIterator : Iterator
    {
    }
}
