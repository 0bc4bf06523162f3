// Stands in for the host framework's object frame queries: an iterator gives the objects a query walks over,
// starting from the start objects the query is run with.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public abstract class Iterator
    {
        internal abstract IEnumerable<ICoreObject> Evaluate(CoreContext context, ICoreObject[] startObjects);
    }
}
