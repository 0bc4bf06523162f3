// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter.Iterator.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class Iterator
    {
    }
}
