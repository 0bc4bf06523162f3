// Stands in for the host framework's browsing: a plain list of browsable items.
using System.Collections.Generic;

namespace Siemens.Automation.Basics.Browsing
{
    public class BrowsableCollection : List<object>, IBrowsableCollection
    {
    }
}
