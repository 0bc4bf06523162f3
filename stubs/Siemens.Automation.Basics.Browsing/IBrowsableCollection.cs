// Stands in for the host framework's browsing: a collection of browsable items.
using System.Collections;

namespace Siemens.Automation.Basics.Browsing
{
    public interface IBrowsableCollection : IEnumerable
    {
        int Count { get; }
    }
}
