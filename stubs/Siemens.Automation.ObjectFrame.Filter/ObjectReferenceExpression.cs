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

        /// <summary>Selects the objects the iterator reaches, through their attribute set (the objects themselves are returned).</summary>
        public ObjectReferenceExpression(Iterator iterator, Meta.IAttributeSetInfo attributeSet)
            : this(iterator)
        {
        }

        internal Iterator Iterator { get; }

        internal override object Evaluate(ICoreObject coreObject, IDictionary<string, object> parameters) => coreObject;
    }
}
