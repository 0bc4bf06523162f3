// Stands in for the host framework's object frame queries: the start objects of a type (with no start objects: every
// object of the context of that type).
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public class TypeIterator : Iterator
    {
        readonly IObjectTypeInfo m_Type;

        public TypeIterator(IObjectTypeInfo type, bool includeDerived, bool includeStartObjects)
        {
            m_Type = type;
        }

        readonly IObjectTypeInfo[] m_Types;

        /// <summary>The objects of any of the types.</summary>
        public TypeIterator(IObjectTypeInfo[] types, bool includeDerived, bool includeStartObjects)
        {
            m_Types = types;
        }

        internal override IEnumerable<ICoreObject> Evaluate(CoreContext context, ICoreObject[] startObjects)
        {
            IEnumerable<ICoreObject> source = startObjects != null && startObjects.Length > 0 ? startObjects : context.Objects;
            if (m_Types != null)
                return source.Where(o => m_Types.Any(t => o.GetObjectType().Id == t.Id));
            return source.Where(o => m_Type == null || o.GetObjectType().Id == m_Type.Id);
        }
    }
}
