// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter.RelationIterator.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class RelationIterator : Iterator
    {
    }
}
