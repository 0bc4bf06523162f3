// Stands in for the host framework's object frame queries: the objects of the given types below the start objects (with no
// start objects: every object of the context of those types).
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public class DescendantIterator : Iterator
    {
        readonly IObjectTypeInfo[] m_Types;

        public DescendantIterator(IObjectTypeInfo[] types, ICoreContext context)
        {
            m_Types = types;
        }

        internal override IEnumerable<ICoreObject> Evaluate(CoreContext context, ICoreObject[] startObjects)
        {
            IEnumerable<ICoreObject> source = context.Objects;
            if (startObjects != null && startObjects.Length > 0)
            {
                source = source.Where(o => startObjects.Any(s => IsBelow(o, s)));
            }
            return source.Where(o => m_Types.Any(t => t != null && t.Id == o.GetObjectType().Id));
        }

        static bool IsBelow(ICoreObject coreObject, ICoreObject ancestor)
        {
            for (var parent = coreObject.GetParent(); parent != null; parent = parent.GetParent())
            {
                if (parent == ancestor)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
