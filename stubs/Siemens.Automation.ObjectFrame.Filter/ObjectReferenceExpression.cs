// Stands in for the host framework's object frame queries: the objects a query selects: those of an iterator.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public class ObjectReferenceExpression : FilterExpression
    {
        public ObjectReferenceExpression(Iterator iterator)
        {
            Iterator = iterator;
        }

        internal Iterator Iterator { get; }

        internal override object Evaluate(ICoreObject coreObject, IDictionary<string, object> parameters) => coreObject;
    }
}
