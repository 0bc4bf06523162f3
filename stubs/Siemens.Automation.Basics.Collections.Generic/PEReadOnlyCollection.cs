// Stands in for the host framework's Siemens.Automation.Basics.Collections.Generic.PEReadOnlyCollection: a read-only
// view of a list.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Siemens.Automation.Basics.Collections.Generic
{
    public class PEReadOnlyCollection<T> : ReadOnlyCollection<T>
    {
        public PEReadOnlyCollection(IList<T> list) : base(list) { }
    }
}
