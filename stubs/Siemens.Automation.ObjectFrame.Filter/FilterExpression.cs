// Stands in for the host framework's object frame queries: a part of a filter, evaluated for one object.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public abstract class FilterExpression
    {
        internal abstract object Evaluate(ICoreObject coreObject, IDictionary<string, object> parameters);
    }
}
