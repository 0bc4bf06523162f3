// Stands in for the host framework's Siemens.Automation.Basics.Collections.Generic.PEList: a list.
using System.Collections.Generic;

namespace Siemens.Automation.Basics.Collections.Generic
{
    public class PEList<T> : List<T>
    {
        public PEList() { }
        public PEList(int capacity) : base(capacity) { }
        public PEList(IEnumerable<T> items) : base(items) { }
    }
}
